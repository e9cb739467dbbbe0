/*
 * Turns teleport start enter and exit callbacks into FSM events while the state is active. It
 * subscribes on entry and unsubscribes on exit. It listens to one start point, or to all of them
 * when none is assigned.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor Character Skills")]
[Tooltip("Sends events based on teleport startpoints")]
public class TeleportTrigger : FsmStateAction
{
	[Tooltip("Happens when the player enters the teleport startpoint")]
	public FsmEvent OnPlayerEnter;
	[Tooltip("Happens when the player exits the teleport startpoint")]
	public FsmEvent OnPlayerExit;

	[Tooltip("The start point to observe, every startpoint is taken into account if left empty")]
	public TeleportStart Teleport_Start;
	
	public override void OnEnter() 
	{
		// Static events; OnExit removes the same handlers, so events stop once the state ends.
		TeleportStart.OnEnter += OnTPEnter;
		TeleportStart.OnExit += OnTPExit;
	}

	public override void OnExit()
	{
		TeleportStart.OnEnter -= OnTPEnter;
		TeleportStart.OnExit -= OnTPExit;
	}

	void OnTPEnter(TeleportStart tp)
	{
		// An unassigned or destroyed start point fails the Unity bool check, so any start point
		// passes.
		if(tp == Teleport_Start || !Teleport_Start)
			Fsm.Event(OnPlayerEnter);
	}

	void OnTPExit(TeleportStart tp)
	{
		if(tp == Teleport_Start || !Teleport_Start)
			Fsm.Event(OnPlayerExit);
	}
}
