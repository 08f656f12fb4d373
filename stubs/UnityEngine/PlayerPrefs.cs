// Stand-in for the Unity engine's PlayerPrefs: a key/value store saved as one file under persistentDataPath (outside code, not rebuilt).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public const string FileName = "playerprefs.json";
        static Dictionary<string, JsonElement> store;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        internal static void Unload() { store = null; }

        static Dictionary<string, JsonElement> Store
        {
            get
            {
                if (store == null)
                {
                    store = new Dictionary<string, JsonElement>();
                    string file = FilePath;
                    if (File.Exists(file))
                        store = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) ?? store;
                }
                return store;
            }
        }

        static void Put(string key, object value) { Store[key] = JsonSerializer.SerializeToElement(value); }

        public static void SetInt(string key, int value) { Put(key, value); }
        public static void SetString(string key, string value) { Put(key, value); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Store.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Store.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static bool HasKey(string key) { return Store.ContainsKey(key); }
        public static void DeleteAll() { Store.Clear(); }

        /// <summary>
        /// Only this call writes the file, whereas Unity also writes preferences on its own when
        /// the application quits; values set without a later Save are gone once the process ends.
        /// </summary>
        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Store, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
