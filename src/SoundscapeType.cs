/// <summary>Ambient soundscape of a zone.</summary>
public enum SoundscapeType { None }
