using UnityEngine;

/// <summary>
/// Reads the logical inputs like Input does, through the axes and buttons of the input settings.
/// </summary>
public static class UniversalKey
{
    public static bool GetButton(GameInputs input)
    {
        return Input.GetButton(GetString(input));
    }

    public static bool GetButtonDown(GameInputs input)
    {
        return Input.GetButtonDown(GetString(input));
    }

    public static bool GetButtonUp(GameInputs input)
    {
        return Input.GetButtonUp(GetString(input));
    }

    /// <summary>
    /// In [-1, 1].
    /// </summary>
    public static float GetAxis(GameInputs input)
    {
        return Input.GetAxis(GetString(input));
    }

    /// <summary>
    /// Maps an input to its name in the input settings.
    /// </summary>
    static string GetString(GameInputs input)
    {
        switch (input)
        {
            case GameInputs.ACTION:
                return InputManager.STR_ACTION;
            case GameInputs.HORIZONTAL:
                return "Horizontal";
            case GameInputs.ORB_HORIZONTAL:
                return "OrbHorizontal";
            case GameInputs.ORB_VERTICAL:
                return "OrbVertical";
            default:
                return string.Empty;
        }
    }
}
