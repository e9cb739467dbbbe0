/*
 * Plays the wall-bump flight clip for the current flight direction and waits for an event to move
 * on: FlightUp, FlightLand, FlightPose or FlightCeilingBump. Unlike the up, down and ceiling-bump
 * states, Update does not re-match the clip when the direction changes, so the facing chosen in
 * OnStart holds.
 */
using UnityEngine;

public class FlightBumpState : BaseState
{
    private const string ANIMATION_STRING = "flight_bumpwall";
    private const string ANIMATION_STRING_LEFT = "flight_bumpwall_left";

    public FlightBumpState(CharacterAnimationManager cam) : base(cam)
    {
    }

    public override BaseState Update()
    {
        BaseState nextState = this;

        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
        // Events other than the four listed fall through, and the state is kept.
        if (lastEvent != CharacterAnimationManager.AnimEvent.None)
        {
            switch (lastEvent)
            {
                case CharacterAnimationManager.AnimEvent.FlightUp:
                    return SwapState(BaseState.StateName.FlightUp, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
                case CharacterAnimationManager.AnimEvent.FlightLand:
                    return SwapState(BaseState.StateName.FlightLand, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
                case CharacterAnimationManager.AnimEvent.FlightPose:
                    return SwapState(BaseState.StateName.FlightPose, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);

                case CharacterAnimationManager.AnimEvent.FlightCeilingBump:
                    return SwapState(BaseState.StateName.FlightCeilingBump, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
                default:
                    break;
            }
        }


        ConditionCheck conditions = cam.GetConditionCheck();

        return nextState;
    }

    public override void OnStart()
    {
        cam.GetPlayer().moveSkill.IsSwitchingDirection = false;
        // Left plays the left clip; every other direction plays the right one.
        if (cam.GetPlayer().flightSkill.flightDirection == Vector3.left)
            PlayAnimation(ANIMATION_STRING_LEFT);
        else
            PlayAnimation(ANIMATION_STRING);
    }
}
