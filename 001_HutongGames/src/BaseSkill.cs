/*
 * Gives character skills a shared fall model in which gravity starts weakened and builds back up
 * while airborne. Awake runs Initialize, which finds the CharacterController and
 * PlatformerController on the same object and precomputes the reduced gravity. Subclasses then
 * call ApplyGravity once per physics step with their own vertical speed. Landing zeroes the speed,
 * restores the reduction factor and resets the controller's hang time.
 */
using UnityEngine;

public class BaseSkill : MonoBehaviour {
	
	[System.Serializable]
	public class Gravity {
		public float gravity = 60f;
		public float maxFallSpeed = 20f;
		public float speedSmoothing = 5f;
		public float rotationSmoothing = 10f;
	}
	
	public Gravity gravityData = new Gravity();
	
	/// <summary>
	/// Starting gravity multiplier for a fall, and how much that multiplier grows per second of
	/// fall time.
	/// </summary>
	public float gravityReducerDown = 0.4f;
	public float reductionIncrementDown = 0.027f;
	
	[System.NonSerialized]
	public Vector3 velocity;
		
	protected PlatformerController pController;
	protected CharacterController controller;
	
	/// <summary>
	/// Set once in Initialize, so later edits to gravity or gravityReducerDown take effect only if
	/// Initialize runs again.
	/// </summary>
	protected float reducedGravityDown;
	protected float currentReductionDown;
	
	protected virtual void Awake() {
		Initialize();
	}
	
	protected virtual void Start() {
	}
	
	protected virtual void Initialize() {
		controller = GetComponent<CharacterController>();
		pController = GetComponent<PlatformerController>();
		
		// With the defaults, 60 * 0.4 = 24.
		reducedGravityDown = gravityData.gravity * gravityReducerDown;
		
		currentReductionDown = gravityReducerDown;
	}
	
	protected virtual void UpdateSkill() {

	}
	
	protected virtual void Update() {
	}
	
	protected virtual void FixedUpdate() {
	}
	
	/// <summary>
	/// At 50 steps per second, deltaTimeAdjusted is 0.018, so the first airborne step removes 24 *
	/// 0.018 * 0.4 = 0.1728 from verticalSpeed, and the factor then rises by 0.027 * 0.018 =
	/// 0.000486.
	/// </summary>
	protected virtual void ApplyGravity(ref Vector3 inAirVelocity, ref float verticalSpeed) {
		float deltaTimeAdjusted = Time.fixedDeltaTime * 0.9f;
		
		if (controller.isGrounded) {
			verticalSpeed = 0.0f;
			
			currentReductionDown = gravityReducerDown;
			
			pController.ResetHangTime();
		}
		else {
			// Falling
			verticalSpeed -= reducedGravityDown * deltaTimeAdjusted * currentReductionDown;
			
			// Interpolate back to normal gravity
			currentReductionDown += reductionIncrementDown * deltaTimeAdjusted;
			
			// Caps downward speed at maxFallSpeed (20 by default); upward speed is left as it is.
			verticalSpeed = Mathf.Max(verticalSpeed, -gravityData.maxFallSpeed);
		}
	}
}
