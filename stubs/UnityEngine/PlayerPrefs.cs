// Stand-in for UnityEngine.PlayerPrefs: typed key/value pairs persisted to EngineHost.PlayerPrefsFile, one
// "type:key=value" line each (key and value escaped). Written on Save, on every change and on quit.

namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Keeps the pairs in memory and reloads them from disk whenever EngineHost.PlayerPrefsFile
    /// names a different file, which drops values not yet written. While that file is null, values
    /// live in memory only and Save writes nothing. On load, a line is skipped if it has no type
    /// before the ':' or no '=' after it. An i or f line is also skipped if its number does not
    /// parse.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static Dictionary<string, object> Values
        {
            get
            {
                string file = EngineHost.PlayerPrefsFile;
                if (values == null || loadedFrom != file)
                {
                    values = new Dictionary<string, object>();
                    loadedFrom = file;
                    if (file != null && File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            Parse(line);
                        }
                    }
                }
                return values;
            }
        }

        private static void Parse(string line)
        {
            int colon = line.IndexOf(':');
            int eq = line.IndexOf('=', colon + 1);
            if (colon < 1 || eq < 0)
            {
                return;
            }
            string type = line.Substring(0, colon);
            string key = Unescape(line.Substring(colon + 1, eq - colon - 1));
            string raw = Unescape(line.Substring(eq + 1));
            if (type == "i")
            {
                int i;
                if (int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                {
                    values[key] = i;
                }
            }
            else if (type == "f")
            {
                float f;
                if (float.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                {
                    values[key] = f;
                }
            }
            else
            {
                values[key] = raw;
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'e' ? '=' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        public static void Save()
        {
            string file = EngineHost.PlayerPrefsFile;
            if (file == null)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> p in Values)
            {
                string type = p.Value is int ? "i" : (p.Value is float ? "f" : "s");
                string raw = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append(':').Append(Escape(p.Key)).Append('=').Append(Escape(raw)).Append('\n');
            }
            try
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(file));
                Directory.CreateDirectory(dir);
                File.WriteAllText(file, sb.ToString());
            }
            catch (IOException e)
            {
                Debug.LogWarning("PlayerPrefs could not be saved: " + e.Message);
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }
    }
}
