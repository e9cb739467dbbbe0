using UnityEngine;

/// <summary>
/// Writes the text for Key into the UILabel beside it. Texts are keyed by their English wording,
/// the only language this build carries, so the key is the text shown.
/// </summary>
public class LocalizedObject : MonoBehaviour
{
    /// <summary>
    /// The label's text before localization.
    /// </summary>
    public string startText;
    public string Key;

    /// <summary>
    /// The text the last Localize wrote, or null before the first.
    /// </summary>
    private string localizedText;

    void Awake()
    {
        if (string.IsNullOrEmpty(startText))
        {
            startText = GetComponent<UILabel>().text;
        }
        if (string.IsNullOrEmpty(Key))
        {
            Key = startText;
        }
    }

    void Start()
    {
        Localize();
    }

    /// <summary>
    /// Text written straight to the label since the last Localize (HUDManager's ":ON" and ":OFF")
    /// becomes the new key.
    /// </summary>
    public void Localize()
    {
        UILabel label = GetComponent<UILabel>();
        if (localizedText != null && label.text != localizedText)
        {
            Key = label.text;
        }
        localizedText = Key;
        label.text = localizedText;
    }
}
