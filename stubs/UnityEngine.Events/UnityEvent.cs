// Stand-in for the Unity engine's events (UnityEngine.Events): listeners called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    public class UnityEvent {
        private List<Action> calls = new List<Action>();

        public void AddListener(Action call) { calls.Add(call); }
        /// <summary>
        /// Removes only the first equal listener; Unity removes every match.
        /// </summary>
        public void RemoveListener(Action call) { calls.Remove(call); }
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T> {
        private List<Action<T>> calls = new List<Action<T>>();

        public void AddListener(Action<T> call) { calls.Add(call); }
        public void RemoveListener(Action<T> call) { calls.Remove(call); }
        public void Invoke(T arg) { foreach (var c in calls.ToArray()) c(arg); }
    }
}
