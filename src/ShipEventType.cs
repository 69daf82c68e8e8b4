/// <summary>What a starship trigger starts.</summary>
public enum ShipEventType { Landing, Takeoff }
