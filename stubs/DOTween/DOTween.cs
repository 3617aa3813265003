// Replacement for DOTween (DG.Tweening): each tween goes from the current value to the target over
// the duration, stepped on the engine's frame loop by a hidden updater object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public enum Ease { OutQuad, Linear }

    public enum RotateMode { Fast, FastBeyond360 }

    public class Tweener {
        private Action<float> apply;
        private float duration, elapsed;
        private Ease ease;
        private int loops = 1;
        private Action onComplete;
        internal bool killed;

        internal Tweener(float duration, Action<float> apply) {
            this.duration = duration;
            this.apply = apply;
            DOTweenUpdater.Instance.tweens.Add(this);
        }

        public Tweener SetEase(Ease ease) {
            this.ease = ease;
            return this;
        }

        public Tweener SetLoops(int loops) {
            this.loops = loops;
            return this;
        }

        public Tweener OnComplete(Action action) {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// This Kill takes no argument and never runs OnComplete, whereas DOTween's Kill(complete)
        /// can jump the tween to its end first.
        /// </summary>
        public void Kill() {
            killed = true;
        }

        internal void Step() {
            elapsed += Time.deltaTime;
            var t = Math.Min(elapsed / duration, 1);
            apply(ease == Ease.Linear ? t : t * (2 - t));
            if (t < 1) {
                return;
            }
            if (loops == -1 || --loops > 0) {
                elapsed = 0;
                return;
            }
            killed = true;
            onComplete?.Invoke();
        }
    }

    public class DOTweenUpdater : MonoBehaviour {
        private static DOTweenUpdater instance;

        internal List<Tweener> tweens = new List<Tweener>();

        internal static DOTweenUpdater Instance {
            get {
                if (!instance) {
                    instance = new GameObject("[DOTween]").AddComponent<DOTweenUpdater>();
                }
                return instance;
            }
        }

        private void Update() {
            foreach (var tween in tweens.ToList().Where(t => !t.killed)) {
                tween.Step();
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class ShortcutExtensions {
        private static float Lerp(float from, float to, float t) {
            return from + (to - from) * t;
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) {
            var from = target.anchoredPosition.x;
            return new Tweener(duration, t => target.anchoredPosition = new Vector2(Lerp(from, endValue, t), target.anchoredPosition.y));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) {
            var from = target.anchoredPosition.y;
            return new Tweener(duration, t => target.anchoredPosition = new Vector2(target.anchoredPosition.x, Lerp(from, endValue, t)));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) {
            var from = target.position.x;
            return new Tweener(duration, t => target.position = new Vector3(Lerp(from, endValue, t), target.position.y, target.position.z));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) {
            var from = target.position.y;
            return new Tweener(duration, t => target.position = new Vector3(target.position.x, Lerp(from, endValue, t), target.position.z));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) {
            var from = target.localScale;
            return new Tweener(duration, t => target.localScale = new Vector3(Lerp(from.x, endValue, t), Lerp(from.y, endValue, t), Lerp(from.z, endValue, t)));
        }

        /// <summary>
        /// The mode argument is unused here: the Euler angles go in a straight line from start to
        /// end, while DOTween's RotateMode.Fast turns the shortest way and FastBeyond360 can pass
        /// 360 degrees.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
            var from = target.localRotation.euler;
            return new Tweener(duration, t => target.localRotation = Quaternion.Euler(from + (endValue - from) * t));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) {
            var from = target.alpha;
            return new Tweener(duration, t => target.alpha = Lerp(from, endValue, t));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) {
            var from = target.fillAmount;
            return new Tweener(duration, t => target.fillAmount = Lerp(from, endValue, t));
        }
    }
}
