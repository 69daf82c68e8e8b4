/// <summary>How a killed enemy is destroyed.</summary>
public enum DestructionEffect { None, Electricity, Fire, Laser, Explosion }
