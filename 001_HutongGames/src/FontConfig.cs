using UnityEngine;

/// <summary>
/// The font that labels made at run time use, and the factor their size is multiplied by.
/// </summary>
public static class FontConfig
{
    /// <summary>
    /// Resources path of the UI font prefab.
    /// </summary>
    private const string UIFontPath = "Fonts/UIFont";

    /// <summary>
    /// The UI font is drawn at its own size.
    /// </summary>
    private const float UIFontScale = 1f;

    private static UIFont currentUIFont;

    /// <summary>
    /// The UI font, loaded from Resources on first use. Null when the build carries none.
    /// </summary>
    public static UIFont GetCurrentUIFont()
    {
        if (currentUIFont == null)
        {
            currentUIFont = Resources.Load(UIFontPath, typeof(UIFont)) as UIFont;
        }
        return currentUIFont;
    }

    public static float GetUIFontScale()
    {
        return UIFontScale;
    }
}
