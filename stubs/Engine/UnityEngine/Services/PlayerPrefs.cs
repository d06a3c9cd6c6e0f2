// Stand-in for UnityEngine.PlayerPrefs: ints, floats and strings kept in PlayerPrefs.json under
// Application.persistentDataPath. The file is read when first used after the path changes, and
// written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Has no HasKey, DeleteKey, DeleteAll or Save, no one-argument GetInt and no GetFloat with a
    /// default, all of which Unity's PlayerPrefs has.
    /// </summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly object gate = new object();
        static Store store;
        static string storePath;

        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            lock (gate) { int v; return Current().ints.TryGetValue(key, out v) ? v : defaultValue; }
        }

        public static float GetFloat(string key)
        {
            lock (gate) { float v; return Current().floats.TryGetValue(key, out v) ? v : 0f; }
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (gate) { string v; return Current().strings.TryGetValue(key, out v) ? v : defaultValue; }
        }

        public static void SetInt(string key, int value)
        {
            lock (gate) { Remove(key); Current().ints[key] = value; Write(); }
        }

        public static void SetFloat(string key, float value)
        {
            lock (gate) { Remove(key); Current().floats[key] = value; Write(); }
        }

        public static void SetString(string key, string value)
        {
            lock (gate) { Remove(key); Current().strings[key] = value ?? ""; Write(); }
        }

        static void Remove(string key)
        {
            Store s = Current();
            s.ints.Remove(key);
            s.floats.Remove(key);
            s.strings.Remove(key);
        }

        // The store for the current persistentDataPath, read from its file when the path changed.
        static Store Current()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (store != null && path == storePath) return store;
            storePath = path;
            store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : null;
            if (store == null) store = new Store();
            return store;
        }

        static void Write()
        {
            // Each Set writes the whole store to disk at once, unlike Unity, which by default
            // writes preferences on Save or on quitting.
            File.WriteAllText(storePath, JsonConvert.SerializeObject(store, Formatting.Indented));
        }
    }
}
