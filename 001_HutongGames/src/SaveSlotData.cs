using UnityEngine;
using System.Collections.Generic;

public class SaveSlotData
{
    public string name;                         // name of the save

    public bool used;                           // whether we've used save slot or not

    public int lastLevel;                       // last level

    public GameProgressionData gameProgressionData;     // game progression data

    /// <summary>
    /// Filled from OneGamePrefab.GetSavedData and restored with OneGamePrefab.SetSavedData.
    /// </summary>
    public List<GamePrefData> prefData;                 // game prefab data (Custom made Player Prefabs)

    public Dictionary<int, string> unlockedLevelNames = new Dictionary<int, string>();
}
