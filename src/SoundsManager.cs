using UnityEngine;

/// <summary>Plays named game sounds through the engine's audio; PrefabFactory makes one clip per SoundType.</summary>
public static class SoundsManager
{
    public static AudioClip[] clips;

    public static void PlaySound(SoundType t, float volume = 1f)
    {
        if (t != SoundType.NONE)
            AudioSource.PlayClipAtPoint(clips[(int)t], Vector3.zero, volume);
    }
}
