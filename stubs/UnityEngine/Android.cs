// Stand-in for the Unity engine's bridge to Android (UnityEngine.AndroidJavaClass/AndroidJavaObject):
// each call is logged as "[android] Class.member(args)" and answered from a table that only a
// test's own call fills, else by a new AndroidJavaObject or default(T). A new object is named by its
// class and constructor's arguments.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class AndroidJavaObject {
        public static Dictionary<string, object> answers = new Dictionary<string, object>();

        private string className;

        public AndroidJavaObject(string className, params object[] args) {
            this.className = args.Length == 0 ? className : className + "(" + string.Join(", ", args) + ")";
        }

        public void Call(string methodName, params object[] args) { Answer<object>(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, null); }

        private T Answer<T>(string member, object[] args) {
            var call = className + "." + member + (args == null ? "" : "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.className : a ?? "null")) + ")");
            Debug.Log("[android] " + call);
            if (answers.TryGetValue(call, out var answer)) {
                return (T) answer;
            }
            // Unlike Unity, a missing class or method throws no AndroidJavaException here.
            return typeof(T) == typeof(AndroidJavaObject) ? (T) (object) new AndroidJavaObject(call) : default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
