using UnityEngine;

/// <summary>
/// Shows each character's own objects: after a camera switch only the objects of the character now
/// followed are drawn. Objects marked temporary are drawn while the level's temporary visibility
/// is on (set by ObjectsVisibilityTrigger).
/// </summary>
public class VisibilityManager : MonoBehaviour
{
    public enum Character
    {
        Father,
        Son
    }

    private static VisibilityManager instance = null;

    /// <summary>
    /// Drawn only while the camera follows the father.
    /// </summary>
    public GameObject[] FatherObjects = new GameObject[0];

    /// <summary>
    /// Drawn only while the camera follows the son.
    /// </summary>
    public GameObject[] SonObjects = new GameObject[0];

    /// <summary>
    /// Drawn only while temporary visibility is on.
    /// </summary>
    public GameObject[] TemporaryObjects = new GameObject[0];

    public bool TemporaryVisibility { get; private set; }

    /// <summary>
    /// Callers never check for null, so a level without a manager gets an empty one.
    /// </summary>
    public static VisibilityManager GetInstance()
    {
        if (instance == null)
            instance = new GameObject("VisibilityManager").AddComponent<VisibilityManager>();
        return instance;
    }

    void Awake()
    {
        instance = this;
        SetVisible(TemporaryObjects, TemporaryVisibility);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void CameraSwitch(Character character)
    {
        SetVisible(FatherObjects, character == Character.Father);
        SetVisible(SonObjects, character == Character.Son);
    }

    public void SetTemporaryVisibility(bool activate)
    {
        TemporaryVisibility = activate;
        SetVisible(TemporaryObjects, activate);
    }

    private static void SetVisible(GameObject[] objects, bool visible)
    {
        foreach (GameObject obj in objects)
        {
            if (obj == null)
                continue;
            foreach (Renderer r in obj.GetComponentsInChildren<Renderer>())
                r.enabled = visible;
        }
    }
}
