// Stand-in for NGUI: widgets, labels, sprites and fonts keep their values (colour, alpha, text, sprite name); nothing is drawn.
using UnityEngine;

/// <summary>Base of everything NGUI draws: a colour whose alpha is the widget's opacity.</summary>
public class UIWidget : MonoBehaviour
{
    private Color mColor = Color.white;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }
}

public class UILabel : UIWidget
{
    private string mText = string.Empty;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }

    public UIFont font { get; set; }
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
}

/// <summary>A bitmap font, as a prefab carries it.</summary>
public class UIFont : MonoBehaviour
{
}

/// <summary>The camera that sends NGUI's input events.</summary>
public class UICamera : MonoBehaviour
{
    /// <summary>The object that has the input focus.</summary>
    public static GameObject selectedObject;
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }
}
