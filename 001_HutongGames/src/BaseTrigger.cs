using UnityEngine;

/// <summary>
/// Trigger base that is used to execute code / FSM when something happens.
/// </summary>
[RequireComponent(typeof(PlayMakerFSM))]
public class BaseTrigger : MonoBehaviour 
{
    /// <summary>
    /// The name of the even to trigger on the FSM.
    /// </summary>
    public string Event = "Triggered";

    /// <summary>
    /// Will this trigger once, or always work.
    /// </summary>
    public bool Once = true;

    /// <summary>
    /// Gets the PlaymakerFSM on this object.
    /// </summary>
    /// <value>The fsm.</value>
    protected PlayMakerFSM fsm { get; private set; }

    void Start()
    {
        fsm = this.GetComponent<PlayMakerFSM>();
    }


    /// <summary>
    /// Sends Event only while enabled. When Once is set, the first call disables the trigger and
    /// later calls do nothing.
    /// </summary>
    public void Activate()
    {
        // Trigger when active. Disable if Once is true.
        if (enabled)
        {
            fsm.SendEvent(Event);
        }

        enabled = !Once;
    }
}
