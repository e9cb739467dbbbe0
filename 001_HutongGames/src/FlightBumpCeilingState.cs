/*
 * Plays the ceiling-bump flight clip, facing left or right, and hands over to another flight state
 * only when an event arrives: FlightDown, FlightLand, FlightPose or FlightBump. Between events it
 * keeps the clip matched to the flight direction.
 */
using UnityEngine;

public class FlightBumpCeilingState : BaseState
{
    private const string ANIMATION_STRING = "flight_bumpceiling";
    private const string ANIMATION_STRING_LEFT = "flight_bumpceiling_left";

    public FlightBumpCeilingState(CharacterAnimationManager cam) : base(cam)
    {
    }

    public override BaseState Update()
    {
        BaseState nextState = this;

        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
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
                default:
                    break;
            }
        }


        ConditionCheck conditions = cam.GetConditionCheck();

        // Re-plays only when the direction and LastAnimPlayed disagree, so a matching clip is not
        // restarted every frame. For example, flying left while the right clip was last played
        // starts the left clip. A direction that is neither left nor right changes nothing here.
        if(cam.GetPlayer().flightSkill.flightDirection == Vector3.left && LastAnimPlayed == ANIMATION_STRING)
            PlayAnimation(ANIMATION_STRING_LEFT);
        else if (cam.GetPlayer().flightSkill.flightDirection == Vector3.right && LastAnimPlayed == ANIMATION_STRING_LEFT)
            PlayAnimation(ANIMATION_STRING);

        return nextState;
    }

    public override void OnStart()
    {
        cam.GetPlayer().moveSkill.IsSwitchingDirection = false;
        // Any direction other than left, including zero, starts the right-facing clip.
        if (cam.GetPlayer().flightSkill.flightDirection == Vector3.left)
            PlayAnimation(ANIMATION_STRING_LEFT);
        else
            PlayAnimation(ANIMATION_STRING);
    }
}
