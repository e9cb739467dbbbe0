using UnityEngine;

/// <summary>
/// A trigger fired by the player characters only; fatherCanTrigger and sonCanTrigger choose which
/// of the two.
/// </summary>
public class PlayerTrigger : Trigger_OLD
{
    public bool fatherCanTrigger = true;
    public bool sonCanTrigger = true;

    /// <summary>
    /// Whether the character owning this collider may fire the trigger. Colliders of anything but
    /// the father or the son never do.
    /// </summary>
    protected bool CheckConditions(Collider c)
    {
        PlatformerController pc = c.GetComponent<PlatformerController>();
        if (!pc)
        {
            return false;
        }
        if (pc == PlatformerController.GetFather())
        {
            return fatherCanTrigger;
        }
        if (pc == PlatformerController.GetSon())
        {
            return sonCanTrigger;
        }
        return false;
    }
}
