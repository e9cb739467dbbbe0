/*
 * State that only forwards the manager to BaseState and overrides nothing.
 */
using UnityEngine;

public class BigFallState : BaseState 
{
public BigFallState(CharacterAnimationManager cam) : base(cam) {
    }
}
