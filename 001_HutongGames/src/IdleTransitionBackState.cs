/*
 * Plays the idle transition clip in reverse to lead back from the inactive pose to Idle. OnStart
 * sets the chosen clip's speed to -1 and starts it at its end. Update checks events, then the
 * ordered movement checks, then input, and after the clip length returns to Idle. OnEnd restores
 * forward speed, but only for the father character.
 */
using System;
using UnityEngine;

public class IdleTransitionBackState : BaseState {
  
  private const string ANIMATION_STRING = "idleTransitionReverse";
  private const string ANIMATION_STRING_LEFT = "idleTransitionReverseLeft";

  /// <summary>
  /// Length of the right-facing clip, reused for both facings; at speed -1 the clip runs from its
  /// end back to 0 in this same time.
  /// </summary>
  private float animationLength = 0;
  private float animationStartTime = -1;

  public IdleTransitionBackState(CharacterAnimationManager cam) : base(cam)  {
    if (cam.GetCharacterAnimation()[ANIMATION_STRING] != null) {
      this.animationLength = cam.GetCharacterAnimation()[ANIMATION_STRING].length;
    }    
  }

  public override BaseState Update() { 
    var newState = (BaseState) this;
    var lastEvent = cam.GetLastEvent();
    if (lastEvent != CharacterAnimationManager.AnimEvent.None) {
      var eventState = HandleEvent(lastEvent);
      if (eventState != null) {
        return eventState;
      }
    }
    var conditionCheck = cam.GetConditionCheck();
    // The first true check wins, in the same order as in IdleNoActiveState.
    if (conditionCheck.CheckFall()) {
      newState = SwapState(BaseState.StateName.Fall, TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
    } else if (conditionCheck.CheckSlide()) {
      newState = SwapState(BaseState.StateName.Slide, TransitionMode.Fade, 0.5f, PlayMode.StopAll);
    } else if (conditionCheck.CheckLowHoist()) {
      newState = SwapState(BaseState.StateName.LowHoist, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
    } else if (conditionCheck.CheckClimbIdle()) {
      newState = SwapState(BaseState.StateName.ClimbIdle, BaseState.TransitionMode.Fade, 0.3f, PlayMode.StopAll);
    } else if (conditionCheck.CheckPushIdle()) {
      newState = SwapState(BaseState.StateName.Push, BaseState.TransitionMode.Fade, 0.2f, PlayMode.StopAll);
    } else if (conditionCheck.CheckHook()) {
			newState = SwapState (BaseState.StateName.Hook, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
		} else if (conditionCheck.CheckHoistPullUp()) {
			newState = SwapState (BaseState.StateName.Hoist, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
    } else if (conditionCheck.CheckMediumHoistJump()) {
      newState = SwapState(BaseState.StateName.MediumHoistJump, BaseState.TransitionMode.Play, 0f, PlayMode.StopAll);
    } else if (conditionCheck.CheckDirectionSwitch()) {
      newState = SwapState(BaseState.StateName.SwitchDirection, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
    } else if (conditionCheck.CheckRun()) {
      newState = SwapState(BaseState.StateName.Run, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopSameLayer);
    } else if (InputManager.GetInstance().GotAnyInputDown()) {
      newState = SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
    } else if (UnityEngine.Time.time - animationStartTime > animationLength) {
      newState = SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
    }
    return newState;
  } 

  public override void OnStart() {   
    animationStartTime = UnityEngine.Time.time;
    var animator = cam.GetCharacterAnimation();
    if (cam.GetConditionCheck().IsCharacterLookingLeft()) {
      // Starting at the clip's length lets the negative speed run it backwards to its first frame.
      animator[ANIMATION_STRING_LEFT].speed = -1f;
      animator[ANIMATION_STRING_LEFT].time = animator[ANIMATION_STRING_LEFT].length;
      PlayAnimation(ANIMATION_STRING_LEFT);
    }
    else {
      animator[ANIMATION_STRING].speed = -1f;
      animator[ANIMATION_STRING].time = animator[ANIMATION_STRING].length;
      PlayAnimation(ANIMATION_STRING);
    }
  }

  public override void OnEnd() {
    var animator = cam.GetCharacterAnimation();
    // Only the father's clips are reset to speed 1, and both facings are reset regardless of which
    // one played. For other characters both clips keep speed -1 after this state ends.
    if (cam.GetPlayer().IsFather()) {
      animator[ANIMATION_STRING_LEFT].speed = 1f;
      animator[ANIMATION_STRING].speed = 1f;  
    }
  }


  private BaseState HandleEvent(CharacterAnimationManager.AnimEvent lastEvent) {
    BaseState newState = null;
    // PixelCometIdle is not handled here, unlike in the other idle states, so that event is
    // ignored during this state.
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
    if (!player.IsJumping() && !player.hoistSkill.IsActive()) {     
      if (!player.climbSkill || !player.climbSkill.IsClimbing()) {
        // Seeding from the whole-second time makes every roll within one second give the same
        // value.
        UnityEngine.Random.seed = (int)UnityEngine.Time.time;
        int randomValue = UnityEngine.Random.Range (0, 100);
        // Accepts 0 to 24 and 50 to 74, half of the 100 values Range can return.
        if (randomValue < 25 || (randomValue >= 50 && randomValue < 75)) {
          return true;
        }                
      }
    }
    return false;
  }
}
