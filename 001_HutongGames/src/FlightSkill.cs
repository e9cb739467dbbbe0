/*
 * Drives a flying character. Fly starts a flight and seeds the horizontal speed from the move
 * skill. Each FixedUpdate then changes vertical speed by holding or releasing ACTION, steers with
 * the horizontal axis, eases in wind, moves the CharacterController, and bounces off walls until a
 * floor hit ends the flight. When the level completes, FixedUpdate stops. OnLevelCompleted then
 * tweens currentHorizontalSpeed and verticalSpeed to zero through iTween callbacks, while
 * ApplyMovementCoroutine keeps moving the character with those shared values.
 */
using System.Collections;

using UnityEngine;

public class FlightSkill : BaseSkill          
{
    /// <summary>
    /// Target wind; currentWindSpeed eases toward it each step and is reset to zero by Fly.
    /// </summary>
    public Vector3 windSpeed = Vector3.zero;
    public Vector3 currentWindSpeed = Vector3.zero;

    public float maxHorizontalSpeed = 2.0f; // Horizontal max speed.
    public float accelerationStep = 0.1f; // Acceleration force when the character is pushed.
    public float decelerationStep = 0.5f; // Deceleration force when the character is not pushed.
    public float minHorizontalSpeed = 0.5f; // Min horizontal speed that is 'forcibly' applied if user moves the stick/key.
    public float maxBounceSpeed = 2.0f; // Target bounce horizontal speed.
    public float maxUpSpeed = 2.0f; // Max up vertical speed.
    public float gravityReducerUp = 0.6f; // Gravity reducer when character goes up.
    public float reductionIncrementUp = 0.027f; // Gravity reducer increment per tick.
    private LayerMask mPlatformsLayerMask = 0;
    public AudioSource sound_land;

    private Vector3 auxInputVector = Vector3.zero;

    // Implementation of vertical movements...
    private Vector3 inAirVelocity = Vector3.zero;
    private float verticalSpeed = 0.0f;
    /// <summary>
    /// gravity times gravityReducerUp, so gravity 20 with the default 0.6 gives 12.
    /// </summary>
    protected float reducedGravityUp = 0.0f;
    /// <summary>
    /// Multiplier on upward force. Fly and each ACTION press reset it to gravityReducerUp, and it
    /// grows while ACTION is held.
    /// </summary>
    protected float currentReductionUp = 0.0f;
    
    private float currentHorizontalSpeed = 0.0f;
    /// <summary>
    /// Result of the previous Move, read at the start of the next step, so a landing is handled one
    /// step after contact.
    /// </summary>
    private CollisionFlags collisionFlags;
    
    public bool isFlying { get; private set; }
    public Vector3 flightDirection { get; set; }
    
    // FX...
    public bool useFlightFx;
    public ParticleSystem fxFlightGlow;
    public ParticleSystem fxFlightTrail;
    
    /// <summary>
    /// Highest rise above flightStartY during the current flight.
    /// </summary>
    private float flightDistance;
    private float flightStartY;
    private float currentflightDistance;

    protected void Log(string message)
    {
    }

    /// <summary>
    /// Emission is switched off only when both particle systems are assigned.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        
        if(this.fxFlightGlow && this.fxFlightTrail)
        {
            this.fxFlightGlow.enableEmission = false;
            this.fxFlightTrail.enableEmission = false;
        }

        this.reducedGravityUp = gravityData.gravity * gravityReducerUp;
        this.currentReductionUp = gravityReducerUp;
		
		// Get the layer mask for the raycast...
        this.mPlatformsLayerMask = 1 << LayerMask.NameToLayer("Platforms");
        
    	this.isFlying = false;
    }
    
  	/// <summary>
  	/// The level-complete handler is subscribed only if a GoalManager exists. The camera follows
  	/// this transform in flight scrolling.
  	/// </summary>
  	protected override void Start()
    {
        base.Start();
		if(GoalManager.sharedManager())
			GoalManager.sharedManager().OnLevelCompleted += this.OnLevelCompleted;
		CameraController.GetInstance().ChangeCameraScrolling(CameraController.ScrollingType.Flight, CameraController.TargetMode.Target, this.transform, true);
    }
    
    /// <summary>
    /// Ignored while already flying, without control, or during the landing state. The starting
    /// horizontal speed is read before moveSkill.Reset clears the move state; movementSpeed 3
    /// facing left (x = -1) gives -3.
    /// </summary>
    public void Fly()
    {
        if(isFlying || !this.pController.canControl || this.pController.animationManager.CurrentStateName == BaseState.StateName.FlightLand)
            return;

        if(this.pController.animationManager.GetConditionCheck().IsCharacterLookingLeft())
            this.flightDirection = Vector3.left;
        else
            this.flightDirection = Vector3.right;
     
        this.Log("FLIGHT START");
 
        this.pController.moveSkill.IsSwitchingDirection = false;
        
        CameraController.GetInstance().GetCameraScrolling().SetTemporalSpringiness(8);
        
        this.verticalSpeed = 0.0f;
        this.currentReductionUp = gravityReducerUp;
        
        // Starting wind...
        this.currentWindSpeed = Vector3.zero;

        this.currentHorizontalSpeed = this.pController.moveSkill.movementSpeed * this.pController.moveSkill.movementDirection.x;
        
        this.flightStartY = this.transform.position.y;
        this.flightDistance = 0.0f;
        
        this.isFlying = true;

        this.pController.ResetHangTime();

        this.pController.moveSkill.Reset();

        this.pController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.FlightTakeOff);

        if(this.useFlightFx)
        {
            this.fxFlightGlow.enableEmission = true;
            this.fxFlightTrail.enableEmission = true;
        }
    }

    /// <summary>
    /// Both speeds tween from their current values to 0 over 0.5 s, and iTween writes each step
    /// through the named methods. FixedUpdate returns early once the level is completed, so the
    /// coroutine takes over the movement.
    /// </summary>
    void OnLevelCompleted()
    {
        var hashHorizontal = iTween.Hash("from", this.currentHorizontalSpeed,
												"to", 0.0f,
												"time", 0.5f,
                                        "onupdate", "storeHorizontalValue");
        
        var hashVertical = iTween.Hash("from", this.verticalSpeed,
											"to", 0.0f,
											"time", 0.5f,
									"onupdate", "storeVerticalValue");

        iTween.ValueTo(this.gameObject, hashHorizontal);
        iTween.ValueTo(this.gameObject, hashVertical);
            
        pController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.FlightPose);

        StartCoroutine(ApplyMovementCoroutine());
    }
    
    private void storeHorizontalValue(float newValue)
    {
        this.currentHorizontalSpeed = newValue;
    }
    
    private void storeVerticalValue(float newValue)
    {
        this.verticalSpeed = newValue;
    }
    
    /// <summary>
    /// Loops only while both speeds are nonzero. If verticalSpeed is already 0 when the level
    /// completes, the character does not move at all. Each frame moves by speed times deltaTime.
    /// </summary>
    private IEnumerator ApplyMovementCoroutine()
    {               
        while(this.currentHorizontalSpeed != 0.0f && this.verticalSpeed != 0.0f)
        {            
            Vector3 lastPosition = this.transform.position;
            Vector3 currentMovementOffset = new Vector3(this.currentHorizontalSpeed, this.verticalSpeed, 0.0f);
            currentMovementOffset *= Time.deltaTime;
            CollisionFlags collisionFlags = this.controller.Move(currentMovementOffset);

            this.velocity = this.transform.position - lastPosition;
            yield return 0;
        }
    }
    
    /// <summary>
    /// Runs only while flying, with the controller enabled, control granted and a level not yet
    /// completed. Inside FixedUpdate, Time.deltaTime returns the fixed step.
    /// </summary>
    protected override void FixedUpdate()
    {
        if (!controller.enabled || !this.pController.canControl)
            return;
            
        if (GoalManager.sharedManager() == null || GoalManager.sharedManager().isCompleted)
        	return;
 
        if(!this.isFlying)
            return;
        
        // A floor hit ends the flight: it plays the landing sound and event, restores camera
        // springiness, resets movement, clears the stored flags and stops the effects.
        bool isFloor = (this.collisionFlags & CollisionFlags.Below) != 0;
        if(isFloor)
        {
            this.Log("FLIGHT ENDED");
            this.sound_land.Play();
            this.pController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.FlightLand);
            CameraController.GetInstance().GetCameraScrolling().RestoreSpringinnes();
            
            this.pController.moveSkill.IsSwitchingDirection = false;
            this.pController.moveSkill.Reset();
            
            this.isFlying = false;
            
            this.collisionFlags = CollisionFlags.None;
            
            if(this.useFlightFx)
            {
                this.fxFlightGlow.enableEmission = false;
                this.fxFlightTrail.enableEmission = false;
            }
        }
        else
        {
            Vector3 prePos = this.transform.position;
            
            // Releasing ACTION sets hangTime and the inherited downward reduction. Pressing it
            // resets the upward multiplier, so each new climb starts weak again.
            if (UniversalKey.GetButtonUp(GameInputs.ACTION) && this.pController.IsControlled())
            {
                this.pController.moveSkill.hangTime = 10.0f;
                currentReductionDown = this.gravityReducerDown;
            }
            
            if (UniversalKey.GetButtonDown(GameInputs.ACTION) && this.pController.IsControlled())
            {
                currentReductionUp = this.gravityReducerUp;
            }
            
            // All four input checks require IsControlled; without it, verticalSpeed keeps its
            // value for the step.
            if (!UniversalKey.GetButton(GameInputs.ACTION) && this.pController.IsControlled())          
            {
                this.pController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.FlightDown);
                this.ApplyGravity(ref inAirVelocity, ref verticalSpeed);
            }
            else if(UniversalKey.GetButton(GameInputs.ACTION) && this.pController.IsControlled())
            {
                this.pController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.FlightUp);
                this.ApplyUpwardForce(ref inAirVelocity, ref verticalSpeed);
            }
            
            // Calculate current wind speed...
            this.currentWindSpeed = Vector3.Lerp(this.currentWindSpeed, this.windSpeed, Time.deltaTime / 1.0f);
            
            this.ApplyHorizontalForce(ref currentHorizontalSpeed);
            
            // At zero speed the previous direction is kept.
            if(this.currentHorizontalSpeed > 0.0f)
                this.flightDirection = Vector3.right;
            else if(this.currentHorizontalSpeed < 0.0f)
                this.flightDirection = Vector3.left;
            
            Vector3 currentMovementOffset = new Vector3(this.currentHorizontalSpeed, this.verticalSpeed, 0.0f) + this.inAirVelocity + this.currentWindSpeed;
            currentMovementOffset *= Time.deltaTime;
            
            this.collisionFlags = this.controller.Move(currentMovementOffset);
            
            this.velocity = this.transform.position - prePos;
            
            // Update current flight distance...
            currentflightDistance = this.transform.position.y - this.flightStartY;
            if(currentflightDistance > this.flightDistance)
                this.flightDistance = currentflightDistance;

            // A side hit reverses the speed and limits it to maxBounceSpeed: 1.5 becomes -1.5, and
            // with the default of 2 a speed of 3 becomes -2.
            if ((this.collisionFlags & CollisionFlags.Sides) != 0)
            {
                this.pController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.FlightBump);
                this.currentHorizontalSpeed *= -1.0f;
                this.currentHorizontalSpeed = Mathf.Clamp(this.currentHorizontalSpeed, -maxBounceSpeed, maxBounceSpeed);
            }
            else if ((this.collisionFlags & CollisionFlags.Above) != 0)
            {
                this.pController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.FlightCeilingBump);
            }
        }
    }

    /// <summary>
    /// With a 0.02 s fixed step, delta is 0.018, and vertical speed gains reducedGravityUp × 0.018
    /// × currentReductionUp. The multiplier then grows by 0.027 × 0.018, so holding ACTION climbs
    /// faster over time until the speed reaches maxUpSpeed.
    /// </summary>
    protected virtual void ApplyUpwardForce(ref Vector3 inAirVelocity, ref float verticalSpeed)
    {       
        float delta = Time.fixedDeltaTime * 0.9f;
        verticalSpeed += reducedGravityUp * delta * this.currentReductionUp;
        this.currentReductionUp += this.reductionIncrementUp * delta;

        verticalSpeed = Mathf.Min(verticalSpeed, this.maxUpSpeed);
    }

    /// <summary>
    /// With the stick below 0.5, speed decays toward zero at decelerationStep per second and snaps
    /// to 0 at or below minHorizontalSpeed/2 (0.25 by default). Otherwise a speed below the minimum
    /// jumps to ±minHorizontalSpeed, following the stick's sign. It then changes by axis times
    /// decelerationStep when reversing, or by accelerationStep otherwise, and is clamped to
    /// ±maxHorizontalSpeed. Speed 0.2 with axis 1 becomes 0.5, then 0.502.
    /// </summary>
    protected virtual void ApplyHorizontalForce(ref float horizontalSpeed)
    {
        float currentAxis = UniversalKey.GetAxis(GameInputs.HORIZONTAL);
        
        // Check if the character is getting acceleration...
        if(Mathf.Abs(currentAxis) < 0.5f)
        {
            if(horizontalSpeed < 0.0f)
            {
                horizontalSpeed += this.decelerationStep * Time.deltaTime;
            }
            else if(horizontalSpeed > 0.0f)
            {
                horizontalSpeed -= this.decelerationStep * Time.deltaTime;
            }
            
            if(Mathf.Abs(horizontalSpeed) <= minHorizontalSpeed / 2.0f)
			{
                horizontalSpeed = 0.0f;
			}
        }
        else
        {
            // Ensure 'forced' movement for the character...
			if(Mathf.Abs(horizontalSpeed) < minHorizontalSpeed)
            {
                if(currentAxis < 0.0f)
                    horizontalSpeed = -minHorizontalSpeed;
                else
                    horizontalSpeed = minHorizontalSpeed;
            }
            
            // Check if increasing or decreasing speed...
            if((horizontalSpeed < 0.0f && currentAxis > 0.0f) || (horizontalSpeed > 0.0f && currentAxis < 0.0f))
            {
                horizontalSpeed += currentAxis * this.decelerationStep * Time.deltaTime;
            }
            else
            {
                horizontalSpeed += currentAxis * this.accelerationStep * Time.deltaTime;
            }
            
            // Clamp...
            horizontalSpeed = Mathf.Clamp(horizontalSpeed, -maxHorizontalSpeed, maxHorizontalSpeed);
        }
    }
}
