/*
 * Plays the lead-in from idle to the teleport charge, by facing, then moves to TeleportCharge once
 * the clip's length has passed since OnStart. A TeleportStop event during the lead-in returns to
 * Idle instead.
 */
using UnityEngine;

public class IdleToTeleportState : BaseState {

  private const string ANIMATION_STRING = "idleToChargeTeleport";
  private const string ANIMATION_STRING_LEFT = "idleToChargeTeleportLeft";

  private float animationStartTime = -1;
  /// <summary>
  /// Read from the right-facing clip and used for both facings; it stays 0 if that clip is missing,
  /// so the swap happens on the first Update after OnStart.
  /// </summary>
  private float length = 0;

  public IdleToTeleportState(CharacterAnimationManager cam) : base(cam)  {
    AnimationState animationState = cam.GetCharacterAnimation()[ANIMATION_STRING];  
    if (animationState != null) {
      this.length = animationState.length;  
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
    if (UnityEngine.Time.time - animationStartTime >= length) {
      newState = SwapState(BaseState.StateName.TeleportCharge, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopAll);
    }
    return newState;
  }

  private BaseState HandleEvent(CharacterAnimationManager.AnimEvent lastEvent) {
    BaseState newState = null;
    // Only TeleportStop is handled; every other event returns null and leaves the timer running.
    switch (lastEvent) {
      case CharacterAnimationManager.AnimEvent.TeleportStop:
        newState = SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Play, 0.1f, PlayMode.StopAll);             
        break;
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
}
