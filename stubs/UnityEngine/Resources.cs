// Stand-in for Unity's Resources, TextAsset, PlayerPrefs, Application and SceneManager: files under Assets/Resources, prefs in a text file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public byte[] bytes { get; internal set; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
    }

    public static class Resources
    {
        static string root;
        static readonly string[] textExtensions = { ".xml", ".txt", ".bytes", ".json" };
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();   // placeholders: "Type:path" -> the same object

        // The Assets/Resources folder: the first found walking up from the current directory, then from UnityEngine.dll's.
        public static string Root
        {
            get { return root ?? (root = Search(Directory.GetCurrentDirectory()) ?? Search(Path.GetDirectoryName(typeof(Resources).Assembly.Location))); }
            set { root = value; }
        }
        static string Search(string dir)
        {
            for (; !string.IsNullOrEmpty(dir); dir = Path.GetDirectoryName(dir))
            {
                string candidate = Path.Combine(Path.Combine(dir, "Assets"), "Resources");
                if (Directory.Exists(candidate)) return candidate;
            }
            return null;
        }

        public static Object Load(string path) { return Engine.LoadPrefab(path) ?? (Object)LoadText(path); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (type == typeof(Object)) return Load(path);
            if (type == typeof(TextAsset)) return LoadText(path);
            if (type == typeof(GameObject)) return Engine.LoadPrefab(path) ?? Placeholder(path, type);
            if (typeof(Component).IsAssignableFrom(type)) return Engine.LoadPrefab(path)?.GetComponent(type);
            // Any other type, and a GameObject without a prefab, gives a blank named object even
            // when nothing exists at the path; Unity returns null for a missing asset.
            return Placeholder(path, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Other types give at most the one asset at the path; Unity's LoadAll loads every
            // asset of the type in the folder or file at that path.
            if (typeof(T) != typeof(Sprite))
            {
                T one = Load<T>(path);
                return one == null ? new T[0] : new[] { one };
            }
            // Always 16 blank sprites named path_0 to path_15, whatever the path holds.
            var sprites = new T[16];
            for (int i = 0; i < sprites.Length; i++) sprites[i] = (T)Placeholder(path + "_" + i, typeof(T));
            return sprites;
        }

        // Including inactive scene objects and assets (prefabs, loaded resources).
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var found = new List<Object>();
            foreach (List<GameObject> list in new[] { Engine.Objects, Engine.Assets })
                foreach (GameObject go in list)
                {
                    if (go.destroyed) continue;
                    if (type.IsInstanceOfType(go)) found.Add(go);
                    foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
                }
            foreach (Object o in loaded.Values) if (type.IsInstanceOfType(o)) found.Add(o);
            return found.ToArray();
        }

        // Read afresh on every load: the level editor writes files that the game then loads.
        static TextAsset LoadText(string path)
        {
            if (Root == null) return null;
            foreach (string ext in textExtensions)
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
            }
            return null;
        }

        // A blank object named after the path's last segment; the same one on every load of that path and type.
        static Object Placeholder(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (loaded.TryGetValue(key, out Object cached)) return cached;
            Object o;
            if (type == typeof(GameObject))
            {
                Engine.AssetModeEnter();
                try { o = new GameObject(Path.GetFileName(path)); }
                finally { Engine.AssetModeExit(); }
            }
            else
            {
                o = (Object)Activator.CreateInstance(type, true);
                o.name = Path.GetFileName(path);
            }
            loaded[key] = o;
            return o;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        // One line per key: type letter (i, f, s), tab, key, tab, value; tabs, newlines and backslashes escaped.
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Unescape(parts[1]), v = Unescape(parts[2]);
                    var inv = System.Globalization.CultureInfo.InvariantCulture;
                    if (parts[0] == "i") values[key] = int.Parse(v, inv);
                    else if (parts[0] == "f") values[key] = float.Parse(v, inv);
                    else values[key] = v;
                }
                return values;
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

        internal static void Drop() { values = null; }

        public static void Save()
        {
            var sb = new StringBuilder();
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            foreach (var kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", inv) : Convert.ToString(kv.Value, inv);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }

        /// <summary>
        /// Every set writes the whole file at once; Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
    }

    public static class Application
    {
        static string dataPath;
        public static List<string> OpenedURLs = new List<string>();

        // Created on first use, as Unity guarantees it exists.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string home = Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    // A fixed folder under the home directory on every platform, unlike Unity's
                    // per-platform path built from the company and product name.
                    dataPath = Path.Combine(Path.Combine(Path.Combine(home, ".local"), "share"), "robot-puzzle");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // This property is read-only in Unity; setting it here also drops the cached prefs, so
            // they are read again from the new folder.
            set { dataPath = value; PlayerPrefs.Drop(); }
        }
        public static int loadedLevel { get; internal set; }
        public static bool IsQuitting { get; set; }
        public static string bundleIdentifier { get { return "com.example.robots"; } }

        /// <summary>
        /// The program keeps running and only the flag is set, whereas Unity's player exits.
        /// </summary>
        public static void Quit() { IsQuitting = true; }
        public static void OpenURL(string url) { OpenedURLs.Add(url); }

        internal static void Reset() { OpenedURLs.Clear(); IsQuitting = false; loadedLevel = 0; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads at the end of the current frame (Engine.Frame).
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.QueueScene(sceneBuildIndex); }
    }
}
