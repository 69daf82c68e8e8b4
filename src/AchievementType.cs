/// <summary>Achievements unlocked through GameServiceManager.</summary>
public enum AchievementType { SMELLBAD }
