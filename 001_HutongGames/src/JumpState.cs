/*
 * Holds the jump animation and leaves it on animation events or on contact conditions. A Land
 * event returns at once to JumpLand and a JumpFall event to JumpFall. Any other event is logged
 * and then ignored, after which conditions are checked in order, hook first and slide last. The
 * state stays while nothing matches.
 */
using UnityEngine;

public class JumpState : BaseState 
{
	private const string ANIMATION_STRING 	= "jump";

    public JumpState (CharacterAnimationManager cam) : base (cam)
    {
		
	}
    
	
    public override BaseState Update ()
    {
        BaseState state = this;
        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
        if (lastEvent != CharacterAnimationManager.AnimEvent.None) {
              
            switch(lastEvent) {
            case CharacterAnimationManager.AnimEvent.Land:
                return SwapState(StateName.JumpLand);
            case CharacterAnimationManager.AnimEvent.JumpFall:
                return SwapState(StateName.JumpFall);
            // Unexpected events are only logged. Control falls through to the condition checks
            // below.
            default:
                Debug.Log("Error: a event was gotten into JumpState that it's not JumpFall -> " + lastEvent);
                break;    
            }
        }
        ConditionCheck condition =  cam.GetConditionCheck();
        // The first true check wins, so a hook beats a hoist, climb or slide when several hold at
        // once.
        if (condition.CheckHook ()) {
            state = SwapState (StateName.Hook, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (condition.CheckHoistPullUp ()) {
            state = SwapState (StateName.Hoist, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (condition.CheckClimbIdle ()) {
            state = SwapState (StateName.ClimbIdle, TransitionMode.Fade, 0.3f, PlayMode.StopAll);
        }
        else if (condition.CheckCeilingClimbingIdle ()) {
            state = SwapState (StateName.CeilingClimbingIdle, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (condition.CheckClimbFailHook ()) {
            state = SwapState (StateName.ClimbFailHook, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }

        else if (condition.CheckSlide ()) {
            state = SwapState (StateName.Slide, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        return state;
    }

    public override void OnStart()
    {
        PlayAnimation (ANIMATION_STRING);
    }
}
