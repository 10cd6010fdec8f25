// Stand-in for the Unity engine (UnityEngine): input, PlayerPrefs, Debug, Application, Resources, Social and Analytics. Not Unity's code; written for this project's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    /// <summary>Touches are fed by the host: SetTouch holds one touch with that phase until changed.</summary>
    public static class Input
    {
        static bool touching;
        static Touch touch;

        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => touching ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (!touching || index != 0) throw new ArgumentException("Index out of bounds.");
            return touch;
        }
        /// <summary>
        /// Always false in this stub. In Unity this reports real mouse presses, and a touch also
        /// counts as mouse button 0 while Input.simulateMouseWithTouches is on, which is the
        /// default.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;

        /// <summary>
        /// The phase set here stays as it is on every frame until the next call. In Unity, Began
        /// and Ended each last only one frame before the phase moves on.
        /// </summary>
        public static void SetTouch(TouchPhase phase)
        {
            touch = new Touch { phase = phase };
            touching = true;
        }
        public static void ClearTouch() => touching = false;
        internal static void Reset() { touching = false; multiTouchEnabled = true; }
    }

    /// <summary>Kept in a JSON file named by PLAYERPREFS (default playerprefs.json); read lazily, written on Save().</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Changes live only in this cache until Save() writes them. Nothing saves them on exit,
        /// whereas Unity also writes PlayerPrefs to disk when the application quits.
        /// </summary>
        static Dictionary<string, object> prefs;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS") is string p && p.Length > 0 ? p : "playerprefs.json";

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return prefs;
                using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                foreach (var p in doc.RootElement.EnumerateObject())
                {
                    var v = p.Value;
                    if (v.ValueKind == JsonValueKind.String) prefs[p.Name] = v.GetString();
                    else if (v.ValueKind == JsonValueKind.Number)
                    {
                        string raw = v.GetRawText();
                        prefs[p.Name] = raw.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0 ? (object)v.GetSingle() : v.GetInt32();
                    }
                }
                return prefs;
            }
        }
        internal static void DropCache() => prefs = null;

        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetString(string key, string value) => Prefs[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);

        /// <summary>Writes the file; ints stay integers, floats always carry a decimal point.</summary>
        public static void Save()
        {
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (var p in Prefs)
                {
                    w.WritePropertyName(p.Key);
                    if (p.Value is int i) w.WriteNumberValue(i);
                    else if (p.Value is float f)
                    {
                        if (float.IsNaN(f) || float.IsInfinity(f)) f = 0f;
                        string s = f.ToString("R", CultureInfo.InvariantCulture);
                        w.WriteRawValue(s.IndexOfAny(new[] { '.', 'E' }) >= 0 ? s : s + ".0");
                    }
                    else w.WriteStringValue((string)p.Value);
                }
                w.WriteEndObject();
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(FilePath, stream.ToArray());
        }
    }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    /// <summary>Log goes to stderr while unityLogger.logEnabled; errors always do.</summary>
    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();
        public static void Log(object message) { if (unityLogger.logEnabled) Console.Error.WriteLine(message); }
        /// <summary>
        /// Errors are printed even while logEnabled is false. In Unity, turning
        /// unityLogger.logEnabled off silences errors as well.
        /// </summary>
        public static void LogError(object message) => Console.Error.WriteLine("[error] " + message);
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Not reachable when OFFLINE=1.</summary>
        public static NetworkReachability internetReachability =>
            Environment.GetEnvironmentVariable("OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Only prints the address. Unity opens it in the browser or in the app that handles it.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("[url] " + url);
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.Out.WriteLine("[vibrate]");
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
        public override string ToString() => content;
    }

    /// <summary>Text assets from a Resources folder beside the program (or src/Resources under the current directory).</summary>
    public static class Resources
    {
        static readonly string[] Extensions = { ".txt", ".json", ".bytes", ".csv", "" };

        static string FindFile(string path)
        {
            string[] roots =
            {
                Path.Combine(AppContext.BaseDirectory, "Resources"),
                Path.Combine(Directory.GetCurrentDirectory(), "Resources"),
                Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources")
            };
            foreach (string root in roots)
                foreach (string ext in Extensions)
                {
                    string f = Path.Combine(root, path + ext);
                    if (File.Exists(f)) return f;
                }
            return null;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            // Only TextAsset loads here, so a request for a sprite, prefab, clip or any other type
            // that cannot hold a TextAsset gives null. Unity loads any asset kept in a Resources
            // folder.
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string file = FindFile(path);
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
        /// <summary>No art exists here: always empty.</summary>
        public static Object[] LoadAll(string path, Type type) => new Object[0];
    }

    /// <summary>Sign-in and leaderboards: sign-in succeeds unless OFFLINE=1; the best score per board is kept.</summary>
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = Environment.GetEnvironmentVariable("OFFLINE") != "1";
                callback?.Invoke(authenticated);
            }
        }

        static LocalUser user = new LocalUser();
        static readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public static ILocalUser localUser => user;
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated) { callback?.Invoke(false); return; }
            board ??= "";
            if (!best.TryGetValue(board, out long b) || score > b) best[board] = score;
            Console.Out.WriteLine("[leaderboard] " + board + " " + score);
            callback?.Invoke(true);
        }
        public static void ShowLeaderboardUI() =>
            Console.Out.WriteLine("[leaderboard] show" + string.Concat(best.Select(p => " " + p.Key + "=" + p.Value)));
        /// <summary>For the host and tests: the best score kept for a board, or 0.</summary>
        public static long BestScore(string board) => best.TryGetValue(board ?? "", out long b) ? b : 0;
        internal static void Reset() { user = new LocalUser(); best.Clear(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>Prints "[analytics] name k=v k=v".</summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            var sb = new StringBuilder("[analytics] ").Append(customEventName);
            if (eventData != null)
                foreach (var p in eventData) sb.Append(' ').Append(p.Key).Append('=').Append(Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            Console.Out.WriteLine(sb.ToString());
            return AnalyticsResult.Ok;
        }
    }
}
