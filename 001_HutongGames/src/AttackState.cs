/*
 * Plays the attack clip once on layer 10, then returns to Idle with no fade once the clip's length
 * has passed since OnStart.
 */
using System;
using UnityEngine;

public class AttackState : BaseState
{
    private const String ANIMATION_STRING = "attack";
    private float mvStartTime;
    private float mvLength;

    /// <summary>
    /// If the attack clip is absent, mvLength stays 0, so the first Update after any time has
    /// passed swaps straight to Idle.
    /// </summary>
    public AttackState(CharacterAnimationManager cam) : base(cam)
    {
        AnimationState animState = cam.GetCharacterAnimation()[ANIMATION_STRING];
        if (animState)
        {
            mvLength = animState.length;
            animState.layer = 10;
            animState.wrapMode = WrapMode.Once;
        }
    }

    public override BaseState Update()
    {
        BaseState nextState = this;
        if (Time.time - mvStartTime > mvLength) {
            nextState = SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Fade, 0.0f , PlayMode.StopSameLayer);
        }

        return nextState;
    }

    public override void OnStart()
    {
        mvStartTime = Time.time;
        PlayAnimation(ANIMATION_STRING);
    }
}
