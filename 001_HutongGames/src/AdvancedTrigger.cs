using UnityEngine;

/// <summary>
/// A trigger that chooses who fires it: the father, the son, and any object listed in
/// otherTriggerers (a pushed block, a falling rock).
/// </summary>
public class AdvancedTrigger : Trigger_OLD
{
    public bool fatherCanTrigger = true;
    public bool sonCanTrigger = true;
    /// <summary>
    /// Objects other than the characters whose colliders fire this trigger too.
    /// </summary>
    public Transform[] otherTriggerers = new Transform[0];

    /// <summary>
    /// Whether the entering collider may fire this trigger. A character counts only through its
    /// CharacterController, so its other colliders never fire it.
    /// </summary>
    protected bool CheckTrigger(Collider c)
    {
        if (c is CharacterController)
        {
            PlatformerController pc = c.GetComponent<PlatformerController>();
            if (pc)
            {
                if (pc == PlatformerController.GetFather())
                {
                    return fatherCanTrigger;
                }
                if (pc == PlatformerController.GetSon())
                {
                    return sonCanTrigger;
                }
            }
        }
        for (int i = 0; i < otherTriggerers.Length; i++)
        {
            if (otherTriggerers[i] == c.transform)
            {
                return true;
            }
        }
        return false;
    }
}
