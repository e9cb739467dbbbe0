/*
 * Plain save-data containers. SaveFileData holds the slot list and a current slot number.
 * GamePrefData holds one name, type and value entry as produced by OneGamePrefab.GetSavedData.
 */
using System.Collections.Generic;
using UnityEngine;



public class SaveFileData
{
    public int currentSlot = 0;
    
    public List<SaveSlotData> saveSlots = new List<SaveSlotData>();
}


//holds a saved Game pref
public class GamePrefData
{
    public string name;
    
    public string type;
    
    public string value;

    
    /// <summary>
    /// Leaves name, type and value null.
    /// </summary>
    public GamePrefData() {}
    
    //creates a saved Game pref
    public GamePrefData(string prefName, string prefType, string prefValue)
    {
        name = prefName;
        value = prefValue;
        type = prefType;
    }
}
