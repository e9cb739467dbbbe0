/*
 * Plays the ledge-fall clip while airborne and decides where the fall ends: a flight take-off, a
 * grab (hook, hoist, climb idle, ceiling climb or failed hook), or a landing. On landing, a
 * minimum roll height read from configuration is used to choose between Roll, which comes with a
 * camera shake, and JumpLand.
 */
using UnityEngine;

public class FallState : BaseState
{


    private const string ANIMATION_STRING = "ledgeFall";
    private const string ANIMATION_STRING_LEFT = "ledgeFallLeft";
    /// <summary>
    /// This default is used only until the constructor overwrites it with the configured value.
    /// </summary>
    private float rollHeight = 2.5f;

    public FallState(CharacterAnimationManager cam) : base(cam)
	{
        // The son settings are the default; the father's settings are used when the player reports
        // being the father.
        ConfigurationManager configuration = ConfigurationManager.GetInstance();
        ConfigurationManager.ConfigurationName confName = ConfigurationManager.ConfigurationName.SonElement;
        if (cam.GetPlayer().IsFather())
        {
            confName = ConfigurationManager.ConfigurationName.FatherElement;
        }
        rollHeight = (float)configuration.GetAttribute(confName, "Animation", "Minimum roll height");
    }

    public override BaseState Update()
    {
        BaseState nextState = this;

        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
        if (lastEvent != CharacterAnimationManager.AnimEvent.None)
        {
            switch (lastEvent)
            {
                case CharacterAnimationManager.AnimEvent.FlightTakeOff:
                    return SwapState(BaseState.StateName.FlightTakeOff, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
                default:
                    break;
            }
        }


        // The grab checks come before the landing check, so reaching a hold ends the fall even if
        // the character has also stopped falling. Climb idle fades more slowly (0.3 s) than the
        // other grabs (0.12 s).
        ConditionCheck conditions = cam.GetConditionCheck();
        if (conditions.CheckHook())
        {
            nextState = SwapState(BaseState.StateName.Hook, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (conditions.CheckHoistPullUp())
        {
            nextState = SwapState(BaseState.StateName.Hoist, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (conditions.CheckClimbIdle())
        {
            nextState = SwapState(BaseState.StateName.ClimbIdle, BaseState.TransitionMode.Fade, 0.3f, PlayMode.StopAll);
        }
        else if (conditions.CheckCeilingClimbingIdle())
        {
            nextState = SwapState(BaseState.StateName.CeilingClimbingIdle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (conditions.CheckClimbFailHook())
        {
            nextState = SwapState(BaseState.StateName.ClimbFailHook, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (!conditions.CheckFall())
        {
            if (conditions.ShouldRoll(rollHeight))
            {
                CameraShake.GetInstance().StartShaking(new Vector4(2f, 1f, 120f, 1f));
                nextState = SwapState(BaseState.StateName.Roll, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopAll);
            }
            else
                nextState = SwapState(BaseState.StateName.JumpLand, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopAll);
        }

        return nextState;
    }

    public override void OnStart()
    {
        // Clears the direction-switch flag on entry, then picks the clip by the facing that
        // ConditionCheck reports.
        cam.GetPlayer().moveSkill.IsSwitchingDirection = false;
        if(cam.GetConditionCheck().IsCharacterLookingLeft())
            PlayAnimation(ANIMATION_STRING_LEFT);
        else
            PlayAnimation(ANIMATION_STRING);
    }
}
