// Stand-in for Unity's engine (UnityEngine), written for this project: PlayerPrefs, kept in memory
// and written by Save() to a plain text file under Application.persistentDataPath; read back the
// first time they are used after that path is set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
        private static string s_loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        // One line a key: type letter (i, f or s), tab, escaped key, tab, escaped value.
        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_loadedFrom == FilePath)
                {
                    return s_values;
                }
                s_loadedFrom = FilePath;
                s_values.Clear();
                foreach (string line in File.Exists(FilePath) ? File.ReadAllLines(FilePath, Encoding.UTF8) : new string[0])
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length == 3)
                    {
                        string value = Uri.UnescapeDataString(parts[2]);
                        s_values[Uri.UnescapeDataString(parts[1])] = parts[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                            : parts[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                    }
                }
                return s_values;
            }
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        // Forgets what is in memory; the next use reads the file again.
        internal static void Reset()
        {
            s_values.Clear();
            s_loadedFrom = null;
        }
    }
}
