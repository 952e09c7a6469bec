// Stand-in for UnityEngine.Application (Unity engine): paths from the settings, platform, reachability, quit, log events.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share/Game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string streamingAssetsPath => AppContext.BaseDirectory + "Assets/StreamingAssets";
        public static string dataPath => AppContext.BaseDirectory + "Assets";
        public static string temporaryCachePath
        {
            get
            {
                string dir = Path.Combine(Path.GetTempPath(), "Game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// These values are fixed here as a Linux player outside the editor, whereas Unity reports
        /// the platform and editor state the game actually runs in.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isPlaying => true;
        // The device's network is the servers that it talks to: none with GAME_OFFLINE=1, or while the game server (GAME_SERVER_URL)
        // takes no connection.
        public static NetworkReachability internetReachability =>
            Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" || !ServerAnswers() ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Each read of internetReachability tries a TCP connection and may wait up to 500 ms,
        /// while Unity's reports the device's network type without contacting any server.
        /// </summary>
        static bool ServerAnswers()
        {
            var server = new Uri(Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080/");
            using (var client = new System.Net.Sockets.TcpClient())
            {
                try { return client.ConnectAsync(server.Host, server.Port).Wait(500) && client.Connected; }
                catch (AggregateException) { return false; }
            }
        }
        public static string version => Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static bool CanStreamedLevelBeLoaded(string levelName) => Player.scenes.Exists(s => s.name == levelName);
        public static void Quit() => Player.Quit();
        /// <summary>
        /// The exit code is ignored here, whereas Unity uses it as the process exit code.
        /// </summary>
        public static void Quit(int exitCode) => Player.Quit();
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
    }
}
