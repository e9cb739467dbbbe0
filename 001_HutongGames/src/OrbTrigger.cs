/*
 * Turns orb enter and exit callbacks into FSM events while its state is active. The handlers are
 * attached on entry and detached on exit, so events fire only during that state. They can be
 * limited to one orb position.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor Character Skills")]
[Tooltip("Sends events based on orb behaviour")]
public class OrbTrigger : FsmStateAction
{
	[Tooltip("Happens when the orb enters the Orb Position")]
	public FsmEvent OnOrbEnter;
	[Tooltip("Happens when the orb exits the Orb Position")]
	public FsmEvent OnOrbExit;

	[Tooltip("The orb position that's being observed, all orb positions will be taken into account if none provided.")]
	public OrbPosition Orb_Position;
	
	public override void OnEnter() 
	{
		// Static events, so subscribing here and removing the same handlers in OnExit keeps them
		// from firing after the state ends.
		MainOrb.OnEnter += OrbEnter;
		MainOrb.OnExit += OrbExit;
	}

	public override void OnExit()
	{
		MainOrb.OnEnter -= OrbEnter;
		MainOrb.OnExit -= OrbExit;
	}

	void OrbEnter(OrbPosition pos)
	{
		// An unassigned or destroyed position fails the Unity bool check, so every position
		// passes. Otherwise only the matching one passes.
		if(!Orb_Position || Orb_Position == pos)
			Fsm.Event(OnOrbEnter);
	}

	void OrbExit(OrbPosition pos)
	{
		if(!Orb_Position || Orb_Position == pos)
			Fsm.Event(OnOrbExit);
	}
}
