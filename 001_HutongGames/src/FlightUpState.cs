/*
 * Plays the fly-up clip and exits only on a flight event: FlightDown, FlightLand, FlightPose,
 * FlightBump or FlightCeilingBump. On each frame without an event, the clip is switched when the
 * flight direction turns against the clip last played.
 */
using UnityEngine;

public class FlightUpState : BaseState
{
    private const string ANIMATION_STRING = "flight_flyup";
    private const string ANIMATION_STRING_LEFT = "flight_flyup_left";

    public FlightUpState(CharacterAnimationManager cam) : base(cam)
    {
    }

    public override BaseState Update()
    {
        BaseState nextState = this;

        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
        // Event handling runs first and returns at once, so the facing check below is skipped on a
        // frame that swaps state.
        if (lastEvent != CharacterAnimationManager.AnimEvent.None)
        {
            switch (lastEvent)
            {
                case CharacterAnimationManager.AnimEvent.FlightDown:
                    return SwapState(BaseState.StateName.FlightDown, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
                case CharacterAnimationManager.AnimEvent.FlightLand:
                    return SwapState(BaseState.StateName.FlightLand, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
                case CharacterAnimationManager.AnimEvent.FlightPose:
                    return SwapState(BaseState.StateName.FlightPose, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
                case CharacterAnimationManager.AnimEvent.FlightBump:
                    return SwapState(BaseState.StateName.FlightBump, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
                case CharacterAnimationManager.AnimEvent.FlightCeilingBump:
                    return SwapState(BaseState.StateName.FlightCeilingBump, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
                default:
                    break;
            }
        }


        ConditionCheck conditions = cam.GetConditionCheck();

        // LastAnimPlayed is compared with the opposite clip. For example, turning from right to
        // left while flight_flyup plays starts flight_flyup_left once and then leaves it running.
        if (cam.GetPlayer().flightSkill.flightDirection == Vector3.left && LastAnimPlayed == ANIMATION_STRING)
            PlayAnimation(ANIMATION_STRING_LEFT);
        else if (cam.GetPlayer().flightSkill.flightDirection == Vector3.right && LastAnimPlayed == ANIMATION_STRING_LEFT)
            PlayAnimation(ANIMATION_STRING);

        return nextState;
    }

    public override void OnStart()
    {
        cam.GetPlayer().moveSkill.IsSwitchingDirection = false;
        // Direction left picks the left clip; anything else, including a zero vector, picks the
        // right one.
        if (cam.GetPlayer().flightSkill.flightDirection == Vector3.left)
            PlayAnimation(ANIMATION_STRING_LEFT);
        else
            PlayAnimation(ANIMATION_STRING);
    }
}
