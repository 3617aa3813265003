// Replacement for UniRx's triggers (UniRx.Triggers): components that receive the engine's events
// and pass them on as streams.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers {
    public class ObservablePointerDownTrigger : MonoBehaviour, IPointerDownHandler {
        internal Subject<PointerEventData> events = new Subject<PointerEventData>();
        public void OnPointerDown(PointerEventData eventData) { events.OnNext(eventData); }
    }

    public class ObservablePointerUpTrigger : MonoBehaviour, IPointerUpHandler {
        internal Subject<PointerEventData> events = new Subject<PointerEventData>();
        public void OnPointerUp(PointerEventData eventData) { events.OnNext(eventData); }
    }

    public class ObservableDragTrigger : MonoBehaviour, IDragHandler {
        internal Subject<PointerEventData> events = new Subject<PointerEventData>();
        public void OnDrag(PointerEventData eventData) { events.OnNext(eventData); }
    }

    public class ObservableEnableTrigger : MonoBehaviour {
        internal Subject<bool> events = new Subject<bool>();
        private void OnEnable() { events.OnNext(true); }
    }

    public class ObservableDestroyTrigger : MonoBehaviour {
        internal CompositeDisposable disposables = new CompositeDisposable();
        private void OnDestroy() { disposables.Dispose(); }
    }

    public static class ObservableTriggerExtensions {
        public static IObservable<PointerEventData> OnPointerDownAsObservable(this Component component) { return Get<ObservablePointerDownTrigger>(component.gameObject).events; }
        public static IObservable<PointerEventData> OnPointerUpAsObservable(this Component component) { return Get<ObservablePointerUpTrigger>(component.gameObject).events; }
        public static IObservable<PointerEventData> OnDragAsObservable(this Component component) { return Get<ObservableDragTrigger>(component.gameObject).events; }
        /// <summary>
        /// This stream gives true for each OnEnable, where UniRx's OnEnableAsObservable gives Unit.
        /// </summary>
        public static IObservable<bool> OnEnableAsObservable(this GameObject gameObject) { return Get<ObservableEnableTrigger>(gameObject).events; }

        private static T Get<T>(GameObject gameObject) where T : Component, new() {
            return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
        }
    }
}
