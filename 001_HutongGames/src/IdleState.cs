/*
 * Default standing state. Update gives animation events first claim, then walks an ordered chain
 * of condition checks. After timeToGetInactive seconds without a transition or input, it starts
 * the idle transition once, guarded by playedNoActive. The wait time comes from
 * ConfigurationManager when the state is built, and for the non-father character so does whether
 * the second idle runs at all.
 */
using UnityEngine;

public class IdleState : BaseState {
  
  private const string ANIMATION_STRING = "idle";
  private const string ANIMATION_STRING_LEFT = "idleLeft";

	/// <summary>
	/// Seconds spent in Idle before IdleTransition starts; the constructor replaces the default of
	/// 8 with the configured value.
	/// </summary>
	public float timeToGetInactive = 8f;
  private float animationStartTime = -1;
  /// <summary>
  /// Set when IdleTransition is chosen so it is not chosen again. It is cleared when an event fires
  /// or any other state is chosen.
  /// </summary>
  private bool playedNoActive = false;
  /// <summary>
  /// When false the inactive transition never fires. It is read from configuration only for the
  /// non-father character and keeps true otherwise.
  /// </summary>
  private bool mvSecondIdleActive = true;

  public IdleState(CharacterAnimationManager cam) : base(cam)  {

    var configurationManager = ConfigurationManager.GetInstance();
    var configurationVariableName = ConfigurationManager.ConfigurationName.SonElement;
    // The father and son characters read from separate configuration sections.
    if (cam.GetPlayer().IsFather()) {
      configurationVariableName = ConfigurationManager.ConfigurationName.FatherElement;
    }

    // The attribute is unboxed directly, so it must be stored as a float.
    timeToGetInactive = (float)configurationManager.GetAttribute(configurationVariableName, "Animation", "Idle transition time");
    if (!cam.GetPlayer().IsFather()) {
      var secondIdleActive = configurationManager.GetAttribute(configurationVariableName, "Animation", "Second idle active");
      // A missing setting leaves the default of true.
      if (secondIdleActive != null) {
        mvSecondIdleActive = (bool)secondIdleActive;
      }
    }
  }

  public override BaseState Update() {  
    var newState = (BaseState) this;

    var lastEvent = cam.GetLastEvent();
    if (lastEvent != CharacterAnimationManager.AnimEvent.None) {
      var eventState = HandleEvent(lastEvent);
      if (eventState != null) {
        // Leaving through an event resets the flag so the inactive transition can happen again
        // after a later return.
        playedNoActive = false;
        return eventState;
      }
    }
    var conditionCheck = cam.GetConditionCheck();
    // The first true check wins; here the climbing checks come before falling, unlike in the other
    // idle states.
    if (conditionCheck.CheckClimbIdle()) {
      newState = SwapState(BaseState.StateName.ClimbIdle, BaseState.TransitionMode.Fade, 0.3f, PlayMode.StopAll);
    } else if (conditionCheck.CheckClimbStep()) {
      newState = SwapState(BaseState.StateName.ClimbStep, BaseState.TransitionMode.Fade, 0.3f, PlayMode.StopAll);
    } else if (conditionCheck.CheckFall()) {
      newState = SwapState(BaseState.StateName.Fall, TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
    } else if (conditionCheck.CheckSlide()) {
      newState = SwapState(BaseState.StateName.Slide, TransitionMode.Fade, 0.5f, PlayMode.StopAll);
    } else if (conditionCheck.CheckLowHoist()) {
      newState = SwapState(BaseState.StateName.LowHoist, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
    } else if (conditionCheck.CheckPushIdle()) {
      newState = SwapState(BaseState.StateName.Push, BaseState.TransitionMode.Fade, 0.2f, PlayMode.StopAll);
    } else if (conditionCheck.CheckHook()) {
			newState = SwapState (BaseState.StateName.Hook, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
		} else if (conditionCheck.CheckHoistPullUp()) {
			newState = SwapState (BaseState.StateName.Hoist, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
    } else if (conditionCheck.CheckMediumHoistJump()) {
      newState = SwapState(BaseState.StateName.MediumHoistJump, BaseState.TransitionMode.Play, 0f, PlayMode.StopAll);
    } else if (conditionCheck.CheckCeilingClimbingIdle()) {
      newState = SwapState(BaseState.StateName.CeilingClimbingIdle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
    } else if (conditionCheck.CheckDirectionSwitch()) {
      newState = SwapState(BaseState.StateName.SwitchDirection, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
    } else if (conditionCheck.CheckShout()) {
      // Shout only calls the player action and keeps Idle as the returned state.
      cam.GetPlayer().PlayShoutingAction();
    } else if (conditionCheck.CheckRun() && !conditionCheck.CheckTeleport()) {
      newState = SwapState(BaseState.StateName.Run, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopSameLayer);
    } else if (!playedNoActive && 
               UnityEngine.Time.time - animationStartTime > timeToGetInactive &&
               !InputManager.GetInstance().GotAnyInputDown() &&
               mvSecondIdleActive) {
      // Reached only when the flag is unset, more than timeToGetInactive seconds have passed since
      // OnStart, no input arrived this frame, and the second idle is enabled. For example, entered
      // at time 20 with a wait of 8, this is first reached after time 28.
      var player = cam.GetPlayer();
      // While the push skill is in Push mode the transition is skipped and playedNoActive stays
      // false, so the check is retried every frame.
      if (!player.pushSkill || player.pushSkill.currentMode !=  CharacterPushSkill.PushMode.Push) {
        playedNoActive = true;
        newState = SwapState(BaseState.StateName.IdleTransition, TransitionMode.Fade, 0.15f, PlayMode.StopAll);
      }
    }
    // Any switch other than to IdleTransition clears the flag, so the wait starts fresh after the
    // next return.
    if (newState != this && newState != cam.GetState(StateName.IdleTransition)) {
      playedNoActive = false;
    }
    return newState;
  }  

  public override void OnStart() {   
    // The inactive wait counts from the latest entry into Idle, not from the first.
    animationStartTime = UnityEngine.Time.time;
    if (cam.GetConditionCheck().IsCharacterLookingLeft()) {
      PlayAnimation(ANIMATION_STRING_LEFT);
    }
    else {
      PlayAnimation(ANIMATION_STRING);
    }
  }

  /// <summary>
  /// Handles the same events as the other idle states plus JumpFall and the three flight events.
  /// </summary>
  private BaseState HandleEvent(CharacterAnimationManager.AnimEvent lastEvent) {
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
      case CharacterAnimationManager.AnimEvent.JumpFall:
        newState = SwapState(BaseState.StateName.JumpFall, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
        break;
      case CharacterAnimationManager.AnimEvent.FlightDown:
        newState = SwapState(BaseState.StateName.FlightDown, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
        break;
      case CharacterAnimationManager.AnimEvent.FlightTakeOff:
        newState = SwapState(BaseState.StateName.FlightTakeOff, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
        break;
      case CharacterAnimationManager.AnimEvent.FlightPose:
        newState = SwapState(BaseState.StateName.FlightPose, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
        break;
    }
    return newState;
  }

  private bool ShouldPlayReaction() {
    // Unlike the other idle states there is no random roll: a reaction always plays when the
    // player is not jumping, hoisting or climbing.
    UnityEngine.Debug.Log("ShouldPlayReaction");
    PlatformerController player = cam.GetPlayer();
    if (!player.IsJumping() && !player.hoistSkill.IsActive()) {     
      if (!player.climbSkill || !player.climbSkill.IsClimbing()) {
        return true;
      }
    }
    return false;
  }
}
