// Stand-in for Unity (UnityEngine): PlayerPrefs, kept in playerprefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath ?? ".", "playerprefs.json");

        static Store Data
        {
            get
            {
                string file = FilePath;
                if (store == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    store = null;
                    if (File.Exists(file))
                    {
                        try { store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)); }
                        catch (System.Exception e) { Debug.LogException(e); }
                    }
                    store ??= new Store();
                }
                return store;
            }
        }

        static void Forget(string key)
        {
            var d = Data;
            d.ints.Remove(key); d.floats.Remove(key); d.strings.Remove(key);
        }

        /// <summary>
        /// Every Set rewrites the whole file at once here, while Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Forget(key); Data.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Forget(key); Data.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Forget(key); Data.strings[key] = value ?? ""; Save(); }

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;

        public static bool HasKey(string key)
        {
            var d = Data;
            return d.ints.ContainsKey(key) || d.floats.ContainsKey(key) || d.strings.ContainsKey(key);
        }

        public static void DeleteAll() { store = new Store(); loadedFrom = FilePath; Save(); }

        public static void Save()
        {
            var d = Data;
            string dir = Path.GetDirectoryName(Path.GetFullPath(loadedFrom));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(d, Formatting.Indented));
        }
    }
}
