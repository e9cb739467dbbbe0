/*
 * Idle pose played by facing after the character has stood still long enough. Each Update first
 * lets a pending animation event choose the next state, then runs an ordered list of condition
 * checks where the first true one wins. Any input returns to Idle, and once the clip's length has
 * passed since OnStart it moves on to IdleTransitionBack. The clip length is read once, from the
 * right-facing clip, and used for both facings.
 */
using System;
using UnityEngine;

public class IdleNoActiveState : BaseState {

  private const string ANIMATION_STRING = "idleNoActive";
  private const string ANIMATION_STRING_LEFT = "idleNoActiveLeft";

  /// <summary>
  /// Stays 0 if the clip is missing, so the timeout fires on the first Update in a later frame than
  /// OnStart.
  /// </summary>
  private float animationLength = 0;
  /// <summary>
  /// Holds -1 until OnStart stamps the current time; the timeout in Update measures from here.
  /// </summary>
  private float animationStartTime = -1;

  public IdleNoActiveState(CharacterAnimationManager cam) : base(cam)  {
    if (cam.GetCharacterAnimation()[ANIMATION_STRING] != null) {
      this.animationLength = cam.GetCharacterAnimation()[ANIMATION_STRING].length;
    }    
  }

  public override BaseState Update() { 
    var newState = (BaseState) this;
    var lastEvent = cam.GetLastEvent();
    // Events take priority over every condition check below; an event HandleEvent does not handle
    // yields null and falls through to them.
    if (lastEvent != CharacterAnimationManager.AnimEvent.None) {
      var eventState = HandleEvent(lastEvent);
      if (eventState != null) {
        return eventState;
      }
    }
    var conditionCheck = cam.GetConditionCheck();
    // Only the first true check picks the next state, so when several hold at once the earlier one
    // wins, e.g. falling beats running.
    if (conditionCheck.CheckFall()) {
      newState = SwapState(BaseState.StateName.Fall, TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
    } else if (conditionCheck.CheckSlide()) {
      newState = SwapState(BaseState.StateName.Slide, TransitionMode.Fade, 0.5f, PlayMode.StopAll);
    } else if (conditionCheck.CheckLowHoist()) {
      newState = SwapState(BaseState.StateName.LowHoist, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
    } else if (conditionCheck.CheckClimbIdle()) {
      newState = SwapState(BaseState.StateName.ClimbIdle, BaseState.TransitionMode.Fade, 0.3f, PlayMode.StopAll);
    } else if (conditionCheck.CheckPushIdle()) {
      newState = SwapState(BaseState.StateName.Push, BaseState.TransitionMode.Fade, 0.2f, PlayMode.StopAll);
    } else if (conditionCheck.CheckHook()) {
			newState = SwapState (BaseState.StateName.Hook, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
    } else if (conditionCheck.CheckHoistPullUp()) {
      newState = SwapState (BaseState.StateName.Hoist, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
    } else if (conditionCheck.CheckMediumHoistJump()) {
      // Unlike the other branches, this one uses Play with a zero fade time.
      newState = SwapState(BaseState.StateName.MediumHoistJump, BaseState.TransitionMode.Play, 0f, PlayMode.StopAll);
    } else if (conditionCheck.CheckDirectionSwitch()) {
      newState = SwapState(BaseState.StateName.SwitchDirection, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
    } else if (conditionCheck.CheckRun()) {
      newState = SwapState(BaseState.StateName.Run, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopSameLayer);
    } else if (InputManager.GetInstance().GotAnyInputDown()) {
      newState = SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
    } else if (UnityEngine.Time.time - animationStartTime > animationLength) {
      newState = SwapState(StateName.IdleTransitionBack, TransitionMode.Fade, 0.07f, PlayMode.StopAll);
    }
    return newState;
  }


  public override void OnStart() {   
    animationStartTime = UnityEngine.Time.time;
    if (cam.GetConditionCheck().IsCharacterLookingLeft()) {
      PlayAnimation(ANIMATION_STRING_LEFT);
    }
    else {
      PlayAnimation(ANIMATION_STRING);
    }
  }

  private BaseState HandleEvent(CharacterAnimationManager.AnimEvent lastEvent) {
    // Null means no transition; unlisted events, and a Reaction that ShouldPlayReaction rejects,
    // leave it null.
    BaseState newState = null;
    switch (lastEvent) {
      case CharacterAnimationManager.AnimEvent.Shout:
        newState = SwapState(BaseState.StateName.Shout, BaseState.TransitionMode.Fade, 0.3f, PlayMode.StopAll);
        break;
      case CharacterAnimationManager.AnimEvent.Jump:
        newState = SwapState(BaseState.StateName.Jump, BaseState.TransitionMode.Play, 0f, PlayMode.StopAll);              
        break;
      case CharacterAnimationManager.AnimEvent.Reaction:
        if (ShouldPlayReaction()) {
          newState = SwapState(BaseState.StateName.Reaction, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopAll);              
        }
        break;
      case CharacterAnimationManager.AnimEvent.PowerPunchStart:
        newState = SwapState(BaseState.StateName.SuperPunchPrepare, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopAll);              
        break;
      case CharacterAnimationManager.AnimEvent.BecomePullable:
        newState = SwapState(BaseState.StateName.GroundIdle, BaseState.TransitionMode.Fade, 0.9f, PlayMode.StopAll);              
        break;
      case CharacterAnimationManager.AnimEvent.PixelCometIdle:
        newState = SwapState(BaseState.StateName.PixelCometIdle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        break;
      case CharacterAnimationManager.AnimEvent.TeleportCharge:
        newState = SwapState(BaseState.StateName.TeleportTransition, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        break;
      case CharacterAnimationManager.AnimEvent.Attack:
        newState = SwapState(BaseState.StateName.Attack, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
        break;
    }
    return newState;
  }

  private bool ShouldPlayReaction() {
    PlatformerController player = cam.GetPlayer();
    // No reaction while jumping, hoisting or climbing; a missing climb skill counts as not
    // climbing.
    if (!player.IsJumping() && !player.hoistSkill.IsActive()) {     
      if (!player.climbSkill || !player.climbSkill.IsClimbing()) {
        // Reseeding from whole seconds gives every call within the same second the same random
        // value, so the outcome holds for that whole second.
        UnityEngine.Random.seed = (int)UnityEngine.Time.time;
        int randomValue = UnityEngine.Random.Range (0, 100);
        // Values 0 to 24 and 50 to 74 pass, which is 50 of the 100 possible values from Range(0,
        // 100).
        if (randomValue < 25 || (randomValue >= 50 && randomValue < 75)) {
          return true;
        }                
      }
    }
    return false;
  }
}
