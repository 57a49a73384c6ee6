// Stand-in for the Unity engine's GameObject (UnityEngine), written for this project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad, isAssetRoot;
        bool selfActive = true;
        readonly Transform ownTransform;

        /// <summary>
        /// Any string is taken as a tag in this stub; Unity throws a UnityException when a tag is
        /// set that the Tag Manager does not define.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            ownTransform = new Transform();
            Engine.Attach(this, ownTransform);
            Engine.objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return selfActive; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = ownTransform; t != null; t = t.parent)
                    if (!t.gameObject.selfActive) return false;
                return true;
            }
        }

        // A prefab or loaded asset (made by EngineHost.CreatePrefab): out of the scene, no callbacks.
        internal bool IsAsset { get { return ownTransform.Root.gameObject.isAssetRoot; } }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool before = activeInHierarchy;
            selfActive = value;
            if (before != activeInHierarchy) Engine.ActiveChanged(this, !before);
        }

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            ObjectCloner.FillSerializedDefaults(c);
            Engine.Attach(this, c);
            Engine.Wake(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string className)
        {
            Type type;
            if (!typesByName.TryGetValue(className, out type))
            {
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type t in types)
                        if (t != null && (t.Name == className || t.FullName == className) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) type = t;
                    if (type != null) break;
                }
                typesByName[className] = type;
            }
            if (type == null)
            {
                Debug.LogError("AddComponent: no component class named '" + className + "'");
                return null;
            }
            return AddComponent(type);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (Component c in Engine.ComponentsBelow(this, includeInactive)) if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            foreach (Component c in Engine.ComponentsBelow(this, includeInactive)) if (type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, true, options); }

        void SendMessage(string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (Component c in components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed) received |= Engine.Call(mb, methodName, hasValue, value);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || go.name != parts[0] || go.IsAsset || !go.activeInHierarchy) continue;
                if (name.StartsWith("/") && go.transform.parent != null) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.FindChild(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }
}
