// Stand-in for the Unity engine: audio clips and sources - nothing is heard, clip names are recorded in Host.sounds.
namespace UnityEngine {
    public class AudioClip : Object {
        public float length;
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        [System.NonSerialized] bool playing;
        [System.NonSerialized] double end;
        // A non-looping clip plays for its length of game time.
        public bool isPlaying => playing && (loop || Host.now < end);
        public void Play() {
            playing = clip != null;
            end = Host.now + (clip?.length ?? 0);
            if (playing) Host.sounds.Add(clip.name);
        }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip c) { if (c != null) Host.sounds.Add(c.name); }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) { if (c != null) Host.sounds.Add(c.name); }
    }
}
