// Stand-in for UnityEngine.PlayerPrefs (Unity engine): a JSON file "PlayerPrefs.json" in persistentDataPath, written through.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        // Read again whenever persistentDataPath points elsewhere.
        static Dictionary<string, object> Data
        {
            get
            {
                string path = FilePath;
                if (data != null && path == loadedFrom) return data;
                data = new Dictionary<string, object>();
                loadedFrom = path;
                if (File.Exists(path))
                    foreach (JProperty p in JObject.Parse(File.ReadAllText(path)).Properties())
                        data[p.Name] = p.Value.Type == JTokenType.Integer ? (object)(int)p.Value
                            : p.Value.Type == JTokenType.Float ? (object)(float)p.Value : (string)p.Value;
                return data;
            }
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }

        public static void Save()
        {
            if (data == null) return;
            var o = new JObject();
            foreach (KeyValuePair<string, object> p in data) o[p.Key] = JToken.FromObject(p.Value);
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, o.ToString());
        }

        /// <summary>
        /// Every change is written to disk at once in this stub. Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            Data[key] = value;
            Save();
        }

        internal static void Forget() => data = null;
    }
}
