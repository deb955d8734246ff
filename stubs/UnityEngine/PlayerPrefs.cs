// Stands in for the Unity engine: PlayerPrefs, kept in a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store s_Store;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            string file = FilePath;
            s_Store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
        }

        static Store Current
        {
            get
            {
                if (s_Store == null)
                    Load();
                return s_Store;
            }
        }

        static void Write() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Current, Formatting.Indented)); }

        public static int GetInt(string key, int defaultValue)
        {
            return Current.ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Current.strings.Remove(key);
            Current.ints[key] = value;
            Write();
        }

        public static string GetString(string key, string defaultValue)
        {
            return Current.strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Current.ints.Remove(key);
            Current.strings[key] = value;
            Write();
        }
    }
}
