// Stand-in for the Unity engine's services (UnityEngine): saved prefs, application, screen, web requests, input,
// the social leaderboard and scene loading. Nothing is drawn; what a player would see opened is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    // Kept in a plain text file of key=value lines, read at start and written on each Set.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string path;

        public static void Open(string file)
        {
            path = file;
            values.Clear();
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
        }
        public static int GetInt(string key) { return values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0; }
        public static string GetString(string key) { return values.TryGetValue(key, out string v) ? v : ""; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        /// <summary>
        /// Every Set rewrites the whole file here; Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            values[key] = value;
            if (path == null) return;
            var lines = new List<string>();
            foreach (var pair in values) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(path, lines);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string identifier { get { return "com.example.linepuzzlemonster"; } }
        public static string version { get { return "1.0"; } }
        // The services behind the network are stand-ins or on loopback, so a network is always there.
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static void OpenURL(string url) { Console.WriteLine("Open URL: " + url); }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class Input
    {
        internal static int clickFrame = -1;
        public static bool GetMouseButtonUp(int button) { return button == 0 && PlayerLoop.frameCount == clickFrame; }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool done;
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone { get { return done; } }

        public WWW(string url)
        {
            client.GetStringAsync(url).ContinueWith(t =>
            {
                if (t.IsFaulted) error = t.Exception.GetBaseException().Message;
                else text = t.Result;
                done = true;
            });
        }
        // The shared client holds the connections; a request has nothing of its own to release.
        public void Dispose() { }
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    // The leaderboard service: scores are kept per leaderboard, and the leaderboard UI prints them.
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            /// <summary>
            /// Sign-in always succeeds here; on a device Unity can report a failure.
            /// </summary>
            public void Authenticate(Action<bool> callback) { callback(true); }
        }
        internal static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.TryGetValue(board, out long old) || score > old) scores[board] = score;
            callback(true);
        }
        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("Leaderboard:" + (scores.Count == 0 ? " no scores" : ""));
            foreach (var pair in scores) Console.WriteLine("  " + pair.Key + ": " + pair.Value);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void Register(string name, Action build) { scenes[name] = build; }
        public static void LoadScene(string name)
        {
            // An unregistered name throws KeyNotFoundException here; Unity logs an error instead.
            Action build = scenes[name];
            PlayerLoop.Schedule(0, null, () => PlayerLoop.Build(build));
        }
    }
}
