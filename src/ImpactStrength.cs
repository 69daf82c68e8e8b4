/// <summary>How hard a hit on an obstacle is, weakest first.</summary>
public enum ImpactStrength { Low, High, All }
