/*
 * Moves a CharacterController platformer character once per physics step. FixedUpdate first ends a
 * slide if the character has left the ground. For the Basic, Jump, Push, Sliding and PullCharacter
 * states, doMovement then takes gravity and jump input from the jump skill, carries the character
 * along with its platform, and steers with either the slide skill or the walk/run skill.
 * ApplyMovement then moves the controller and handles ground snapping, landing, fall damage and
 * turning. OnControllerColliderHit fires during controller.Move and sets the sliding state, the
 * jump ban and the active platform that the next step reads. ReadConfig must run before the first
 * step, because it wires the controller, the follow skill and the sub-skills it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveSkill : BaseSkill {
    public float LandAutoWalkDistance = 2.0f;

    [Serializable]
    public class Walk {
        public float walkSpeed = 3.0f;
        /// <summary>
        /// PlayWalkSound plays footsteps only while the absolute horizontal axis stays below this
        /// value.
        /// </summary>
        public float axisRunValue = 1.0f;
        public float axisWalkValue = 1.0f;
        /// <summary>
        /// Minimum absolute horizontal input that UpdateRotation treats as a turn request. For
        /// example, h = -0.15 with a dead zone of 0.2 does not start a direction switch.
        /// </summary>
        public float deadZone = 0.2f;
    }

    public float FootSoundVolume = 0.15f;
    public List<FootSoundPackage> footSoundPackages = new List<FootSoundPackage>();

    [NonSerialized]
    public CollisionFlags collisionFlags;

    [Serializable]
    public class GradualAcceleration {
        public float lowRunSpeed = 5.0f;
        /// <summary>
        /// CalculateBoost multiplies this speed by one plus the boost surface's increment to get
        /// the boosted top speed. For example, 10 with an increment of 0.3 gives 13.
        /// </summary>
        public float highRunSpeed = 10.0f;
        public float highRunSpeedTime = 2.0f;
        public float stopAcceleration = 1.0f;
        public float overspeedReduce = 4.0f;
    }

    [Serializable]
    public class Slope {
        public float slopeModifierUp = 0.001f;
        public float slopeModifierDown = 0.001f;

        /// <summary>
        /// Copied into maxBoostSpeed whenever the character lands on a different platform, so it is
        /// the non-boosted cap.
        /// </summary>
        public float slopeMaxSpeed = 12.0f;
        /// <summary>
        /// Largest gap below the feet that ApplyMovement closes by snapping down while it is not
        /// jumping. A gap of 0.3 with a value of 0.4 is snapped; a gap of 0.5 is not.
        /// </summary>
        public float slopeHeightCorrection = 0.4f;
    }

    /// <summary>
    /// StopSliding(false) multiplies movementSpeed by half of this value, so with 1.0 a speed of 8
    /// becomes 4 at the bottom of a slide.
    /// </summary>
    public float RetainedSpeedAfterSlide = 1.0f;
    [Serializable]
    public class SlideData {
        public AudioClip slideSound;
        public float speedSlideModifier = 0.5f;
        public float speedAntiSlideModifier = 0.8f;
        public float topSlideSpeed = 25.0f;
    }

    [Serializable]
    public class Jump {
        public float jumpForce;
        public AudioClip jumpSound;
        public bool canJump = true;

        public float jumpHeight = 2.4f;
        public float maxJumpButton = 0.2f;
        public float minJumpHeight = 0.2f;

        public float gravityReducerUp = 0.98f;
        public float gravityReducerDown = 0.38f;
        public float reductionIncrementUp = -0.009f;
        public float reductionIncrementDown = 0.009f;

        public float midAirJumpTime = 0.3f;
        public float maximumSpeedIncrease = 6.0f;

        public float wallIncreasedJump = 1.2f;
        public float ceillingIncreasedJump = 1.5f;
    }

    [HideInInspector]
    public JumpSkill  jumpSkill;
	[HideInInspector]
	public SlideSkill slideSkill;
    [HideInInspector]
    public WalkRun walkRunSkill;

    public float LandParticleHeight = 1.0f;

    /// <summary>
    /// Height at which the current fall began. On landing, startFallY minus the current y gives the
    /// drop that decides landing effects and fall damage.
    /// </summary>
    public float startFallY;
    [HideInInspector]
    public bool startedFall;
    /// <summary>
    /// Drop distance of the most recent landing after a fall, recorded even when it is too small to
    /// cause damage.
    /// </summary>
    public float lastFallHit;
    
	/// <summary>
	/// When true, FixedUpdate returns right after the slide-exit check, so no gravity, steering or
	/// move is applied.
	/// </summary>
	public bool  IsFloating			= false;
	public AudioClip mRollSound;

	Vector3 step;

    /// <summary>
    /// Set on the first steep-enough contact with a surface whose tag contains "Sliding", and
    /// cleared by StopSliding or by a non-sliding contact.
    /// </summary>
    [NonSerialized]
    public bool onSlidingSurface;
    /// <summary>
    /// Collider of the slope being slid. UpdateRotation reads its rotation and bounds to decide
    /// which way to face.
    /// </summary>
    Collider slidingSurface;
    /// <summary>
    /// Set when a slide ends at the bottom with speed kept. The next non-sliding contact then
    /// zeroes speed and direction and clears this flag.
    /// </summary>
    bool hasSlidingMomentum;

    /// <summary>
    /// Vertical speed in units per second, updated by the jump skill and added to the y of each
    /// move.
    /// </summary>
    [NonSerialized]
    public float verticalSpeed;
    /// <summary>
    /// When positive, it multiplies the x of the move vector. It is cleared to zero only on steps
    /// where the character is not jumping.
    /// </summary>
    [NonSerialized]
    public float horizontalForce;

    /// <summary>
    /// Horizontal speed. Multiplied by movementDirection, it gives the steering part of the
    /// velocity.
    /// </summary>
    [NonSerialized]
    public float movementSpeed = 0.0f;

    [NonSerialized]
    public Vector3 movementDirection = Vector3.zero;
    /// <summary>
    /// Extra in-air velocity, reset to zero at the start of each doMovement and again on any
    /// grounded step.
    /// </summary>
    [NonSerialized]
    public Vector3 inAirVelocity = Vector3.zero;

    public float JoystickRunLimit = 0.3f;
    /// <summary>
    /// Passed by reference to the slide and walk skills. While it is positive, the slide sound is
    /// stopped.
    /// </summary>
    [NonSerialized]
    public float hangTime;

    public Walk walk = new Walk();
    public GradualAcceleration gradualAccel = new GradualAcceleration();
    public Slope slope = new Slope();

    public SlideData slide = new SlideData();

    public Jump jump = new Jump();
    /// <summary>
    /// Recomputed on every collision: true only when the last touched object has a NoJump
    /// component, which blocks ApplyJumping.
    /// </summary>
    private bool jumpingForbidden = false;

    [NonSerialized]
    public bool jumping = false;

    /// <summary>
    /// Seconds the character must keep moving the same way on a boost surface before the boosted
    /// cap applies.
    /// </summary>
    public float boostDelay = 0.5f;

    /// <summary>
    /// ApplyMovement clears this before moving, so it holds a transform only if this step's ground
    /// contact set it again, or if punching skipped the move.
    /// </summary>
    [NonSerialized]
    public Transform activePlatform;
    /// <summary>
    /// Takes whatever activePlatform held before the latest ground hit. Landing checks compare it
    /// with the hit to detect a platform change.
    /// </summary>
    [NonSerialized]
    public Transform lastActivePlatform;
    [NonSerialized]
    public Vector3 lastPlatformPosition;

    /// <summary>
    /// The character's position in the platform's local space, stored after each move. The next
    /// step maps it back to world space to see how far the platform carried that point.
    /// </summary>
    Vector3 activeLocalPlatformPoint;
    Vector3 activeGlobalPlatformPoint;

    [NonSerialized]
    public Vector3 lastPlatformVelocity;

    [NonSerialized]
    public bool platformChange = true;

    /// <summary>
    /// Horizontal speed cap, reset to slope.slopeMaxSpeed on each platform change and raised by
    /// CalculateBoost.
    /// </summary>
    [NonSerialized]
    public float maxBoostSpeed;

    /// <summary>
    /// Boost tracking: the entry time, the direction sign when the boost surface was first touched,
    /// and whether that first touch still has to be recorded.
    /// </summary>
    float boostEnterTime = 0.0f;
    float boostDirection = 0.0f;
    bool wasNotBoost = true;

    FollowSkill followSkill;
    PlatformerController mvPlatformerController;

    /// <summary>
    /// StopSliding does nothing unless this is true, so every caller sets it first.
    /// </summary>
    bool slidingWillBeStopped = false;// a slideSurfaceCollider che termina prima che finisci la discesa e sei a mezz'aria

    public float mMinHangTimeForIceExit = 0.2f;

    /// <summary>
    /// Set when a turn animation starts. While it is true, gravity is skipped and ApplyMovement
    /// takes over speed and direction.
    /// </summary>
    public bool IsSwitchingDirection {
        get;
        set;
    }
    public float LastSwitchDirection {
        get;
        set;
    }
    public bool SwitchedDirection {
        get;
        set;
    }
    /// <summary>
    /// Forwards to the walk/run skill, so it is usable only after ReadConfig has created that
    /// skill.
    /// </summary>
    public bool wasRunning {
        get {
            return walkRunSkill.wasRunning;
        }
        set {
            walkRunSkill.wasRunning = value;
        }
    }
    public bool WasTeleporting {
        get;
        set;
    }

    private bool autoPunchFired = false;

    /// <summary>
    /// Only colliders on the "Platforms" layer are considered by the ground-snap raycast in
    /// ApplyMovement.
    /// </summary>
    private LayerMask mPlatformsLayerMask = (LayerMask)0;

	protected override void Awake (){               
		base.Awake();

        movementDirection = transform.TransformDirection(Vector3.forward);
        
        lastPlatformPosition = transform.position;

        // Shifting the layer index builds the single-bit mask that Physics.Raycast expects.
        mPlatformsLayerMask = 1 << LayerMask.NameToLayer("Platforms");
    }

    float max = 0;

    public BalancingSurface ActiveBalancingSurface {
        get;
        set;
    }

    protected override void FixedUpdate() {
        // A sliding character that loses ground contact leaves the slide here. The flag must be
        // set before StopSliding, which otherwise ignores the call.
        if (onSlidingSurface) {
            if (!controller.isGrounded) {
                slidingWillBeStopped = true;

                // Moving upward off the slope drops all horizontal motion. Otherwise the slide
                // ended at its bottom and StopSliding keeps part of the speed.
                if (movementDirection.y > 0) {//stai salendo e stai uscendo dal surface
                    StopSliding(true);
                }
                else {
                    StopSliding(false);
                }
            }
            else {
                // Touching ground again clears the pending stop, so a later StopSliding call stays
                // ignored until this flag is set once more.
                slidingWillBeStopped = false;
            }
        }

        // Floating skips all movement, but the slide-exit check above still runs first.
        if (IsFloating) {
            return;
        }
        
        PlatformerController.State state = mvPlatformerController.GetState();
        slideSkill.StopSlideParticles();

        // The slide clip stops once the character is airborne. Hoist, pull-up and ladder states
        // clear jumping so the flag is not carried into them.
        if (hangTime > 0 && this.audio.isPlaying && this.audio.clip == slide.slideSound)
            this.audio.Stop();
        else if (state == PlatformerController.State.Hoist || state == PlatformerController.State.HoistPullUp || state == PlatformerController.State.Ladder)
            jumping = false;

        // Pins the character to the z = 0 plane on each non-floating step, keeping movement
        // two-dimensional.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0.0f);

        // Only these five states run movement. Every other state resets the jump skill so no jump
        // state carries over.
        switch (state) {
            case PlatformerController.State.Basic:
            case PlatformerController.State.Jump:            
			case PlatformerController.State.Push:
            case PlatformerController.State.Sliding:
            case PlatformerController.State.PullCharacter:
                doMovement();
                break;
            default:
                jumpSkill.Reset();
                break;
        }
    }

    void doMovement() {
        PlatformerController.State state = mvPlatformerController.GetState();
        // In-air velocity is rebuilt from zero each step before gravity and jumping add to it.
        inAirVelocity = Vector3.zero;

        // During a turn animation gravity is not applied, so verticalSpeed keeps its previous
        // value.
        if (!IsSwitchingDirection) {
            jumpSkill.ApplyGravity(jumping, ref inAirVelocity, ref verticalSpeed);
        }

        // After a teleport the accumulated fall speed is discarded. The flag is cleared at the end
        // of this method.
        if (WasTeleporting) {
            verticalSpeed = 0;
        }

        // Jumps start only from the Basic state and only when the last contact was not a NoJump
        // object. Otherwise the jump skill is reset.
        if (state == PlatformerController.State.Basic && !jumpingForbidden) {
            jumpSkill.ApplyJumping(ref jumping, ref inAirVelocity, ref verticalSpeed, ref horizontalForce);
        } else {
            jumpSkill.Reset();
        }

        // A jump cancels a pending turn, and horizontal direction snaps to the facing direction
        // for as long as jumping is true.
        if (jumping) {
            if (IsSwitchingDirection) {
                IsSwitchingDirection = false;
                movementDirection = (float)-mvPlatformerController.GetLookingDirection() * Vector3.right;
            }

            movementDirection = Vector3.right * (float)mvPlatformerController.GetLookingDirection();
        }        

        // Platform carry is applied before steering. Without a platform, the remembered platform
        // velocity is zeroed.
        if (activePlatform != null) {
            moveWithPlatform();
        }
        else {
            lastPlatformVelocity = Vector3.zero;
        }

        // On a slope the slide skill sets speed and direction; otherwise the walk/run skill
        // smooths them from input.
        if (onSlidingSurface) {
            slideSkill.Slide(ref hangTime, ref movementDirection, ref movementSpeed);

			if (audio && slide.slideSound) {
                // The slide sound starts only near the ground (hangTime under 0.2) when the slide
                // skill asks for it, and stops when it no longer does.
                if (slideSkill.MustPlaySound() && !audio.isPlaying && hangTime < 0.2f) {
					audio.clip = slide.slideSound;
					audio.Play();
				} else if (audio.isPlaying && !slideSkill.MustPlaySound()) {
					audio.Stop ();
				}
			}
        } else {
            // Only the slide clip is stopped; any other clip on the source keeps playing.
            if (audio && audio.isPlaying && audio.clip == slide.slideSound)
                audio.Stop();

            walkRunSkill.UpdateSmoothedMovementDirection(ref hangTime, ref movementDirection, ref movementSpeed);
        }

        ApplyMovement();

        // Reference points are stored after the move, so the next moveWithPlatform measures only
        // platform motion made since then.
        if (activePlatform != null) {
            activeGlobalPlatformPoint = transform.position;
            activeLocalPlatformPoint = activePlatform.InverseTransformPoint(transform.position);
        }
        
        WasTeleporting = false;
    }

    void moveWithPlatform() {
        // If the platform moved 0.5 right since the last step, the stored local point now maps 0.5
        // right of the stored global point, and the controller is moved by that 0.5.
        var newGlobalPlatformPoint = activePlatform.TransformPoint(activeLocalPlatformPoint);
        var moveDistance = (newGlobalPlatformPoint - activeGlobalPlatformPoint);
        // A vertical shift of 1.5 or more is ignored as a carry. Shifts under 0.01 vertically and
        // 0.001 horizontally are skipped as noise.
        if (Mathf.Abs(moveDistance.y) < 1.5f) {
            if (Mathf.Abs(moveDistance.y) > 0.01f || Mathf.Abs(moveDistance.x) > 0.001f) {
                controller.Move(moveDistance);

                // Converted to units per second. For example, 0.05 over a 0.02 s step gives 2.5.
                lastPlatformVelocity = (newGlobalPlatformPoint - activeGlobalPlatformPoint) / Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Characters that are not the father get true. The father gets false for Pushable,
    /// Destroyable, or Climbable while holding picks. Either way the result is false during a low
    /// hoist or when the character is not controlled.
    /// </summary>
    bool ShouldGetBack(string colliderTag) {
        bool shouldGetback = true;

        if (!mvPlatformerController.IsFather()) {
            shouldGetback = true;
        } else if ((colliderTag.CompareTo("Climbable") == 0 && mvPlatformerController.climbSkill.GotPicks) || colliderTag.CompareTo("Pushable") == 0 || colliderTag.CompareTo("Destroyable") == 0) {
            shouldGetback = false;
        }

        return shouldGetback && !mvPlatformerController.hoistSkill.IsLowHoistActive() && mvPlatformerController.IsControlled();
    }

    /// <summary>
    /// Sets the guard flag so StopSliding acts, then takes the mid-air path that zeroes all motion.
    /// </summary>
    public void StopSlidingImmediately() {
        slidingWillBeStopped = true;
        StopSliding(true);
    }

    public void StopSliding(bool stop) {
        if (onSlidingSurface && slidingWillBeStopped) {
            // A controlled character gets a fake gesture target 0.8 ahead in its facing direction.
            // At x = 10 facing -1, the target is x = 9.2.
            if (mvPlatformerController.IsControlled()) {
                Vector3 tap = transform.position;
                tap.x += mvPlatformerController.GetLookingDirection() * 0.8f;
                GestureManager.GetCurrent().FakeTargetPosition(tap, transform.position.x);
            }

            slideSkill.HideSlideParticles();

            onSlidingSurface = false;
            // Leaving a slide returns the controller to the Basic state, which doMovement accepts.
            mvPlatformerController.SetState(PlatformerController.State.Basic);

            if (stop) { // caso di uscita a mezz'aria
                movementDirection = Vector3.zero;
                movementSpeed = 0;
                hasSlidingMomentum = false;
            }
            else { // caso di fine discesa
                movementSpeed *= 0.5f * RetainedSpeedAfterSlide;
                hasSlidingMomentum = true;
            }
        }
    }

    void OnControllerColliderHit(ControllerColliderHit hit) {
        bool wasOnSlide = onSlidingSurface;
        // Only the object touched last decides the jump ban, because this flag is reset on each
        // hit.
        jumpingForbidden = false;

        if (hit.transform.GetComponent<NoJump>()) {
            jumpingForbidden = true;
        }

        if (hit.collider.tag.Contains("Sliding")) {
            // |ny/nx| > 1 means the surface is less than 45 degrees steep. A normal of (0.5, 0.87)
            // gives 1.74 and slides; (0.87, 0.5) gives 0.57 and falls through to the non-sliding
            // handling. A flat normal (0, 1) gives infinity and slides.
            if (Mathf.Abs(hit.normal.y / hit.normal.x) > 1.0) {
                if (mvPlatformerController.IsControlled()) {
                    GestureManager.GetCurrent().Reset();
                }

                if (!wasOnSlide) {
                    slideSkill.SetStartTime();

                    // A near-stationary character entering a slope is turned to match the x sign
                    // of the normal, which leans toward the downhill side.
                    if (movementSpeed < 0.01f) {
                        if (Mathf.Sign(movementDirection.x) != Mathf.Sign(hit.normal.x)) {
                            movementDirection = new Vector3(-movementDirection.x, movementDirection.y, movementDirection.z);
                        }
                    }
                }

                SlidingSurface supSlide;
                // A SlidingSurface component supplies particles and up/down speed factors; without
                // one, the factors are a neutral 1 and 1.
                if (supSlide = hit.collider.GetComponent<SlidingSurface>()) {
                    slideSkill.ShowSlideParticles(supSlide.particles);
                    slideSkill.SetFactor(supSlide.speedReductionSlideUp, supSlide.speedReductionSlideDown);
                } else {
                    slideSkill.SetFactor(1, 1);
                }

                slideSkill.UpdateAngle(hit);

                // The Sliding state and the slope collider are set only on the first contact.
                // Later hits just refresh the factors and the angle.
                if (!wasOnSlide) {
                    onSlidingSurface = true;
                    slidingSurface = hit.collider;
                    mvPlatformerController.SetState(PlatformerController.State.Sliding);
                }

                // Returning here keeps sliding surfaces from ever becoming the active platform or
                // triggering landing logic.
                lastPlatformPosition = transform.position;
                return;
            }
        }

        // Any other contact after a slide, or while speed kept from a slide remains, stops all
        // horizontal motion and restores the Basic state.
        if (wasOnSlide || hasSlidingMomentum) {
            if (mvPlatformerController.IsControlled()) {
                Vector3 tap = transform.position;
                tap.x += mvPlatformerController.GetLookingDirection() * 0.8f;
                GestureManager.GetCurrent().FakeTargetPosition(tap, transform.position.x);
            }

            hasSlidingMomentum = false;
            slideSkill.HideSlideParticles();
            movementSpeed = 0;
            movementDirection = Vector3.zero;
        
            onSlidingSurface = false;
            mvPlatformerController.SetState(PlatformerController.State.Basic);
        }

        // Counts as ground only when the controller was moving mostly downward and the normal is
        // within about 46 degrees of vertical.
        if (hit.moveDirection.y < -0.9f && hit.normal.y > 0.698f) {        
            // Landing straight off ice, without a jump, hands the slide's horizontal direction to
            // the walk/run skill.
            if (wasOnSlide && !jumping) {
                walkRunSkill.OutFromIce(movementDirection.x);
            }

            // On a platform change the speed cap drops back to the slope maximum, and a
            // Boost-tagged surface then gets a chance to raise it.
            if (lastActivePlatform != hit.collider.transform) {
                platformChange = true;

                maxBoostSpeed = slope.slopeMaxSpeed;

                if (hit.collider.transform.tag == "Boost") {
                    CalculateBoost(hit);
                } else {
                    wasNotBoost = true;
                    boostDirection = 0;
                }
            }

            lastActivePlatform = activePlatform;

            activePlatform = hit.collider.transform;
            lastPlatformPosition = transform.position;
        }
    }

    IEnumerator PlayFailOnGround() {
        yield return null;
    }

    void CalculateBoost(ControllerColliderHit hit) {
        // The first touch, a direction reversal, or a speed of 0.1 or less only records entry time
        // and direction. Later hits in the same direction raise the cap once boostDelay has
        // passed, and only if the surface accepts boosts from that side.
        if (!wasNotBoost && Mathf.Sign(boostDirection) == Mathf.Sign(movementDirection.x) && movementSpeed > 0.1f) {
            if (Time.time - boostEnterTime >= boostDelay) {
                BoostSurface boostSurface = hit.collider.transform.GetComponent<BoostSurface>();
                if ((boostSurface.boostFromLeft && movementDirection.x > 0) || (boostSurface.boostFromRight && movementDirection.x < 0)) {
                    if (mvPlatformerController.IsFather()) {
                        maxBoostSpeed = gradualAccel.highRunSpeed * (1 + boostSurface.fatherIncrement);
                    }
                    else {
                        maxBoostSpeed = gradualAccel.highRunSpeed * (1 + boostSurface.sonIncrement);
                    }
                }
            }
        } else {
            // The cap stays at slopeMaxSpeed on this path, because the boost clock restarts here.
            boostEnterTime = Time.time;
            wasNotBoost = false;
            boostDirection = movementDirection.x;
        }
    }

    void ApplyMovement() {
        // While punching, the character does not move at all, and activePlatform keeps its old
        // value.
        if (mvPlatformerController.IsPunching) {
            return;
        }

        // Cleared so that only ground contact during this step's controller.Move sets it again.
        activePlatform = null;

        Vector3 before = transform.position;

        // During a turn, a non-run transition holds the character still. Otherwise it creeps at
        // 1.5 opposite its facing. Uncontrolled characters also get their x direction set opposite
        // their facing.
        if (IsSwitchingDirection) {
            SwitchDirectionState sds = mvPlatformerController.animationManager.GetCurrentState() as SwitchDirectionState;

            if (sds != null && sds.IsInTransition && !sds.ToRun) {
                movementSpeed = 0;
            } else {
                movementSpeed = 1.5f;
                movementDirection = Vector3.left * (float)mvPlatformerController.GetLookingDirection();
            }

            if (!mvPlatformerController.IsControlled()) {
                movementDirection.x = -mvPlatformerController.GetLookingDirection();
            }
        }

        // A roll forces a fixed speed of 3 in the facing direction.
        if (mvPlatformerController.animationManager.CurrentStateName == BaseState.StateName.Roll) {
            movementDirection.x = mvPlatformerController.GetLookingDirection();
            movementSpeed = 3.0f;
        }
		
        // For example, direction (1,0,0), speed 5, verticalSpeed -2 and no in-air velocity give
        // (5,-2,0). With a horizontalForce of 1.5 the x becomes 7.5, and over 0.02 s the move is
        // (0.15,-0.04,0).
        Vector3 rawVelocity = (movementDirection * movementSpeed);

        Vector3 moveVector = rawVelocity + new Vector3(0.0f, verticalSpeed, 0.0f) + inAirVelocity;

        if (horizontalForce > 0)
            moveVector.x *= horizontalForce;

        moveVector *= Time.deltaTime;

        // OnControllerColliderHit runs during this call, so platform, slide and jump-ban state are
        // updated before the lines below read them.
        collisionFlags = controller.Move (moveVector);

        // A side hit while not jumping resets the gesture of a controlled father that has not
        // reached its target.
        if (!jumping) {
            if ((collisionFlags & CollisionFlags.Sides) != 0 || (collisionFlags & CollisionFlags.Sides) != 0) {
                if (mvPlatformerController.IsFather() && mvPlatformerController.IsControlled() && !autoPunchFired && GestureManager.GetCurrent() is BaseGestureManager && !BaseGestureManager.reachedTargedPosition) {
                    GestureManager.GetCurrent().Reset();
                }
            } else {
                autoPunchFired = false;
            }

            // Cleared only when not jumping, so a jump's horizontal multiplier lasts until the
            // character stops jumping.
            horizontalForce = 0.0f;

            RaycastHit rayHit;

            Vector3 fixedMove = Vector3.zero;

            // The ray starts 0.1 above the feet so that ground at foot level is still hit.
            Vector3 start = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);

            if ((collisionFlags & CollisionFlags.Below) == 0 && Physics.Raycast(start, -Vector3.up, out rayHit, Mathf.Infinity, mPlatformsLayerMask)) {
                float diff = rayHit.point.y - transform.position.y;

                // Snaps down onto Platforms ground that is less than slopeHeightCorrection below
                // the feet, with 0.05 extra to ensure contact. Ground 0.3 below with a correction
                // of 0.4 gives a move of -0.35.
                if (diff > -slope.slopeHeightCorrection && diff < .0f) {
                    fixedMove.y = rayHit.point.y - transform.position.y;
                    fixedMove.y -= 0.05f;

                    collisionFlags = controller.Move (fixedMove);
                }                
            }
        }

        // Holds this step's displacement, not a per-second speed, which is why IsMoving uses such
        // small thresholds.
        velocity = (transform.position - before);

        float h = InputManager.GetInstance().GetAxisRaw("Horizontal");
        UpdateRotation(h);

        // On a grounded step after a fall, the drop decides the effects. From startFallY 10 down
        // to 7.5, the drop of 2.5 plays landing particles and sound (when LandParticleHeight is 1)
        // and, being over 1.0, calls FallHit(2.5).
        if (controller.isGrounded) {
            inAirVelocity = Vector3.zero;

            if (startedFall) {
                if (startFallY - transform.position.y > LandParticleHeight) {
                    if (mvPlatformerController.CurrentTheme.LandParticles)
                        Instantiate(mvPlatformerController.CurrentTheme.LandParticles, transform.position, transform.rotation);

                    mvPlatformerController.SfxSources.StepSource.Play(mvPlatformerController.CurrentTheme.LandSounds);
                }

                if(startFallY - transform.position.y > 1.0f)
                mvPlatformerController.health.FallHit(startFallY - transform.position.y);
                lastFallHit = startFallY - transform.position.y;
            }

            startedFall = false;

            // Landing from a jump clears the jump state. Because inAirVelocity was just zeroed,
            // the direction is renormalized from walking motion alone and is kept unchanged below
            // 0.1 units per second.
            if (jumping) {
                jumping = false;
                mvPlatformerController.ResetHangTime();

                mvPlatformerController.SfxSources.StepSource.Play(mvPlatformerController.CurrentTheme.JumpLandSounds);

                mvPlatformerController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.Land);

                Vector3 lastMovement = movementDirection * movementSpeed + inAirVelocity;

                if (lastMovement.sqrMagnitude > 0.01) {
                    movementDirection = lastMovement.normalized;
                }
            }
        }
		else if (!startedFall && verticalSpeed < -0.05f) {
            // A fall is recorded once, on the first airborne step where vertical speed goes below
            // -0.05.
            startedFall = true;
            startFallY = transform.position.y;
        }
    }

    void UpdateRotation(float h) {
        // A controlled character turns only when it is grounded, is not pushing, pulling or
        // punching, and is not sliding or in a roll or flight animation.
        if (mvPlatformerController.canControl) {
            if (controller.isGrounded && mvPlatformerController.GetState() != PlatformerController.State.PullCharacter && mvPlatformerController.GetState() != PlatformerController.State.Push && !mvPlatformerController.IsPunching) {
                if (!onSlidingSurface) {
                    if (!(mvPlatformerController.animationManager.GetCurrentState() is RollState) && !(mvPlatformerController.animationManager.GetCurrentState() is FlightDownState) && !(mvPlatformerController.animationManager.GetCurrentState() is FlightBumpState) && !(mvPlatformerController.animationManager.GetCurrentState() is FlightBumpCeilingState) && !(mvPlatformerController.animationManager.GetCurrentState() is FlightLandState) && !(mvPlatformerController.animationManager.GetCurrentState() is FlightUpState) && !(mvPlatformerController.animationManager.GetCurrentState() is FlightDownState)) {
                        // Facing 1 with h = -0.6: the signs differ and 0.6 exceeds the dead zone,
                        // so a turn starts unless one is running or the character is shouting.
                        if (Mathf.Sign(h) != Mathf.Sign(mvPlatformerController.GetLookingDirection()) && Mathf.Abs(h) > walk.deadZone && !IsSwitchingDirection && !mvPlatformerController.IsShouting()) {
                            mvPlatformerController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.SwitchDirection);
                            IsSwitchingDirection = true;
                            mvPlatformerController.SfxSources.StepSource.Play(mvPlatformerController.CurrentTheme.SwivelSounds);
                        }
                    }
                } else {
                    // While sliding, the slope's z rotation picks a side. Angles over 180 face +x
                    // (yaw 90) and the rest face -x (yaw 270), but only while the character is
                    // more than 2.5 from the matching bounds edge.
                    float angle = slidingSurface.transform.eulerAngles.z % 360.0f;

                    bool rightSide = (angle > 180 && angle < 360);

                    if (rightSide) {
                        if (!slidingSurface || (slidingSurface.bounds.max.x - transform.position.x) > 2.5f) {
                            transform.rotation = Quaternion.AngleAxis(90, new Vector3 (0, 1, 0));
                            return;
                        }
                    }

                    if (!rightSide) {
                        if (!slidingSurface || (transform.position.x - slidingSurface.bounds.min.x) > 2.5f) {
                            transform.rotation = Quaternion.AngleAxis(270, new Vector3 (0, 1, 0));
                            return;
                        }
                    }
                }
            }
        } else if (controller.isGrounded && followSkill.targetObject && !onSlidingSurface && mvPlatformerController.isFollowing) {
            // An uncontrolled follower turns when its target lies behind it, is more than 2 units
            // away, and the follower is moving. At x = 0 with the target at x = 5 and facing -1,
            // it turns.
            if ((transform.position.x < followSkill.targetObject.position.x) == mvPlatformerController.GetLookingDirection() < 0 && Vector3.Distance(followSkill.targetObject.position, mvPlatformerController.myTransform.position) > 2.0f
                && !mvPlatformerController.ShouldBeckon && !IsSwitchingDirection && !followSkill.IsForced && Mathf.Abs(movementSpeed) > 0.1f) {
                mvPlatformerController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.SwitchDirection);
                IsSwitchingDirection = true;
                mvPlatformerController.SfxSources.StepSource.Play(mvPlatformerController.CurrentTheme.SwivelSounds);
            }
        }
    }

    /// <summary>
    /// Zeroes every velocity source here and in the walk and jump skills, and puts the rigidbody to
    /// sleep.
    /// </summary>
    public void FreezeCharacter() {
        verticalSpeed = 0;
        
        velocity = Vector3.zero;
        inAirVelocity = Vector3.zero;
        rigidbody.Sleep();
        movementSpeed = 0;

        walkRunSkill.Freeze();
        jumpSkill.Freeze();
    }

    /// <summary>
    /// Jumping or sliding counts as moving even when this step's displacement is below the
    /// thresholds.
    /// </summary>
    public bool IsMoving() {
        if (Mathf.Abs(velocity.x) > 0.003f || Mathf.Abs(velocity.y) > 0.001f || jumping || onSlidingSurface)
            return true;
        else
            return false;
    }

    public bool IsAccelerating() {
        return true;
    }

    /// <summary>
    /// Dropping the platform means the next step applies no platform carry.
    /// </summary>
    public void Reset() {
        activePlatform = null;
    }

    /// <summary>
    /// Animation event handlers: footsteps play only when grounded and moving, and walk steps also
    /// require the horizontal axis to be below axisRunValue.
    /// </summary>
    public void PlayRunSound(AnimationEvent animationEvent) {
        if (controller.isGrounded && mvPlatformerController.IsMoving()) {
            mvPlatformerController.SfxSources.StepSource.Play(mvPlatformerController.CurrentTheme.FootSounds);
        }
    }

    public void PlayWalkSound(AnimationEvent animationEvent) {
        if (controller.isGrounded && mvPlatformerController.IsMoving() && Mathf.Abs(InputManager.GetInstance().GetAxis("Horizontal")) < walk.axisRunValue) {
            mvPlatformerController.SfxSources.StepSource.Play(mvPlatformerController.CurrentTheme.FootSounds);
        }
    }

    /// <summary>
    /// The controller and follow skill are fetched before the null check, because the sub-skills
    /// created below depend on them.
    /// </summary>
    public void ReadConfig(PlatformerController pc, ConfigReader cr) {
        mvPlatformerController = pc;
        controller = GetComponent<CharacterController> ();
        followSkill = GetComponent<FollowSkill> ();

        // With no config reader, inspector values stay and no slide, walk/run or jump skill is
        // wired.
        if (cr == null)
            return;

        ConfigurationManager cm = ConfigurationManager.GetInstance();
        ConfigurationManager.ConfigurationName elementName = ConfigurationManager.ConfigurationName.SonElement;

        // Each character reads its own section: the father element, or the son element otherwise.
        if (mvPlatformerController.IsFather())
            elementName = ConfigurationManager.ConfigurationName.FatherElement;

        jump.maximumSpeedIncrease = (float)cm.GetAttribute (elementName, "Jump skill", "Maximum speed increase");
        jump.wallIncreasedJump = (float)cm.GetAttribute (elementName, "Jump skill", "Wall increased jump");

        jump.canJump = (bool)cm.GetAttribute (elementName, "Move skill", "Can jump");
        // A son character cannot jump, whatever the configuration says.
        if (pc.IsSon())
            jump.canJump = false;

        FootSoundVolume = (float)cm.GetAttribute (elementName, "Move skill", "Foot sound volume");

        gradualAccel.lowRunSpeed = (float)cm.GetAttribute (elementName, "Move skill", "Low run speed");
        gradualAccel.highRunSpeed = (float)cm.GetAttribute (elementName, "Move skill", "High run speed");
        gradualAccel.highRunSpeedTime = (float)cm.GetAttribute (elementName, "Move skill", "High run speed time");
        gradualAccel.stopAcceleration = (float)cm.GetAttribute (elementName, "Move skill", "Stop acceleration");
        gradualAccel.overspeedReduce = (float)cm.GetAttribute (elementName, "Move skill", "Overspeed reduce");

        slope.slopeModifierUp = (float)cm.GetAttribute (elementName, "Move skill", "Slope modifier up");
        slope.slopeModifierDown = (float)cm.GetAttribute (elementName, "Move skill", "Slope modifier down");
        slope.slopeMaxSpeed = (float)cm.GetAttribute (elementName, "Move skill", "Slope max speed");
        slope.slopeHeightCorrection = (float)cm.GetAttribute (elementName, "Move skill", "Slope height correction");

        slide.speedSlideModifier = (float)cm.GetAttribute (elementName, "Move skill", "Speed slide modifier");
        slide.speedAntiSlideModifier = (float)cm.GetAttribute (elementName, "Move skill", "Speed anti slide modifier");
        slide.topSlideSpeed = (float)cm.GetAttribute (elementName, "Move skill", "Top slide Speed");

        // gravityData is inherited and is set here from the same configuration section.
        gravityData.gravity = (float)cm.GetAttribute (elementName, "Move skill", "Gravity");
        gravityData.maxFallSpeed = (float)cm.GetAttribute (elementName, "Move skill", "Max fall speed");
        gravityData.speedSmoothing = (float)cm.GetAttribute (elementName, "Move skill", "Speed smoothing");
        gravityData.rotationSmoothing = (float)cm.GetAttribute (elementName, "Move skill", "Rotation smoothing");

        boostDelay = (float)cm.GetAttribute (elementName, "Move skill", "Boost delay");

        jump.jumpForce = (float)cm.GetAttribute (elementName, "Move skill", "Jump force");
        jump.jumpHeight = (float)cm.GetAttribute (elementName, "Move skill", "Jump height");
        jump.maxJumpButton = (float)cm.GetAttribute (elementName, "Move skill", "Max jump button");
        jump.minJumpHeight = (float)cm.GetAttribute (elementName, "Move skill", "Min jump height");
        jump.gravityReducerUp = (float)cm.GetAttribute (elementName, "Move skill", "Gravity reducer up");
        jump.gravityReducerDown = (float)cm.GetAttribute (elementName, "Move skill", "Gravity reducer down");
        jump.reductionIncrementUp = (float)cm.GetAttribute (elementName, "Move skill", "Reduction increment up");
        jump.reductionIncrementDown = (float)cm.GetAttribute (elementName, "Move skill", "Reduction increment down");
        jump.midAirJumpTime = (float)cm.GetAttribute (elementName, "Move skill", "Mid air jump time");

        // The slide skill is created before the jump skill, because the jump skill is given a
        // reference to it.
        slideSkill = gameObject.AddComponent(typeof(SlideSkill)) as SlideSkill;
        slideSkill.SetSkills(controller, mvPlatformerController, this);

        // A jump skill is wired only if one is already attached.
        if (jumpSkill = GetComponent<JumpSkill>())
            jumpSkill.SetSkills (controller, mvPlatformerController, this, slideSkill); 

        // The walk/run skill is created, wired, then configured, in that order.
        walkRunSkill = gameObject.AddComponent(typeof(WalkRun)) as WalkRun;
        walkRunSkill.SetSkills(controller, mvPlatformerController, this, followSkill);
        walkRunSkill.ReadConfig(cr);
    }

	public void PlayRollSound() {
		if (mRollSound != null) {
			AudioSource audioSource = mvPlatformerController.SfxSources.StepSource;
			audioSource.clip = mRollSound;
			audioSource.loop = false;
			audioSource.Play();
		}
	}
}
