// Stand-in for Unity: PlayerPrefs, a key/value store kept in a file under Application.persistentDataPath (written on every change).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unity's DeleteAll has no counterpart in this stub.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";

        static Dictionary<string, object> s_Values;
        static string s_Folder;

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    Load(Application.persistentDataPath);
                }
                return s_Values;
            }
        }

        /// <summary>
        /// Reads the store from the folder's file: one "type, key, value" line per entry, tab-separated.
        /// </summary>
        internal static void Load(string folder)
        {
            s_Folder = folder;
            s_Values = new Dictionary<string, object>();
            string path = Path.Combine(folder, FileName);
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                if (parts[0] == "i")
                {
                    s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                }
                else if (parts[0] == "f")
                {
                    s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                }
                else
                {
                    s_Values[key] = value;
                }
            }
        }

        public static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> entry in Values)
            {
                string type = entry.Value is int ? "i" : entry.Value is float ? "f" : "s";
                string value = entry.Value is float ? ((float)entry.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
                text.Append(type).Append('\t').Append(Escape(entry.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(s_Folder);
            File.WriteAllText(Path.Combine(s_Folder, FileName), text.ToString());
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char next = s[++i];
                    c = next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next;
                }
                result.Append(c);
            }
            return result.ToString();
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Each change is written to the file at once in this stub. Unity keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        /// <summary>
        /// The stored int, or the default when the key is missing or holds another type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                // Here a removed key is saved to the file straight away. Unity's DeleteKey leaves
                // the write to Save or to quitting the application.
                Save();
            }
        }
    }
}
