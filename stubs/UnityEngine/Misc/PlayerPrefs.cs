// Stand-in for the Unity engine, not Unity's code: PlayerPrefs kept in a plain text file, one "type<TAB>key<TAB>value" line per key, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string _loadedPath;
        private static Dictionary<string, object> _values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return Values().TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object value;
            return Values().TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return Values().TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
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
            Set(key, value);
        }

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values().Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values().Clear();
            Save();
        }

        public static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values())
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                string value = pair.Value is float ? ((float)pair.Value).ToString(CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_loadedPath)));
            File.WriteAllText(_loadedPath, text.ToString());
        }

        /// <summary>
        /// Every change, including DeleteKey and DeleteAll, rewrites the whole file at once. Unity
        /// instead keeps changes in memory and writes them to disk only on Save or when the
        /// application quits.
        /// </summary>
        private static void Set(string key, object value)
        {
            Values()[key] = value;
            Save();
        }

        // The file is named anew on every access; a new name loads that file.
        private static Dictionary<string, object> Values()
        {
            string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "PoolPartyPanic", "prefs");
            }
            if (path == _loadedPath)
            {
                return _values;
            }
            _loadedPath = path;
            _values = new Dictionary<string, object>();
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3)
                    {
                        continue;
                    }
                    string key = Unescape(parts[1]);
                    string value = Unescape(parts[2]);
                    if (parts[0] == "int")
                    {
                        _values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                    }
                    else if (parts[0] == "float")
                    {
                        _values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        _values[key] = value;
                    }
                }
            }
            return _values;
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    i++;
                    c = s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i];
                }
                result.Append(c);
            }
            return result.ToString();
        }
    }
}
