// Stand-in for the Unity engine's Resources (UnityEngine), written for this project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace UnityEngine
{
    // Reads the Resources folder beside the assemblies: text files become TextAssets; any other
    // asset (art, audio, prefabs) is not on disk and loads as a blank object of the requested type.
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".xml", ".resx", ".bytes", ".json" };
        static readonly string[] audioExtensions = { ".ogg", ".wav", ".mp3", ".aif", ".aiff" };
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset != null) return asset;
            asset = Read(path, systemTypeInstance);
            if (asset != null) loaded[key] = asset;
            return asset;
        }

        /// <summary>
        /// Only drops cache entries here; Unity refuses GameObjects and Components and frees the
        /// asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var p in new List<KeyValuePair<string, Object>>(loaded))
                if (ReferenceEquals(p.Value, assetToUnload)) loaded.Remove(p.Key);
        }

        internal static void Clear() { loaded.Clear(); }

        static Object Read(string path, Type type)
        {
            string file = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            string name = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in textExtensions)
                    if (File.Exists(file + ext))
                        return new TextAsset(File.ReadAllBytes(file + ext)) { name = name };
            bool audioOnDisk = Directory.Exists(file) || Array.Exists(audioExtensions, e => File.Exists(file + e));
            if (audioOnDisk && type.IsAssignableFrom(typeof(AudioClip))) return new AudioClip { name = name };
            if (type == typeof(Object) || type == typeof(TextAsset) || type.IsAbstract) return null;
            // Unity returns null for a path with no asset; here any concrete type other than
            // Object or TextAsset gets a blank placeholder even when nothing is on disk.
            return Placeholder(type, name);
        }

        static Object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject)) return EngineHost.CreatePrefab(name);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return ScriptableObject.Create(type, so => so.name = name);
            if (typeof(Component).IsAssignableFrom(type))
                return EngineHost.CreatePrefab(name).AddComponent(type);
            Object o;
            try { o = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { o = (Object)FormatterServices.GetUninitializedObject(type); }
            o.name = name;
            return o;
        }
    }
}
