/// <summary>What a shot passes through: NONE stops at the first enemy, ENEMIES passes enemies, ALL also passes obstacles.</summary>
public enum Piercing { NONE, ENEMIES, ALL }
