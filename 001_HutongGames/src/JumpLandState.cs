/*
 * Plays a short landing clip and keeps watching for grab conditions that can interrupt it. The
 * constructor sets the clip once to play three times faster, on layer 10 and only once, and stores
 * the shortened duration. OnStart records the landing time, and Update compares elapsed time
 * against that duration before moving on to running or idling. Grab checks are tested in a fixed
 * order and the first match wins.
 */
using UnityEngine;

public class JumpLandState : BaseState
{
    private const string ANIMATION_STRING 	= "jumpLand";
    private const string ANIMATION_STRING_LEFT 	= "jumpLand";

    private float landTime;
    private float animationLength;
    private float jumpLandAnimationSpeedModifier = 3.0f;
    public JumpLandState (CharacterAnimationManager cam) : base (cam)
    {
        // Playback time shrinks by the speed factor. A 0.9 s clip at speed 3 lasts 0.3 s, and that
        // is the wait Update uses.
        animationLength = cam.GetCharacterAnimation()[ANIMATION_STRING].length / jumpLandAnimationSpeedModifier;
        cam.GetCharacterAnimation()[ANIMATION_STRING].speed = jumpLandAnimationSpeedModifier;
        cam.GetCharacterAnimation()[ANIMATION_STRING].layer = 10;
        cam.GetCharacterAnimation()[ANIMATION_STRING].wrapMode = WrapMode.Once;
    }


    public override BaseState Update ()
    {
        BaseState state = this;
        if (cam.GetConditionCheck().CheckLowHoist())
        {
            state = SwapState(StateName.LowHoist, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if(cam.GetConditionCheck().CheckClimbIdle())
        {
            state = SwapState(StateName.ClimbIdle, TransitionMode.Fade, 0.3f, PlayMode.StopAll);
        }
        else if(cam.GetConditionCheck().CheckHook())
        {
            state = SwapState(StateName.Hook, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (cam.GetConditionCheck ().CheckHoistPullUp ()) {
            state = SwapState (StateName.Hoist, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (cam.GetConditionCheck ().CheckCeilingClimbingIdle ()) {
            state = SwapState (StateName.CeilingClimbingIdle, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (cam.GetConditionCheck ().CheckClimbFailHook ()) {
            state = SwapState (StateName.ClimbFailHook, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if(Time.time - landTime >= animationLength)
        {
            // Reached only after every grab check fails and the shortened clip has run out. Run
            // needs horizontal input and either no punch skill or one that is not mid-punch.
            // Otherwise the state goes to Idle, so a punch in progress leads to Idle even while
            // the stick is held.
            if(
                InputManager.GetInstance().GetAxis("Horizontal") != 0
                && (!cam.GetPlayer().punchSkill || !cam.GetPlayer().punchSkill.isPunching()))
            {
                state = SwapState(StateName.Run, TransitionMode.Fade, 0.2f,  PlayMode.StopAll);
            }
            else
            {
                state = SwapState(StateName.Idle, TransitionMode.Fade, 0.4f,  PlayMode.StopAll);
            }
        }

        return state;
    }

    public override void OnStart()
    {
        // Set on every entry, because Update measures elapsed time from here.
        landTime = Time.time;

        cam.GetPlayer().moveSkill.IsSwitchingDirection = false;
                
        if (cam.GetConditionCheck().IsCharacterLookingLeft())
        {
            PlayAnimation(ANIMATION_STRING);
        }
        else
        {
            PlayAnimation(ANIMATION_STRING);
        }
    }

    public override void OnEnd()
    {

    }
}
