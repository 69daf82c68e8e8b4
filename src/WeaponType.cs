/// <summary>Kind of a weapon (inspector only).</summary>
public enum WeaponType { None }
