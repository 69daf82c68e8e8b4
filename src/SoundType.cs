/// <summary>Sounds played through SoundsManager; NONE plays nothing.</summary>
public enum SoundType { NONE, EXPLOSION }
