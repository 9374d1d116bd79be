// Stand-in for the Unity engine: Time, Debug, Application and Gizmos.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;
        internal static double unscaledTimeD;
        static float scale = 1f;

        public static float time { get { return (float)timeD; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        internal static void Reset()
        {
            timeD = 0;
            unscaledTimeD = 0;
            scale = 1f;
            deltaTime = 0;
            unscaledDeltaTime = 0;
            frameCount = 0;
        }
    }

    // Lines go to standard output.
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        public static void LogException(Exception exception)
        {
            Engine.Errors.Add(exception);
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin-persistent");

        /// <summary>
        /// Unity's persistentDataPath is read-only and chosen by the platform; here it is a
        /// temporary folder that can be set and is created on each read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }
    }

    // Nothing is drawn.
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
