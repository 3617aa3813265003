// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): the pointer events that
// the host hands to the touched object, or to its nearest parent that handles them.
using System;
using System.Linq;

namespace UnityEngine.EventSystems {
    public class PointerEventData {
        public int pointerId;
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public static class ExecuteEvents {
        public static void ExecuteHierarchy<T>(GameObject target, PointerEventData eventData, Action<T, PointerEventData> functor) {
            for (Transform t = target.transform; t; t = t.parent) {
                // Disabled components are called here too, while Unity's ExecuteEvents calls only
                // handlers that are active and enabled.
                var handlers = t.gameObject.GetComponents<T>();
                if (handlers.Any()) {
                    handlers.ToList().ForEach(h => functor(h, eventData));
                    return;
                }
            }
        }
    }
}
