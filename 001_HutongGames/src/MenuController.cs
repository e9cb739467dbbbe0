using UnityEngine;

/// <summary>
/// The start menu. Its pop-ups (rating, news) are only offered from the menu.
/// </summary>
public class MenuController : MonoBehaviour
{
    /// <summary>
    /// False once a level has started; the menu checks it before showing a pop-up.
    /// </summary>
    public static bool PopupsEnabled { get; private set; }

    /// <summary>
    /// Called at the start of every level.
    /// </summary>
    public static void DisablePopups()
    {
        PopupsEnabled = false;
    }
}
