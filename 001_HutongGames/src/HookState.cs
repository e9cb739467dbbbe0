/*
 * Animation state for hanging on a hook. It plays one clip on layer 16, moves to Hoist when a
 * hoist pull-up becomes possible, and otherwise falls back to Idle once the hook check fails.
 */
using UnityEngine;

public class HookState : BaseState {

  private const string ANIMATION_STRING = "hook2";

  public HookState(CharacterAnimationManager cam) : base(cam)  {
    if (cam.GetCharacterAnimation()[ANIMATION_STRING] != null) {
      cam.GetCharacterAnimation()[ANIMATION_STRING].layer = 16;  
    }    
  }

  public override BaseState Update() { 
    var newState = (BaseState) this;
    var conditionCheck = cam.GetConditionCheck();
    // Hoist is tested first, so a pull-up wins even while the hook check still holds.
    if (conditionCheck.CheckHoistPullUp()) {
      newState = SwapState(BaseState.StateName.Hoist, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
    } else if (!conditionCheck.CheckHook()) {
			newState = SwapState (BaseState.StateName.Idle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
		}
    return newState;
  }
		
  public override void OnStart() {   
    PlayAnimation(ANIMATION_STRING);
  }

  public override void OnEnd() {

  }
}
