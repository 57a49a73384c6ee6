// Stand-in for the Unity engine's PlayerPrefs (UnityEngine), written for this project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // Kept in a text file (path from env var UNITY_PLAYERPREFS, default PlayerPrefs.txt), one
    // "type<TAB>key<TAB>value" line per entry; every change is written through at once.
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedPath;

        public static int GetInt(string key, int defaultValue = 0) { object v = Get(key); return v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { object v = Get(key); return v is float ? (float)v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v = Get(key); return v as string ?? defaultValue; }
        public static bool HasKey(string key) { return Get(key) != null; }

        /// <summary>
        /// Each Set writes the whole file at once, whereas Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void DeleteAll()
        {
            lock (gate)
            {
                Load();
                values.Clear();
                Save();
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                Load();
                var sb = new StringBuilder();
                foreach (var p in values)
                {
                    string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                    string text = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                    sb.Append(type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(text)).Append('\n');
                }
                File.WriteAllText(loadedPath, sb.ToString());
            }
        }

        static object Get(string key)
        {
            lock (gate)
            {
                Load();
                object v;
                return values.TryGetValue(key, out v) ? v : null;
            }
        }

        static void Set(string key, object value)
        {
            lock (gate)
            {
                Load();
                values[key] = value;
                Save();
            }
        }

        static string PathNow()
        {
            string p = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
            return Path.GetFullPath(string.IsNullOrEmpty(p) ? "PlayerPrefs.txt" : p);
        }

        // Reads the file on first use, and again if the env var now names another file.
        static void Load()
        {
            string path = PathNow();
            if (path == loadedPath) return;
            loadedPath = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split('\t');
                if (f.Length != 3) continue;
                string key = Unescape(f[1]), text = Unescape(f[2]);
                if (f[0] == "i") values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                else if (f[0] == "f") values[key] = float.Parse(text, CultureInfo.InvariantCulture);
                else values[key] = text;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}
