/*
 * An idle variant that plays the idle transition clip back and forth and leaves it on events or
 * world conditions. Update first hands any pending event to HandleEvent, which returns a new state
 * or null. A null result lets the condition checks run in a fixed priority order, fall first and
 * run last. OnStart switches the clip to PingPong, and OnEnd sets it back to ClampForever so the
 * looping does not outlast this state.
 */
using UnityEngine;

public class PixelCometIdleState : BaseState 
{
	
    private const string ANIMATION_STRING 	= "idleTransition";
    private const string ANIMATION_STRING_LEFT 	= "idleTransition";
	
    public PixelCometIdleState (CharacterAnimationManager cam) : base (cam)
    {
        
    }

    public override BaseState Update ()
    {
        BaseState state = this;

        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
        if (lastEvent != CharacterAnimationManager.AnimEvent.None) {
            // Null means the event caused no transition, for example a Reaction that lost its
            // random draw, so the conditions are still checked this tick.
            BaseState stateFromEvent = HandleEvent(lastEvent);
            if(stateFromEvent != null) {
                return stateFromEvent;
            }
        }


        ConditionCheck condition =  cam.GetConditionCheck();
        // Falling is tested first, so it wins over every other condition.
        if(condition.CheckFall())
        {
            state = SwapState(StateName.Fall, TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
        }
        else if (condition.CheckSlide())
        {
            state = SwapState(StateName.Slide, TransitionMode.Fade,0.5f, PlayMode.StopAll);
        }
        else if(condition.CheckLowHoist())
        {
            state = SwapState(StateName.LowHoist, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if(condition.CheckClimbIdle())
        {
            state = SwapState(StateName.ClimbIdle, TransitionMode.Fade, 0.3f,  PlayMode.StopAll);
        }
        else if(condition.CheckPushIdle())
        {
            state = SwapState(StateName.Push, TransitionMode.Fade, 0.2f,  PlayMode.StopAll);
        }
        else if (condition.CheckHook ()) {
            state = SwapState (StateName.Hook, TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
        } 
        else if (condition.CheckHoistPullUp()) {
            state = SwapState (StateName.Hoist, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        } 
        else if (condition.CheckMediumHoistJump ()) {
            // Play with a zero fade switches at once instead of blending.
            state = SwapState (StateName.MediumHoistJump, TransitionMode.Play, 0.0f, PlayMode.StopAll);
        } 
        else if(condition.CheckRun())
        {
            state = SwapState(StateName.Run, TransitionMode.Fade, 0.15f, PlayMode.StopSameLayer);
        }
        return state;
    }

    public override void OnStart()
    {
        Animation a = cam.GetCharacterAnimation();
        if (cam.GetConditionCheck().IsCharacterLookingLeft())
        {
            // PingPong makes the clip run forward and then backward repeatedly instead of stopping
            // at its end.
            a[ANIMATION_STRING].wrapMode = WrapMode.PingPong;
            PlayAnimation(ANIMATION_STRING);
        }
        else
        {            
            a[ANIMATION_STRING].wrapMode = WrapMode.PingPong;
            PlayAnimation(ANIMATION_STRING);
        }
    }

    public override void OnEnd()
    {
        // Undoes the PingPong set in OnStart.
        cam.GetCharacterAnimation()[ANIMATION_STRING].wrapMode = WrapMode.ClampForever;
        cam.GetCharacterAnimation()[ANIMATION_STRING].wrapMode = WrapMode.ClampForever;
    }

    /// <summary>
    /// Maps an event to a new state. Jump, PowerPunchStart, BecomePullable and EndPixelCometIdle
    /// always produce one. Reaction produces one only when ShouldPlayReaction passes. Any other
    /// event yields null.
    /// </summary>
    private BaseState HandleEvent(CharacterAnimationManager.AnimEvent lastEvent) {
        BaseState state = null;
        
        switch(lastEvent) {
        case CharacterAnimationManager.AnimEvent.Jump:
            state = SwapState(StateName.Jump, TransitionMode.Play, 0.0f,  PlayMode.StopAll);
            break;
            
        case CharacterAnimationManager.AnimEvent.Reaction:
            if(ShouldPlayReaction()) {
                state = SwapState(StateName.Reaction, TransitionMode.Fade, 0.1f, PlayMode.StopAll);
            }
            break;
            
        case CharacterAnimationManager.AnimEvent.PowerPunchStart:
            state = SwapState(StateName.SuperPunchPrepare, TransitionMode.Fade, 0.1f, PlayMode.StopAll);
            break;
            
        case CharacterAnimationManager.AnimEvent.BecomePullable:
            state = SwapState(StateName.GroundIdle, TransitionMode.Fade, 0.9f, PlayMode.StopAll);
            break;
        case CharacterAnimationManager.AnimEvent.EndPixelCometIdle:
        //at the end of pixel comet idle, it must be idle animation
            state = SwapState(StateName.Idle, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
            break;
        }
        
        return state;
    }
    
    /// <summary>
    /// Allows a reaction only while the player is not jumping, not hoisting and not climbing, and
    /// then on a random half of the draws. A missing climb skill counts as not climbing.
    /// </summary>
    private bool ShouldPlayReaction() {
        
        PlatformerController player = cam.GetPlayer();
        if(
            !player.IsJumping() &&
            !player.hoistSkill.IsActive() &&
            (!player.climbSkill || !player.climbSkill.IsClimbing()))
        {
            // The seed is the whole seconds of game time, so every call within the same second
            // draws the same number.
            UnityEngine.Random.seed = (int) Time.time;
            int result = UnityEngine.Random.Range(0, 100);
            // Accepts 0–24 and 50–74, which is 50 of the 100 possible values. A draw of 30 returns
            // false and a draw of 60 returns true.
            if(result < 25 || (result >= 50 && result < 75))
            {
                return true;
            }
        }
        
        return false;
    }
}
