// Stand-in for UnityEngine.PlayerPrefs (Unity engine): typed key/value store in persistentDataPath/playerprefs, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs";

        enum Kind
        {
            Int,
            Float,
            String,
        }

        struct Entry
        {
            public Kind kind;
            public int intValue;
            public float floatValue;
            public string stringValue;
        }

        static Dictionary<string, Entry> entries;
        static string loadedPath;

        // Drops the cache: the next access reads the file at the then-current persistentDataPath.
        internal static void ResetStandIn()
        {
            entries = null;
            loadedPath = null;
        }

        static string CurrentPath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        static Dictionary<string, Entry> Entries
        {
            get
            {
                string path = CurrentPath;
                // The cache follows persistentDataPath, so changing that path switches to the file
                // in the new folder; Unity's own store does not depend on that path.
                if (entries == null || loadedPath != path)
                {
                    entries = Load(path);
                    loadedPath = path;
                }
                return entries;
            }
        }

        public static bool HasKey(string key)
        {
            return Entries.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Entries.Remove(key))
            {
                Write();
            }
        }

        public static void DeleteAll()
        {
            Entries.Clear();
            Write();
        }

        public static void SetInt(string key, int value)
        {
            Set(key, new Entry { kind = Kind.Int, intValue = value });
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, new Entry { kind = Kind.Float, floatValue = value });
        }

        public static void SetString(string key, string value)
        {
            Set(key, new Entry { kind = Kind.String, stringValue = value ?? string.Empty });
        }

        // A key of another type reads as the default, as in Unity.
        public static int GetInt(string key, int defaultValue)
        {
            Entry e;
            return Entries.TryGetValue(key, out e) && e.kind == Kind.Int ? e.intValue : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            Entry e;
            return Entries.TryGetValue(key, out e) && e.kind == Kind.Float ? e.floatValue : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            Entry e;
            return Entries.TryGetValue(key, out e) && e.kind == Kind.String ? e.stringValue : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        static void Set(string key, Entry entry)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            Entries[key] = entry;
            Write();
        }

        // One entry a line: kind letter, key and value separated by tabs; \, tab, CR and LF escaped.
        static void Write()
        {
            Dictionary<string, Entry> all = Entries;
            string path = loadedPath;
            List<string> keys = new List<string>(all.Keys);
            keys.Sort(StringComparer.Ordinal);
            StringBuilder text = new StringBuilder();
            foreach (string key in keys)
            {
                Entry e = all[key];
                string kind;
                string value;
                switch (e.kind)
                {
                    case Kind.Int:
                        kind = "i";
                        value = e.intValue.ToString(CultureInfo.InvariantCulture);
                        break;
                    case Kind.Float:
                        kind = "f";
                        value = e.floatValue.ToString("R", CultureInfo.InvariantCulture);
                        break;
                    default:
                        kind = "s";
                        value = Escape(e.stringValue);
                        break;
                }
                text.Append(kind).Append('\t').Append(Escape(key)).Append('\t').Append(value).Append('\n');
            }
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            string temp = path + ".tmp";
            File.WriteAllText(temp, text.ToString(), new UTF8Encoding(false));
            File.Move(temp, path, true);
        }

        static Dictionary<string, Entry> Load(string path)
        {
            Dictionary<string, Entry> result = new Dictionary<string, Entry>();
            if (!File.Exists(path))
            {
                return result;
            }
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                Entry e = new Entry();
                switch (parts[0])
                {
                    case "i":
                        e.kind = Kind.Int;
                        if (!int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out e.intValue))
                        {
                            continue;
                        }
                        break;
                    case "f":
                        e.kind = Kind.Float;
                        if (!float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out e.floatValue))
                        {
                            continue;
                        }
                        break;
                    case "s":
                        e.kind = Kind.String;
                        e.stringValue = Unescape(parts[2]);
                        break;
                    default:
                        continue;
                }
                result[key] = e;
            }
            return result;
        }

        static string Escape(string s)
        {
            StringBuilder b = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': b.Append("\\\\"); break;
                    case '\t': b.Append("\\t"); break;
                    case '\n': b.Append("\\n"); break;
                    case '\r': b.Append("\\r"); break;
                    default: b.Append(c); break;
                }
            }
            return b.ToString();
        }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 >= s.Length)
                {
                    b.Append(c);
                    continue;
                }
                char n = s[++i];
                switch (n)
                {
                    case 't': b.Append('\t'); break;
                    case 'n': b.Append('\n'); break;
                    case 'r': b.Append('\r'); break;
                    default: b.Append(n); break;
                }
            }
            return b.ToString();
        }
    }
}
