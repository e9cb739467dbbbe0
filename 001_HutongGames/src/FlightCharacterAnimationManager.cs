/*
 * Animation manager variant that adds the flight states on top of the base state table.
 */
using UnityEngine;


public class FlightCharacterAnimationManager : CharacterAnimationManager {

    public FlightCharacterAnimationManager(PlatformerController player)
        : base(player)
    {
    }

    protected override void InitializeStates()
    {
        // Base states go in first. This override runs inside the base constructor, before its
        // initial Idle lookup, so the flight states are registered by then.
        base.InitializeStates();
        states[BaseState.StateName.Flight] = new FlightState(this);
        states[BaseState.StateName.FlightLand] = new FlightLandState(this);
        states[BaseState.StateName.FlightUp] = new FlightUpState(this);
        states[BaseState.StateName.FlightDown] = new FlightDownState(this);
        states[BaseState.StateName.FlightPose] = new FlightCompletionPoseState(this);
        states[BaseState.StateName.FlightBump] = new FlightBumpState(this);
        states[BaseState.StateName.FlightCeilingBump] = new FlightBumpCeilingState(this);
        states[BaseState.StateName.FlightTakeOff] = new FlightTakeOffState(this);
    }
}
