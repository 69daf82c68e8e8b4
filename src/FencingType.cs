/// <summary>Kinds of fence row a slice can place.</summary>
public enum FencingType { Entrance, DoubleEntrance, Exit, DoubleExit, Interior }
