using UnityEngine;

/// <summary>
/// Switches between the menu windows of a scene. It has no Awake, Start or Update of its own, so a
/// subclass such as HUDManager keeps its own and sets sharedInstance itself.
/// </summary>
public class UIWindowManager : MonoBehaviour
{
    public static UIWindowManager sharedInstance;

    public static UIWindowManager sharedManager()
    {
        return sharedInstance;
    }

    /// <summary>
    /// Dismisses from, when given, and shows to. Both animate, so they cross-fade.
    /// </summary>
    public void TransitionTo(UIWindow from, UIWindow to)
    {
        if (from)
        {
            from.Dismiss();
        }
        if (to)
        {
            to.Show(false);
        }
    }
}
