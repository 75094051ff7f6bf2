// Stand-in for Unity's PlayerPrefs: string values kept in memory and written to a JSON file
// (PlayerPrefs.json beside the program) by Save.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public static string FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");

        static Dictionary<string, string> s_values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = File.Exists(FilePath)
                        ? JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return s_values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void DeleteAll()
        {
            Values.Clear();
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }

        /// <summary>
        /// Only Save writes the file in this stub; Unity also writes preferences to disk when the
        /// application quits.
        /// </summary>
        public static void Save() { File.WriteAllText(FilePath, JsonMapper.ToJson(Values)); }
    }
}
