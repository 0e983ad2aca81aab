// Stand-in for Unity's runtime services: Time on the simulated clock, Screen, Application, Debug,
// PlayerPrefs kept in a text file, WaitForSeconds, GUI.TextArea and RenderSettings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.deltaTime;
        public static float time => Engine.time;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1024 by 768 and writable in this stub, whereas Unity's Screen.width and height
        /// are read-only and report the real window size.
        /// </summary>
        public static int width = 1024, height = 768;
        public static int sleepTimeout { get; set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static void Quit() => Engine.quitRequested = true;
        /// <summary>
        /// Only prints the address to the player's output in this stub, whereas Unity opens it in
        /// the system browser.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("OpenURL: " + url);
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);

        internal static void ClearLogListeners() => logMessageReceived = null;

        internal static void Log(string message, LogType type)
        {
            string prefix = type == LogType.Log ? "" : type + ": ";
            Engine.Print(prefix + message);
            logMessageReceived?.Invoke(message, "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString() ?? "Null", LogType.Log);
        public static void LogWarning(object message) => Application.Log(message?.ToString() ?? "Null", LogType.Warning);
        public static void LogError(object message) => Application.Log(message?.ToString() ?? "Null", LogType.Error);
    }

    /// <summary>Ints and strings kept in a text file, one key a line; its path is the environment
    /// variable PLAYERPREFS_FILE (default: PlayerPrefs.txt in the working folder).</summary>
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);

        internal static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string p && p != "" ? p : "PlayerPrefs.txt";

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(Path)) return;
            foreach (string line in File.ReadAllLines(Path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string value = Unescape(parts[2]);
                values[Unescape(parts[0])] = parts[1] == "int" ? int.Parse(value) : value;
            }
        }

        static void Save() => File.WriteAllLines(Path, values.Select(kv =>
            Escape(kv.Key) + "\t" + (kv.Value is int ? "int" : "string") + "\t" + Escape(kv.Value.ToString())));

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s)
        {
            var text = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 'n' ? '\n' : c == 't' ? '\t' : c;
                }
                text.Append(c);
            }
            return text.ToString();
        }

        internal static IEnumerable<KeyValuePair<string, object>> All => values;

        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : "";
        /// <summary>
        /// Each set rewrites the whole file at once in this stub, whereas Unity keeps changes in
        /// memory until PlayerPrefs.Save or a normal quit.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class GUI
    {
        public static string TextArea(Rect position, string text)
        {
            Engine.GuiText = text;
            return text;
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }
}
