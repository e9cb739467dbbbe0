// Stand-in for the game's Steam achievements service: achievements are set, read, cleared and stored in memory.
using System.Collections.Generic;

public class SteamManager
{
    private static SteamManager instance;

    private readonly HashSet<string> achieved = new HashSet<string>();
    private readonly HashSet<string> stored = new HashSet<string>();

    /// <summary>The one manager; never null.</summary>
    public static SteamManager sharedManager()
    {
        if (instance == null)
        {
            instance = new SteamManager();
        }
        return instance;
    }

    /// <summary>The achievements as last sent with StoreStats.</summary>
    public IEnumerable<string> StoredAchievements { get { return stored; } }

    public void SetAchievement(string id)
    {
        achieved.Add(id);
    }

    public bool GetAchievementStatus(string id)
    {
        return achieved.Contains(id);
    }

    public void ClearAchievement(string id)
    {
        achieved.Remove(id);
    }

    /// <summary>Sends the changes made since the last call.</summary>
    public void StoreStats()
    {
        stored.Clear();
        stored.UnionWith(achieved);
    }
}
