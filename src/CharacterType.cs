/// <summary>Character a trophy item belongs to (inspector only).</summary>
public enum CharacterType { None }
