/*
 * Plays the jump clip during flight and reacts to two events, Land and JumpFall, which lead to
 * JumpLand and JumpFall; any other event is logged and otherwise ignored.
 */
using UnityEngine;

public class FlightState : BaseState
{
    private const string ANIMATION_STRING = "jump";

    public FlightState(CharacterAnimationManager cam) : base(cam)
    {
    }

    public override BaseState Update()
    {
        BaseState nextState = this;

        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
        if(lastEvent != CharacterAnimationManager.AnimEvent.None)
        {
            switch (lastEvent)
            {
                case CharacterAnimationManager.AnimEvent.Land:
                    return SwapState(BaseState.StateName.JumpLand, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
                case CharacterAnimationManager.AnimEvent.JumpFall:
                    return SwapState(BaseState.StateName.JumpFall, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopAll);
                default:
                    Debug.Log("Error: a event was gotten into JumpState that it's not JumpFall -> " + lastEvent);
                    break;
            }
        }

        // Events are handled before this check, so a Land or JumpFall on the same frame wins over
        // it.
        ConditionCheck conditions = cam.GetConditionCheck();
        if (conditions.CheckIsFliying())
        {
            nextState = SwapState(BaseState.StateName.Hook, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }

        return nextState;
    }

    public override void OnStart()
    {
        PlayAnimation(ANIMATION_STRING);
    }
}
