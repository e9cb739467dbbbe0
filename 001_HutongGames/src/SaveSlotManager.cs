using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Keeps the save slots (SaveFileData) in a file under the persistent data path. The live game
/// state is in the prefs (OneGamePrefab and GameProgression); SaveDataToCloud copies it into the
/// current slot and SetCurrentSlotIndex copies a slot back. There is no cloud service: the slots
/// are written to the file only.
/// </summary>
public class SaveSlotManager : MonoBehaviour
{
    public const string SAVE_FILE_NAME = "SaveSlots.json";

    private static SaveSlotManager sharedInstance = null;

    /// <summary>
    /// Never null: created on first use and kept across scene loads, reading the slots from the file.
    /// </summary>
    public static SaveSlotManager sharedManager()
    {
        if (sharedInstance == null)
        {
            GameObject managerObject = new GameObject("SaveSlotManager");
            DontDestroyOnLoad(managerObject);
            sharedInstance = managerObject.AddComponent<SaveSlotManager>();
        }
        return sharedInstance;
    }

    private SaveFileData saveFile;

    void Awake()
    {
        saveFile = ReadSaveFile();
    }

    public int CurrentSlotIndex
    {
        get
        {
            return saveFile.currentSlot;
        }
    }

    public SaveSlotData CurrentSlot
    {
        get
        {
            return GetSlot(saveFile.currentSlot);
        }
    }

    public List<SaveSlotData> SaveSlots
    {
        get
        {
            return saveFile.saveSlots;
        }
    }

    private static string SaveFilePath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, SAVE_FILE_NAME);
        }
    }

    /// <summary>
    /// Makes the slot current and loads its prefs and progression into the game. An unused slot holds
    /// no data and leaves them as they are.
    /// </summary>
    public void SetCurrentSlotIndex(int slot)
    {
        saveFile.currentSlot = slot;
        SaveSlotData data = GetSlot(slot);

        OneGamePrefab.SetSavedData(data.prefData);
        GameProgression.SetData(data.gameProgressionData);

        WriteSaveFile();
    }

    /// <summary>
    /// Called at each level start with its build index: the level "continue" goes back to.
    /// </summary>
    public void SetCurrentSlotLastLevel(int buildIndex)
    {
        SaveSlotData data = CurrentSlot;
        data.lastLevel = buildIndex;
        data.used = true;

        WriteSaveFile();
    }

    /// <summary>
    /// Copies the prefs, the progression and the unlocked levels into the current slot and writes
    /// the slots. OneGamePrefab.Set calls this, so it must never call Set with saveToCloud.
    /// </summary>
    public void SaveDataToCloud()
    {
        SaveSlotData data = CurrentSlot;
        data.used = true;
        data.prefData = OneGamePrefab.GetSavedData();
        data.gameProgressionData = GameProgression.GetData();

        data.unlockedLevelNames = new Dictionary<int, string>();
        foreach (KeyValuePair<string, object> level in LevelManager.GetUnlockedLevels())
        {
            data.unlockedLevelNames[int.Parse(level.Key)] = level.Value as string;
        }

        WriteSaveFile();
    }

    /// <summary>
    /// The slot at that index, adding empty slots up to it.
    /// </summary>
    private SaveSlotData GetSlot(int index)
    {
        while (saveFile.saveSlots.Count <= index)
        {
            SaveSlotData newSlot = new SaveSlotData();
            newSlot.name = "Slot " + (saveFile.saveSlots.Count + 1);
            saveFile.saveSlots.Add(newSlot);
        }
        return saveFile.saveSlots[index];
    }

    #region File

    private static SaveFileData ReadSaveFile()
    {
        if (!File.Exists(SaveFilePath))
            return new SaveFileData();

        Dictionary<string, object> json = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(SaveFilePath));

        SaveFileData file = new SaveFileData();
        file.currentSlot = Convert.ToInt32(json["currentSlot"]);
        foreach (object slot in (List<object>)json["saveSlots"])
        {
            file.saveSlots.Add(SlotFromJson((Dictionary<string, object>)slot));
        }
        return file;
    }

    private void WriteSaveFile()
    {
        List<object> slots = new List<object>();
        foreach (SaveSlotData slot in saveFile.saveSlots)
        {
            slots.Add(SlotToJson(slot));
        }

        Dictionary<string, object> json = new Dictionary<string, object>();
        json["currentSlot"] = saveFile.currentSlot;
        json["saveSlots"] = slots;

        File.WriteAllText(SaveFilePath, MiniJSON.Json.Serialize(json));
    }

    /// <summary>
    /// MiniJSON writes only dictionaries, lists and plain values, so each slot is converted by hand.
    /// Missing parts stay null, as in a slot never saved.
    /// </summary>
    private static Dictionary<string, object> SlotToJson(SaveSlotData slot)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json["name"] = slot.name;
        json["used"] = slot.used;
        json["lastLevel"] = slot.lastLevel;

        if (slot.gameProgressionData != null)
        {
            Dictionary<string, object> progression = new Dictionary<string, object>();
            progression["TrinityReached"] = slot.gameProgressionData.TrinityReached;
            progression["RavenReached"] = slot.gameProgressionData.RavenReached;
            progression["BearReached"] = slot.gameProgressionData.BearReached;
            progression["NarwalReached"] = slot.gameProgressionData.NarwalReached;
            progression["LevelsCompleted"] = slot.gameProgressionData.LevelsCompleted;
            json["gameProgressionData"] = progression;
        }

        if (slot.prefData != null)
        {
            List<object> prefs = new List<object>();
            foreach (GamePrefData pref in slot.prefData)
            {
                Dictionary<string, object> p = new Dictionary<string, object>();
                p["name"] = pref.name;
                p["type"] = pref.type;
                p["value"] = pref.value;
                prefs.Add(p);
            }
            json["prefData"] = prefs;
        }

        Dictionary<string, object> unlocked = new Dictionary<string, object>();
        foreach (KeyValuePair<int, string> level in slot.unlockedLevelNames)
        {
            unlocked[level.Key.ToString()] = level.Value;
        }
        json["unlockedLevelNames"] = unlocked;

        return json;
    }

    private static SaveSlotData SlotFromJson(Dictionary<string, object> json)
    {
        SaveSlotData slot = new SaveSlotData();
        slot.name = json["name"] as string;
        slot.used = (bool)json["used"];
        slot.lastLevel = Convert.ToInt32(json["lastLevel"]);

        if (json.ContainsKey("gameProgressionData"))
        {
            Dictionary<string, object> progression = (Dictionary<string, object>)json["gameProgressionData"];
            slot.gameProgressionData = new GameProgressionData();
            slot.gameProgressionData.TrinityReached = (bool)progression["TrinityReached"];
            slot.gameProgressionData.RavenReached = (bool)progression["RavenReached"];
            slot.gameProgressionData.BearReached = (bool)progression["BearReached"];
            slot.gameProgressionData.NarwalReached = (bool)progression["NarwalReached"];
            slot.gameProgressionData.LevelsCompleted = progression["LevelsCompleted"] as List<object>;
        }

        if (json.ContainsKey("prefData"))
        {
            slot.prefData = new List<GamePrefData>();
            foreach (object p in (List<object>)json["prefData"])
            {
                Dictionary<string, object> pref = (Dictionary<string, object>)p;
                slot.prefData.Add(new GamePrefData(pref["name"] as string, pref["type"] as string, pref["value"] as string));
            }
        }

        foreach (KeyValuePair<string, object> level in (Dictionary<string, object>)json["unlockedLevelNames"])
        {
            slot.unlockedLevelNames[int.Parse(level.Key)] = level.Value as string;
        }

        return slot;
    }

    #endregion
}
