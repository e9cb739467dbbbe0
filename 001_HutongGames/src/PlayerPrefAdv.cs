using UnityEngine;
using System;


/// <summary>
/// Wraps one PlayerPrefs key. Bool is stored as an int 0 or 1, and every other type is stored as a
/// MiniJSON string.
/// </summary>
public class PlayerPrefAdv<T>
{
    private string _name;

    public PlayerPrefAdv(string name)
    {
        _name = name;
    }

    public T Get()
    {
        if (typeof(T) == typeof(bool))
        {
            return (T)((object)(PlayerPrefs.GetInt(_name, 0) == 0 ? false : true));
        }

        var data = PlayerPrefs.GetString(_name, string.Empty);
        var res = string.IsNullOrEmpty(data) ? null : MiniJSON.Json.Deserialize(data);

        // MiniJSON returns Dictionary<string, object> or List<object>, so T must be exactly that
        // type to read back; numbers come back as long or double and are converted to a primitive
        // T. Otherwise a new T is returned, which needs a parameterless
        // constructor.
        if (res != null && res.GetType() == typeof(T))
        {
            return (T)res;
        }
        else if (res is IConvertible && typeof(T).IsPrimitive)
        {
            return (T)Convert.ChangeType(res, typeof(T));
        }

        return (T)Activator.CreateInstance(typeof(T));
    }

    public void Set(T Value)
    {
        if (typeof(T) == typeof(bool))
        {
            PlayerPrefs.SetInt(_name, ((bool)((object)Value)) ? 1 : 0);
        }
        else
        {
            PlayerPrefs.SetString(_name, MiniJSON.Json.Serialize(Value));
        }
        if (typeof(T) == typeof(bool))
        {
            TestFlight.Log("Prefab Set: {0}:{1}", _name, PlayerPrefs.GetInt(_name) == 0 ? false : true);
        }
        else
        {
            TestFlight.Log("Prefab set {0}:{1}", _name, PlayerPrefs.GetString(_name));
        }
    }


    /// <summary>
    /// Reads PlayerPrefs on every conversion.
    /// </summary>
    public static implicit operator T(PlayerPrefAdv<T> toConvert)
    {
        return toConvert.Get();
    }
}
