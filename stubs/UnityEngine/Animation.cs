// Stand-in for the Unity engine: legacy Animation with named clips that only time things (no art).
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class AnimationClip : Object {
        public float length;
    }

    // One clip's play state; time runs with game time at speed, and the state stops (rewound) at the clip's end.
    public class AnimationState {
        public string name;
        public AnimationClip clip;
        internal bool playing;
        float baseTime, _speed = 1f;
        double baseAt;
        public float length => clip.length;
        public float speed { get => _speed; set { time = time; _speed = value; } }
        public float time {
            get { Check(); return playing ? baseTime + (float)(Host.now - baseAt) * _speed : baseTime; }
            set { Check(); baseTime = value; baseAt = Host.now; }
        }
        internal bool isPlaying { get { Check(); return playing; } }
        void Check() {
            if (!playing) return;
            float t = baseTime + (float)(Host.now - baseAt) * _speed;
            // Reaching the clip's end always stops and rewinds the state, because this stub has no
            // wrap mode; in Unity a clip with a looping wrap mode keeps playing.
            if (_speed > 0 && t >= length || _speed < 0 && t <= 0) { playing = false; baseTime = 0; }
        }
        internal void Play() { time = time; playing = true; }
        internal void Stop() { playing = false; baseTime = 0; }
    }

    public class Animation : Behaviour {
        public AnimationClip clip;
        public List<AnimationClip> clips = new List<AnimationClip>();
        public List<string> clipNames = new List<string>();
        [NonSerialized] Dictionary<string, AnimationState> states;

        public void AddClip(AnimationClip c, string newName) {
            clips.Add(c); clipNames.Add(newName);
        }
        public AnimationClip GetClip(string name) {
            int i = clipNames.IndexOf(name);
            return i >= 0 ? clips[i] : clip != null && clip.name == name ? clip : null;
        }
        public AnimationState this[string name] {
            get {
                if (states == null) states = new Dictionary<string, AnimationState>();
                if (!states.TryGetValue(name, out AnimationState s)) {
                    AnimationClip c = GetClip(name);
                    if (c == null) return null;
                    states[name] = s = new AnimationState { name = name, clip = c };
                }
                return s;
            }
        }
        public bool Play() => clip != null && Play(clips.Contains(clip) ? clipNames[clips.IndexOf(clip)] : clip.name);
        public bool Play(string name) {
            AnimationState s = this[name];
            if (s == null) {
                Host.errors.Add("The animation state " + name + " could not be played because it couldn't be found!");
                return false;
            }
            if (states != null) foreach (AnimationState o in states.Values) if (o != s) o.Stop();
            s.Play();
            return true;
        }
        public void Stop() { if (states != null) foreach (AnimationState o in states.Values) o.Stop(); }
        public bool isPlaying { get { if (states != null) foreach (AnimationState o in states.Values) if (o.isPlaying) return true; return false; } }
        public bool IsPlaying(string name) => this[name]?.isPlaying ?? false;
    }
}
