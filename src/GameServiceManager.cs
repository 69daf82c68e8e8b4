/*
 * Keeps one lazily created instance that counts kills and stores unlocked achievements. Unlocking
 * an achievement that is already unlocked leaves the set unchanged.
 */
using System.Collections.Generic;

/// <summary>Counts kills and keeps the unlocked achievements.</summary>
public class GameServiceManager
{
    private static GameServiceManager instance;
    public static GameServiceManager Instance
    {
        get
        {
            // The instance is created on the first read of Instance.
            if (instance == null)
                instance = new GameServiceManager();
            return instance;
        }
    }

    public int kills;
    public HashSet<AchievementType> unlocked = new HashSet<AchievementType>();

    public void RecordKill()
    {
        kills++;
    }

    public void UnlockAchievement(AchievementType achievement)
    {
        unlocked.Add(achievement);
    }

    public class TopScore
    {
    }
}
