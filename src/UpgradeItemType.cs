/// <summary>Kind of a trophy item (inspector only).</summary>
public enum UpgradeItemType { None }
