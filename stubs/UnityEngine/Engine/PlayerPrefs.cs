// Stand-in for Unity's PlayerPrefs (and PlayerPrefsException): ints, floats and strings kept in memory and in the
// plain text file playerprefs.txt under Application.persistentDataPath, read on first use and written on every
// change, so they survive a restart. One line a key: its type (i, f or s), a tab, the key, a tab, the value; tabs,
// line breaks and backslashes in keys and values are written \t, \n, \r and \\.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error)
        {
        }
    }

    public class PlayerPrefs
    {
        /// <summary>
        /// FileName and FilePath are not in Unity, whose PlayerPrefs keep their own platform
        /// storage, such as the registry on Windows.
        /// </summary>
        public const string FileName = "playerprefs.txt";

        static readonly object gate = new object();
        static Dictionary<string, object> values;

        // The file the preferences live in.
        public static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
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

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v = Get(key);
            return v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v = Get(key);
            return v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object v = Get(key);
            return v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                return Values.ContainsKey(key ?? "");
            }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (Values.Remove(key ?? ""))
                {
                    Write();
                }
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Values.Clear();
                Write();
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                Write();
            }
        }

        // Forgets what was read, so the next access reads the file again (after persistentDataPath changes).
        internal static void Unload()
        {
            lock (gate)
            {
                values = null;
            }
        }

        static void Set(string key, object value)
        {
            lock (gate)
            {
                Values[key ?? ""] = value;
                Write();
            }
        }

        static object Get(string key)
        {
            lock (gate)
            {
                object v;
                return Values.TryGetValue(key ?? "", out v) ? v : null;
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = Read();
                }
                return values;
            }
        }

        static Dictionary<string, object> Read()
        {
            Dictionary<string, object> read = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path))
            {
                return read;
            }
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string text = Unescape(parts[2]);
                if (parts[0] == "i")
                {
                    int i;
                    if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    {
                        read[key] = i;
                    }
                }
                else if (parts[0] == "f")
                {
                    float f;
                    if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                    {
                        read[key] = f;
                    }
                }
                else if (parts[0] == "s")
                {
                    read[key] = text;
                }
            }
            return read;
        }

        static void Write()
        {
            StringBuilder sb = new StringBuilder();
            List<string> keys = new List<string>(Values.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string key in keys)
            {
                object v = values[key];
                string type = v is int ? "i" : v is float ? "f" : "s";
                string text = v is float ? ((float)v).ToString("R", CultureInfo.InvariantCulture)
                    : v is int ? ((int)v).ToString(CultureInfo.InvariantCulture) : (string)v;
                sb.Append(type).Append('\t').Append(Escape(key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            string path = FilePath;
            string temp = path + ".tmp";
            try
            {
                File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
                File.Move(temp, path, true);
            }
            catch (IOException e)
            {
                throw new PlayerPrefsException("Could not write " + path + ": " + e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new PlayerPrefsException("Could not write " + path + ": " + e.Message);
            }
        }

        static string Escape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
