// Stand-in for the Unity engine: GameObject - components, layer, activation and the Unity-4 shortcuts.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal List<Component> components = new List<Component>();
        internal bool inScene;
        Transform _transform;
        bool _active = true;
        /// <summary>
        /// Any int is accepted here; Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) {
            this.name = name;
            inScene = !Host.BuildingPrefabs;
            Type transformType = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform);
            AddTransform((Transform)Activator.CreateInstance(transformType));
            foreach (Type t in components) if (t != transformType) AddComponent(t);
        }
        // A copy made by Instantiate: always a scene object; components are added by the caller.
        internal GameObject(GameObject src, Transform parent) {
            name = src.name; layer = src.layer; _active = src._active; inScene = true;
            AddTransform((Transform)Activator.CreateInstance(src.transform.GetType(), true));
            if (parent != null) { transform.parent_ = parent; parent.children.Add(transform); }
        }
        void AddTransform(Transform t) {
            t.go = this; _transform = t; components.Add(t);
            if (inScene) Host.sceneObjects.Add(this);
        }

        public Transform transform => _transform;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent_ is null || transform.parent_.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (value == _active) return;
            bool was = activeInHierarchy;
            _active = value;
            if (!inScene || was == activeInHierarchy) return;
            if (value) WakeTree(); else SleepTree();
        }
        void WakeTree() {
            Wake();
            foreach (Transform ch in transform.children.ToArray()) if (ch.gameObject._active) ch.gameObject.WakeTree();
        }
        void SleepTree() {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken) {
                    if (mb.enabled) Host.Send(mb, "OnDisable", null);
                    mb.StopAllCoroutines();
                }
            foreach (Transform ch in transform.children.ToArray()) if (ch.gameObject._active) ch.gameObject.SleepTree();
        }
        // Awake (once) then OnEnable for every behaviour, if this scene object is active.
        internal void Wake() {
            foreach (Component c in components.ToArray()) Wake(c);
        }
        internal void Wake(Component c) {
            if (!inScene || destroyed || !activeInHierarchy || !(c is MonoBehaviour mb)) return;
            if (!mb.awoken) { mb.awoken = true; Host.Send(mb, "Awake", null); }
            if (mb.enabled && !mb.destroyed) Host.Send(mb, "OnEnable", null);
        }
        internal void MarkDestroyed() {
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() {
            var list = new List<T>();
            foreach (Component c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive) {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components) if (c is T t) list.Add(t);
            foreach (Transform ch in transform.children) ch.gameObject.Collect(list, includeInactive);
        }
        /// <summary>
        /// Parents are searched whether active or not, while Unity's GetComponentInParent without
        /// includeInactive skips inactive objects.
        /// </summary>
        public T GetComponentInParent<T>() {
            for (Transform t = transform; t != null; t = t.parent_) {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        // Sends a message (e.g. OnTriggerEnter) to every enabled MonoBehaviour of this object.
        internal void SendMessageToComponents(string message, object arg) {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) Host.Send(mb, message, arg);
        }

        public Renderer renderer => GetComponent<Renderer>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Animation animation => GetComponent<Animation>();
        public Collider collider => GetComponent<Collider>();
        public Camera camera => GetComponent<Camera>();
        public Light light => GetComponent<Light>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
    }
}
