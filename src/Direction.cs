/// <summary>A hop direction on the slice grid.</summary>
public enum Direction { None, Forward, Back, Left, Right }
