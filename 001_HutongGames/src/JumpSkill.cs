/*
 * Computes the take-off speed of a jump and the gravity applied in the air, for the father
 * character only, since SetSkills destroys the component on a son. SetSkills caches the move
 * skill's jump and gravity data and must run before any other call. Jump and AutoJump only raise
 * requests, which ApplyJumping consumes on its next call. ApplyGravity then changes the vertical
 * speed on each call until grounding resets it. The static Enabled flag and OnCharacterJumped
 * event are shared by all instances and reset on level load.
 */
using UnityEngine;
using System;

public class JumpSkill : MonoBehaviour
{
	/// <summary>
	/// Cooldown in seconds between jumps, measured from lastJumpTime.
	/// </summary>
	public float jumpRepeatTime = 5.0f;
	[HideInInspector]
	public float jumpTimeout = 0.15f;
	[HideInInspector]
	public float jumpLastButtonTime = -10.0f;
	[HideInInspector]
	public float lastJumpTime = -1.0f;
	[HideInInspector]
	public bool addHorizontalSpeed = true;

	[HideInInspector]
	public bool reachedApex;
	[HideInInspector]
	public float lastStartHeight;

	public float minJumpSwipe = .002f;
	public float MinJumpSwipeAngle = 45f;
	
	[HideInInspector]
	public bool doNotWalkAfterJumpDesktopOnly;
	
	/// <summary>
	/// Static, so listeners outlive any one instance; cleared on every level load.
	/// </summary>
	public static System.Action OnCharacterJumped;

	public static bool Enabled = true;

	float jumpVerticalSpeed;
	/// <summary>
	/// Gravity scaled by the jump reducers, fixed when SetSkills runs.
	/// </summary>
	float reducedGravityUp;
	float reducedGravityDown;
	/// <summary>
	/// Extra multipliers on top of those; the down one grows while falling, and both reset on the
	/// ground or through Freeze.
	/// </summary>
	float currentReductionUp;
	float currentReductionDown;
	
	bool autoJump;
	Vector2 autoJumpIntensity;

	CharacterController controller;
	PlatformerController pController;
	MoveSkill moveSkill;
	SlideSkill slideSkill;
	MoveSkill.Jump jump;
	BaseSkill.Gravity gravityData;
	/// <summary>
	/// Set by jumpInput so that a jump can happen while the player has no control.
	/// </summary>
	bool withoutInput;
	/// <summary>
	/// Pending request from Jump, cleared at the end of every full ApplyJumping pass.
	/// </summary>
	bool shouldJump;

	void OnLevelWasLoaded (int level) {
		Enabled	= true;
		JumpSkill.OnCharacterJumped = null;
	}

	public void SetSkills(CharacterController _controller, PlatformerController _pController, MoveSkill _moveSkill, SlideSkill _slide) {
		// Destroy takes effect at the end of the frame, so the fields below are still assigned.
		if (_pController.IsSon()) {
			Destroy(this);
		}

		controller = _controller;
		pController = _pController;
		moveSkill = _moveSkill;
		slideSkill = _slide;
		
		jump = moveSkill.jump;
		gravityData = moveSkill.gravityData;

		reducedGravityUp = gravityData.gravity * jump.gravityReducerUp;
		reducedGravityDown = gravityData.gravity * jump.gravityReducerDown;
		currentReductionUp = jump.gravityReducerUp;
		currentReductionDown = jump.gravityReducerDown;
		
		jumpVerticalSpeed = CalculateJumpVerticalSpeed(jump.jumpHeight);
	}

	public void ApplyGravity(bool jumping, ref Vector3 inAirVelocity, ref float verticalSpeed) {
		if (jumping) {
            // The first call with non-positive speed during a jump marks the apex and pushes
            // JumpFall once.
            if (!reachedApex && verticalSpeed <= 0.0f) {
                reachedApex = true;
                pController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.JumpFall);
    		}
    		if (pController.IsTouchingCeiling() && verticalSpeed > 0.0f) {
    		}
		}

		// Uses 90% of the fixed timestep, whenever it is called.
		float fixedDeltaTime = Time.fixedDeltaTime * 0.9f;
		
		if (controller.isGrounded) {
			verticalSpeed = 0.0f;
			currentReductionUp = jump.gravityReducerUp;
	        currentReductionDown = jump.gravityReducerDown;
	        reachedApex = false;
	        pController.ResetHangTime();
    	} else if (verticalSpeed <= 0.0f) {
            // The fall speeds up on each call because currentReductionDown keeps growing. Example:
            // gravity-down 20, step 0.018 and reduction 1 subtract 0.36.
            verticalSpeed = verticalSpeed - (reducedGravityDown * fixedDeltaTime * currentReductionDown);
            currentReductionDown += jump.reductionIncrementDown * fixedDeltaTime;
		} else if (pController.IsFather() && jumping) {
			// Rising speed decays only for the father while jumping; otherwise upward speed is
			// kept.
			verticalSpeed = verticalSpeed - (reducedGravityUp * fixedDeltaTime * currentReductionUp);
		}
		
		// make sure we don't fall faster than maxFallSpeed
		verticalSpeed = Mathf.Max(verticalSpeed, -gravityData.maxFallSpeed);
	}

	public void jumpInput() {
		withoutInput = true;
	}

	/// <summary>
	/// Climbing takes priority: a wall climb jumps away and a ceiling climb ends. Otherwise a
	/// request is queued only when grounded or turning round.
	/// </summary>
	public void Jump() {
		if (pController.climbSkill && pController.climbSkill.IsActive()) {
			pController.climbSkill.JumpAway(true);
		} else if (pController.mCeilingClimbSkill && pController.mCeilingClimbSkill.IsActive()) {
			pController.mCeilingClimbSkill.EndClimbing();
		} else if (jump.canJump) {
			if (pController.IsGrounded() || moveSkill.IsSwitchingDirection) {
				shouldJump = true;
				if (OnCharacterJumped != null) {
					OnCharacterJumped();
				}
			}
		}
	}

	public void AutoJump(Vector2 intensity) {
		autoJump = true;
		autoJumpIntensity = intensity;
	}

	public void Reset() {
		shouldJump = false;
	}

	public void ApplyJumping(ref bool jumping, ref Vector3 inAirVelocity, ref float verticalSpeed, ref float horizontalForce) {	
		// Any of these cancels a pending request: disabled, cooldown still running, rolling, or
		// punching.
		if (!Enabled || !jump.canJump
			|| (lastJumpTime + jumpRepeatTime > Time.time)
			|| pController.animationManager.GetCurrentState() == pController.animationManager.GetState(BaseState.StateName.Roll)
			|| pController.IsPunching
		) {
			shouldJump = false;
			return;
		}

		if (moveSkill.onSlidingSurface) {
			// On a slide, moving against the horizontal side of the slope's normal blocks the
			// jump.
			if ((slideSkill.slidingNormal.x > 0 && moveSkill.movementDirection.x < 0) || (slideSkill.slidingNormal.x < 0 && moveSkill.movementDirection.x > 0)) {
				shouldJump = false;
				return;
			}
		}

		// Because && binds tighter than ||, autoJump skips every grounding, input and control
		// check.
		if ((pController.IsGrounded() || moveSkill.IsSwitchingDirection) &&
		    (((InputManager.GetInstance().GetButtonDown(InputManager.Button.JUMP) || shouldJump) && pController.canControl) ||
			(withoutInput && !pController.canControl)) && 
			PlatformerController.GetControlled() == pController
			|| autoJump)
		{	
			// The jump itself still needs the push skill in CheckForTarget and no shout in
			// progress.
			if (pController.pushSkill.currentMode == CharacterPushSkill.PushMode.CheckForTarget && !pController.IsShouting()) {
                if (moveSkill.IsSwitchingDirection) {
                    PlatformerController pC = pController;
                    pController.ResetPivotNode();
                    // During a direction switch the body is turned to the looking direction: 90
                    // degrees about Y when it is negative, 270 otherwise.
                    if (pC.GetLookingDirection() < 0) {
                        pC.transform.rotation = Quaternion.AngleAxis(90, new Vector3(0, 1, 0));
                    } else {
                        pC.transform.rotation = Quaternion.AngleAxis(270, new Vector3(0, 1, 0));
                    }
                }
                
				pController.LockPivot();
				
				withoutInput = false;
				
				pController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.Jump);
				PlayJumpSound();
				jumping = true;
				
				Vector2 intensity = InputManager.GetInstance().GetJumpIntensity();
				
				if (autoJump) {
					intensity = autoJumpIntensity;
				}

				// Intensity scales the take-off speed; AutoJump supplies its own intensity.
				verticalSpeed = jumpVerticalSpeed * intensity.y;
				if (addHorizontalSpeed) {
					doNotWalkAfterJumpDesktopOnly = true;
					moveSkill.movementSpeed = moveSkill.jump.maximumSpeedIncrease * intensity.x;					
				} else {
					// A disabled horizontal boost lasts for a single jump at a fixed speed of 8
					// and is then switched back on.
					doNotWalkAfterJumpDesktopOnly = true;
					addHorizontalSpeed = true;
					moveSkill.movementSpeed = 8.0f;
				}
				// The direction keeps its sign but gets length 1.7; a zero direction stays zero.
				moveSkill.movementDirection = moveSkill.movementDirection.normalized * 1.7f;
				lastJumpTime = Time.time;
			}
		}
		
		shouldJump = false;
		autoJump = false;
	}

	private float CalculateJumpVerticalSpeed (float targetJumpHeight)
	{
		// From v² = 2gh; for example, height 2 with reduced gravity 20 gives sqrt(80), about 8.94.
		return Mathf.Sqrt(2 * targetJumpHeight * reducedGravityUp);
	}
	
	/// <summary>
	/// Restores the gravity multipliers without touching the current speed.
	/// </summary>
	public void Freeze()
	{
		currentReductionUp = jump.gravityReducerUp;
        currentReductionDown = jump.gravityReducerDown;
	}

	private void PlayJumpSound(){
		pController.SfxSources.StepSource.Play(moveSkill.jump.jumpSound);
	}

	public bool CanReachJumping(float yValue){
		return false;
	}
}
