using UnityEngine;

/// <summary>
/// The save-slot menu. Its button in the start menu shows only when some slot holds a game.
/// </summary>
public class UISaveSelector : MonoBehaviour
{
    /// <summary>
    /// True when at least one save slot has been used.
    /// </summary>
    public bool isNotEmpty()
    {
        foreach (SaveSlotData slot in SaveSlotManager.sharedManager().SaveSlots)
        {
            if (slot.used)
            {
                return true;
            }
        }
        return false;
    }
}
