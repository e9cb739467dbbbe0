/*
 * Saves SaveFileData to a JSON file and loads it back. Write turns each slot into a dictionary
 * through SlotToJson and writes all the text in one call. Read parses the text and rebuilds the
 * slots through SlotFromJson in file order. Both converters must agree on keys; the progression
 * and pref sections are written only when non-null and read only when their key is present, while
 * unlockedLevelNames is always written and always required.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Reads and writes the save slots (SaveFileData) as one JSON file. MiniJSON writes only
/// dictionaries, lists and plain values, so each slot is converted by hand; parts a slot never had
/// stay null.
/// </summary>
public class SaveGameWriter
{
    /// <summary>
    /// The slots in the file, or no slots when there is no file yet.
    /// </summary>
    public static SaveFileData Read(string path)
    {
        // Slots are added straight to file.saveSlots below, so Read depends on the constructor
        // creating that list.
        SaveFileData file = new SaveFileData();
        if (!File.Exists(path))
            return file;

        Dictionary<string, object> json = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(path));

        // Convert.ToInt32 accepts whatever numeric type the parser boxed the number as, where a
        // direct (int) cast would throw.
        file.currentSlot = Convert.ToInt32(json["currentSlot"]);
        foreach (object slot in (List<object>)json["saveSlots"])
        {
            file.saveSlots.Add(SlotFromJson((Dictionary<string, object>)slot));
        }
        return file;
    }

    public static void Write(string path, SaveFileData file)
    {
        List<object> slots = new List<object>();
        foreach (SaveSlotData slot in file.saveSlots)
        {
            slots.Add(SlotToJson(slot));
        }

        Dictionary<string, object> json = new Dictionary<string, object>();
        json["currentSlot"] = file.currentSlot;
        json["saveSlots"] = slots;

        // The whole file is replaced on each write, so every slot must be in file.saveSlots.
        File.WriteAllText(path, MiniJSON.Json.Serialize(json));
    }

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

        // JSON object keys must be strings, so an int level key such as 3 is written as "3" and
        // parsed back by int.Parse in SlotFromJson.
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
        // The (bool) unboxing needs the stored value to be a JSON boolean; a missing key throws
        // KeyNotFoundException.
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
            // The list comes back holding parser values, for example numbers as the parser's own
            // numeric type, not the element types that were written; "as" gives null if the value
            // is not a list.
            slot.gameProgressionData.LevelsCompleted = progression["LevelsCompleted"] as List<object>;
        }

        if (json.ContainsKey("prefData"))
        {
            slot.prefData = new List<GamePrefData>();
            foreach (object p in (List<object>)json["prefData"])
            {
                Dictionary<string, object> pref = (Dictionary<string, object>)p;
                // Any name, type or value not stored as a JSON string becomes null here.
                slot.prefData.Add(new GamePrefData(pref["name"] as string, pref["type"] as string, pref["value"] as string));
            }
        }

        foreach (KeyValuePair<string, object> level in (Dictionary<string, object>)json["unlockedLevelNames"])
        {
            // The indexer overwrites on repeat, so keys such as "3" and "03" both land on level 3
            // and the later one in enumeration order wins.
            slot.unlockedLevelNames[int.Parse(level.Key)] = level.Value as string;
        }

        return slot;
    }
}
