// Replacement for UniRx (Reactive Extensions for Unity): the factories and operators that the game
// calls, handing the work to System.Reactive; time and frames run on the engine's frame loop.
extern alias Rx;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Rx::System.Reactive;
using Rx::System.Reactive.Concurrency;
using Rx::System.Reactive.Disposables;
using RxObservable = Rx::System.Reactive.Linq.Observable;

namespace UniRx {
    public struct Pair<T> {
        /// <summary>
        /// Here Previous and Current are plain writable fields with no constructor, unlike UniRx's
        /// Pair, which takes both in its constructor and exposes them as read-only properties.
        /// </summary>
        public T Previous, Current;
    }

    public static class Observable {
        public static IObservable<long> Timer(TimeSpan dueTime) { return RxObservable.Timer(dueTime, MainThreadDispatcher.Instance.scheduler); }
        public static IObservable<long> Interval(TimeSpan period) { return RxObservable.Interval(period, MainThreadDispatcher.Instance.scheduler); }
        public static IObservable<long> EveryUpdate() { return MainThreadDispatcher.Instance.update; }
        public static IObservable<long> EveryEndOfFrame() { return MainThreadDispatcher.Instance.endOfFrame; }
        public static IObservable<long> TimerFrame(int frames) { return RxObservable.Take(RxObservable.Skip(EveryUpdate(), frames - 1), 1); }
        public static IObservable<T> Return<T>(T value) { return RxObservable.Return(value); }

        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) { return RxObservable.StartWith(source, value); }
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) { return RxObservable.Take(source, count); }
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return RxObservable.Where(source, predicate); }
        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) { return RxObservable.Select(source, selector); }
        public static IObservable<R> SelectMany<T, R>(this IObservable<T> source, Func<T, IObservable<R>> selector) { return RxObservable.SelectMany(source, selector); }
        public static IObservable<R> Zip<T, U, R>(this IObservable<T> source, IObservable<U> other, Func<T, U, R> selector) { return RxObservable.Zip(source, other, selector); }
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> action) { return RxObservable.Do(source, action); }
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) { return source.Subscribe(Observer.Create(onNext)); }

        public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action action) {
            return RxObservable.Defer(() => {
                action();
                return source;
            });
        }

        public static IObservable<Pair<T>> Pairwise<T>(this IObservable<T> source) {
            return RxObservable.Select(RxObservable.Where(RxObservable.Buffer(source, 2, 1), b => b.Count == 2),
                b => new Pair<T> { Previous = b[0], Current = b[1] });
        }

        public static IObservable<Unit> OnClickAsObservable(this Button button) {
            return RxObservable.Create<Unit>(o => {
                Action call = () => o.OnNext(Unit.Default);
                button.onClick.AddListener(call);
                return Disposable.Create(() => button.onClick.RemoveListener(call));
            });
        }

        // The current value first, then each change.
        public static IObservable<float> OnValueChangedAsObservable(this Slider slider) {
            return RxObservable.Defer(() => RxObservable.StartWith(FromEvent(slider.onValueChanged), slider.value));
        }

        public static IObservable<Vector2> OnValueChangedAsObservable(this ScrollRect scrollRect) {
            return FromEvent(scrollRect.onValueChanged);
        }

        private static IObservable<T> FromEvent<T>(UnityEngine.Events.UnityEvent<T> e) {
            return RxObservable.Create<T>(o => {
                Action<T> call = o.OnNext;
                e.AddListener(call);
                return Disposable.Create(() => e.RemoveListener(call));
            });
        }
    }

    // The hidden object whose Update drives the timers and frame streams, as UniRx's own does.
    public class MainThreadDispatcher : MonoBehaviour {
        private static MainThreadDispatcher instance;

        internal Subject<long> update = new Subject<long>(), endOfFrame = new Subject<long>();
        internal HistoricalScheduler scheduler = new HistoricalScheduler(DateTimeOffset.UnixEpoch);

        internal static MainThreadDispatcher Instance {
            get {
                if (!instance) {
                    instance = new GameObject("MainThreadDispatcher").AddComponent<MainThreadDispatcher>();
                }
                return instance;
            }
        }

        private void Awake() {
            scheduler.AdvanceTo(DateTimeOffset.UnixEpoch.AddSeconds(Time.time));
            StartCoroutine(EndOfFrame());
        }

        private void Update() {
            scheduler.AdvanceTo(DateTimeOffset.UnixEpoch.AddSeconds(Time.time));
            update.OnNext(Time.frameCount);
        }

        private IEnumerator EndOfFrame() {
            while (true) {
                yield return new WaitForEndOfFrame();
                endOfFrame.OnNext(Time.frameCount);
            }
        }
    }
}
