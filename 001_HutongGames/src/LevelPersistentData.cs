using UnityEngine;

/// <summary>
/// Per-level object that MainFlow creates (as "LPD", its child) when the scene has none.
/// </summary>
public class LevelPersistentData : MonoBehaviour
{
    private static LevelPersistentData instance = null;

    public static LevelPersistentData GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }
}
