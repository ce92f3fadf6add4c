// Stand-in for the Unity engine's platform services: time, input, screen, application, log and
// player preferences. Desktop platform, 480x320 screen, no browser (OpenURL records and prints
// the address), PlayerPrefs kept in a text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get { return 480; } }
        public static int height { get { return 320; } }
    }

    public static class iPhoneSettings
    {
        public static string model = string.Empty;
    }

    public static class Debug
    {
        // Written to standard error when UNITY_LOG is set.
        public static void Log(object message)
        {
            if (Environment.GetEnvironmentVariable("UNITY_LOG") != null) Console.Error.WriteLine(message);
        }
    }

    public static class Input
    {
        internal static Touch[] current = new Touch[0];
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
    }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer, whatever machine runs it, unlike the engine, which reports the
        /// platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string lastOpenedURL { get; private set; }
        public static bool isQuitting { get; private set; }

        // There is no browser here: the address is kept and printed.
        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Console.WriteLine("OpenURL " + url);
        }

        /// <summary>
        /// Only saves the preferences and sets isQuitting; the process keeps running, unlike the
        /// engine's Quit, which shuts the player down.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            isQuitting = true;
        }

        public static void LoadLevel(int index)
        {
            Host.RequestLoad(index);
        }
    }

    // Kept in the file that UNITY_PLAYERPREFS names, else playerprefs.txt in the working folder.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedPath;

        private static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.txt"; }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedPath != FilePath)
                {
                    loadedPath = FilePath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(loadedPath))
                    {
                        foreach (string line in File.ReadAllLines(loadedPath))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            return Values.TryGetValue(key, out v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        /// <summary>
        /// Newlines become spaces so each entry fits on one line of the file, whereas the engine
        /// stores the string unchanged.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value.Replace("\n", " "); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values) lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(loadedPath, lines);
        }
    }
}
