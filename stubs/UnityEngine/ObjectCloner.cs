// Instantiate and the serializer's empty field values for the engine stand-in (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        const int MaxDepth = 8;
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // Instance fields of the script's own classes (and the stand-in's component classes),
        // leaving out the engine's bookkeeping in Object/Component/Behaviour/MonoBehaviour.
        static IEnumerable<FieldInfo> FieldsOf(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Transform); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields)) yield return f;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        internal static void FillSerializedDefaults(object target) { Fill(target, 0); }

        static void Fill(object target, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in FieldsOf(target.GetType()))
                if (IsSerialized(f) && f.GetValue(target) == null)
                {
                    object empty = EmptyValue(f.FieldType, depth);
                    if (empty != null) f.SetValue(target, empty);
                }
        }

        static object EmptyValue(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray && t.GetArrayRank() == 1) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t) && depth < MaxDepth
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object o = Activator.CreateInstance(t, true);
                Fill(o, depth + 1);
                return o;
            }
            return null;
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (go == null)
            {
                // A non-GameObject original is copied memberwise, so its arrays, lists and other
                // reference fields stay shared with the original; Unity's Instantiate copies
                // serialized data, giving the clone its own arrays and lists.
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                var so = copy as ScriptableObject;
                if (so != null) Engine.scriptables.Add(so);
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(go, null, map);
            clone.name = go.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            foreach (Component c in Engine.ComponentsBelow(clone, true)) Engine.Wake(c);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            if (!src.activeSelf) dst.SetActive(false);
            map[src] = dst;
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            dt.parent = parent;
            dt.localPos = st.localPos;
            dt.localRot = st.localRot;
            dt.localScl = st.localScl;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                var b = c as Behaviour;
                if (b != null) ((Behaviour)copy).enabled = b.enabled;
                Engine.Attach(dst, copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children) CloneTree(child.gameObject, dt, map);
            return dst;
        }

        /// <summary>
        /// Every instance field FieldsOf yields is copied, private and NonSerialized ones included,
        /// not only those IsSerialized accepts; Unity's Instantiate carries over only serialized
        /// fields, so the others keep the clone's initial values there.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in FieldsOf(src.GetType()))
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                object value = f.GetValue(src);
                object own = f.GetValue(dst);
                if (value != null && own != null && !f.FieldType.IsValueType && !IsCopied(value.GetType()) && !(value is Object) && !(value is string))
                    continue;
                f.SetValue(dst, CopyValue(value, map, depth));
            }
        }

        // Arrays, Lists and [Serializable] classes are copied as Unity's serializer copies them;
        // other reference types (dictionaries, plain helpers) keep the clone's own initial value.
        static bool IsCopied(Type t)
        {
            return t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                || (t.IsSerializable && t.IsClass && !typeof(IEnumerable).IsAssignableFrom(t));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            var obj = value as Object;
            if (obj != null) { Object mapped; return map.TryGetValue(obj, out mapped) ? mapped : value; }
            if (value == null || value is string || value.GetType().IsValueType || depth > MaxDepth) return value;
            Type t = value.GetType();
            var array = value as Array;
            if (array != null && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (IsCopied(t))
            {
                object copy = FormatterServices.GetUninitializedObject(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
