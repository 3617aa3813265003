// Stand-in for the Unity engine's Transform and RectTransform (UnityEngine): a position is the
// parent's position plus the local one; no matrices. See shared/DESIGN.md.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Transform : Component {
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }

        public Vector3 position {
            get { return (parent ? parent.position : Vector3.zero) + localPosition; }
            set { localPosition = value - (parent ? parent.position : Vector3.zero); }
        }

        public Vector3 lossyScale {
            get {
                var p = parent ? parent.lossyScale : Vector3.one;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 localEulerAngles {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Keeps localPosition, so the world position moves with the new parent; Unity's
        /// SetParent(p) keeps the world position instead.
        /// </summary>
        public void SetParent(Transform p) {
            var was = gameObject.activeInHierarchy;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            Engine.Activate(gameObject, was);
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        public Vector3 InverseTransformPoint(Vector3 point) {
            return point - position;
        }

        // This transform and all below it, depth first.
        internal IEnumerable<Transform> Tree() {
            return new[] { this }.Concat(children.ToList().SelectMany(c => c.Tree()));
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin, anchorMax;

        public Vector2 anchoredPosition {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// Built from sizeDelta and pivot only; in Unity, anchors that differ also add the parent's
        /// size.
        /// </summary>
        public Rect rect {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }

    public static class RectTransformUtility {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            localPoint = (Vector3) screenPoint - rect.position;
            return true;
        }
    }
}
