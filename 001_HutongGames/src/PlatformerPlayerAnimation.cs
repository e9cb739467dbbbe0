/*
 * Chooses and plays the character's legacy Animation clips, and plays jump, fall, death and push
 * sounds. Initialize sets wrap modes, speeds and layers once per clip and must run before
 * CustomUpdate, which picks a clip each frame. CustomUpdate checks in order: death, a blocked clip
 * requested through Block, hook and hoist states, then grounded states while hang time is under a
 * threshold, and otherwise the fall animation. Other code reports events through the Did* methods,
 * and StartPush and StopPush drive a looping sound on the controller's skill audio source.
 */
using UnityEngine;
using System.Collections;

public class PlatformerPlayerAnimation : MonoBehaviour {

	public Transform[] punchTransforms;
	public AudioClip jumpSound;
	public AudioClip fallSound;
	public AudioClip dieSound;
	public AudioClip highHoistSound;
	private AudioClip pushSound;

	private PlatformerController pController;
	private FollowSkill followSkill;

	public float walkAnimationSpeedModifier = 3f;
	public float runAnimationSpeedModifier = 1.6f;
	public float jumpAnimationSpeedModifier = 1.0f;
	public float jumpLandAnimationSpeedModifier = 3.0f;
	public float climbAnimationSpeedModifier = 1.5f;
	public float climbDownAnimationSpeedModifier = 1.5f;
	public float hangTimeUntilFallingAnimation = 0.07f;
	public float deadReactionTime = 3f;
	public float noDeadReactionTime = 3f;
	public float timeForFallSound = 0.5f;

	private static readonly string HOOK_ANIMATION = "hook2";
	private static readonly string HOIST_PULL_UP_ANIMATION = "hoistPullUp";
	private static readonly string HOIST_PULL_UP_ANIMATION_LEFT = "hoistPullUpLeft";
	private static readonly string CLIMB_STEP_ANIMATION = "climbStep";
	private static readonly string CLIMBDOWN_STEP_ANIMATION = "climbDownStep";
	private static readonly string CLIMBDOWN_STEP_LEFT_ANIMATION = "climbDownStepLeft";
	private static readonly string IDLE_CLIMB_ANIMATION = "idleClimb";
	private static readonly string IDLE_CLIMB_LEFT_ANIMATION = "idleClimbLeft";
	
	void Awake(){
		pController = GetComponent<PlatformerController>();
	}
	
	/// <summary>
	/// Every clip lookup is guarded, so a model that lacks a clip is skipped. Some speeds are
	/// multiplied rather than assigned, so each further call scales them again: jumpLand goes from
	/// 1 to 3, then to 9.
	/// </summary>
	public bool Initialize(){
		animation.Stop();
		animation.wrapMode = WrapMode.Loop;
	
		AnimationState idleAnimationState = animation["idle"];
		if (idleAnimationState) {
			idleAnimationState.wrapMode = WrapMode.Loop;
		}
		
		// Jump, fall and punch clips go on this layer so they outrank base-layer clips such as
		// walk and run.
		int upperBodyLayer = 10;
		AnimationState jumpState = animation["jump"];
		if (jumpState) {
			jumpState.layer = upperBodyLayer;
			jumpState.speed *= jumpAnimationSpeedModifier;
			jumpState.wrapMode = WrapMode.ClampForever;
		}
		AnimationState jumpFallState = animation["jumpFall"];
		if (jumpFallState) {
			jumpFallState.layer = upperBodyLayer;
			jumpFallState.wrapMode = WrapMode.Once;
		}
		AnimationState jumpLand = animation["jumpLand"];
		if (jumpLand) {
			jumpLand.layer = upperBodyLayer;
			jumpLand.speed *= jumpLandAnimationSpeedModifier;
			jumpLand.wrapMode = WrapMode.Once;
		}
		AnimationState runState = animation["run"];
		if (runState) {
			runState.speed *= runAnimationSpeedModifier;
			runState.wrapMode = WrapMode.Loop;
		}
		AnimationState walkState = animation["walk"];
		if (walkState) {
			walkState.speed *= walkAnimationSpeedModifier;
			walkState.wrapMode = WrapMode.Loop;
		}
		
		AnimationState hookAnimationState = animation[HOOK_ANIMATION];
		if (hookAnimationState) {
			hookAnimationState.speed *= 1f;
			hookAnimationState.wrapMode = WrapMode.Loop;
		}
		AnimationState lowGrabAnimationState = animation["lowGrab"];
		if (lowGrabAnimationState) {
			lowGrabAnimationState.speed *= 4f;
			lowGrabAnimationState.wrapMode = WrapMode.Loop;
		}
		AnimationState hoistPullUpAnimationState = animation[HOIST_PULL_UP_ANIMATION];
		if (hoistPullUpAnimationState) {
			hoistPullUpAnimationState.wrapMode = WrapMode.Once;
		}
		AnimationState hoistPullUpAnimationStateLeft = animation[HOIST_PULL_UP_ANIMATION_LEFT];
		if (hoistPullUpAnimationStateLeft) {
			hoistPullUpAnimationStateLeft.wrapMode = WrapMode.Once;
		}
		AnimationState hoistAnimationState = animation["lowHoist"];
		if (hoistAnimationState) {
			hoistAnimationState.wrapMode = WrapMode.Once;
		}
		AnimationState hoistAnimationStateLeft = animation["lowHoistLeft"];
		if (hoistAnimationStateLeft) {
			hoistAnimationStateLeft.wrapMode = WrapMode.Once;
		}
		AnimationState climbStepAnimationState = animation[CLIMB_STEP_ANIMATION];
		if (climbStepAnimationState) {
			// Climb steps go on layer 16, above everything else here. Their speeds are assigned,
			// so repeated calls leave them unchanged.
			climbStepAnimationState.layer = 16;
			climbStepAnimationState.wrapMode = WrapMode.Loop;
			climbStepAnimationState.speed = climbAnimationSpeedModifier;
		}
		AnimationState climbDownStepAnimationState = animation[CLIMBDOWN_STEP_ANIMATION];
		if (climbDownStepAnimationState) {
			climbDownStepAnimationState.layer = 16;
			climbDownStepAnimationState.wrapMode = WrapMode.Loop;
			climbDownStepAnimationState.speed = climbDownAnimationSpeedModifier;
		}
		AnimationState climbDownStepLeftAnimationState = animation[CLIMBDOWN_STEP_LEFT_ANIMATION];
		if (climbDownStepLeftAnimationState) {
			climbDownStepLeftAnimationState.layer = 16;
			climbDownStepLeftAnimationState.wrapMode = WrapMode.Loop;
			climbDownStepLeftAnimationState.speed = climbDownAnimationSpeedModifier;
		}
		AnimationState idleClimbAnimationState = animation[IDLE_CLIMB_ANIMATION];
		if (idleClimbAnimationState) {
			idleClimbAnimationState.wrapMode = WrapMode.Loop;
		}
		AnimationState idleClimbLeftAnimationState = animation[IDLE_CLIMB_LEFT_ANIMATION];
		if (idleClimbLeftAnimationState) {
			idleClimbLeftAnimationState.wrapMode = WrapMode.Loop;
		}
		AnimationState fallAnimationState = animation["ledgeFall"];
		if (fallAnimationState) {
			fallAnimationState.speed = 0.3f;
			fallAnimationState.wrapMode = WrapMode.Loop;
		}
		AnimationState fallAnimationStateLeft = animation["ledgeFallLeft"];
		if (fallAnimationStateLeft) {
			fallAnimationStateLeft.speed = 0.1f;
			fallAnimationStateLeft.wrapMode = WrapMode.Once;
		}
		AnimationState pushAnimationState = animation["push"];
		if (pushAnimationState) {
			pushAnimationState.wrapMode = WrapMode.Once;
		}
		AnimationState pushWalkAnimationState = animation["pushWalk"];
		if (pushWalkAnimationState) {
			pushWalkAnimationState.wrapMode = WrapMode.Loop;
		}
		AnimationState rightPunchAnimationState = animation["rightPunch"];
		if (rightPunchAnimationState) {
			// Restricts the punch to the listed bones and their children, so the rest of the body
			// keeps its current clip. Null entries are skipped.
			foreach (Transform punchTransform in punchTransforms) {
				if (punchTransform) {
					rightPunchAnimationState.AddMixingTransform(punchTransform);
				}
			}
			rightPunchAnimationState.layer = upperBodyLayer;
			rightPunchAnimationState.speed = 1f;
			rightPunchAnimationState.wrapMode = WrapMode.Once;
		}
		AnimationState leftPunchAnimationState = animation["leftPunch"];
		if (leftPunchAnimationState) {
			foreach (Transform punchTransform in punchTransforms) {
				if (punchTransform) {
					leftPunchAnimationState.AddMixingTransform(punchTransform);
				}
			}
			leftPunchAnimationState.layer = upperBodyLayer;
			leftPunchAnimationState.speed = 1f;
			leftPunchAnimationState.wrapMode = WrapMode.Once;
		}
		AnimationState powerPunchHitAnimationState = animation["powerPunchHit"];
		if (powerPunchHitAnimationState) {
			powerPunchHitAnimationState.layer = upperBodyLayer;
			powerPunchHitAnimationState.speed = 1.8f;
			powerPunchHitAnimationState.wrapMode = WrapMode.Once;
		}
		AnimationState powerPunchIdleAnimationState = animation["powerPunchIdle"];
		if (powerPunchIdleAnimationState) {
			powerPunchIdleAnimationState.layer = upperBodyLayer;
			powerPunchIdleAnimationState.speed = 1.8f;
			powerPunchIdleAnimationState.wrapMode = WrapMode.Loop;
		}
		AnimationState powerPunchPrepareAnimationState = animation["powerPunchPrepare"];
		if (powerPunchPrepareAnimationState) {
			powerPunchPrepareAnimationState.layer = upperBodyLayer;
			powerPunchPrepareAnimationState.speed = 1.8f;
			powerPunchPrepareAnimationState.wrapMode = WrapMode.Once;
		}
		AnimationState pullCharacterAnimationState = animation["pullCharacter"];
		if (pullCharacterAnimationState) {
			pullCharacterAnimationState.wrapMode = WrapMode.Loop;
		}
		AnimationState pullCharacterIdleAnimationState = animation["pullCharacterIdle"];
		if (pullCharacterIdleAnimationState) {
			pullCharacterIdleAnimationState.speed = 0.01f;
		}
		AnimationState beingPulledState = animation["bePulled"];
		if (beingPulledState) {
			beingPulledState.wrapMode = WrapMode.Loop;
		}
		AnimationState climbLookState = animation["climbLook"];
		if (climbLookState) {
			climbLookState.wrapMode = WrapMode.ClampForever;
		}
		AnimationState climbLookLeftState = animation["climbLookLeft"];
		if (climbLookLeftState) {
			climbLookLeftState.wrapMode = WrapMode.ClampForever;
		}
		AnimationState slideState = animation["slide"];
		if (slideState) {
			slideState.wrapMode = WrapMode.Loop;
		}
		AnimationState slideLeftState = animation["slideLeft"];
		if (slideLeftState) {
			slideLeftState.wrapMode = WrapMode.Loop;
		}
		pController = GetComponent<PlatformerController>();		
		// The follow branch of PlayDefault reads followSkill, so it depends on this call having
		// run.
		followSkill = GetComponent<FollowSkill>();
		return true;
	}
	
	/// <summary>
	/// Blocked-clip state written by Block: the clip name, how to start it, and whether it has
	/// already started.
	/// </summary>
	private bool m_BlockedState;
	private string m_BlockedAnimation;
	private AnimationType m_BlockedPlayMode;
	private bool m_BlockedStarted;
	
	public enum AnimationType {
		Blend,
		Play,
		CrossFade,
	}
	
	public void CustomUpdate(){
		
		// A dead character ignores every other state. Only when IsFather() is true does it get
		// groundIdle or bePulled; in either case the method returns here.
		if (pController.isDead) {
			// If dead, play only the ground animation (no jump or fall animations)
			if (pController.IsFather()) {
				if (pController.GetState() != PlatformerController.State.BePulled) {
					animation.CrossFade("groundIdle", 0.1f);
				}
				else {
					animation.Play("bePulled");
				}					
			}
			return;
		}
			
		if (m_BlockedState){
			
			// A blocked clip starts on the first frame after Block and ends only when it stops
			// playing. Unblock then lets the normal checks below run in the same frame. A looping
			// clip keeps IsPlaying true, so its block lasts until Unblock is called from outside.
			if (m_BlockedStarted && !animation.IsPlaying(m_BlockedAnimation)){
				Unblock();
			}
			else {
				if (!m_BlockedStarted){
					switch (m_BlockedPlayMode){
						case AnimationType.Blend:
							animation.Blend(m_BlockedAnimation);
							m_BlockedStarted = true;
							break;
						case AnimationType.Play:
							animation.Stop();
							animation.Play(m_BlockedAnimation);
							m_BlockedStarted = true;
							break;
						case AnimationType.CrossFade:
							animation.CrossFade(m_BlockedAnimation, 0.3f, PlayMode.StopAll);
							m_BlockedStarted = true;
							break;
					}
				}
				return;
			}
		}
		
		// ------------------------------------------------------------
		// Basic checks to quickly filter specific animation situations
		// ------------------------------------------------------------
		
		// Hook special case
		if (pController.GetState() == PlatformerController.State.HoistHook) {
			// Stop falling sound just in case
			if (audio.clip == fallSound) {
				audio.Stop();
				audio.clip = null;
				audio.loop = false;
			}
			animation.CrossFade(HOOK_ANIMATION, 0.12f, PlayMode.StopAll);
		}
		
		// Hoist pull up animations (low and medium)
		else if (pController.GetState() == PlatformerController.State.HoistPullUp){
			// A yaw between 80 and 140 degrees counts as facing right. For example, y = 90 selects
			// the right clip and y = 270 the left one. The same window is used in every facing
			// check in this class.
			if (transform.rotation.eulerAngles.y > 80 && transform.rotation.eulerAngles.y < 140) {
				animation.CrossFade(HOIST_PULL_UP_ANIMATION, 0.12f, PlayMode.StopAll);
			}
			else {
				animation.CrossFade(HOIST_PULL_UP_ANIMATION_LEFT, 0.12f, PlayMode.StopAll);
			}
		}
		
		// Low hoist animation
		else if (pController.GetState() == PlatformerController.State.LowHoistPullUp){
			if (transform.rotation.eulerAngles.y > 80 && transform.rotation.eulerAngles.y < 140) {
				animation.CrossFade("lowHoist", 0.12f, PlayMode.StopAll);
			}
			else {
				animation.CrossFade("lowHoistLeft", 0.12f, PlayMode.StopAll);
			}
		}
		
		// ------------------------------------------------------------
		// General checks
		// ------------------------------------------------------------		
		
		// If last touched ground it hasn't passed time for fall animation
		else if (pController.GetHangTime() < hangTimeUntilFallingAnimation) {
		
			// Reset airtime if succesful landing
			if (!wasGrounded){
				wasGrounded = true;
				pController.ResetHangTime();
				ResetAudioSource();
			}
		
			switch (pController.GetState()){
				case PlatformerController.State.SideClimbIdle:
					animation.CrossFade(IDLE_CLIMB_ANIMATION, 0.3f, PlayMode.StopAll);
					break;
				case PlatformerController.State.SideClimbLook:
					// The "head lookup" overrides the idle climb animation, so it must be played here
					animation.CrossFade("climbLook", 0.3f, PlayMode.StopAll);
					break;
				case PlatformerController.State.SideClimbLookLeft:
					// Same here
					animation.CrossFade("climbLookLeft", 0.3f, PlayMode.StopAll);
					break;
				case PlatformerController.State.SideClimb:
					// CrossFade without a PlayMode stops only clips on the same layer. The step
					// clips are on layer 16, so idle climb is stopped first or it would keep
					// playing below them.
					animation.Stop(IDLE_CLIMB_ANIMATION);
					animation.CrossFade(CLIMB_STEP_ANIMATION, 0.1f);
					break;
				case PlatformerController.State.SideClimbDown:
					animation.Stop(IDLE_CLIMB_ANIMATION);
					// Mirrors the facing window used above, picking the right-facing or
					// left-facing climb-down clip.
					if (transform.rotation.eulerAngles.y > 80 && transform.rotation.eulerAngles.y < 140){
						// Playing "Climb Down" animation needs 0.5 crossfade to smooth the transition between
						// the "Idle Climb" and the "Go Down" animations.
						animation.CrossFade(CLIMBDOWN_STEP_ANIMATION, 0.5f);
					}
					else {
						animation.CrossFade(CLIMBDOWN_STEP_LEFT_ANIMATION, 0.5f);
					}
					break;
				case PlatformerController.State.PullCharacter:
					// Only a positive horizontal axis plays the pulling clip; zero or negative
					// input shows the near-frozen idle pull.
					if (InputManager.GetInstance().GetAxis("Horizontal") > 0){
						animation.Play("pullCharacter");
					}
					else {
						animation.Play("pullCharacterIdle");
					}
					break;
				case PlatformerController.State.BePulled:
					animation.Play("bePulled");
					break;
				case PlatformerController.State.LowGrab:
					animation.Stop();
					animation.Play("lowGrab");
					break;
				case PlatformerController.State.Hook:
					animation.CrossFade(HOOK_ANIMATION, 0.12f);
					break;
				// Hoist, Push, Jump and PowerPunch leave whatever is already playing untouched.
				case PlatformerController.State.Hoist:
					break;
				case PlatformerController.State.HoistPullUp:
					animation.CrossFade(HOIST_PULL_UP_ANIMATION);
					break;
				case PlatformerController.State.Rope:
					animation.CrossFade("idle", 0.5f);
					break;
				case PlatformerController.State.Sliding:
					if (transform.rotation.eulerAngles.y > 80 && transform.rotation.eulerAngles.y < 140){
						animation.CrossFade("slide", 0.5f);
					}
					else {
						animation.CrossFade("slideLeft", 0.5f);
					}
					break;
				case PlatformerController.State.PullRagdoll:
					// While moving, walk is played only with non-zero raw input; moving with no
					// input leaves the current clip as it is.
					if (pController.IsMoving()){
						float x = InputManager.GetInstance().GetAxisRaw("Horizontal");
						if (x != 0f) {
							animation.CrossFade("walk");
						}
					}
					else {
						PlayIdle(transform.rotation.eulerAngles.y);
					}
					break;
				case PlatformerController.State.Push:
					break;
				case PlatformerController.State.bgWallClimb:
					// Force character to face default direction (right)
					animation.CrossFade("idle", 0.1f);
					// Faces +Z, toward the background wall.
					transform.rotation = Quaternion.LookRotation(new Vector3(0,0,1));

					break;
				case PlatformerController.State.Jump:
					break;
				case PlatformerController.State.PowerPunch:
					break;
				default:
					PlayDefault();
					break;
			}
			
			// Clears at most one event flag per grounded frame, with jump checked before apex and
			// apex before land.
			if (didJump) {
				didJump = false;
			}
			else if (didReachApex) {
				didReachApex = false;
			}
			else if (didLand) {
				didJump = false;
			}
		}
		else {
			// Falling Animation
			wasGrounded = false;
			
			// A looking direction of -1 selects the left-facing fall; any other value uses the
			// right-facing one.
			if (pController.GetLookingDirection() == -1){
				animation.CrossFade("ledgeFallLeft", 0.1f);
			}
			else {
				animation.CrossFade("ledgeFall", 0.1f);
			}
			// The loop starts once hang time passes timeForFallSound, 0.5 s by default. The clip
			// check keeps it from restarting every frame.
			if (audio.clip != fallSound && pController.GetHangTime() > timeForFallSound) {
				audio.clip = fallSound;
				audio.loop = true;
				audio.Play();
			}
		}
	}
	
	/// <summary>
	/// Stops all clips at once but does not start the requested one; the next CustomUpdate starts
	/// it in the chosen mode.
	/// </summary>
	public void Block(string animationName, AnimationType animationMode){
		m_BlockedAnimation = animationName;
		m_BlockedPlayMode = animationMode;
		m_BlockedStarted = false;
		m_BlockedState = true;
		animation.Stop();
	}
	
	public void Unblock(){
		m_BlockedState = false;
	}
	
	/* Last resort animation, covers specific clips or the inexistence of any others */
	
	private void PlayDefault() {
		
		if (pController.isDead) {
			PlayIdle(transform.rotation.eulerAngles.y);
			return;
		}
		
		Debug.Log(pController.GetAxisRunValue());
		if (pController.IsControlled()){
			float axisValue = InputManager.GetInstance().GetAxisRaw("Horizontal");
			if (pController.IsMoving() && axisValue != 0f) {
				// Start running if axis value increments
				if (axisValue >= pController.GetAxisRunValue() || axisValue <= -pController.GetAxisRunValue()) {
					animation.CrossFade("run", 0.2f);
				}
				else {
					animation.CrossFade("walk", 0.2f);
				}
			}
			else {
				PlayIdle(transform.rotation.eulerAngles.y);
			}
		}
		else { // Following Player
			// A following character uses the follow skill's last speed with the same run
			// threshold. It goes idle when that speed is zero or it is not following.
			float followingSpeed = followSkill.lastSpeed;
			if (Mathf.Abs(followingSpeed) > 0f && pController.IsFollowing()) {
				if (followingSpeed >= pController.GetAxisRunValue() || followingSpeed <= -pController.GetAxisRunValue()) {
					animation.CrossFade("run");
				}
				else {
					animation.CrossFade("walk");
				}
			}
			else {
				PlayIdle(transform.rotation.eulerAngles.y);
			}
		}
	}
	
	/// <summary>
	/// StopSameLayer leaves upper-body clips such as punches playing over the idle. The angle uses
	/// the same 80–140 degree facing window as the rest of this class.
	/// </summary>
	public void PlayIdle(float angle) {
		if (angle > 80 && angle < 140){
			animation.CrossFade("idle", 0.3f, PlayMode.StopSameLayer);
		}
		else {
			animation.CrossFade("idleLeft", 0.3f, PlayMode.StopSameLayer);
		}
	}
	
	private bool wasGrounded;
	public void DidJump(){
		didJump = true;
		audio.PlayOneShot(jumpSound);
	}
	
	private bool didJump;
	private bool didLand;
	public void DidLand(){
		didLand = true;
		ResetAudioSource();
		pController.ResetHangTime();
	}
	
	private bool didReachApex;
	public void DidReachApex(){
		didReachApex = true;
	}
	
	/// <summary>
	/// Clears jump and fall clips, then blends the hook clip toward a weight of 0.2 instead of
	/// replacing what is playing.
	/// </summary>
	public void DidHook() {
		ResetAudioSource();
		animation.Stop("jump");
		animation.Stop("jumpFall");
		animation.Stop("ledgeFall");
		animation.Blend(HOOK_ANIMATION, 0.2f);
	}
	
	public void DidSnapToWall() {
		animation.Play(IDLE_CLIMB_ANIMATION, PlayMode.StopAll);
	}
	
	public void StopPush(){
		// Stops the push loop only if the skill source still holds this component's push clip;
		// StartCoroutine by name passes 0.05 as the argument.
		if (pController.SfxSources.SkillSource.clip == pushSound && !stopSoundStarted){
			StartCoroutine("StopSound", 0.05f);
		}
	}
	
	public void StartPush(){
		// Takes the theme's next push sound on every call. Playback restarts only when that clip
		// differs from the current one or the source has stopped.
		pushSound = pController.CurrentTheme.PushSounds.GetNext();
		AudioSource source = pController.SfxSources.SkillSource;
		if (source.clip != pushSound || !source.isPlaying){
			source.clip = pushSound;
			source.loop = true;
			source.Play();
		}
	}
	
	private bool stopSoundStarted = false;
	private IEnumerator StopSound(float fadeOutTime){
		// Stops and clears the skill source at once, then yields a single frame.
		AudioSource source = pController.SfxSources.SkillSource;
		source.Stop();
		source.loop = false;
		source.clip = null;
		yield return null;
	}
	
	public float GetPowerPunchLength(){
		if (animation["powerPunchHit"]) {
			return animation["powerPunchHit"].length;
		}
		// Falls back to 1 second when the model has no powerPunchHit clip.
		return 1;
	}
	
	// Behaviors for different states that are not mutually exclusive between moving skills. 
	
	public void StartBeingPulled(){
		animation.CrossFade("bePulled", 0.1f);
	}
	
	public void StopBeingPulled(){
		animation.CrossFade("groundIdle", 0.1f);
	}
	
	public float PlayReaction(){
		// Nothing is played while jumping, hoisting or climbing, and noDeadReactionTime is
		// returned.
		if (!pController.IsJumping() && !pController.hoistSkill.IsActive()){
			if (!pController.climbSkill || !pController.climbSkill.IsClimbing()){
				animation.Stop();
				// Seeding with whole seconds makes every call within the same second roll the same
				// value.
				Random.seed = (int) Time.time;
				int randVal = Random.Range(0, 100);
				// Values 0–24 and 50–74 cover half of the range 0–99, so about half the calls play
				// the clamped reaction and return deadReactionTime.
				if (randVal < 25 || (randVal >= 50 && randVal < 75)){
					GetComponent<PlatformerPlayerAnimation>().enabled = false;
					if (transform.rotation.eulerAngles.y > 80 && transform.rotation.eulerAngles.y < 140){
						animation["reaction"].wrapMode = WrapMode.ClampForever;
						animation.Play("reaction");
					}
					else {
						animation["reactionLeft"].wrapMode = WrapMode.ClampForever;
						animation.Play("reactionLeft");
					}
					return deadReactionTime;
				}
				// The other half shows idle, and this component is disabled in that case too.
				PlayIdle(transform.rotation.eulerAngles.y);
				GetComponent<PlatformerPlayerAnimation>().enabled = false;
			}
		}
		return noDeadReactionTime;
	}
	
	public void ResetAudioSource(){
		// Does nothing when no clip is set; otherwise it stops the source and clears it, ending
		// any looping fall sound.
		if (audio.clip != null){
			audio.Stop();
			audio.loop = false;
			audio.clip = null;
		}
	}
	
	/// <summary>
	/// The death sound plays only when dead is true; the source is cleared in both cases.
	/// </summary>
	public void Die(bool dead){
		ResetAudioSource();
		if (dead){
			audio.PlayOneShot(dieSound);
		}
	}
}
