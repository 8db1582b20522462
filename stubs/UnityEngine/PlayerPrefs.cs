// Stand-in for UnityEngine.PlayerPrefs: kept in memory and written to Host.PersistentPath/PlayerPrefs.json
// by Save (and when the application quits); read from that file on first use.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Host.PersistentPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        values[p.Name] = p.Value.Type == JTokenType.Integer ? (object)(int)p.Value : (string)p.Value;
                return values;
            }
        }
        internal static void Forget() => values = null;

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
        public static void Save()
        {
            if (values == null) return;
            var j = new JObject();
            foreach (var p in values) j[p.Key] = new JValue(p.Value);
            File.WriteAllText(FilePath, j.ToString());
        }
    }
}
