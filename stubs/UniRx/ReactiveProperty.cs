// Replacement for UniRx (Reactive Extensions for Unity): ReactiveProperty, Subject and
// CompositeDisposable, handing the work to System.Reactive.
extern alias Rx;
using System;
using System.Collections.Generic;
using UnityEngine;
using RxSubjects = Rx::System.Reactive.Subjects;

namespace UniRx {
    // A subscriber gets the current value, then each change.
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T> {
        private RxSubjects.BehaviorSubject<T> subject;

        public ReactiveProperty() : this(default) { }

        public ReactiveProperty(T value) {
            subject = new RxSubjects.BehaviorSubject<T>(value);
        }

        public T Value {
            get { return subject.Value; }
            set {
                if (!EqualityComparer<T>.Default.Equals(subject.Value, value)) {
                    subject.OnNext(value);
                }
            }
        }

        public IDisposable Subscribe(IObserver<T> observer) {
            return subject.Subscribe(observer);
        }
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool> {
        public BoolReactiveProperty() { }
        public BoolReactiveProperty(bool value) : base(value) { }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int> { }

    [Serializable]
    public class FloatReactiveProperty : ReactiveProperty<float> { }

    [Serializable]
    public class Vector3ReactiveProperty : ReactiveProperty<Vector3> { }

    public interface ISubject<T> : IObserver<T>, IObservable<T> { }

    public class Subject<T> : ISubject<T> {
        private RxSubjects.Subject<T> subject = new RxSubjects.Subject<T>();

        public void OnNext(T value) { subject.OnNext(value); }
        public void OnError(Exception error) { subject.OnError(error); }
        public void OnCompleted() { subject.OnCompleted(); }
        public IDisposable Subscribe(IObserver<T> observer) { return subject.Subscribe(observer); }
    }

    public class CompositeDisposable : IDisposable {
        private List<IDisposable> items = new List<IDisposable>();
        private bool disposed;

        public void Add(IDisposable item) {
            if (disposed) {
                item.Dispose();
            } else {
                items.Add(item);
            }
        }

        public void Clear() {
            var all = items.ToArray();
            items.Clear();
            foreach (var item in all) {
                item.Dispose();
            }
        }

        public void Dispose() {
            disposed = true;
            Clear();
        }
    }

    public static class DisposableExtensions {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable {
            container.Add(disposable);
            return disposable;
        }

        // Disposed when the component's object is destroyed.
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable {
            // A null component throws here in GetComponent, whereas UniRx disposes the item at
            // once and returns it.
            var trigger = component.GetComponent<Triggers.ObservableDestroyTrigger>() ?? component.gameObject.AddComponent<Triggers.ObservableDestroyTrigger>();
            trigger.disposables.Add(disposable);
            return disposable;
        }
    }
}
