// Stand-in for UnityEngine.PlayerPrefs (Unity engine): kept in memory and in a file under the host's data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        internal static void SetFile(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path))
            {
                return;
            }
            // One entry a line: type, tab, escaped key, tab, escaped value.
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3)
                {
                    continue;
                }
                string key = Unescape(p[1]), v = Unescape(p[2]);
                values[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                    : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }

        internal static void Reset()
        {
            values.Clear();
            file = null;
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// With no file set, Save writes nothing and values live only in memory. Unity always
        /// persists PlayerPrefs to its platform store.
        /// </summary>
        public static void Save()
        {
            if (file == null)
            {
                return;
            }
            var sb = new StringBuilder();
            foreach (var kv in values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(file, sb.ToString());
        }

        // Written through to the file, as the player would save them on quitting.
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
    }
}
