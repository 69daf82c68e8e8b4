/// <summary>How a character dies.</summary>
public enum DeathState { Crumble }
