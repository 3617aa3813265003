// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, MonoBehaviour and the
// frame loop that the host calls. Plain: no renderer, no physics; see shared/DESIGN.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) {
            return o is not null && !o.destroyed;
        }

        public static void Destroy(Object obj, float t = 0) {
            Engine.destroyQueue.Add((obj, Time.time + t));
        }

        /// <summary>
        /// Only a GameObject is copied here; Unity also clones from a component and returns the
        /// copy's component. Only public value and string fields are carried over, and Object
        /// references are remapped into the copy, while Unity also copies private serialized fields
        /// and serializable lists and classes.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original as GameObject, map);
            foreach (var pair in map.Where(p => p.Key is Component)) {
                foreach (var f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                    var value = f.GetValue(pair.Key);
                    if (value is Object o) {
                        f.SetValue(pair.Value, map.GetValueOrDefault(o, o));
                    } else if (f.FieldType.IsValueType || value is string) {
                        f.SetValue(pair.Value, value);
                    }
                }
            }
            copy.transform.SetParent(parent);
            copy.SetActive((original as GameObject).activeSelf);
            return copy as T;
        }

        private static GameObject Copy(GameObject original, Dictionary<Object, Object> map) {
            var copy = new GameObject(original.name + (map.Count == 0 ? "(Clone)" : ""));
            copy.activeSelf = false;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Skip(1)) {
                map[c] = copy.Attach((Component) Activator.CreateInstance(c.GetType()));
            }
            foreach (Transform child in original.transform.children) {
                var childCopy = Copy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform);
                childCopy.activeSelf = child.gameObject.activeSelf;
            }
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();

        public bool activeSelf { get; internal set; } = true;
        public RectTransform transform { get; }

        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name = "New Game Object") {
            this.name = name;
            transform = (RectTransform) Attach(new RectTransform());
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() {
            return (T) Attach(new T());
        }

        internal Component Attach(Component c) {
            c.owner = this;
            foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                var t = f.FieldType;
                if (f.GetValue(c) != null || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) {
                    continue;
                }
                if (t == typeof(string)) {
                    f.SetValue(c, "");
                } else if (t.IsArray) {
                    f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                } else if (t.IsDefined(typeof(SerializableAttribute)) && t.GetConstructor(Type.EmptyTypes) != null) {
                    f.SetValue(c, Activator.CreateInstance(t));
                }
            }
            components.Add(c);
            if (c is MonoBehaviour m) {
                Engine.behaviours.Add(m);
                if (activeInHierarchy) {
                    m.Wake();
                }
            }
            return c;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() {
            return components.OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            return transform.Tree().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }

        public void SetActive(bool value) {
            var was = activeInHierarchy;
            activeSelf = value;
            Engine.Activate(this, was);
        }

        public static GameObject Find(string name) {
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public RectTransform transform { get { return owner.transform; } }

        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() {
            return owner.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component {
        /// <summary>
        /// There is no enabled flag, so this is true whenever the component is not destroyed and
        /// its object is active in the hierarchy.
        /// </summary>
        public bool isActiveAndEnabled { get { return this && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, enabledCalled, started;

        internal void Call(string method) {
            for (var t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
                var m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (m != null) {
                    try {
                        // The return value is discarded, so an IEnumerator Start is not run as a
                        // coroutine as Unity runs it.
                        m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    } catch (Exception e) {
                        Debug.Write(e.ToString(), LogType.Exception);
                    }
                    return;
                }
            }
        }

        internal void Wake() {
            if (!awoken) {
                awoken = true;
                Call("Awake");
            }
            if (!enabledCalled && isActiveAndEnabled) {
                enabledCalled = true;
                Call("OnEnable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.Step(c);
            return c;
        }

        public static void print(object message) {
            Debug.Log(message);
        }
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class WaitForEndOfFrame { }

    // The frame loop: the host calls NewScene once for each scene and Frame for each frame.
    public static class Engine {
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        private static List<Coroutine> nextFrame = new List<Coroutine>(), endOfFrame = new List<Coroutine>();

        public static bool quit;

        public static void NewScene(string persistentDataPath) {
            foreach (var g in GameObject.all.Where(g => g.transform.parent == null).ToList()) {
                DestroyNow(g);
            }
            behaviours.Clear();
            destroyQueue.Clear();
            nextFrame.Clear();
            endOfFrame.Clear();
            Time.frameCount = 0;
            quit = false;
            Application.persistentDataPath = persistentDataPath;
        }

        public static void Frame() {
            Time.frameCount++;
            var routines = nextFrame.ToList();
            nextFrame.Clear();
            foreach (var m in behaviours.ToList().Where(m => m.enabledCalled && !m.started && m.isActiveAndEnabled)) {
                m.started = true;
                m.Call("Start");
            }
            foreach (var m in behaviours.ToList().Where(m => m.enabledCalled && m.isActiveAndEnabled)) {
                m.Call("Update");
            }
            routines.ForEach(Step);
            routines = endOfFrame.ToList();
            endOfFrame.Clear();
            routines.ForEach(Step);
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToList()) {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            Input.keys.Clear();
        }

        internal static void Step(Coroutine c) {
            if (!c.owner.isActiveAndEnabled || !c.routine.MoveNext()) {
                return;
            }
            (c.routine.Current is WaitForEndOfFrame ? endOfFrame : nextFrame).Add(c);
        }

        internal static void Activate(GameObject g, bool was) {
            if (was == g.activeInHierarchy) {
                return;
            }
            foreach (var t in g.transform.Tree().ToList()) {
                foreach (var m in t.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                    if (!was && t.gameObject.activeInHierarchy) {
                        m.Wake();
                    } else if (was && m.enabledCalled) {
                        m.enabledCalled = false;
                        m.Call("OnDisable");
                    }
                }
            }
        }

        private static void DestroyNow(Object obj) {
            if (!obj) {
                return;
            }
            var g = obj as GameObject;
            if (g != null) {
                g.SetActive(false);
                foreach (var t in g.transform.Tree().ToList()) {
                    t.gameObject.components.Skip(1).ToList().ForEach(DestroyNow);
                    t.gameObject.destroyed = t.destroyed = true;
                    GameObject.all.Remove(t.gameObject);
                }
                g.transform.SetParent(null);
                return;
            }
            var m = obj as MonoBehaviour;
            if (m != null && m.enabledCalled) {
                m.enabledCalled = false;
                m.Call("OnDisable");
            }
            if (m != null && m.awoken) {
                m.Call("OnDestroy");
            }
            obj.destroyed = true;
            ((Component) obj).gameObject.components.Remove((Component) obj);
            behaviours.Remove(m);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspectorAttribute : Attribute { }

    public class ContextMenuAttribute : Attribute {
        public ContextMenuAttribute(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponentAttribute : Attribute {
        public RequireComponentAttribute(Type type) { }
    }

    public class UnityException : Exception { }
}
