// Core bookkeeping of the engine stand-in (UnityEngine): live objects, script callbacks, Destroy and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public int frame;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null) behaviours.Add(mb);
        }

        internal static void Wake(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.awoken || mb.destroyed || mb.owner.IsAsset || !mb.owner.activeInHierarchy) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (!mb.destroyed && mb.enabled && mb.owner.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static bool IsLive(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabled && mb.owner.activeInHierarchy;
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.IsAsset) return;
            foreach (Component c in ComponentsBelow(go, false, true))
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (nowActive)
                {
                    if (!mb.awoken) Wake(mb);
                    else if (mb.enabled) Call(mb, "OnEnable");
                }
                else
                {
                    if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
        }

        // The object's components and its descendants', skipping inactive objects unless includeInactive
        // (forceRoot: the root counts even while inactive, as when it is being switched off).
        internal static List<Component> ComponentsBelow(GameObject go, bool includeInactive, bool forceRoot = false)
        {
            var list = new List<Component>();
            Collect(go.transform, true, includeInactive, forceRoot, list);
            return list;
        }

        static void Collect(Transform t, bool isRoot, bool includeInactive, bool forceRoot, List<Component> list)
        {
            GameObject go = t.gameObject;
            if (!includeInactive && (isRoot ? !forceRoot && !go.activeInHierarchy : !go.activeSelf)) return;
            list.AddRange(go.components);
            foreach (Transform child in t.children.ToArray()) Collect(child, false, includeInactive, forceRoot, list);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || go.IsAsset || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
            foreach (ScriptableObject so in scriptables.ToArray())
                if (type.IsInstanceOfType(so) && !so.destroyed) yield return so;
        }

        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            var key = (type, name, withArgument);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                MethodInfo other = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                    if ((m.GetParameters().Length == 1) == withArgument) { found = m; break; }
                    other = other ?? m;
                }
                found = found ?? other;
            }
            methods[key] = found;
            return found;
        }

        internal static object Invoke(Object target, MethodInfo m, bool hasValue, object value)
        {
            var args = new object[m.GetParameters().Length];
            if (args.Length == 1)
            {
                Type p = m.GetParameters()[0].ParameterType;
                args[0] = hasValue ? value : (p.IsValueType ? Activator.CreateInstance(p) : null);
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        // Runs a script callback or message if the target has it; a returned IEnumerator becomes a coroutine.
        internal static bool Call(Object target, string name, bool hasValue = false, object value = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name, hasValue);
            if (m == null) return false;
            var routine = Invoke(target, m, hasValue, value) as IEnumerator;
            var mb = target as MonoBehaviour;
            if (routine != null && mb != null) mb.StartCoroutine(routine);
            return true;
        }

        internal static void ScheduleDestroy(Object obj, float due)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, due));
        }

        internal static void ProcessDestroys()
        {
            foreach (var p in pendingDestroys.ToArray())
            {
                if (p.Value > Time.time) continue;
                pendingDestroys.Remove(p);
                if (p.Key != null) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed || obj.dying) return;
            var go = obj as GameObject;
            var c = obj as Component;
            if (go != null)
            {
                bool wasActive = go.activeInHierarchy;
                go.transform.Unparent();
                DestroyTree(go, wasActive);
            }
            else if (c is Transform)
                Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
            else if (c != null)
            {
                DestroyComponent(c, c.owner.activeInHierarchy);
                c.owner.components.Remove(c);
            }
            else
            {
                var so = obj as ScriptableObject;
                obj.dying = true;
                if (so != null)
                {
                    Call(so, "OnDisable");
                    Call(so, "OnDestroy");
                    scriptables.Remove(so);
                }
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go, bool active)
        {
            go.dying = true;
            foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
            foreach (Transform child in go.transform.children.ToArray())
                if (!child.gameObject.dying) DestroyTree(child.gameObject, active && child.gameObject.activeSelf);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.dying) return;
            c.dying = true;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.awoken && active && mb.enabled) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        internal static void ScheduleInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(new Invocation { target = target, method = method, due = Time.time + delay, frame = Time.frameCount });
        }

        internal static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (i.frame >= Time.frameCount || i.due > Time.time) continue;
                invokes.Remove(i);
                // If the target has no such method, Call returns false and nothing is logged,
                // whereas Unity logs an error that the method could not be invoked.
                Call(i.target, i.method);
            }
        }

        // Destroys every scene object that is not kept across loads (assets and prefabs stay).
        internal static void DestroyScene(bool everything)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && (everything || (!go.keepOnLoad && !go.IsAsset)))
                    DestroyNow(go);
            if (!everything) return;
            foreach (ScriptableObject so in scriptables.ToArray()) DestroyNow(so);
            pendingDestroys.Clear();
            invokes.Clear();
        }
    }
}
