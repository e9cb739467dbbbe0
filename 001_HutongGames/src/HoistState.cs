/*
 * A character animation state for the hoist pull-up. The constructor puts both facing variants on
 * layer 16 and clamps them so they hold their last frame. OnStart picks the variant by facing, and
 * Update stays in this state until the hoist pull-up check fails, then fades to Idle over 0.12
 * seconds.
 */
using UnityEngine;

public class HoistState : BaseState {

  private const string ANIMATION_STRING = "hoistPullUp";
  private const string ANIMATION_STRING_LEFT = "hoistPullUpLeft";

  public HoistState(CharacterAnimationManager cam) : base(cam)  {
    // The Animation indexer yields null for a clip name the component lacks, so each variant is
    // guarded on its own.
    var animationState = cam.GetCharacterAnimation()[ANIMATION_STRING];
    if (animationState != null) {
      animationState.layer = 16;
      animationState.wrapMode = WrapMode.ClampForever;
    }
    animationState = cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT];
    if (animationState != null) {
      animationState.layer = 16;
      animationState.wrapMode = WrapMode.ClampForever;
    }
  }

  public override BaseState Update() { 
    var newState = (BaseState) this;
    var conditionCheck = cam.GetConditionCheck();
    if (!conditionCheck.CheckHoistPullUp()) {
      newState = SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
    }
    return newState;
  }

  public override void OnStart() {
    if (cam.GetConditionCheck().IsCharacterLookingLeft()) {
      PlayAnimation(ANIMATION_STRING_LEFT);
    }
    else {
      PlayAnimation(ANIMATION_STRING);
    }
  }

  public override void OnEnd() {
  }
}
