/*
 * Stores int, float and string values in PlayerPrefs while keeping a registry of each key it wrote
 * and that key's type. This lets values be exported to and restored from GamePrefData lists. The
 * registry is two parallel lists, persisted as JSON arrays under PREF_NAME and PREF_NAME +
 * "_Types". It is loaded lazily the first time Add, Clear or GetSavedData runs. Set writes a value
 * and registers it. GetSavedData reads every registered value back as text. SetSavedData clears
 * the registered keys, then writes the list back without cloud saves.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class OneGamePrefab 
{
   

    private const string PREF_NAME = "OneGamePrefabs";
    /// <summary>
    /// Entry i of this list pairs with entry i of AllPrefabsTypes. Both stay null until Initialize
    /// runs.
    /// </summary>
    private static List<string> AllPrefabs;
    private static List<string> AllPrefabsTypes;

    private static void Initialize()
    {
        // Both prefs hold JSON arrays. OfType drops any element that is not a string, and the
        // default array is used when a pref is absent.
        AllPrefabs = ((List<object>)MiniJSON.Json.Deserialize(PlayerPrefs.GetString(PREF_NAME, "[\"asd\"]"))).OfType<string>().ToList();
        AllPrefabsTypes = ((List<object>)MiniJSON.Json.Deserialize(PlayerPrefs.GetString(PREF_NAME + "_Types", "[\"asd\"]"))).OfType<string>().ToList();
        // Missing types are padded with "string". For example, 3 names and 1 type gives two added
        // "string" entries. A type list longer than the name list is left as it is.
        if (AllPrefabsTypes.Count <= AllPrefabs.Count)
        {
            while (AllPrefabsTypes.Count < AllPrefabs.Count)
            {
                AllPrefabsTypes.Add("string");   
            }
        }
    }
    
    private static void Add(string name, string type)
    { 

        if (AllPrefabs == null)
        {
            Initialize();
        }
    
        // A name already present keeps its position and only its type is overwritten, so a key's
        // type can change.
        int index = AllPrefabs.IndexOf(name);

        if (index == -1)
        {

            AllPrefabs.Add(name);
            AllPrefabsTypes.Add(type);
        }
        else
        {

            AllPrefabsTypes[index] = type;
        }
        
        // Both arrays are rewritten to PlayerPrefs on every Add.
        string[] newPrefabs = AllPrefabs.ToArray();
        PlayerPrefs.SetString(PREF_NAME, MiniJSON.Json.Serialize(newPrefabs));
        PlayerPrefs.SetString(PREF_NAME + "_Types", MiniJSON.Json.Serialize(AllPrefabsTypes.ToArray()));

    }
    
    public static void Delete(string prefKey)
    {  
        // Does nothing until the registry has been loaded, even when the key exists in
        // PlayerPrefs.
        if (AllPrefabs == null)
        {
            return;
        }
        
        for (int i = 0; i < AllPrefabs.Count; i++)
        {
            if (AllPrefabs[i] == prefKey)
            {
                // Removes the stored value and the first matching entry from both lists at the
                // same index, keeping them aligned.
                PlayerPrefs.DeleteKey(prefKey);
                AllPrefabs.RemoveAt(i);
                AllPrefabsTypes.RemoveAt(i);
                return;
            }
        }
    }
    
    public static void Clear()
    {
        if (AllPrefabs == null)
        {
            Initialize();
        }
        foreach (string value in AllPrefabs)
        {
            // The unlocked-levels key survives Clear. The registry lists keep every name.
            if ((LevelManager.UNLOCKED_LEVELS_KEY != value))
            {
                PlayerPrefs.DeleteKey(value);
            }
        }   
    }
    
    public static void Set<T>(string name, T val, bool saveToCloud = true)
    {
        // Only Int32, Single and String are handled. Any other T writes nothing and registers
        // nothing, yet the cloud save still runs when saveToCloud is true.
        switch (System.Type.GetTypeCode(typeof(T)))
        {
            case System.TypeCode.Int32:
                PlayerPrefs.SetInt(name, System.Convert.ToInt32(val));
                Add(name, "int");
                break;
            case System.TypeCode.Single:
                PlayerPrefs.SetFloat(name, System.Convert.ToSingle(val));
                Add(name, "float");
                break;
            case System.TypeCode.String:
                PlayerPrefs.SetString(name, System.Convert.ToString(val));
                Add(name, "string");
                break;
        }
        // Every call saves to the cloud unless false is passed, as SetSavedData and TotalPlayTime
        // do.
        if (saveToCloud)
            SaveSlotManager.sharedManager().SaveDataToCloud();
    }
    
    public static T Get< T >(string name, T defaultValue)
    {
        // A missing key returns the default. For strings an empty stored value does too: with ""
        // stored, Get("x", "none") returns "none".
        if (!PlayerPrefs.HasKey(name)) return defaultValue;
        if ( System.Type.GetTypeCode( typeof( T ) ) == System.TypeCode.String ) 
        {
            string value = Get<T>(name).ToString();
            if (value == string.Empty) return defaultValue;
        }
        return Get<T>(name);
    }
    
    public static T Get< T >(string name)
    {
        object result = null;
        switch ( System.Type.GetTypeCode( typeof( T ) ) )
        {
            case System.TypeCode.Int32:
                result = PlayerPrefs.GetInt(name);
                break;
            case System.TypeCode.Single:
                result = PlayerPrefs.GetFloat(name);
                break;
            case System.TypeCode.String:
                result = PlayerPrefs.GetString(name);
                break;
        }
        
        // For an unsupported T, result stays null and default(T) is returned. Otherwise the cast
        // unboxes the exact int, float or string that was read.
        if (result != null) return (T)result;
        else return default(T);
    }
    
    public static List<GamePrefData> GetSavedData()
    {
        if (AllPrefabs == null)
        {
            Initialize();
        }

        List<GamePrefData> data = new List<GamePrefData>();
        for (int i = 0; i < AllPrefabs.Count; i++)
        {
            // Entries with any other type name are skipped. Values are turned into text with
            // ToString.
            if (AllPrefabsTypes[i] == "string")
            {
                data.Add(new GamePrefData(AllPrefabs[i], AllPrefabsTypes[i], Get<string>(AllPrefabs[i])));
            }
            else if (AllPrefabsTypes[i] == "int")
            {
                data.Add(new GamePrefData(AllPrefabs[i], AllPrefabsTypes[i], Get<int>(AllPrefabs[i]).ToString()));
            }
            else if (AllPrefabsTypes[i] == "float")
            {
                data.Add(new GamePrefData(AllPrefabs[i], AllPrefabsTypes[i], Get<float>(AllPrefabs[i]).ToString()));
            }
        }
        return data;
    }
    
    public static void SetSavedData(List<GamePrefData> newData)
    {
        if (newData == null)
            return;
        
        // Clearing first means registered keys missing from newData are removed too, except the
        // unlocked-levels key.
        Clear();
        
        for (int i = 0; i < newData.Count; i++)
        {
            if (newData[i].type == "string")
            {
                Set<string>(newData[i].name, newData[i].value, false);
            } else if (newData[i].type == "int")
            {
                // int.Parse and float.Parse throw FormatException when the stored text is not a
                // number.
                Set<int>(newData[i].name, int.Parse(newData[i].value), false);
            } else if (newData[i].type == "float")
            {
                Set<float>(newData[i].name, float.Parse(newData[i].value), false);
            }
        }
    }

}
