/*
 * Plays the take-off flight clip at triple speed, left or right by flight direction, then moves to
 * FlightUp once the clip's shortened length has passed. Flight events (land, pose, wall bump or
 * ceiling bump) cut it short. OnStart records the start time and recomputes the duration for the
 * clip actually chosen, which Update compares against.
 */
using UnityEngine;

public class FlightTakeOffState : BaseState
{
    private const string ANIMATION_STRING = "flight_takeoff";
    private const string ANIMATION_STRING_LEFT = "flight_takeoff_left";
    /// <summary>
    /// Set in OnStart from Time.time; Update measures elapsed time from it.
    /// </summary>
    private float landTime;
    private float animationLength;
    /// <summary>
    /// The speed applied to both clips, and also the divisor that turns clip length into playing
    /// time.
    /// </summary>
    private float jumpLandAnimationSpeedModifier = 3;

    public FlightTakeOffState(CharacterAnimationManager cam) : base(cam)
    {
        // Real playing time is length divided by speed. A 0.9 s clip at speed 3 lasts 0.3 s. Both
        // the right- and left-facing clips are configured here.
        animationLength = cam.GetCharacterAnimation()[ANIMATION_STRING].length / jumpLandAnimationSpeedModifier;
        cam.GetCharacterAnimation()[ANIMATION_STRING].speed = jumpLandAnimationSpeedModifier;
        cam.GetCharacterAnimation()[ANIMATION_STRING].layer = 10;
        cam.GetCharacterAnimation()[ANIMATION_STRING].wrapMode = WrapMode.Once;
        cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT].speed = jumpLandAnimationSpeedModifier;
        cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT].layer = 10;
        cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT].wrapMode = WrapMode.Once;
    }

    public override BaseState Update()
    {
        BaseState nextState = this;
        
        
        ConditionCheck conditions = cam.GetConditionCheck();

        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
        if (lastEvent != CharacterAnimationManager.AnimEvent.None)
        {
            switch (lastEvent)
            {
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


        // Timing ends the state only when no event has. For example, a take-off started at 5.0
        // with 0.3 s of playing time moves to FlightUp on the first frame at or after 5.3.
        if (Time.time - landTime >= animationLength)
        {
            nextState = SwapState(BaseState.StateName.FlightUp, BaseState.TransitionMode.Fade, 0.2f, PlayMode.StopAll);
        }

        return nextState;
    }

    public override void OnStart()
    {
        landTime = Time.time;
        cam.GetPlayer().moveSkill.IsSwitchingDirection = false;

        // The player is turned to 90 degrees about the Y axis on take-off, whatever the flight
        // direction.
        cam.GetPlayer().transform.rotation = Quaternion.AngleAxis(90, new Vector3(0, 1, 0));
        // Recomputed here because the constructor used the right clip's length; if the left clip's
        // length differs, this keeps the wait in step with the clip that actually plays.
        animationLength = cam.GetCharacterAnimation()[cam.GetPlayer().flightSkill.flightDirection == Vector3.left ? ANIMATION_STRING_LEFT : ANIMATION_STRING].length / jumpLandAnimationSpeedModifier;
        if (cam.GetPlayer().flightSkill.flightDirection == Vector3.left)
            PlayAnimation(ANIMATION_STRING_LEFT);
        else
            PlayAnimation(ANIMATION_STRING);
    }

    public override void OnEnd()
    {
    }
}
