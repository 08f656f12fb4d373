// Stand-in for the Unity engine's Application, Time and Debug (outside code, not rebuilt).
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        static string levelName = "";
        static int levelIndex;
        static string streamingPath;

        internal static void ResetState()
        {
            levelName = "";
            levelIndex = 0;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            targetFrameRate = -1;
        }

        internal static void SetLoaded(string name, int index) { levelName = name; levelIndex = index; }

        public static string loadedLevelName { get { return levelName; } }
        public static int loadedLevel { get { return levelIndex; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// This is settable here, while Unity's is read-only and reports the device's connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }

        public static string streamingAssetsPath
        {
            get
            {
                // Unlike Unity, which points inside the player's data, this stub walks up from the
                // build output to 001_part/StreamingAssets, else falls back to that path under the
                // build output.
                if (streamingPath == null) streamingPath = ProjectFolder("StreamingAssets") ?? Path.Combine(AppContext.BaseDirectory, "001_part", "StreamingAssets");
                return streamingPath;
            }
        }

        // 001_part/<sub> next to the build output, else found by walking up from the build output to the repo.
        internal static string ProjectFolder(string sub)
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "001_part", sub);
                if (Directory.Exists(p)) return p;
            }
            return null;
        }

        public static void LoadLevel(string name) { Runtime.QueueLoad(name, 0, false); }
        public static AsyncOperation LoadLevelAsync(string name) { return Runtime.QueueLoad(name, 0, false); }
        public static void LoadLevelAdditive(string name) { Runtime.QueueLoad(name, 0, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Runtime.QueueLoad(name, 0, true); }
    }

    public static class Time
    {
        static float t, sinceLoad, real, scale = 1f, dt = Engine.DefaultFrameStep;

        internal static void ResetClock() { t = 0f; sinceLoad = 0f; real = 0f; scale = 1f; dt = Engine.DefaultFrameStep; fixedDeltaTime = 0.02f; }
        /// <summary>
        /// Unlike Unity's wall clock, realtimeSinceStartup moves only here, by the unscaled step.
        /// </summary>
        internal static void Advance(float step)
        {
            dt = step * scale;
            t += dt;
            sinceLoad += dt;
            real += step;
        }
        internal static void LevelLoaded() { sinceLoad = 0f; }

        public static float deltaTime { get { return dt; } }
        public static float time { get { return t; } }
        public static float timeSinceLevelLoad { get { return sinceLoad; } }
        public static float realtimeSinceStartup { get { return real; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return scale; } set { scale = value; } }
    }

    public static class Debug
    {
        static void Write(string prefix, object message)
        {
            string line = prefix + (message != null ? message.ToString() : "Null");
            Engine.Logs.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("[Warning] ", message); }
        public static void LogError(object message) { Write("[Error] ", message); }
        public static void LogException(Exception exception) { Write("[Exception] ", exception); }
        /// <summary>
        /// Unity's Debug.Break pauses the editor; this stub only logs.
        /// </summary>
        public static void Break() { Write("", "Debug.Break"); }
        public static void DrawLine(Vector3 start, Vector3 end) { Write("[DrawLine] ", start + " -> " + end); }
    }
}
