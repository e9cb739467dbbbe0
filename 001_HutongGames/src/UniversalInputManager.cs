using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out the shared pointer trackers, one Press and one Flick per touch index, and updates
/// every one handed out once per frame.
/// </summary>
public class UniversalInputManager : MonoBehaviour
{
    public enum InputType
    {
        Keyboard,
        Touch
    }

    /// <summary>
    /// Set by InputManager.CreateInputManager. The gesture managers read the keyboard when it is
    /// Keyboard and the pointer otherwise.
    /// </summary>
    public static InputType CurrentInputType
    {
        get;
        set;
    }

    /// <summary>
    /// Static, so the trackers handed out before this component's Awake, or in an earlier scene,
    /// stay the shared ones.
    /// </summary>
    private static Dictionary<int, Press> presses = new Dictionary<int, Press>();
    private static Dictionary<int, Flick> flicks = new Dictionary<int, Flick>();

    public static Press GetPress(int index)
    {
        Press press;
        if (!presses.TryGetValue(index, out press))
        {
            press = new Press(index);
            presses.Add(index, press);
        }
        return press;
    }

    public static Flick GetFlick(int index)
    {
        Flick flick;
        if (!flicks.TryGetValue(index, out flick))
        {
            flick = new Flick(index);
            flicks.Add(index, flick);
        }
        return flick;
    }

    void Update()
    {
        foreach (Press press in presses.Values)
        {
            press.Update();
        }
        foreach (Flick flick in flicks.Values)
        {
            flick.Update();
        }
    }
}
