/*
 * Plays a creak clip on each collision while its audio source is idle, cycling through the clips
 * from a random starting index.
 */
using UnityEngine;

public class SwingCreaker : MonoBehaviour {
    public AudioClip[] creakSounds;

    int creakSoundIndex;

    void Awake() {
        creakSoundIndex = Random.Range(0, creakSounds.Length);
    }

    void OnCollisionEnter() {
        if(audio != null && !audio.isPlaying && creakSounds.Length > 0) {
            audio.PlayOneShot(creakSounds[creakSoundIndex]);
            creakSoundIndex = (creakSoundIndex + 1) % creakSounds.Length;
        }
    }
}
