/*
 * Persists four story milestone flags and the list of completed level names in PlayerPrefs through
 * PlayerPrefAdv. RegisterLevel and PlayedLevel manage the level list. GetData and SetData copy all
 * five values to or from a GameProgressionData snapshot. SetData then flushes PlayerPrefs to disk.
 */
using System.Collections.Generic;

public static class GameProgression
{
    public static PlayerPrefAdv<bool> TrinityReached = new PlayerPrefAdv<bool>("TrinityReached");
    
    public static PlayerPrefAdv<bool> RavenReached = new PlayerPrefAdv<bool>("RavenReached");
    
	public static PlayerPrefAdv<bool> BearReached = new PlayerPrefAdv<bool>("BearReached");

	public static PlayerPrefAdv<bool> NarwalReached = new PlayerPrefAdv<bool>("NarwalReached");
	
	/// <summary>
	/// Stored as a JSON list. When nothing is stored, Get returns a new empty list.
	/// </summary>
	public static PlayerPrefAdv<List<object>> LevelsCompleted = new PlayerPrefAdv<List<object>>("LevelsCompleted");
	
	public static void RegisterLevel(string name)
	{
		List<object> temp = LevelsCompleted.Get();
		// The Contains check keeps names unique, but Set rewrites the whole JSON list on every
		// call, even when nothing was added.
		if (!temp.Contains(name))
		{
			temp.Add(name);
		}
		LevelsCompleted.Set(temp);
	}

	public static bool PlayedLevel(string name)
	{
		return LevelsCompleted.Get() != null && LevelsCompleted.Get().Contains(name);
	}
	
	public static GameProgressionData GetData()
	{
		// Each field is read from PlayerPrefs at copy time through PlayerPrefAdv's implicit
		// conversion.
		return new GameProgressionData()
		{
			TrinityReached = TrinityReached,
            RavenReached = RavenReached,
			BearReached = BearReached,
			NarwalReached = NarwalReached,
			LevelsCompleted = LevelsCompleted
		};
	}
	
	public static void SetData(GameProgressionData data)
	{
		// A null snapshot is logged and leaves every stored value unchanged.
		if (data == null)
		{
		  UnityEngine.Debug.Log("GameProgressionData is NULL");
			return ;
		}

        TrinityReached.Set(data.TrinityReached);
        RavenReached.Set(data.RavenReached);
		BearReached.Set(data.BearReached);
		NarwalReached.Set(data.NarwalReached);
		LevelsCompleted.Set(data.LevelsCompleted);

        // Flushes only after all five values have been written.
        UnityEngine.PlayerPrefs.Save();
	}
}
