// Stand-in for UnityEngine.Application, AsyncOperation, Time, Screen, SystemInfo, Debug and friends.
// Levels are loaded through the builders registered with EngineHost; the build index is the order of the game's
// LevelNames enum. Time follows EngineHost's simulated frames. Debug writes to the console.

namespace UnityEngine
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool done;

        public float progress { get; internal set; }
        public bool isDone { get { return done; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        internal void Finish()
        {
            done = true;
            progress = 1f;
        }
    }

    public static class Application
    {
        private static readonly string baseDir = AppContext.BaseDirectory;

        /// <summary>
        /// Fixed at WindowsPlayer here, and isEditor and isWebPlayer are always false, whereas
        /// Unity reports the platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath { get { return Path.Combine(baseDir, "Data"); } }
        public static string streamingAssetsPath { get { return Path.Combine(baseDir, "StreamingAssets"); } }

        /// <summary>
        /// Unlike Unity, which uses a per-user folder, this is a PersistentData folder under the
        /// program's base directory, and it is created on every read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Path.Combine(baseDir, "PersistentData");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static int loadedLevel { get { return EngineHost.loadedLevel; } }
        public static string loadedLevelName { get { return EngineHost.loadedLevelName; } }
        public static int levelCount { get { return EngineHost.LevelCount; } }

        public static void LoadLevel(string name)
        {
            EngineHost.LoadLevel(name);
        }

        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            return EngineHost.HasScene(levelName);
        }

        public static bool CanStreamedLevelBeLoaded(int levelIndex)
        {
            return EngineHost.HasScene(EngineHost.LevelName(levelIndex));
        }

        public static float GetStreamProgressForLevel(string levelName)
        {
            return EngineHost.HasScene(levelName) ? 1f : 0f;
        }

        public static float GetStreamProgressForLevel(int levelIndex)
        {
            return GetStreamProgressForLevel(EngineHost.LevelName(levelIndex));
        }

        public static void Quit()
        {
            EngineHost.Quit();
        }

        /// <summary>
        /// Only logs the URL, whereas Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>
        /// Only logs the call, as ExternalEval does, whereas Unity's ExternalCall and ExternalEval
        /// run script in the hosting web page.
        /// </summary>
        public static void ExternalCall(string functionName, params object[] args)
        {
            Debug.Log("Application.ExternalCall: " + functionName + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => Convert.ToString(a))) + ")");
        }

        public static void ExternalEval(string script)
        {
            Debug.Log("Application.ExternalEval: " + script);
        }

        /// <summary>
        /// Only logs the file name and ignores superSize, whereas Unity writes a screenshot image
        /// to that file.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            Debug.Log("Application.CaptureScreenshot: " + filename);
        }
    }

    public static class Time
    {
        public static float time { get { return EngineHost.time; } }
        public static float deltaTime { get { return EngineHost.deltaTime; } }
        public static float unscaledTime { get { return EngineHost.unscaledTime; } }
        public static float unscaledDeltaTime { get { return EngineHost.unscaledDeltaTime; } }
        public static float smoothDeltaTime { get { return EngineHost.smoothDeltaTime; } }
        /// <summary>
        /// Gives the same value as unscaledTime, whereas Unity reads realtimeSinceStartup from a
        /// real clock, so it moves on even within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return EngineHost.unscaledTime; } }
        public static float timeSinceLevelLoad { get { return EngineHost.time - EngineHost.levelLoadTime; } }
        public static int frameCount { get { return EngineHost.frameCount; } }

        public static float timeScale
        {
            get { return EngineHost.timeScale; }
            set { EngineHost.timeScale = Math.Max(0f, value); }
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        private static int w = 1280;
        private static int h = 720;
        private static bool full;

        internal static void ResetState()
        {
            w = 1280;
            h = 720;
            full = false;
        }

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static bool fullScreen { get { return full; } set { full = value; } }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = w, height = h, refreshRate = 60 }; }
        }

        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    new Resolution { width = 1024, height = 768, refreshRate = 60 },
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 }
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen, 0);
        }

        /// <summary>
        /// preferredRefreshRate is ignored, currentResolution always reports 60 Hz, and resolutions
        /// is a fixed list rather than the display's real modes.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            w = Math.Max(1, width);
            h = Math.Max(1, height);
            full = fullscreen;
        }
    }

    public static class SystemInfo
    {
        private static string deviceId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    using (SHA1 sha = SHA1.Create())
                    {
                        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                        deviceId = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                    }
                }
                return deviceId;
            }
        }
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Log(LogType.Log, Text(message));
        }

        /// <summary>
        /// The context is dropped, whereas in Unity it marks the object the message belongs to in
        /// the editor.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            EngineHost.Log(LogType.Warning, Text(message));
        }

        public static void LogError(object message)
        {
            EngineHost.Log(LogType.Error, Text(message));
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            EngineHost.Log(LogType.Exception, exception == null ? "Null" : exception.ToString());
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        /// <summary>
        /// Draws nothing, whereas Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        /// <summary>
        /// Only logs, whereas Unity pauses the editor here.
        /// </summary>
        public static void Break()
        {
            EngineHost.Log(LogType.Log, "Debug.Break");
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
