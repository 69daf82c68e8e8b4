using UnityEngine;

/// <summary>Plays named game sounds through the engine's audio; PrefabFactory makes one clip per SoundType.</summary>
public static class SoundsManager
{
    public static AudioClip[] clips;

    public static void PlaySound(SoundType sound, float volume = 1f)
    {
        if (sound != SoundType.NONE)
            AudioSource.PlayClipAtPoint(clips[(int)sound], Vector3.zero, volume);
    }
}
