// Stand-in for the Unity engine: Time, Random, Debug, Application, Resources, Screen and SerializeField.
using System;

namespace UnityEngine {
    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Random {
        /// <summary>
        /// The generator starts from seed 0, so every run gives the same sequence until seed is
        /// set, unlike Unity, which seeds randomly at startup.
        /// </summary>
        static System.Random rng = new System.Random(0);
        static int _seed;
        public static int seed { get => _seed; set { _seed = value; rng = new System.Random(value); } }
        // int: max excluded, min when max <= min. float: max included.
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (max - min) * (rng.Next(0, 16777217) / 16777216f);
        public static Quaternion rotation {
            get {
                Vector3 axis;
                do axis = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (axis.sqrMagnitude < 1e-4f || axis.sqrMagnitude > 1f);
                return Quaternion.AngleAxis(Range(0f, 360f), axis);
            }
        }
    }

    public static class Debug {
        public static void Log(object message) {
            string s = message == null ? "Null" : message.ToString();
            Host.log.Add(s);
            if (Host.echoLog) Console.WriteLine(s);
        }
    }

    public class AsyncOperation { }

    public static class Application {
        // Queued; the host carries it out at the end of the frame.
        public static void LoadLevel(string name) { Host.pendingLevel = name; }
        public static AsyncOperation LoadLevelAsync(string name) { Host.pendingLevel = name; return new AsyncOperation(); }
    }

    public static class Resources {
        public static Object Load(string path) => Host.LoadResource(path);
    }

    public static class Screen {
        public static int width = 1024;
        public static float dpi = 96;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
