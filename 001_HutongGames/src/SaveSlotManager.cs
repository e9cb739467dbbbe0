using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Keeps the save slots (SaveFileData), which SaveGameWriter stores in a file under the persistent
/// data path. The live game state is in the prefs (OneGamePrefab and GameProgression);
/// SaveDataToCloud copies it into the current slot and SetCurrentSlotIndex copies a slot back.
/// There is no cloud service: the slots are written to the file only.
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
        saveFile = SaveGameWriter.Read(SaveFilePath);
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
    /// no data: it starts with nothing collected and no progression.
    /// </summary>
    public void SetCurrentSlotIndex(int slot)
    {
        saveFile.currentSlot = slot;
        SaveSlotData data = GetSlot(slot);

        OneGamePrefab.SetSavedData(data.prefData ?? new List<GamePrefData>());
        GameProgression.SetData(data.gameProgressionData ?? new GameProgressionData { LevelsCompleted = new List<object>() });

        SaveGameWriter.Write(SaveFilePath, saveFile);
    }

    /// <summary>
    /// Called at each level start with its build index: the level "continue" goes back to.
    /// </summary>
    public void SetCurrentSlotLastLevel(int buildIndex)
    {
        SaveSlotData data = CurrentSlot;
        data.lastLevel = buildIndex;
        data.used = true;

        SaveGameWriter.Write(SaveFilePath, saveFile);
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

        SaveGameWriter.Write(SaveFilePath, saveFile);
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
}
