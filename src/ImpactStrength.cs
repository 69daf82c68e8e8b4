/// <summary>How hard a hit on an obstacle is, weakest first (see Obstacle.breaksAt).</summary>
public enum ImpactStrength { Low, High, All }
