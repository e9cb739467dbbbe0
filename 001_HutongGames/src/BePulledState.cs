/*
 * State that only forwards the manager to BaseState and overrides nothing.
 */
using UnityEngine;

public class BePulledState : BaseState
{
public BePulledState(CharacterAnimationManager cam) : base(cam) {
    }
}
