// Stand-in for the Unity engine's services (UnityEngine): Application, Debug, PlayerPrefs (a file in
// persistentDataPath), Time on the frame loop, Screen, Input set by the host, Resources, Camera.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
    public enum SystemLanguage { English, Russian }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum KeyCode { Escape }

    public static class Application {
        public static string persistentDataPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tattoo-gun-simulator");

        public static event Action<string, string, LogType> logMessageReceived;

        public static SystemLanguage systemLanguage {
            // Only a Russian culture gives Russian here; every other culture gives English,
            // whereas Unity reports many more languages.
            get { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
        }

        public static void OpenURL(string url) {
            // Only logs the address, while Unity opens it in the system browser.
            Debug.Log("OpenURL " + url);
        }

        public static void Quit() {
            // Only raises the flag that the host reads, while Unity ends the player.
            Engine.quit = true;
        }

        internal static void Log(string message, LogType type) {
            logMessageReceived?.Invoke(message, Environment.StackTrace, type);
        }
    }

    public static class Debug {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        internal static void Write(object message, LogType type) {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            Application.Log(message?.ToString(), type);
        }
    }

    public static class PlayerPrefs {
        private static Dictionary<string, string> prefs;
        private static string file;

        private static Dictionary<string, string> Prefs {
            get {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (path != file) {
                    file = path;
                    prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { return Prefs.GetValueOrDefault(key, defaultValue); }
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(Prefs[key]) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return HasKey(key) ? float.Parse(Prefs[key], CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

        /// <summary>
        /// Each set writes the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetString(string key, string value) {
            Prefs[key] = value;
            Save();
        }

        public static void DeleteAll() {
            Prefs.Clear();
            Save();
        }

        private static void Save() {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }
    }

    public static class Time {
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Fixed at 1/30 s per frame, while Unity measures the real frame time.
        /// </summary>
        public static float deltaTime { get { return 1f / 30; } }
        public static float time { get { return (float) (frameCount / 30.0); } }
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
    }

    public static class Screen {
        /// <summary>
        /// The screen size is fixed at 1080 by 1920, unlike Unity, which reports the real display.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static int sleepTimeout { get; set; }
    }

    // Set by the host for the frame.
    public static class Input {
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static int touchCount;

        public static bool GetKeyDown(KeyCode key) {
            return keys.Contains(key);
        }
    }

    public static class Resources {
        // A file under a Resources folder of src/Assets, which the build copies beside the program.
        public static T Load<T>(string path) where T : Object, new() {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var found = Directory.Exists(folder) && Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Any();
            // Returns an empty object that carries only the file name, not the asset's content as
            // Unity loads it.
            return found ? new T { name = Path.GetFileName(path) } : null;
        }

        public static T GetBuiltinResource<T>(string path) where T : Object, new() {
            return new T { name = path };
        }
    }

    public class Camera : Behaviour {
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(); } }

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            // Returns the point unchanged, whereas Unity projects it through the camera.
            return position;
        }
    }
}
