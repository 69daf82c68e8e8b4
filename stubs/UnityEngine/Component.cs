// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Component : Object {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        /// <summary>
        /// Nothing here checks destroyed, so a destroyed component still reaches its object and
        /// transform; Unity throws MissingReferenceException instead.
        /// </summary>
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public Renderer renderer => go.renderer;
        public AudioSource audio => go.audio;
        public Animation animation => go.animation;
        public Collider collider => go.collider;
        public Camera camera => go.camera;
        public Light light => go.light;
        public ParticleSystem particleSystem => go.particleSystem;
        public Rigidbody rigidbody => go.rigidbody;
    }

    public class Behaviour : Component {
        bool _enabled = true;
        public bool enabled {
            get => _enabled;
            set {
                if (value == _enabled) return;
                _enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy && !destroyed)
                    Host.Send(mb, value ? "OnEnable" : "OnDisable", null);
            }
        }
        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            if (!gameObject.activeInHierarchy) {
                Host.errors.Add("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Host.coroutines.Add(c);
            c.Move();
            return c;
        }
        public Coroutine StartCoroutine(string methodName, object value = null) {
            var m = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (m == null) { Host.errors.Add("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine((IEnumerator)r);
        }
        public void StopAllCoroutines() {
            foreach (Coroutine c in Host.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true;
        }
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A running coroutine; waits on null (one frame), WaitForSeconds (game time) or another Coroutine.
    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitFor;
        double until;
        int frame = -1;

        internal void Advance() {
            if (done || frame == Host.stamp) return; // moved already this frame (just started)
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { done = true; return; }
            if (waitFor is Coroutine other && !other.done) return;
            if (waitFor is WaitForSeconds && Host.now < until - 1e-5) return;
            Move();
        }
        internal void Move() {
            frame = Host.stamp;
            while (stack.Count > 0) {
                object cur;
                try {
                    if (!stack.Peek().MoveNext()) { stack.Pop(); continue; }
                    cur = stack.Peek().Current;
                } catch (Exception e) { Host.Exception(e); done = true; return; }
                waitFor = cur;
                if (cur is WaitForSeconds w) until = Host.now + w.seconds;
                else if (cur is IEnumerator e) { stack.Push(e); continue; }
                return;
            }
            done = true;
        }
    }
}
