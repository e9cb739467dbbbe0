using UnityEngine;

/// <summary>
/// Placed once in each level: the rectangle the cameras are kept inside.
/// </summary>
public class LevelAttributes : MonoBehaviour
{
    private static LevelAttributes instance = null;

    /// <summary>
    /// The level's bounds in world units; the cameras clamp to xMin/xMax and yMin/yMax.
    /// </summary>
    public Rect bounds;

    void Awake()
    {
        instance = this;
    }

    public static LevelAttributes GetInstance()
    {
        if (!instance)
        {
            instance = (LevelAttributes)FindObjectOfType(typeof(LevelAttributes));
            if (!instance)
                Debug.LogError("There is no LevelAttributes in the level.");
        }
        return instance;
    }
}
