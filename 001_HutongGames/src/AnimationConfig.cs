/*
 * Inspector-editable settings for character animation: a layer number for jumping, playback speed
 * multipliers per movement kind, and the airborne time before a fall animation.
 */
using UnityEngine;

public class AnimationConfig : MonoBehaviour {

    public int jumpingLayer = 10;
    public float walkAnimationSpeedModifier = 3.0f;
    public float runAnimationSpeedModifier = 1.6f;
    public float jumpAnimationSpeedModifier = 1f;
    public float jumpLandAnimationSpeedModifier = 3f;
	
    public float climbAnimationSpeedModifier = 1.5f;
    public float climbDownAnimationSpeedModifier = 1.5f;
	
    public float hangTimeUntilFallingAnimation = 0.07f;
}
