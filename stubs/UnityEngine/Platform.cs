// Stand-in for the Unity engine: Time, Debug, Application, SystemInfo and Input, all simulated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    /// <summary>Simulated time: every frame lasts exactly 1/30 s.</summary>
    public static class Time
    {
        public static float deltaTime => 1f / 30;
        public static float time => (float)StandIn.time;
        public static float unscaledTime => (float)StandIn.time;
    }

    /// <summary>Appends to StandIn.Log; prints nothing.</summary>
    public static class Debug
    {
        public static void Log(object message) => Add(message == null ? "Null" : message.ToString());
        public static void LogError(object message) => Add("ERROR: " + message);
        public static void LogException(Exception exception) => Add("EXCEPTION: " + exception);

        static void Add(string line)
        {
            lock (StandIn.Log)
            {
                StandIn.Log.Add(line);
            }
        }
    }

    public static class Application
    {
        /// <summary>The folder named by STANDIN_DATA, else "game" in the temp folder; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("STANDIN_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Reachable only while STANDIN_NET names an existing folder.</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                return StandIn.Net != null ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
        }

        /// <summary>
        /// A fixed value in this stub; Unity reports the version set for the build.
        /// </summary>
        public static string version => "1.0";
        /// <summary>
        /// Always English in this stub, whereas Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        /// <summary>
        /// Only logs the URL in this stub; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            // Here this is a SHA-1 of the machine and user names, so it stays the same for each
            // machine and account; Unity derives it from the device.
            get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant(); }
        }

        public static string deviceModel => "StandIn";
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>Fed only by StandIn's input commands, one queued step per frame; touches do not move the mouse.</summary>
    public static class Input
    {
        internal static readonly List<Touch> list = new List<Touch>();
        internal static readonly Queue<Action> steps = new Queue<Action>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        internal static bool down;

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => list.Count;
        public static Touch GetTouch(int index) => list[index];
        /// <summary>
        /// Only button 0 ever reports a press in this stub; Unity also reports the other mouse
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        /// <summary>Began/Moved become Stationary and Ended touches go, then the next queued step applies.</summary>
        internal static void Step()
        {
            down = false;
            keys.Clear();
            keys.UnionWith(nextKeys);
            nextKeys.Clear();
            list.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < list.Count; i++)
            {
                list[i] = new Touch { fingerId = list[i].fingerId, position = list[i].position, phase = TouchPhase.Stationary };
            }
            if (steps.Count > 0)
            {
                steps.Dequeue()();
            }
        }

        internal static void SetTouch(TouchPhase phase, Vector2 position)
        {
            Vector2 old = list.Count > 0 ? list[0].position : position;
            list.Clear();
            list.Add(new Touch { phase = phase, position = position, deltaPosition = position - old });
        }

        internal static void Reset()
        {
            list.Clear();
            steps.Clear();
            keys.Clear();
            nextKeys.Clear();
            down = false;
            mousePosition = Vector3.zero;
        }
    }
}
