using UnityEngine;

/// <summary>
/// Base of the level triggers. A checkpointed Entity whose enter, exit and stay actions do nothing
/// until a subclass overrides them; ActivateTrigger calls them on other triggers to relay its own
/// events.
/// </summary>
public class Trigger_OLD : Entity
{
    /// <summary>
    /// The action run when the trigger fires on entry.
    /// </summary>
    public virtual void EnterExecute(Collider c)
    {
    }

    /// <summary>
    /// The action run when the trigger fires on exit.
    /// </summary>
    public virtual void ExitExecute(Collider c)
    {
    }

    /// <summary>
    /// The action run each physics step while a collider stays inside.
    /// </summary>
    public virtual void StayExecute(Collider c)
    {
    }
}
