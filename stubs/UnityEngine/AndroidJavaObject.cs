// Stand-in for the Unity engine's Java bridge: AndroidJavaObject, AndroidJavaClass, AndroidJNIHelper, AndroidJavaRunnable (UnityEngine), written for this project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public static class AndroidJNIHelper
    {
        public static bool debug { get; set; }
    }

    // There is no Java VM. A host or a plugin stand-in registers a handler for a Java class name; Call,
    // CallStatic, Get and GetStatic on objects of that class ask it by method or field name. Objects of
    // unregistered classes do nothing and answer default values.
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Func<string, object[], object>> handlers = new Dictionary<string, Func<string, object[], object>>();

        static AndroidJavaObject()
        {
            // The player's activity, which runs what is posted to its UI thread at once.
            RegisterClass("com.unity3d.player.UnityPlayer",
                (member, args) => member == "currentActivity" ? new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity") : null);
            RegisterClass("com.unity3d.player.UnityPlayerActivity", (member, args) =>
            {
                AndroidJavaRunnable run = args.Length > 0 ? args[0] as AndroidJavaRunnable : null;
                if (member == "runOnUiThread" && run != null) run();
                return null;
            });
        }

        public static void RegisterClass(string javaClassName, Func<string, object[], object> handler)
        {
            handlers[javaClassName] = handler;
        }

        public string className { get; private set; }

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        object Ask(string member, object[] args)
        {
            Func<string, object[], object> handler;
            return handlers.TryGetValue(className, out handler) ? handler(member, args ?? new object[0]) : null;
        }

        static T As<T>(object value)
        {
            if (value is T) return (T)value;
            if (value == null) return default(T);
            return (T)Convert.ChangeType(value, typeof(T));
        }

        public void Call(string methodName, params object[] args) { Ask(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return As<T>(Ask(methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Ask(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Ask(methodName, args)); }
        public T GetStatic<T>(string fieldName) { return As<T>(Ask(fieldName, null)); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
