using UnityEngine;

/// <summary>
/// The font that runtime-made labels use, and the factor their size is multiplied by, so a
/// language with larger glyphs can swap both in one place.
/// </summary>
public static class FontConfig
{
    /// <summary>
    /// Resources path of the UI font prefab.
    /// </summary>
    public const string UIFontPath = "Fonts/UIFont";

    private static UIFont currentUIFont;
    private static float uiFontScale = 1f;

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
        return uiFontScale;
    }
}
