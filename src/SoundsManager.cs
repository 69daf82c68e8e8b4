using System.Collections.Generic;

/// <summary>Plays named game sounds; here it records them in played.</summary>
public static class SoundsManager
{
    public static List<SoundType> played = new List<SoundType>();

    public static void PlaySound(SoundType t, float volume = 1f)
    {
        if (t != SoundType.NONE)
            played.Add(t);
    }
}
