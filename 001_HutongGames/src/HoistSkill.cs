/*
 * Grabs ledges with a Hands collider and lifts the character onto them, either as a high hoist
 * that hangs from the air or as a low hoist from the ground. HandTriggerEnter takes each collider
 * the hands touch and chooses between snapping to hang, starting a low pull-up, or passing the
 * collider to the climb skill. While hanging, UpdateHoistSkill polls input each frame and either
 * starts the MoveOver coroutine or lets go. Initialize must run before any of this, because it
 * fetches the controllers and the Hands object. The grabbed collider lives in m_LastObject, and
 * its rigidbody is frozen for a high hoist and restored when the hoist ends.
 */
using UnityEngine;
using System.Collections;

public class HoistSkill : MonoBehaviour
{
	/// <summary>
	/// Shoulder line above the character's pivot, used by the low-hoist test; ShoulderSpan is the
	/// tolerance on either side of it.
	/// </summary>
	public float ShoulderHeight = 1.0f;
	public float ShoulderSpan = 1.0f;
	/// <summary>
	/// Seconds a character may hang before HandleInput pulls it up without any input.
	/// </summary>
	public float automaticHoistTime = 3.0f;
	
	public float mediumHoistMax = 1.3f;

	public float HorizontalOffsetHigh;
	public float VerticalOffsetHigh; 
	public float ForcedJumpOffset;			// jump timming force

	public bool CorrectHorizontalPositionHigh;
	public bool CorrectHorizontalPositionLow;
	public bool CorrectVerticalPositionHigh;

	/// <summary>
	/// The X sign of these offsets is rewritten to point toward the grabbed object before use, so
	/// only the configured magnitude matters.
	/// </summary>
	public float FinalPositionOffsetHighX;
	public float FinalPositionOffsetHighY;
	public float FinalPositionOffsetHighZ;

	public float FinalPositionOffsetLowX;
	public float FinalPositionOffsetLowY;
	public float FinalPositionOffsetLowZ;

	/// <summary>
	/// Hands collider centre Y while airborne; grounded hands use a centre Y of 0.
	/// </summary>
	public float HandHeightOffset;
	
	public float MoveInterpolationDurationHigh;
	public float MoveInterpolationDurationLow;
	
	public float WalkOffEdgeDistance = 1.0f;		// distance to the end of the platform where ledge gets checked

	public AudioClip highHoistSound;
	public AudioClip lowHoistSound;

	private PlatformerController m_PlatformerController;
	private CharacterController m_CharacterController;

	/// <summary>
	/// True while the hands collider sits at its lowered, grounded height; high hoists are only
	/// considered when this is false.
	/// </summary>
	private bool m_LowHandsActive = true;
	private Transform m_Transform;

	private MediumHoistSkill mediumHoistSkill;

	[HideInInspector]
	public GameObject Hands;

	/// <summary>
	/// When true, PerformHighHoist refuses to snap.
	/// </summary>
	public bool PathBlocked { get; set; }

	//this basically stores the object the hoist skill is attached to, when not attached useless
	private BoxCollider m_LastObject;
	/// <summary>
	/// Time.time of the last snap, which HandleInput compares against automaticHoistTime.
	/// </summary>
	private float	snapTime;
	private bool	m_IsSnapped;
	/// <summary>
	/// Set after letting go of a ledge; it blocks new grabs until the character is grounded again.
	/// </summary>
	private bool	m_WaitForGround;
	/// <summary>
	/// True while MoveOver is interpolating; HandleInput ignores input meanwhile.
	/// </summary>
	private bool	m_IsMoving;
	
	private bool m_InLowHoist = false;

	//Used for freezing the rigidbody if we are hoisting a rigidbody dude!
	private RigidbodyConstraints m_LastRigidbodyConstraints;
	private RigidbodyConstraints m_LastCharacterRigidBodyConstrains;
	//**DEBUG** This one is for debug purposes
	public Vector3 hoistTargetPosition;
	/// <summary>
	/// Overwritten with the pull-up duration by every MoveOver.
	/// </summary>
	public float hoistTime;

	void Awake() {
		m_Transform = transform;
		// A missing low hoist sound falls back to the high one.
		if (lowHoistSound == null) 
		{
			lowHoistSound = highHoistSound;
		}
	}
	
	/// <summary>
	/// Reads the Hoist skill section of the father or son configuration and overwrites the
	/// inspector values. Each value is unboxed with a direct cast, so each stored attribute must
	/// already be a boxed float or bool; any other type throws InvalidCastException.
	/// </summary>
	public void ReadConfig(ConfigReader cr) {
		if (cr == null) {
			return;
		}

		if (m_PlatformerController == null) {
			m_PlatformerController = GetComponent<PlatformerController>();
		}

		ConfigurationManager cManager = ConfigurationManager.GetInstance();
		ConfigurationManager.ConfigurationName conf = ConfigurationManager.ConfigurationName.SonElement;
		
		if(m_PlatformerController.IsFather()){
			conf = ConfigurationManager.ConfigurationName.FatherElement;
		}
		
		automaticHoistTime = (float)cManager.GetAttribute(conf, "Hoist skill", "Automatic hoist time");

		HorizontalOffsetHigh = (float)cManager.GetAttribute(conf, "Hoist skill", "Horizontal offset high");
		VerticalOffsetHigh = (float)cManager.GetAttribute(conf, "Hoist skill", "Vertical offset high"); 
		ForcedJumpOffset = (float)cManager.GetAttribute(conf, "Hoist skill", "Forced jump offset"); 

		CorrectHorizontalPositionHigh = (bool)cManager.GetAttribute(conf, "Hoist skill", "Correct horizontal position high");
		CorrectHorizontalPositionLow = (bool)cManager.GetAttribute(conf, "Hoist skill", "Correct horizontal position low");
		CorrectVerticalPositionHigh = (bool)cManager.GetAttribute(conf, "Hoist skill", "Correct vertical position high");

		FinalPositionOffsetHighX = (float)cManager.GetAttribute(conf, "Hoist skill", "Final position offset high X");
		FinalPositionOffsetHighY = (float)cManager.GetAttribute(conf, "Hoist skill", "Final position offset high Y");
		FinalPositionOffsetHighZ = (float)cManager.GetAttribute(conf, "Hoist skill", "Final position offset high Z");

		FinalPositionOffsetLowX = (float)cManager.GetAttribute(conf, "Hoist skill", "Final position offset low X");
		FinalPositionOffsetLowY = (float)cManager.GetAttribute(conf, "Hoist skill", "Final position offset low Y");
		FinalPositionOffsetLowZ = (float)cManager.GetAttribute(conf, "Hoist skill", "Final position offset low Z");

		HandHeightOffset = (float)cManager.GetAttribute(conf, "Hoist skill", "Hand height offset");
		
		MoveInterpolationDurationHigh = (float)cManager.GetAttribute(conf, "Hoist skill", "Move interpolation duration high");
		MoveInterpolationDurationLow = (float)cManager.GetAttribute(conf, "Hoist skill", "Move interpolation duration low");

		ShoulderHeight = (float)cManager.GetAttribute(conf, "Hoist skill", "Shoulder height");
		automaticHoistTime = (float)cManager.GetAttribute(conf, "Hoist skill", "Automatic hoist time");
		mediumHoistMax = (float)cManager.GetAttribute(conf, "Hoist skill", "Medium hoist max");
		ShoulderSpan = (float)cManager.GetAttribute(conf, "Hoist skill", "Shoulder span");
		hoistTime = (float)cManager.GetAttribute(conf, "Hoist skill", "Hoist time");
	}
	
	/// <summary>
	/// Touching a Climbable ends climbing only when the climb skill reports itself inactive.
	/// </summary>
	public void HandTriggerExit(Collider other)
	{
		if (other.gameObject.tag == "Climbable")
		{
			if (m_PlatformerController.climbSkill != null 
			    && !m_PlatformerController.climbSkill.IsActive())
			{
				m_PlatformerController.climbSkill.StopClimbing();
			}
		}
	}

	public bool IsLowHoistActive(){
		return m_InLowHoist;
	}

	/// <summary>
	/// Saves the character's constraints and then freezes all motion; UnfreezeCharacter restores
	/// the one saved value.
	/// </summary>
	private void FreezeCharacter(){
		m_LastCharacterRigidBodyConstrains    = m_PlatformerController.rigidbody.constraints;
		m_PlatformerController.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
	}

	private void UnfreezeCharacter(){
		m_PlatformerController.rigidbody.constraints = m_LastCharacterRigidBodyConstrains;
	}

	/// <summary>
	/// Freezes the grabbed object's rigidbody, or its parent's when the object has none.
	/// UnfreezeObject picks the same body by the same test.
	/// </summary>
	private void FreezeObject(){
		if(m_LastObject != null){
			if(m_LastObject.rigidbody != null){
				m_LastRigidbodyConstraints    = m_LastObject.rigidbody.constraints;
				m_LastObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			}else if(m_LastObject.transform.parent != null && m_LastObject.transform.parent.rigidbody != null){
				m_LastRigidbodyConstraints    = m_LastObject.transform.parent.rigidbody.constraints;
				m_LastObject.transform.parent.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			}
		}
	}

	private void UnfreezeObject(){
		if(m_LastObject != null){
			if(m_LastObject.rigidbody != null){
				m_LastObject.rigidbody.constraints = m_LastRigidbodyConstraints;
			}else if(m_LastObject.transform.parent != null && m_LastObject.transform.parent.rigidbody != null){
				m_LastObject.transform.parent.rigidbody.constraints = m_LastRigidbodyConstraints;
			}
		}
	}
	
	/// <summary>
	/// Chooses between a high hoist, a low hoist and a climb for a collider the hands touch. The
	/// character rigidbody stays frozen for the whole decision, and every exit after the freeze
	/// restores it.
	/// </summary>
	public void HandTriggerEnter(Collider other) {
        if (m_PlatformerController.isDead
            || m_WaitForGround || m_IsSnapped)
        {
            return;
        }
        
        if (m_PlatformerController.moveSkill.IsSwitchingDirection) {
            return;
        }
        
        if (other.rigidbody)
        {
            // 0.01 is a squared speed, so objects moving faster than 0.1 units per second cannot
            // be grabbed.
            if (other.rigidbody.velocity.sqrMagnitude > 0.01f) {
                return;
            }
        }
		
		//If we are climbing, we shouldnt hoist
		if (m_PlatformerController.climbSkill != null
			&& m_PlatformerController.climbSkill.IsActive()){
			return ;
		}
		
		FreezeCharacter();
		
        // Only Hoistable, Climbable and Pushable tags are grabbable, and Pushables also need
        // mCanBeHoisted.
        if (other.tag != "Hoistable" && other.tag != "Climbable" && other.tag != "Pushable")
        {
            UnfreezeCharacter();
            return;
        }
        
		if (other.tag == "Pushable") {
            if (!other.GetComponent<Pushable>().mCanBeHoisted)
            {
                UnfreezeCharacter();
                return;
            }
		}

        // Only non-trigger colliders whose exact runtime type is BoxCollider are handled.
        if (other.GetType() == typeof(BoxCollider) && !other.isTrigger)
        {
            var boxCol = other as BoxCollider;

            // High hoist branch: the ledge top is at or below the top of the raised hands.
            if (boxCol.bounds.max.y <= Hands.collider.bounds.max.y 
                && !m_LowHandsActive) 
            {
                // The character's centre lies inside the box's X span, so it is above or below the
                // box rather than beside an edge, and no grab happens.
                if (m_Transform.position.x < other.bounds.max.x
                    && m_Transform.position.x > other.bounds.min.x) {
                    UnfreezeCharacter();
                    return; 
                }

                // Snaps only while airborne or jumping.
                if (!m_CharacterController.isGrounded || m_PlatformerController.IsJumping())
                {
                    if (!m_IsSnapped)
                    {
                        PerformHighHoist(other as BoxCollider);
                    }
                }
            }
            else if(m_CharacterController.isGrounded)
            {
            	// Low hoist window: the top must lie within ShoulderSpan of the shoulder line. For
            	// example, y 0, ShoulderHeight 1 and ShoulderSpan 0.5 accept tops from 0.5 to 1.5.
            	float shouldersY = m_PlatformerController.gameObject.transform.position.y + ShoulderHeight;
            	// Grounded Pushables neither low-hoist nor reach CheckClimb.
            	if (other.tag != "Pushable") {
            		if (other.bounds.max.y <= (shouldersY + ShoulderSpan) && 
            			other.bounds.max.y >= (shouldersY - ShoulderSpan)) {
            			if(!m_InLowHoist){
	            			m_PlatformerController.SfxSources.StepSource.Play(lowHoistSound);
		            		m_InLowHoist = true;
		            		m_LastObject = other as BoxCollider;
		            		// Points the low-hoist X offset toward the object; for example, a
		            		// magnitude of 0.4 with the object to the right gives +0.4.
		            		FinalPositionOffsetLowX = Mathf.Abs(FinalPositionOffsetLowX) * GetHorizontalDirectionSign(m_LastObject.transform);
				    		if(CorrectHorizontalPositionLow){
				    			CorrectHorizontalPosition(other as BoxCollider);
				    		}
					
		            		// m_LastObject must be set before this call, because PerformLowHoist
		            		// reads its bounds and transform.
		            		PerformLowHoist();
							//if we are doing a low hoist, we shouldnt follow!
							m_PlatformerController.followSkill.UnBlock();
            			}
            		}else{
            			CheckClimb(other);
            		}
            	}
            } else {
				CheckClimb(other);
			}
        }
		// Restores the character's constraints on every path that reaches here, including after a
		// snap.
		UnfreezeCharacter();
	}
	
	/// <summary>
	/// Passes a Climbable to the climb skill when its top is more than 0.004 above the hands' top,
	/// hiding slide particles first, and returns whether it did so.
	/// </summary>
	private bool CheckClimb(Collider other){
		if (other.gameObject.tag == "Climbable")
        {
            //The grab radius has to be lower
            if (other.bounds.max.y > Hands.collider.bounds.max.y + 0.004f
                && m_PlatformerController.climbSkill != null)
            {
				if (m_PlatformerController.moveSkill.onSlidingSurface) {
					m_PlatformerController.moveSkill.slideSkill.HideSlideParticles();
				}
                m_PlatformerController.climbSkill.IndicateClimb(other.gameObject);
                return true;
            }
        }
		return false;
	}

    /// <summary>
    /// The direction sign is taken before the blocked check and written into
    /// FinalPositionOffsetHighX only after Snap; HandleInput later uses it for the pull-up target.
    /// </summary>
    public void PerformHighHoist(BoxCollider other) {
        float direction = Mathf.Abs(FinalPositionOffsetHighX) * GetHorizontalDirectionSign(other.transform);

        if (PathBlocked) {
            return;
        }

        //Stop climbing whatever climb skill is operating
        if (m_PlatformerController.climbSkill != null
            && m_PlatformerController.climbSkill.IsActive())
        {
            m_PlatformerController.climbSkill.StopClimbing();
        }
        
		// m_LastObject must be set first, because FreezeObject and Snap both read it.
		m_LastObject = other;
		FreezeObject();
		Snap(other.gameObject);

        FinalPositionOffsetHighX = direction;
    }
    
    /// <summary>
    /// Moves the character along X only, through the CharacterController so collisions still apply,
    /// to the nearest point of the box's bounds.
    /// </summary>
    private void CorrectHorizontalPosition(BoxCollider collider) {
		Vector3 pos = collider.ClosestPointOnBounds(m_PlatformerController.myTransform.position);
		float offset = pos.x - m_PlatformerController.myTransform.position.x;
		m_CharacterController.Move(new Vector3(offset,0,0));
    }

    /// <summary>
    /// Lowered hands sit at centre Y 0 and raised hands at HandHeightOffset; m_LowHandsActive
    /// records which one is set.
    /// </summary>
    private void LowerHandsHeight()
    {
        BoxCollider handsCollider = Hands.transform.collider as BoxCollider;
        handsCollider.center = new Vector3(handsCollider.center.x, 0.0f, handsCollider.center.z);
        m_LowHandsActive = true;
    }

    private void HigherHandsHeight()
    {
        BoxCollider handsCollider = Hands.transform.collider as BoxCollider;
        handsCollider.center = new Vector3(handsCollider.center.x, HandHeightOffset, handsCollider.center.z);
        m_LowHandsActive = false;
    }
    
    /// <summary>
    /// Starts a low pull-up that lasts as long as the lowHoist animation. Target Y is the object's
    /// top plus FinalPositionOffsetLowY, given as an offset from the current Y; for example, top 2,
    /// character at 0.5 and offset 0.1 give +1.6.
    /// </summary>
    private void PerformLowHoist()
    {
        FinalPositionOffsetHighX = Mathf.Abs(FinalPositionOffsetHighX) * GetHorizontalDirectionSign(m_LastObject.transform);
		Vector3 offset = new Vector3(FinalPositionOffsetLowX, m_LastObject.bounds.max.y - m_Transform.position.y + FinalPositionOffsetLowY, FinalPositionOffsetLowZ);
		StartCoroutine(MoveOver(m_PlatformerController.myTransform.position, m_PlatformerController.myTransform.position + offset, animation["lowHoist"].length, true));
    }
    
	/// <summary>
	/// Returns +1 when the character is left of the object's transform and -1 otherwise, including
	/// when the X values are equal.
	/// </summary>
	public float GetHorizontalDirectionSign(Transform other)
    {
        return m_PlatformerController.myTransform.position.x < other.position.x ? 1 : -1;
    }
	
	/// <summary>
	/// Hangs the character on m_LastObject: stops vertical motion, optionally aligns it to the
	/// ledge edge and top, switches to HoistHook and records snapTime. Calls made while already
	/// snapped do nothing.
	/// </summary>
	private void Snap(GameObject gameObject)
	{
		if (!m_IsSnapped)
		{
			m_PlatformerController.moveSkill.verticalSpeed = 0f;
			
			m_IsSnapped = true;

			//Center the character to the box's position
			if(CorrectHorizontalPositionHigh){
				m_PlatformerController.moveSkill.movementSpeed = 0;
				float direction = GetHorizontalDirectionSign (m_LastObject.transform);
				// Example: object to the right (direction +1), nearest edge min.x 5 and
				// HorizontalOffsetHigh -0.3 give x 4.7; VerticalOffsetHigh is added to Y in the
				// same step.
				float horizontalPosition = GetClosestBoundsVertex().x + (HorizontalOffsetHigh * direction);
				m_Transform.position = new Vector3(horizontalPosition, 
				                                  m_Transform.position.y + VerticalOffsetHigh, m_Transform.position.z);
			}
			if(CorrectVerticalPositionHigh){
				//Correct character's y position to the box's top
				float heightOffset = m_LastObject.collider.bounds.max.y - Hands.collider.bounds.min.y;
				// Raises the character by the box top minus the bottom of the hands, so the hands'
				// lower edge meets the ledge top.
				m_Transform.position = new Vector3(m_Transform.position.x, 
				                                  m_Transform.position.y + heightOffset, m_Transform.position.z);
			}
			m_PlatformerController.SetState(PlatformerController.State.HoistHook);
			snapTime = Time.time;
		}
	}
	
	/// <summary>
	/// Returns the near top corner of the grabbed box, chosen by the object's transform X, with Z
	/// set to 0; with nothing grabbed it returns zero.
	/// </summary>
	private Vector3 GetClosestBoundsVertex()
	{
		if (m_LastObject) {
			if (m_Transform.position.x < m_LastObject.gameObject.transform.position.x) {
				return new Vector3(m_LastObject.bounds.min.x, m_LastObject.bounds.max.y, 0f);
			} else {
				return new Vector3(m_LastObject.bounds.max.x, m_LastObject.bounds.max.y, 0f);
			}
		}
		return Vector3.zero;
	}
	
	/// <summary>
	/// Lets go of the ledge, crossfades to the idle for the facing side, and sets m_WaitForGround
	/// so no new grab happens before landing.
	/// </summary>
	private void Unsnap()
	{
		if (m_IsSnapped)
		{
			float direction = GetHorizontalDirectionSign(m_LastObject.transform);
			if (direction > 0)
			{
				animation.CrossFade("idle", 0.6f);
			}
			else if (direction < 0)
			{
				animation.CrossFade("idleLeft", 0.6f);
			}
			
			m_IsSnapped = false;
			m_LastObject = null;
			m_WaitForGround = true;
		}
	}
	
	/// <summary>
	/// Expects a child named Hands with a collider; Find returns null otherwise, and the
	/// .gameObject access then throws.
	/// </summary>
	private void InitializeHands()
    {
        Hands = gameObject.transform.Find("Hands").gameObject;
        Hands.collider.enabled = true;
    }
    
	public bool IsActive()
	{
		return m_IsSnapped || m_InLowHoist;
	}
	
	private bool HasReachedApex()
	{
		return m_PlatformerController.moveSkill.verticalSpeed <= 0.0f;
	}
	
	/// <summary>
	/// Must run before UpdateHoistSkill or any hand trigger, since they use the controllers and
	/// Hands set here.
	/// </summary>
	public void Initialize() {
        m_PlatformerController = GetComponent<PlatformerController>();
        m_CharacterController = GetComponent<CharacterController>();
        InitializeHands();
	}
	
	/// <summary>
	/// Acts only while hanging and not already moving; pushing up on the vertical axis counts as
	/// horizontal input 1.
	/// </summary>
	private void HandleInput() {
        if (m_IsSnapped && !m_IsMoving && !m_InLowHoist)
        {
        	float direction = GetHorizontalDirectionSign(m_LastObject.transform);
			float horizontalInput = InputManager.GetInstance().GetAxisRaw("Horizontal");
			if(InputManager.GetInstance().GetAxisRaw("Vertical") > 0.0f){
				horizontalInput = 1.0f;
			}
        	float currentInput = direction + horizontalInput;
			// currentInput differs from direction whenever horizontal input is non-zero, so a push
			// in either direction, or hanging longer than automaticHoistTime, starts the pull-up.
			// Example: direction 1 and input -1 give 0, which is below 1.
			if ((currentInput < direction)
			    || (currentInput > direction)
			    || Time.time - snapTime > automaticHoistTime)
			{
				// Pull-up target: FinalPositionOffsetHighX along X, 0.005 above the ledge top on
				// Y, and FinalPositionOffsetHighZ on Z.
				Vector3 desiredPosition = new Vector3(
					m_Transform.position.x + FinalPositionOffsetHighX,
					m_LastObject.bounds.max.y + 0.005f,
					m_Transform.position.z + FinalPositionOffsetHighZ);

				m_PlatformerController.SfxSources.StepSource.Play(highHoistSound);
				StartCoroutine(MoveOver(m_Transform.position, desiredPosition, animation["hoistPullUp"].length, false));
			}
			else if(InputManager.GetInstance().GetButtonDown(InputManager.Button.JUMP))
			{
				// Jump with no horizontal input lets go; constraints are restored before Unsnap
				// clears m_LastObject.
				UnfreezeObject();
				Unsnap();
			}
		}
	}
	
	/// <summary>
	/// Moves the character from startPos to endPos over time seconds, then ends the hoist and sets
	/// the controller back to Basic. rate is 1/time, so currTime reaches 1 after that many seconds
	/// of frames. m_LastObject is read every frame and must stay set until the end.
	/// </summary>
	private IEnumerator MoveOver(Vector3 startPos, Vector3 endPos, float time, bool isLowHoist)
	{
		m_PlatformerController.moveSkill.jumping = false;
		m_PlatformerController.moveSkill.velocity = Vector3.zero;
		hoistTargetPosition = endPos;
		// The stored target Y is replaced with the ledge top.
		hoistTargetPosition.y = m_LastObject.bounds.max.y;
		hoistTime = time;

		// The hoist camera mode is set only for the controlled character, but the normal mode is
		// restored at the end in every case.
		if (m_PlatformerController.IsControlled()) {
			if (m_PlatformerController.IsFather()) {
				CameraController.GetInstance().ChangeCameraScrolling(CameraController.ScrollingType.Hoist, CameraController.TargetMode.Father, false);
			} else {
				CameraController.GetInstance().ChangeCameraScrolling(CameraController.ScrollingType.Hoist, CameraController.TargetMode.Son, false);
			}
		}
		
		m_IsMoving = true;
		float currTime = 0.0f;
		float rate = 1.0f/time;
		
		if (!isLowHoist) {
			m_PlatformerController.SetState(PlatformerController.State.HoistPullUp);
		} else {
			m_PlatformerController.SetState(PlatformerController.State.LowHoistPullUp);
		}
        
        // One frame passes after the state change before the hang time is reset and motion begins.
        yield return null;

		m_PlatformerController.ResetHangTime();

		while (currTime < 1.0f) {
			//Inmediately stop if the target is not active anymore
			if(!m_LastObject.gameObject.activeInHierarchy){
				break;
			} else {
				currTime += Time.deltaTime * rate;
				// Vector3.Lerp clamps t, so a final step that takes currTime past 1 lands exactly
				// on endPos.
				m_Transform.position = Vector3.Lerp (startPos, endPos, currTime);

				//Avoid the "slipping" effect
				if(m_Transform.position.y > endPos.y){
					m_Transform.position = new Vector3(m_Transform.position.x, endPos.y, m_Transform.position.z);
				}
				yield return null;
			}
		}

		m_PlatformerController.ResetHangTime();

		//It's important that this comes after setting the position ... cause if not, 
		//we may sink a hoistable box to the ground! Only a high hoist froze the box.
		if (!isLowHoist) {
			UnfreezeObject();
		}
	
		// High hoists end through Unsnap, which also sets m_WaitForGround; low hoists only clear
		// their own flag and object.
		if (!isLowHoist) {
            Unsnap();
		} else {
			m_InLowHoist = false;
			m_LastObject = null;
		}

		m_IsMoving = false;
		
		//Hack this to reset Rigidbody for Pushable Struct
		m_PlatformerController.ResetHangTime();
		SwitchSensitiveManager.GetInstance().RefreshCollisions();

		//Stop scrolling to point altitude if any
		if (m_PlatformerController.IsFather()) {
			CameraController.GetInstance().ChangeCameraScrolling(CameraController.ScrollingType.Normal, CameraController.TargetMode.Father, false);
		} else {
			CameraController.GetInstance().ChangeCameraScrolling(CameraController.ScrollingType.Normal, CameraController.TargetMode.Son, false);
		}
		GestureManager.GetCurrent().Reset();
		
		//This is important and it has to happen before moving platform
		m_PlatformerController.SetState(PlatformerController.State.Basic);
	}
    
    /// <summary>
    /// Per-frame driver. Hands are lowered while grounded and not jumping and raised otherwise,
    /// which decides whether HandTriggerEnter can start a high hoist; then input is handled, and
    /// m_WaitForGround clears on landing.
    /// </summary>
    public void UpdateHoistSkill() {
        if (m_CharacterController.isGrounded && !m_PlatformerController.IsJumping())
            LowerHandsHeight();
        else
            HigherHandsHeight();
        
		HandleInput();
		
		if (m_WaitForGround)
		{
			if (m_CharacterController.isGrounded)
			{
				m_WaitForGround = false;
			}
			else
			{
				return ;
			}
		}
    }
    
    /// <summary>
    /// Stops any running MoveOver and clears the hoist flags and the grabbed object.
    /// </summary>
    public void Reset() {
		// Leaves m_WaitForGround and any frozen constraints as they are.
		StopAllCoroutines();
		// The stopped coroutines no longer set the state back to Basic.
		if (m_InLowHoist || m_IsSnapped) {
			m_PlatformerController.SetState(PlatformerController.State.Basic);
		}
		m_InLowHoist = false;
		m_IsSnapped = false;
		m_LastObject = null;
		m_IsMoving = false;
    }
}
