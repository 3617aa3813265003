// Stand-in for the Unity engine's UI (UnityEngine.UI): the components keep their state and raise
// their events; nothing is drawn. See shared/DESIGN.md.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public class Graphic : MonoBehaviour {
        public Color color = Color.white;
    }

    public class Image : Graphic {
        public enum Type { Simple, Sliced }

        public Sprite sprite;
        public Type type;
        public float fillAmount = 1;
    }

    public class RawImage : Graphic {
        public Texture texture;
    }

    public class Text : Graphic {
        public string text;
        public int fontSize = 14;
        public Font font;
        public TextAnchor alignment;
    }

    public struct SpriteState { }

    public class Selectable : MonoBehaviour {
        public bool interactable = true;
        public SpriteState spriteState;

        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable, IPointerClickHandler {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData) {
            // Only the button's own flag is checked here; in Unity a parent CanvasGroup with
            // interactable off also blocks the click.
            if (interactable && isActiveAndEnabled) {
                onClick.Invoke();
            }
        }
    }

    public class Slider : Selectable {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        private float current;

        public float value {
            get { return current; }
            set {
                // The value is not clamped here, while Unity's Slider keeps it between its
                // minValue and maxValue, 0 to 1 by default.
                if (current != value) {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class ScrollRect : MonoBehaviour {
        public RectTransform content;
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();
        private float last = float.NaN;

        public float horizontalNormalizedPosition {
            get {
                var free = content.rect.width - transform.rect.width;
                return free <= 0 ? 0 : -content.anchoredPosition.x / free;
            }
        }

        private void Update() {
            if (horizontalNormalizedPosition != last) {
                last = horizontalNormalizedPosition;
                onValueChanged.Invoke(new Vector2(last, 0));
            }
        }
    }

    public class CanvasGroup : MonoBehaviour {
        public float alpha = 1;
        public bool interactable = true;
    }

    public class AspectRatioFitter : MonoBehaviour {
        public float aspectRatio = 1;
    }

    public class HorizontalOrVerticalLayoutGroup : MonoBehaviour {
        public float spacing;
    }

    public interface ICanvasRaycastFilter {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
