// Stand-in for the Unity engine (UnityEngine): Application, RuntimePlatform, Debug (to standard
// error) and PlayerPrefs (kept in a text file, PLAYERPREFS_PATH or ./playerprefs.txt).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        /// <summary>
        /// These values are fixed in this stub, while Unity takes the product name and identifier
        /// from the Player Settings and gives the platform the player actually runs on.
        /// </summary>
        public static string productName => "Mechanic";
        public static string identifier => "com.example.mechanic";
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>
        /// The URL is only printed here, whereas Unity hands it to the device to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("[OpenURL] " + url);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always false in this stub, while Unity gives true in the Editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => false;

        static void Write(string prefix, object message)
        {
            Console.Error.WriteLine(prefix + " " + (message != null ? message.ToString() : "Null"));
        }

        public static void Log(object message) => Write("[Log]", message);
        public static void LogWarning(object message) => Write("[Warning]", message);
        public static void LogError(object message) => Write("[Error]", message);
    }

    public static class PlayerPrefs
    {
        // Values are int, float or string; each line of the file is "type<TAB>key<TAB>value".
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
        static string s_path;
        static bool s_changed;

        static string CurrentPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                return Path.GetFullPath(string.IsNullOrEmpty(p) ? "playerprefs.txt" : p);
            }
        }

        // Loaded on first use; a change of PLAYERPREFS_PATH switches to that file.
        static Dictionary<string, object> Store
        {
            get
            {
                string path = CurrentPath;
                if (s_path != path)
                {
                    if (s_path != null && s_changed)
                        Write();
                    s_path = path;
                    Load();
                }
                return s_values;
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Store.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Store.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue) => Store.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Store.ContainsKey(key);

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        static void Set(string key, object value)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            Store[key] = value;
            s_changed = true;
        }

        public static void DeleteKey(string key)
        {
            if (Store.Remove(key))
                s_changed = true;
        }

        public static void DeleteAll()
        {
            Store.Clear();
            s_changed = true;
        }

        public static void Save()
        {
            _ = Store;
            Write();
        }

        internal static void SaveIfChanged()
        {
            if (s_changed)
                Save();
        }

        static void Load()
        {
            s_values.Clear();
            s_changed = false;
            if (!File.Exists(s_path))
                return;
            foreach (string line in File.ReadAllLines(s_path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string key = Unescape(parts[1]), text = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "i":
                        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) s_values[key] = i;
                        break;
                    case "f":
                        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) s_values[key] = f;
                        break;
                    case "s":
                        s_values[key] = text;
                        break;
                }
            }
        }

        static void Write()
        {
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in s_values)
            {
                string type, text;
                switch (kv.Value)
                {
                    case int i:
                        type = "i";
                        text = i.ToString(CultureInfo.InvariantCulture);
                        break;
                    case float f:
                        type = "f";
                        text = f.ToString("R", CultureInfo.InvariantCulture);
                        break;
                    default:
                        type = "s";
                        text = (string)kv.Value;
                        break;
                }
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            string dir = Path.GetDirectoryName(s_path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            string temp = s_path + ".tmp";
            File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
            File.Move(temp, s_path, true);
            s_changed = false;
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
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
