/*
 * State that only forwards the manager to BaseState and overrides nothing.
 */
using UnityEngine;

public class BigFallHitState : BaseState 
{
public BigFallHitState(CharacterAnimationManager cam) : base(cam) {
    }
}
