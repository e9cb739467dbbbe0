// Stand-in for PlayMaker: PlayMakerFSM, the component that runs a state machine built by whoever sets up the level.
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Holds named states (actions and event transitions). The first state added is entered on Start;
/// each Update runs OnUpdate of the active state's unfinished actions, and each OnGUI their OnGUI;
/// when it is destroyed the active state is left (OnExit runs).
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
    private Fsm fsm;

    /// <summary>The state machine (a copy made by Instantiate gets its own, with copies of the actions).</summary>
    public Fsm Fsm
    {
        get
        {
            if (fsm == null)
            {
                fsm = new Fsm(this);
            }
            else if (!ReferenceEquals(fsm.Owner, this))
            {
                fsm = fsm.CloneFor(this);
            }
            return fsm;
        }
    }

    /// <summary>The name of the active state, or null before Start.</summary>
    public string ActiveStateName
    {
        get { return Fsm.ActiveState != null ? Fsm.ActiveState.Name : null; }
    }

    /// <summary>Adds a state; add its actions and transitions to the state returned.</summary>
    public FsmState AddState(string name)
    {
        return Fsm.AddState(name);
    }

    /// <summary>Takes the active state's transition for eventName, if it has one.</summary>
    public void SendEvent(string eventName)
    {
        Fsm.Event(eventName);
    }

    private void Start()
    {
        Fsm.Start();
    }

    private void Update()
    {
        Fsm.Update();
    }

    private void OnGUI()
    {
        Fsm.OnGUI();
    }

    private void OnDestroy()
    {
        Fsm.Stop();
    }
}
