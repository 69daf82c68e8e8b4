// Stand-in for the Unity engine: the host's part (not a Unity type) - frame loop, scenes, resources and logs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public static class Host {
        /// <summary>
        /// Every Step without an argument lasts this fixed time, 1/60 s by default, while Unity's
        /// deltaTime follows the real frame time.
        /// </summary>
        public static float frameTime = 1f / 60f;
        public static int frameCount;
        public static bool BuildingPrefabs;
        public static string loadedLevel;
        public static int levelLoads;
        public static bool echoLog = true;
        public static List<Exception> exceptions = new List<Exception>();
        public static List<string> errors = new List<string>();
        public static List<string> log = new List<string>();
        public static List<string> sounds = new List<string>();
        public static event Action FrameStarted;
        public static event Action Resetting;

        internal static List<GameObject> sceneObjects = new List<GameObject>();
        internal static double now;
        internal static int stamp; // counts Step calls; a coroutine moves at most once per stamp
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static string pendingLevel;

        public static void Reset(int seed = 0) {
            foreach (GameObject go in sceneObjects) go.MarkDestroyed();
            sceneObjects.Clear(); coroutines.Clear(); destroys.Clear(); scenes.Clear(); resources.Clear();
            exceptions.Clear(); errors.Clear(); log.Clear(); sounds.Clear();
            pendingLevel = null; loadedLevel = null; levelLoads = 0; frameCount = 0; BuildingPrefabs = false;
            now = 0; Time.time = 0; Time.deltaTime = frameTime;
            // Random starts from a fixed seed, 0 unless given, so runs repeat; Unity seeds Random
            // differently on each launch.
            Random.seed = seed;
            // Screen gets fixed values here, while Unity reports the real display's size and dpi.
            Screen.width = 1024; Screen.dpi = 96;
            EventSystems.EventSystem.current = null;
            Cloud.Analytics.UnityAnalytics.startedProjectId = null;
            Resetting?.Invoke();
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
        internal static Object LoadResource(string path) => resources.TryGetValue(path, out Object o) ? o : null;

        public static void Step() { Step(frameTime); }
        public static void Run(float seconds) {
            double end = now + seconds - 1e-6;
            while (now < end) Step();
        }

        public static void Step(float dt) {
            Time.deltaTime = dt; stamp++;
            FrameStarted?.Invoke();
            // Start: loop, so objects made during Start also start before their first Update.
            for (bool any = true; any;) {
                any = false;
                foreach (MonoBehaviour mb in Behaviours())
                    if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed) {
                        any = true; mb.started = true;
                        if (Send(mb, "Start", null) is IEnumerator e) mb.StartCoroutine(e);
                    }
            }
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "Update", null);
            foreach (Coroutine c in coroutines.ToArray()) c.Advance();
            coroutines.RemoveAll(c => c.done);
            // Physics steps after Update and coroutines in this loop; in Unity the physics step
            // and its trigger messages come before Update.
            Physics.Step(dt);
            for (var due = Due(); due.Count > 0; due = Due()) foreach (var d in due) DestroyNow(d.Key);
            sceneObjects.RemoveAll(g => g.destroyed);
            if (pendingLevel != null) {
                string name = pendingLevel; pendingLevel = null;
                if (scenes.TryGetValue(name, out Action build)) {
                    foreach (GameObject go in sceneObjects.ToArray()) if (go.transform.parent is null) DestroyNow(go);
                    sceneObjects.Clear(); coroutines.Clear(); destroys.Clear();
                    loadedLevel = name; levelLoads++;
                    build();
                } else errors.Add("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
            }
            now += dt; Time.time = (float)now; Time.deltaTime = dt; frameCount++;
        }

        static List<MonoBehaviour> Behaviours() {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in sceneObjects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        static List<KeyValuePair<Object, double>> Due() {
            var due = destroys.FindAll(d => d.Value <= now + 1e-6);
            destroys.RemoveAll(d => d.Value <= now + 1e-6);
            return due;
        }

        internal static void Destroy(Object obj, float t) {
            if (obj is null || obj.destroyed) return;
            destroys.Add(new KeyValuePair<Object, double>(obj, now + t));
        }

        internal static void DestroyNow(Object obj) {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go) {
                foreach (Transform ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject);
                foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb) Ending(mb);
                if (go.transform.parent is Transform p) p.children.Remove(go.transform);
                go.MarkDestroyed();
            } else if (obj is Transform) {
                errors.Add("Can't destroy Transform component of '" + obj.name + "'.");
            } else if (obj is Component comp) {
                if (comp is MonoBehaviour mb) Ending(mb);
                comp.gameObject.components.Remove(comp);
                comp.destroyed = true;
            } else obj.destroyed = true;
        }

        static void Ending(MonoBehaviour mb) {
            if (!mb.awoken) return;
            if (mb.isActiveAndEnabled) Send(mb, "OnDisable", null);
            mb.StopAllCoroutines();
            Send(mb, "OnDestroy", null);
        }

        // Messages: found on the runtime type (most-derived declaration, any access, 0 or 1 parameter).
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static object Send(MonoBehaviour mb, string message, object arg) {
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m)) {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == message && mi.GetParameters().Length <= 1) { m = mi; break; }
                methods[(type, message)] = m;
            }
            if (m == null) return null;
            try {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            } catch (TargetInvocationException e) { Exception(e.InnerException); }
            return null;
        }

        internal static void Exception(Exception e) {
            exceptions.Add(e);
            Console.WriteLine("Exception: " + e);
        }
    }
}
