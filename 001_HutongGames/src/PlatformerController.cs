using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// The base char controller class. It keeps track of the skills and when they should be updated.
/// It is also the base for the platformer AI and the animal controller
/// </summary>
[RequireComponent(typeof(CharacterController))]
public partial class PlatformerController : MonoBehaviour
{
    /// <summary>
    /// A class that assigns to every character its own skills
    /// </summary>
    [System.Serializable]
    public class Skills
    {
        public CharacterPushSkill pushSkill;
        public DieSkill dieSkill;
        public MoveSkill moveSkill;
        
        public HoistSkill hoistSkill;
        public ClimbSkill climbSkill;
        public PunchSkill punchSkill;
        public HitReactionSkill hitReactionSkill;
        public CharacterCarrySkill characterCarrySkill;
        public PixelRevealSkill revealSkill;
        public TeleportSkill teleportSkill;
        public FlightSkill flightSkill;
    }

    /// <summary>
    /// Enum class that keeps track of all the standard states of the character. 
    /// Each state has its own specific animation.
    /// </summary>
    public enum State
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps each number; a new member needs a
        /// number not already used.
        /// </summary>
        LowHoistPullUp = 0, 
        HoistHook = 1, 
        HoistPullUp = 2,
        Basic = 3,
        Hoist = 4,
        Hook = 5,
        Ladder = 6,
        Jump = 7,
        Push = 8,
        PullRagdoll = 9,
        Sliding = 10,
        Looking = 11,
        Rope = 12,
        RopePlacing = 13,
        bgWallClimb = 14,
        SideClimb = 15, 
        SideClimbIdle = 16,
        SideClimbLook = 17,
        SideClimbLookLeft = 18,
        SideClimbDown = 19,
        PowerPunch = 20,
        LowGrab = 21,
        PullCharacter = 22,
        BePulled = 23,
        MediumHoistJump = 24,
        MediumHoist = 25,
        PixelFlight = 26,
        CeilingClimb = 27,
        CeilingClimbIdle = 28,
        Attack = 29, 
        ClimbFailHook = 30,
        Shout = 31,
        Flying = 32,
    }

	public SoundSamples ShoutingSounds = null;
	public SoundSamples BeckonSounds = null;

    /// <summary>
    /// Assigns one of the state to a player
    /// </summary>
    private State currentState = PlatformerController.State.Basic;

    /// <summary>
    /// Marks whether the character is being pulled
    /// </summary>
    /// <param name="b"></param>
    public void SetBeingPulled(bool b)
    {
        m_IsBeingPulled = b;
    }
 public LayerMask WalkCollisionMask;
    private bool m_IsBeingPulled = false;

    /// <summary>
    /// The switch distance between the two characters
    /// </summary>
	private float SwitchDistance = 30;
    private ConfigReader cr;
    [Renronex.Tooltip("Which file to load as config?")]
    public string configurationFile = "";

    [HideInInspector]
    public bool canControl = false;
    [HideInInspector]
    public SpawnPoint spawnPoint;

    //connection to the char controller
    //has to be found on the char object itself
    [HideInInspector]
    public CharacterController controller;
    [HideInInspector]
    private bool areEmittersOn = false;

    [HideInInspector]
    public FollowSkill followSkill;
    
    
    //do we follow the other platformer or are we idle
    public bool isFollowing = false;

    //the depth that this char is in ( 2d or 3d ? )
    [HideInInspector]
    public float characterDepth = 0;
    [HideInInspector]
    public bool isDead = false;

    //the bounds( our size )
    [HideInInspector]
    public Vector2 characterBounds = new Vector2(0.01f, 0.1f);
    bool godMode = false;
    /// <summary>
    /// Static and shared by every instance; only SetFather and SetSon assign them.
    /// </summary>
    static PlatformerController father = null;
    static PlatformerController son = null;
    static bool switchingBlocked = false;

    //skills

    [HideInInspector]
    private Skills skills = new Skills();

	protected bool imFather = false;

    [HideInInspector]
	public Transform myTransform;


    #region Events

	public static event Action OnCharacterDeath;

	#endregion
	
	public bool JustSpawned { get; set; }

    /// <summary>
    /// Character state variables
    /// </summary>
    public bool Balancing { get; set; }
    public bool IsInDanger { get; set; }
    public bool CustomAction { get; set; }

    public float BalanceDuration = 10f;

    public SpawnPoint SpawnPoint { get; set; }

    public ThemePackage CurrentTheme{     
        get{
            return SpawnPoint.ThemePackage;
        }
    }

	public bool IsStandingInTeleport{
		get;set;
	}
	#region character switching

	//returns the father
	public static PlatformerController GetFather(){

		return father;
	}

	public static bool FatherSpawned { get; private set; }
	public static bool SonSpawned { get; private set; }

	//returns the son
	public static PlatformerController GetSon(){

		return son;
	}

    /// <summary>
    /// Initialize branches on IsFather, so this must run before it or the father is set up as the
    /// son.
    /// </summary>
    public static void SetFather(PlatformerController newFather)
    {
        father = newFather;
        newFather.imFather = true;
        FatherSpawned = true;
    }

    public static void SetSon(PlatformerController newSon)
    {
        son = newSon;
        newSon.imFather = false;
        SonSpawned = true;
    }

	#endregion

    static bool fatherWasControlled = false;
    static bool sonWasControlled = false;
    static bool wasFollowing = false;

    public HitReactionSkill hitReactionSkill { get { return skills.hitReactionSkill; } set { skills.hitReactionSkill = value; } }
    public CharacterCarrySkill characterCarrySkill { get { return skills.characterCarrySkill; } set { skills.characterCarrySkill = value; } }
    public PixelRevealSkill revealSkill { get { return skills.revealSkill; } set { skills.revealSkill = value; } }
    public ClimbSkill climbSkill { get { return skills.climbSkill; } set { skills.climbSkill = value; } }
    public HoistSkill hoistSkill { get { return skills.hoistSkill; } set { skills.hoistSkill = value; } }

    public static bool canSwitchOnDistance;

    [HideInInspector]
	public PlatformerPlayerAnimation platformerPlayerAnimation;

	public ParticleSystem BreathParticles;

    /// <summary>
    /// Reused by Update every frame; at most 1000 breath particles are read and written back.
    /// </summary>
    private ParticleSystem.Particle[] breathParticles = new ParticleSystem.Particle[1000];
    
    [HideInInspector]
	public CharacterAnimationManager animationManager;

	[HideInInspector]
	public AudioClip mHealthLoseSound;

    [System.Serializable]
    public class CharacterTooFarEvent
    {
        public bool Displayed { get; set; }
        public bool DisplayThought;
        public HUDManager.Thought Thought;
        
        public bool PlaySound;
        public AudioClip Sound;
        
        public float Delay;
        public float Distance = 100f;
    }

    public bool UseTooFarEvents = true;

    public CharacterTooFarEvent[] OtherCharacterTooFarEvents;

    private int CurrentEvent = 0;

	#region stuff

	public Transform PivotNode = null;

    public CharacterPushSkill pushSkill { get { return skills.pushSkill; } set { skills.pushSkill = value; } }

    public DieSkill dieSkill { get { return skills.dieSkill; } set { skills.dieSkill = value; } }

    public MoveSkill moveSkill { get { return skills.moveSkill; } set { skills.moveSkill = value; } }

	static PlatformerController controlledChar = null;

    [HideInInspector]
    public CeilingClimbSkill mCeilingClimbSkill;
	public Transform Staff;
	
    /// <summary>
    /// Set it to the layers the character wants to climb.
    /// </summary>
    public LayerMask PlatformRaycastMask;

    public PunchSkill punchSkill { get { return skills.punchSkill; } set { skills.punchSkill = value; } }

    public TeleportSkill teleportSkill{ get{ return skills.teleportSkill; } set{ skills.teleportSkill = value; } }

    public FlightSkill flightSkill { get { return skills.flightSkill; } set { skills.flightSkill = value; } }
    public Transform mIndicator;

    public Health health;

    public int HealthPoints = 100;

    private SphereIndicator sphereIndicator;

    public SFX SfxSources;
	public bool ShouldShout { get; private set; }
	public bool ShouldBeckon { get; private set; }
	public ClimbFailSkill climbFailSkill;

	public DieOnDistance mvDieOnDistance;

    #endregion
    private bool hidden = false; 
	
	#region Functions

	#region Pivot related

	private bool inAir = true;
	
	

	private Vector3 lastOffset = Vector3.zero;
	
	#endregion

	private float nextTooFarEventTime = 0f;
    private float lastDistance;
    /// <summary>
    /// Gap change between the characters counted only outside climbing, hoisting, pushing and
    /// sliding; kept within 0 and the current gap.
    /// </summary>
    private float processedDistance;

    #region Public Accessors

    /// <summary>
    /// Sets up the skills, sound sources and configuration of the character
    /// </summary>
    /// <returns></returns>
    public virtual bool Initialize()
    {
        JustSpawned = true;
        myTransform = transform;
        cr = new ConfigReader(configurationFile);
        health = new Health(this);
        platformerPlayerAnimation = GetComponent<PlatformerPlayerAnimation>();
        animationManager = CreateAnimationManager();
        controller = GetComponent<CharacterController>();

        followSkill = GetComponent<FollowSkill>();
        if (!followSkill)
            Debug.Log("[WARNING] Follow skill not assigned.");
        else
            followSkill.ReadConfig(cr);

        hoistSkill = GetComponent<HoistSkill>();

        SfxSources = new SFX();
        SfxSources.StepSource = CreateSfxSource("_StepSource");
        SfxSources.RollSource = CreateSfxSource("_RollSource");
        SfxSources.ShoutSource = CreateSfxSource("_ShoutSource");
        SfxSources.SkillSource = CreateSfxSource("_SkillSource");

        if (GetComponent<MoveSkill>())
        {
            moveSkill = GetComponent<MoveSkill>();
            moveSkill.ReadConfig(this, cr);
        }
        else
            Debug.LogWarning("[WARNING] The character doesn't have the walk/jump skill.");

        if (GetComponent<PunchSkill>())
        {
            punchSkill = GetComponent<PunchSkill>();
            punchSkill.ReadConfig(this, cr);
        }

        // CustomUpdate calls the climb fail and ceiling climb skills only for the father and
        // DieOnDistance only for the son, so these assignments must match that split.
        if (IsFather())
        {
            if (GetComponent<CeilingClimbSkill>())
                mCeilingClimbSkill = GetComponent<CeilingClimbSkill>();
            else
                mCeilingClimbSkill = gameObject.AddComponent<CeilingClimbSkill>();
            mCeilingClimbSkill.Startup();

            climbFailSkill = gameObject.AddComponent<ClimbFailSkill>();
            climbFailSkill.Startup(this);
        }
        else
        {
            mvDieOnDistance = gameObject.AddComponent<DieOnDistance>();
        }

        skills.teleportSkill = GetComponent<TeleportSkill>();
        skills.flightSkill = GetComponent<FlightSkill>();

        //the characters must not collide with each other
        foreach (CharacterController otherController in Resources.FindObjectsOfTypeAll(typeof(CharacterController)))
        {
            if (otherController == controller)
                continue;
            foreach (Collider otherCollider in otherController.GetComponents(typeof(Collider)))
            {
                if (otherCollider.gameObject.activeInHierarchy && controller.collider.enabled)
                    Physics.IgnoreCollision(otherCollider, controller.collider);
            }
        }

        if (GetComponent<HoistSkill>())
        {
            hoistSkill = GetComponent<HoistSkill>();
            hoistSkill.ReadConfig(cr);
            hoistSkill.Initialize();
        }
        if (GetComponent<CharacterPushSkill>())
            pushSkill = GetComponent<CharacterPushSkill>();
        if (GetComponent<DieSkill>())
        {
            dieSkill = GetComponent<DieSkill>();
            dieSkill.ReadConfig(cr);
        }
        if (GetComponent<ClimbSkill>())
        {
            climbSkill = GetComponent<ClimbSkill>();
            climbSkill.Startup();
            climbSkill.ReadConfig(cr);
        }

        skills.hitReactionSkill = GetComponent<HitReactionSkill>();
        skills.characterCarrySkill = GetComponent<CharacterCarrySkill>();
        skills.revealSkill = GetComponent<PixelRevealSkill>();
        // Dropped here; every skill that reads config must do so above this line.
        cr = null;

        Reset2SpawnPoint();
        // A y angle of 90 makes GetLookingDirection return 1, so the character starts facing +x.
        myTransform.rotation = Quaternion.AngleAxis(90, new Vector3(0, 1, 0));
        myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, characterDepth);

        animationManager.Start();
        enabled = true;
        if (punchSkill)
            punchSkill.enabled = true;

        ConfigurationManager configManager = ConfigurationManager.GetInstance();
        ConfigurationManager.ConfigurationName configName = IsFather() ? ConfigurationManager.ConfigurationName.FatherElement : ConfigurationManager.ConfigurationName.SonElement;
        // Unboxing casts; a missing or differently typed attribute throws here.
        canControl = (bool)configManager.GetAttribute(configName, "Platformer controller", "Can control");
        characterBounds = (Vector2)configManager.GetAttribute(configName, "Platformer controller", "Character bounds");

        characterDepth = IsFather() ? 0.5f : -0.5f;

        // mIndicator must be assigned; SwitchControl fades this indicator.
        sphereIndicator = mIndicator.GetComponent<SphereIndicator>();
        return true;
    }

    /// <summary>
    /// Child source at the character's origin; needs an AudioSource on this object, which is passed
    /// to Extentions.CopyFrom with the new one.
    /// </summary>
    private AudioSource CreateSfxSource(string sourceName)
    {
        GameObject sourceObject = new GameObject(sourceName, typeof(AudioSource));
        sourceObject.transform.parent = transform;
        sourceObject.transform.localPosition = Vector3.zero;
        Extentions.CopyFrom(sourceObject.audio, audio);
        return sourceObject.audio;
    }

    protected virtual CharacterAnimationManager CreateAnimationManager()
    {
        return new CharacterAnimationManager(this);
    }

    /// <summary>
    /// Returns true if the character is falling
    /// </summary>
    /// <returns></returns>
    public bool IsFalling
    {
        get
        {
            // No null check on moveSkill, unlike GetVelocity and GetRunSpeed.
            return moveSkill.hangTime > platformerPlayerAnimation.hangTimeUntilFallingAnimation;
        }
    }

    public void Reset2SpawnPoint()
	{
	    // Speeds are zeroed before moveSkill.Reset so no fall or run speed carries over to the
	    // spawn.
	    myTransform.position = spawnPoint.GetPosition();
		if (punchSkill)
			punchSkill.Reset();
	    if (moveSkill)
	    {
	        moveSkill.verticalSpeed = 0;
	        moveSkill.movementSpeed = 0;
	        moveSkill.Reset();
	    }
	}




    bool snapPivot = false;
	
	Vector3 lastPivotPoint;

	
	void UpdateEffects(){
        // Emitters are touched only when the on/off state flips, so the child search does not run
        // every frame; they are on only while rising in a jump.
        bool nowOn = areEmittersOn;
        areEmittersOn = moveSkill.jumping && moveSkill.verticalSpeed > 0;
		if(nowOn != areEmittersOn){
			foreach(ParticleEmitter e in GetComponentsInChildren<ParticleEmitter>()){
				e.emit = areEmittersOn;
			}
		}
	}

    public float GetSpeed()
    {
       
            return moveSkill.movementSpeed;


    }

    public Transform GetLastActivePlatform()
    {
        return moveSkill.lastActivePlatform;
    }
    public Vector3 GetLastPlatformPosition()
    {
        return moveSkill.lastPlatformPosition;
    }

    public Vector3 GetVelocity()
    {
        if (!moveSkill)
            return Vector3.zero;
        else
            return moveSkill.velocity;
    }

    //returns the current facing direction 
    public Vector3 GetDirection()
    {
        if (!moveSkill)
            return Vector3.right;
        else
            return moveSkill.movementDirection;
    }

    /// <summary>
    /// Returns the character current state
    /// </summary>
    /// <returns></returns>
    public State GetState()
    {
        return currentState;
    }

    /// <summary>
    /// Returns the time the character is still on air
    /// </summary>
    /// <returns></returns>
    public float GetHangTime()
    {
        return moveSkill.hangTime;
    }

    //allows us to reset the hang time  ( making the character fall fast down )

    /// <summary>
    /// Resets the hang time
    /// </summary>
    public void ResetHangTime()
    {
        moveSkill.startFallY = myTransform.position.y;
        moveSkill.startedFall = false;
        moveSkill.hangTime = 0;
    }

    //how fast do you hold down the run button

    /// <summary>
    /// Returns the value for the movement on the axix
    /// </summary>
    /// <returns></returns>
    public float GetAxisRunValue()
    {
        return moveSkill.walk.axisRunValue;
    }

    //how fast can we go at max

    /// <summary>
    /// Returns the character's run speed
    /// </summary>
    /// <returns></returns>
    public float GetRunSpeed()
    {
        if (!moveSkill)
            return 3.0f;
        else
            return moveSkill.gradualAccel.highRunSpeed;
    }

    /// <summary>
    /// Verify if the character accelerating horizontally
    /// </summary>
    /// <returns></returns>
    public bool IsAccelerating()
    {
        return moveSkill.IsAccelerating();
    }

    //return if you got a speed higher than zero

    /// <summary>
    /// Verify if the character is in movement
    /// </summary>
    /// <returns></returns>
    public bool IsMoving()
    {
		// While balancing the character reports no movement whatever the move skill says.
		if(Balancing){
            return false;
		}
        return moveSkill.IsMoving();
    }

    //are we jumping

    /// <summary>
    /// Verify if character is jumping
    /// </summary>
    /// <returns></returns>
    public bool IsJumping()
    {

        return moveSkill.jumping;

    }
    //determines if the character is touching his upper body/head somewhere
    
    /// <summary>
    /// Verify if the character is touching another object and the top of his head
    /// </summary>
    /// <returns></returns>
    public bool IsTouchingCeiling()
    {
        return (moveSkill.collisionFlags & CollisionFlags.Above) != 0;
    }

    //return if the character is controlled by the player
    /// <summary>
    /// Verify if the character can be controlled
    /// </summary>
    /// <returns></returns>
    public bool IsControlled()
    {
		return canControl;
        
    }

    //return if the character is following the other character

    /// <summary>
    /// Verify if one character is following another
    /// </summary>
    /// <returns></returns>
    public bool IsFollowing()
    {
        return isFollowing;
    }

    /// <summary>
    /// Verify if the character is the Father
    /// </summary>
    /// <returns></returns>
    public bool IsFather()
    {

		return imFather;
    }

    /// <summary>
    /// Verify if the character is the Son
    /// </summary>
    /// <returns></returns>
    public bool IsSon()
    {

		return !imFather;

        }

    /// <summary>
    /// Verify if the character is dead
    /// </summary>
    /// <returns></returns>
    public bool IsDead()
    {
        return isDead;
    }

    public bool IsPunching{
		get{ BaseState currentState = animationManager.GetCurrentState();
			return (currentState == animationManager.GetState (BaseState.StateName.Punch)
				|| currentState == animationManager.GetState (BaseState.StateName.SuperPunch) || currentState == animationManager.GetState (BaseState.StateName.SuperPunchPrepare));}
	}

    /// <summary>
    /// Changes current state
    /// </summary>
    /// <param name="state"></param>
    public void SetState(State state)
    {
        // Setting the same state again does nothing.
        if (currentState != state)
        {
            currentState = state;
        }
    }

    //assign a new spawnpoint

    /// <summary>
    /// Assigns an positiont to respawn if the character dies
    /// </summary>
    /// <param name="point"></param>
    public void SetSpawnPoint(SpawnPoint point)
    {
        spawnPoint = point;
    }

    //assigns a new spawnpoint ( checkpoint would be a better name ) when the character passes by it

    /// <summary>
    /// Assigns a checkpoint
    /// </summary>
    /// <param name="point"></param>
    public void SetSpawnCheckPoint(Transform point)
    {
        spawnPoint.SetSpawnPoint(point);
    }

    //sets the depth of this 2D/3D character

    /// <summary>
    /// Changes the character depth in relation to z scale
    /// </summary>
    /// <param name="depth"></param>
    public void SetCharacterDepth(float depth)
    {
        characterDepth = depth;
    }

    //set a new direction that the character faces

    /// <summary>
    /// Changes the character's facing direction
    /// </summary>
    /// <param name="direction"></param>
    public void SetDirection(Vector3 direction)
    {
        if (moveSkill)
            moveSkill.movementDirection = direction;
    }

    private bool followChangesLocked = false;
    private bool nextShouldFollow = false;
    private bool nextFollowMode = false;
    private Transform nextTarget = null;
    private float nextFollowDistance = 0f;

    /// <summary>
    /// Locks follow changes
    /// </summary>
    public void LockFollowChanges()
    {
        followChangesLocked = true;
        nextShouldFollow = isFollowing;
        nextFollowMode = followSkill.GetAlwaysFollowMode();
        nextFollowDistance = followSkill.GetAlwaysFollowDistance();
        nextTarget = followSkill.targetObject;
    }

    /// <summary>
    /// Unlocks follow changes
    /// </summary>
    public void UnlockFollowChanges()
    {
        // Applies the last request made while locked.
        isFollowing = nextShouldFollow;
        followChangesLocked = false;
        followSkill.SetTarget(nextTarget);
        followSkill.SetAlwaysFollowMode(nextFollowMode, nextFollowDistance);
    }

    /// <summary>
    /// Sets next following mode
    /// </summary>
    /// <param name="follow"></param>
    public void SetOrbFollow(bool follow)
    {
        // Ignores the follow lock and applies at once.
        isFollowing = follow;
        followSkill.SetAlwaysFollowMode(false, -1f);
    }

    public void SetFollow(bool follow, Transform target)
    {
        SetFollow(follow);
        if (followChangesLocked)
            nextTarget = target;
        else
            followSkill.SetTarget(target);
    }

    public void SetFollow(bool follow)
    {
        if (!followSkill)
            return;
        if (!followChangesLocked)
        {
            isFollowing = follow;
            followSkill.SetAlwaysFollowMode(false, -1f);
        }
        else
        {
            nextShouldFollow = follow;
            nextFollowMode = false;
            // False with -1 is the setting every plain follow request uses.
            nextFollowDistance = -1f;
        }
    }

    public void SetFollow(bool follow, bool alwaysFollowMode, float maxDistance)
    {
        if (!followChangesLocked)
        {
            isFollowing = follow;
            followSkill.SetAlwaysFollowMode(alwaysFollowMode, maxDistance);
        }
        else
        {
            nextShouldFollow = follow;
            nextFollowMode = alwaysFollowMode;
            nextFollowDistance = maxDistance;
        }
    }



    #endregion


    #region Character Updates/Behaviours

    /// <summary>
    /// Subtracts the damage from the health points and kills the character when they run out
    /// </summary>
    public void ApplyDamage(int damage)
    {
        // Not clamped; every hit while at or below zero calls OnDeath again.
        HealthPoints -= damage;
        if (HealthPoints <= 0)
            OnDeath(DeathReason.Enemy);
    }

    /// <summary>
    /// Reports the death and lets the die skill kill the character
    /// </summary>
    public void OnDeath(DeathReason reasonForDeath)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string> ();


        parameters.Add ("Level", Application.loadedLevelName);
        parameters.Add ("Reason", reasonForDeath.ToString());
        parameters.Add ("Position", this.transform.position.ToString ());

        // Reported even in god mode; only dieSkill.Die is skipped there.
        Analytics.ReportStateWithData (Analytics.Counters.DeathReason, parameters);

        IsInDanger = false;
        // The next Update starts counting the gap from zero again.
        processedDistance = 0;
        if (dieSkill && !godMode)
            dieSkill.Die();
    }
    
    void FixedUpdate()
    {}
    //globals sake switch distance between the father and the son
	void SwitchOnDistance()
	{

		// Flipping the signs when the father isn't controlled makes both values relative to the
		// controlled character. Example: father controlled at x 50, son at x 15 gives 35 > 30 and
		// control passes to the son. The son then runs the same check, sees -35 and does not
		// switch back.
		float distance = GetFather().myTransform.position.x - GetSon().myTransform.position.x;
		float verticalDistance = GetFather().myTransform.position.y - GetSon().myTransform.position.y;

		if (!GetFather().IsControlled())
		{
			distance *= -1;
			verticalDistance *= -1;
		}
									
		// A vertical value below -30 means the controlled character is more than 30 units below
		// the other.
		if (distance > SwitchDistance || verticalDistance < -SwitchDistance) //the father is ahead - enough distance
		{
            followSkill.UnBlock();

			//switch to follow for the son

			if (father.IsControlled()) {
                

				// Only canControl changes here; controlledChar keeps its value.
				father.SetControllable(false);
				son.SetControllable(true);

				son.followSkill.StartFollow();
                VisibilityManager.GetInstance().CameraSwitch(VisibilityManager.Character.Son);


                CameraController.GetInstance().SwitchToTarget(CameraController.TargetMode.Son);
			} else {              

                father.SetControllable(true);
				son.SetControllable(false);

                father.followSkill.StartFollow();
                VisibilityManager.GetInstance().CameraSwitch(VisibilityManager.Character.Father);

                CameraController.GetInstance().SwitchToTarget(CameraController.TargetMode.Father);
			}
		}
	}

    public bool IsRolling(){

        BaseState currentState = animationManager.GetCurrentState();
        return currentState is RollState;
    }
	
	bool shouting = false;
	public void Hide(){
        if (!hidden){
			LockPivot();
            SetLayerRecuresively(base.transform, LayerMask.NameToLayer("BehindArt"));
            
            hidden = true;
        }
	}
	
	public void Show(){
        if (hidden)
        {
            SetLayerRecuresively(base.transform, LayerMask.NameToLayer("Players"));
            hidden = false;
        }
	}


    /// <summary>
    /// Recurses only through objects on these three layers; a child on any other layer keeps its
    /// layer, and so does its whole subtree.
    /// </summary>
    void SetLayerRecuresively(Transform tr, int layer) {

        if (tr.gameObject.layer == LayerMask.NameToLayer("Players") || tr.gameObject.layer == LayerMask.NameToLayer("PlayerSubObjects") || tr.gameObject.layer == LayerMask.NameToLayer("BehindArt"))
        {
            tr.gameObject.layer = layer;
            for (int i = 0; i < tr.childCount; ++i) {
                SetLayerRecuresively(tr.GetChild(i), layer);
            }
        }

	}
	
    /// <summary>
    /// an override from monobehaviour - it gets called on startup and initializes our main variables and scripts
    /// </summary>
    void Start()
    {
		
		FailSafeTrigger.RegisterForTriggers(this.transform);
	
		if(IsFather()) {
			// The father's staff starts at zero scale.
			Staff.localScale = Vector3.zero;
		}
		
		

		if(PlayerThoughtOverride.Singleton)
		{
			if (IsFather()) {
				// The override singleton, when present, replaces the too far events set on the
				// component.
				OtherCharacterTooFarEvents = PlayerThoughtOverride.Singleton.FatherThoughs;
			} else {
				OtherCharacterTooFarEvents = PlayerThoughtOverride.Singleton.SonThoughts;
			}
		}
    }
	

    public virtual void CustomUpdate()
    {      
        // A dead character only stays pinned to its depth; nothing else updates.
        if (isDead)
        {
            myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, characterDepth);
            return;
        }



		
		// Each frame, outside hoisting and being pulled, any state not listed falls back to Basic.
		// Listed states, such as Shout, last until code sets another state.
		if (currentState != State.Basic && !m_IsBeingPulled)
        {
            if (hoistSkill == null || !hoistSkill.IsActive() )
            {
                switch (currentState)
                {   
                case State.LowHoistPullUp:                    
                case State.HoistPullUp:                       
                case State.Hoist:                           
                case State.Jump:
					case State.MediumHoist:
					case State.CeilingClimb:
					case State.CeilingClimbIdle:
				case State.Shout:               
				case State.SideClimb:         
				case State.SideClimbIdle:       
				case State.SideClimbDown:
                case State.Sliding:
						break;
                    default:
                        SetState(State.Basic);
                        break;
                }
            }
        }

        if (canSwitchOnDistance)
            SwitchOnDistance();

		// Static flag; only the son runs DieOnDistance.
		if(mTalsaniaDangerZone && !IsFather()) {
			mvDieOnDistance.CustomUpdate();
		}

		// Without a move skill there is no input, skill, health or animation update.
		if (!moveSkill){
			return;
		}

        // Only the character not in controlledChar reacts, so one press switches once instead of
        // both instances acting.
        if (InputManager.GetInstance().GetButtonDown(InputManager.Button.CAMERA_SWITCH) && GetControlled () != this)
        {
            SwitchControl();
        }

        if (InputManager.GetInstance().GetButtonDown(InputManager.Button.JUMP) && canControl)
            moveSkill.jumpSkill.jumpLastButtonTime = Time.time;

		// Priority: climb fail, then hoist, then climb. Whichever is active updates the animation
		// and ends the frame, skipping punch, depth pinning and health. Ceiling climb updates
		// without ending the frame.
		if(IsFather()) {
			if(climbFailSkill.UpdateSkill()) {
				animationManager.Update();
				return;
			}

			mCeilingClimbSkill.UpdateSkill();
		}

        if (hoistSkill)
        {
            hoistSkill.UpdateHoistSkill();
			if(hoistSkill.IsActive()){
				animationManager.Update();
				return;
			}
        }

        if (climbSkill)
        {

            climbSkill.UpdateSkill();
            if (climbSkill.IsActive())
            {
				animationManager.Update();
                return;
            }   
        }

		if (punchSkill)
        {                     
            punchSkill.CustomUpdate();
                      
        }

		// Depth is pinned only in Basic and Push; other states may leave the character off its z.
		if (currentState == State.Basic || currentState == State.Push) {
			if (!isDead) {
				myTransform.position = new Vector3 (myTransform.position.x, myTransform.position.y, characterDepth);
			}
		}

        health.CustomUpdate();

        animationManager.Update();
        
    }
    
    /// <summary>
    /// LateUpdate gets updated every frame after all the update function updates the manager
    /// </summary>
    public virtual void CustomLateUpdate()
	{
		animationManager.LateUpdate();
        // Smooths the pivot after ResetPivotNode. The first frame stores how far the pivot moved
        // since the reset. Each frame after that, the stored offset shrinks by a deltaTime
        // fraction: offset 1 at deltaTime 0.02 becomes 0.98. The pivot is held back by that
        // amount, with z left alone.
        if (PivotNode != null && snapPivot && !(animationManager.GetCurrentState() is SwitchDirectionState))
        {
            if(teleportSkill == null || !teleportSkill.IsTeleporting)
            {
			    var pivot = PivotNode.position;
			    // An exactly zero offset means ResetPivotNode has just run, so a fresh offset is
			    // taken.
			    if (lastOffset == Vector3.zero)
				    lastOffset = pivot - lastPivotPoint;
			    lastOffset = Vector3.Lerp (lastOffset, Vector3.zero, Time.deltaTime);
			    lastOffset.z = 0;
			    PivotNode.position = lastPivotPoint = pivot - lastOffset;
                return;
            }
		}

		if(teleportSkill !=null&&teleportSkill.IsTeleporting){

            // Teleporting recentres the pivot and stops smoothing until ResetPivotNode runs again.
            PivotNode.localPosition = Vector3.zero;
            snapPivot = false;
        }
   
		
        }

    float frozenTime = 1.5f;
    
    protected virtual void Update()
    {
		if(BreathParticles){
			int numOfParticles = BreathParticles.GetParticles(breathParticles);
			
			for(int i=0;i < numOfParticles; i++){
				// Drift grows with particle age (startLifetime minus lifetime). Example: age 2 s
				// and a mid roll of 7.5 give 7.5 × 0.15 × 0.5 × 2 = 1.125 × wind per second for
				// the father, and 0.2 instead of 0.5 for the son.
				breathParticles[i].position += new Vector3(UnityEngine.Random.Range(5f,10f) * CurrentTheme.WindDirection * 0.15f,UnityEngine.Random.Range(-1.0f,1.0f),0)*Time.deltaTime
					* (imFather ? 0.5f : 0.2f)
					* (BreathParticles.startLifetime - breathParticles[i].lifetime);
			}
			BreathParticles.SetParticles(breathParticles,numOfParticles);
			
		}

		// inAir is kept equal to not grounded; the first landing after Initialize clears
		// JustSpawned.
		if (controller.isGrounded == inAir) {
			inAir = !inAir;
				if(!inAir && JustSpawned)
                    JustSpawned = false;
        }
		// Needs both father and son set. Each instance keeps its own lastDistance, so on the first
		// frame vel is the whole gap and the clamp limits it.
		var distance = Mathf.Abs(father.myTransform.position.x - son.myTransform.position.x);
		float vel = distance - lastDistance;
		lastDistance = distance;
		
		// Zero factor ignores gap changes while climbing, hoisting, pushing or sliding.
		float factor = 1;
		switch (GetState ()) {
			case State.SideClimb:
			case State.SideClimbIdle:
			case State.SideClimbLook:
			case State.SideClimbLookLeft:
			case State.PowerPunch:
			case State.MediumHoist:
			case State.CeilingClimb:
			case State.CeilingClimbIdle:
			case State.LowHoistPullUp:
			case State.HoistHook:
			case State.HoistPullUp:
			case State.Hoist:
			case State.Push:
            case State.Sliding:
				factor = 0;
				break;
		}
		processedDistance += vel * factor;
		// Example: counted 5, gap shrinks to 3, so the value becomes 3; it never goes below 0.
		processedDistance = Mathf.Clamp (processedDistance, 0, distance);
    }

    public int GetLookingDirection()
    {
        float y = myTransform.rotation.eulerAngles.y;
        // Open range: angles of exactly 80 or 140, and any angle outside the range such as 270,
        // count as -1.
        if (y > 80 && y < 140)
            return 1;
        else return -1;


    }

    /// <summary>
    /// This function lets you reset the pivot node, which controls the camera (pos). Mostly used when changing levels.
    /// </summary>
    public void ResetPivotNode()
    {

        // Left alone while in a teleport and in the air.
        if(teleportSkill!=null && IsStandingInTeleport && !this.IsGrounded())
            return;

        Vector3 newpos = PivotNode.position;
        myTransform.position = newpos;
        PivotNode.position = newpos;

        // Clearing lastOffset and setting snapPivot make CustomLateUpdate take a fresh offset from
        // this point.
        lastPivotPoint = newpos;
        snapPivot = true;
		lastOffset = Vector3.zero;
    }

    public float GetRadius()
    {
        // Scaled by x scale only.
        return controller.radius * myTransform.localScale.x;
    }

    public void LockPivot()
    {
        snapPivot = false;
    }

    public Vector3 GetPivotNodePosition()
    {
        return PivotNode.position ;
    }
    public void SetPivotNodePosition(Vector3 pos)
    {
        // The pivot keeps the character's own depth.
        pos.z = myTransform.position.z;
        
        PivotNode.position = pos;
    }



	public void Beckon(){
		ShouldBeckon = true;
	}

	public void Shout(){
		ShouldShout = true;
	}
     
	
	public void PlayShoutingAction(){
		// Guards against a second coroutine while one is running.
		if(!shouting)
            StartCoroutine(_PlayShoutingAction());
	}
	
	public bool IsShouting(){
		return shouting;
	}

    bool? wasControllable = null;

	IEnumerator _PlayShoutingAction()
    {

        shouting = true;

		
		if(ShouldBeckon)
        {
			
			// True when facing away from the other character. Equal x counts as the other being on
			// the left.
			if( myTransform.position.x < GetOther (this).myTransform.position.x == (GetLookingDirection() < 0))
            {
				Swivel();
				wasControllable = IsControlled();
				SetControllable(false);
			}
		}

		// The shout waits for any turn to finish, then one more frame.
		while(moveSkill.IsSwitchingDirection){
			yield return 0;
		}
		yield return 0;//wait for a frame
		
		animationManager.PushEvent(CharacterAnimationManager.AnimEvent.Shout);

		// ShouldShout picks shout sounds; otherwise beckon sounds play.
		if(ShouldShout)
			SfxSources.ShoutSource.Play(ShoutingSounds);
		else
			SfxSources.ShoutSource.Play(BeckonSounds);

		moveSkill.movementSpeed = 0;

        // Kept if the swivel branch already recorded it, so it holds the value from before control
        // was taken away.
        if (wasControllable == null)
            wasControllable = IsControlled();

        SetControllable(false);

        
		SetState(State.Shout);

        LockPivot();
	
        yield return 0;//wait for a frame

		// An animation state that doesn't take the Shout event (a turn, a fall, a landing) drops it,
		// so it is sent again until ShoutState takes it: that state ends the shout once it has played.
		while (GetState() == State.Shout && !(animationManager.GetCurrentState() is ShoutState))
		{
			animationManager.PushEvent(CharacterAnimationManager.AnimEvent.Shout);
			yield return 0;
		}

		// The flags clear one frame after the shout starts; the Shout state lasts until
		// EndShoutingAction.
		ShouldShout = false;
		ShouldBeckon = false;
        shouting = false;
    }
	
	public void Swivel(){
		// Ignored mid turn; the flag set here is what _PlayShoutingAction waits on.
		if(!moveSkill.IsSwitchingDirection){
			animationManager.PushEvent(CharacterAnimationManager.AnimEvent.SwitchDirection);
			moveSkill.IsSwitchingDirection = true;
			SfxSources.StepSource.Play(CurrentTheme.SwivelSounds);
		}
	}
	//Call this event at the end of the shout animation
	public void EndShoutingAction(){
		SetState(State.Basic);
        
		// Control returns only to the controlled character and only when following isn't forced.
		if(GetControlled() == this && !followSkill.IsForced)
		    SetControllable(true);

        wasControllable = null;
	}

    /// <summary>
    /// Verify if any character is following the other
    /// </summary>
    /// <returns></returns>
    public static bool IsFollowingActive()
    {
        return son.IsFollowing() || father.IsFollowing();
    }

    //returns the character that the player is using right now

    /// <summary>
    /// Returns the character that is being controlled
    /// </summary>
    /// <returns></returns>
    public static PlatformerController GetControlled()
    {
        return controlledChar;
    }

    public static PlatformerController GetNotControlled()
    {
        return GetOther(controlledChar);
    }

    public static PlatformerController GetControlledBeforeBlock()
    {
        return controlledBeforeBlock;
    }

    //switches the controls from one char to the other

    /// <summary>
    /// Switches between characters being controlled
    /// </summary>
    public static void SwitchCharactersControl()
    {
        PlatformerController theControlled = GetControlled();

        // Refuses while the controlled character teleports, or while the son drags the main orb.
        if ((theControlled.teleportSkill != null && theControlled.teleportSkill.IsTeleporting) || (theControlled.IsSon() && theControlled.revealSkill != null && theControlled.revealSkill.GetMainOrb()!=null && theControlled.revealSkill.GetMainOrb().IsDragging()))
        {
            return;
        }

        if (GestureManager.GetCurrent() != null)
            GestureManager.GetCurrent().Reset();

        // SwitchControl can still refuse, when switching is blocked or the other is dead.
        GetOther(theControlled).SwitchControl();
    }

    //returns the other character
    public static PlatformerController GetOther(PlatformerController pc)
    {
        // Throws on null; anything not the father gets the father back.
        return pc.IsFather() ? GetSon() : GetFather();
    }
	
	public static PlatformerController GetOther(Transform t)
    {
        // Any transform other than the father's returns the father.
        return GetFather().myTransform  == t ? GetSon() : GetFather();


    }

    //blocks the character from switching but freezes him during this time
    public void BlockControlFor(float seconds)
    {
       StartCoroutine( _BlockControlFor(seconds));
    }
    /// <summary>
    /// Ends with the character controllable, whatever its state was before the call.
    /// </summary>
    IEnumerator _BlockControlFor(float seconds)
    {

        SetControllable(false);
        yield return new WaitForSeconds(seconds);
        SetControllable(true);
    }

    /// <summary>
    /// This method makes this character either controlled or not by the user. 
    /// When not controlled and set to follow, the character will follow the related character
    /// </summary>
    /// <param name="controllable"></param>
	public void SetControllable(bool controllable, bool showControlVisuals = true)
    {
		// Camera visibility follows only the character made controllable.
		if (controllable) {
			if (IsFather ()) {
                VisibilityManager.GetInstance().CameraSwitch(VisibilityManager.Character.Father);
			} else if (!IsFather ()) {
                VisibilityManager.GetInstance().CameraSwitch(VisibilityManager.Character.Son);

			}
		}

		this.canControl = controllable;
	
		if (HUDManager.AlwaysShowControls && controllable) {
			if(this.IsFather() && JumpSkill.Enabled && showControlVisuals){
				HUDManager.ShowJumpVisuals(1.0f);
			}
			
			// HUD changes apply only to the character in controlledChar.
			if(GetControlled() == this){
				HUDManager.ShowJoystick(Vector2.zero);
                if (!switchingBlocked && showControlVisuals)
                    HUDManager.ShowSwitchVisuals(1.0f); 
			}
		}else if(GetControlled() == this){
			HUDManager.HideJoystick();
			if(IsFather()){
				HUDManager.HideJumpVisuals(1.0f);
			}
		}
	}

    //set a new target to follow

    /// <summary>
    /// Changes target to follow
    /// </summary>
    /// <param name="target"></param>
    public void SetTarget(Transform target)
    {
        followSkill.SetTarget(target);
    }





    /// <summary>
    /// Use this to block / unblock all charaters. 
    /// Will block / unblock all interactions related to switch.
    /// </summary>
    /// <param name="block"></param>
    public static void BlockCharacters(bool block)
    {

        // Saves who was controllable and their follow flag, then clears both. A second block finds
        // neither controllable and leaves the saved state as it is.
        if (block)
        {
            
            HUDManager.HideJoystick();
            HUDManager.HideSwitchVisuals(0.0f);
            HUDManager.HideJumpVisuals(1.0f);
            HUDManager.HidePunchVisuals(1.0F);
            if (father.IsControlled()){
                
                
                
                controlledBeforeBlock = father;

                
                fatherWasControlled = true;
                sonWasControlled = false;
                father.SetControllable(false);

                wasFollowing = father.isFollowing;
                father.isFollowing = false;

            }
            else if (son.IsControlled()){
             
              
                controlledBeforeBlock = son;

                fatherWasControlled = false;
                sonWasControlled = true;
                son.SetControllable(false);

                wasFollowing = son.isFollowing;
                son.isFollowing = false;

            }
            
            

        }
        else
            if (controlledBeforeBlock)
            {

                
				if(!switchingBlocked)
					HUDManager.ShowCompass();
                if (HUDManager.AlwaysShowControls)
                {
                    HUDManager.ShowJoystick(Vector2.zero);
                    if (!switchingBlocked)
                        HUDManager.ShowSwitchVisuals(1.0f); 
                    if (GetControlled().IsFather())
                    {
                        
                        HUDManager.ShowJumpVisuals(1.0f);
                    }
                }

               
                controlledBeforeBlock = null;
                GestureManager.GetCurrent().Reset();
                if (fatherWasControlled)
                {
                    father.SetControllable(true);

                    son.SetControllable(false);

                    father.isFollowing = wasFollowing;

                }
                else if (sonWasControlled)
                {
                    

                    son.SetControllable(true);
                    
                    father.SetControllable(false);
                    

                    son.isFollowing = wasFollowing;

                }






            }
    }
    
    public static void SetSwitchingBlock(bool shouldBlock, bool ignoreVisual = false)
    {
        switchingBlocked = shouldBlock;
        if (ignoreVisual)
            return;
        // Compass is shown on both block and unblock unless ignoreVisual is set.
        HUDManager.ShowCompass();
        if (shouldBlock)
            HUDManager.HideSwitchVisuals(1.0f);
        else if (HUDManager.AlwaysShowControls)
            HUDManager.ShowSwitchVisuals(1.0f);
    }

    public static bool GetSwitchingBlock()
    {
        return switchingBlocked;
    }

    //which one should the player control
	public static void SetControl(PlatformerController character, bool showControlVisuals = true)
    {
		// controlledChar is set before SetControllable, whose HUD branch checks it.
		controlledChar = character;
		if (character.IsFather()) {
            
            SwitchSensitiveManager.GetInstance().SwitchToFather();
			father.SetControllable(true, showControlVisuals);

            // The other character may not exist yet during spawning.
            if (son != null)
                son.SetControllable(false);

            sonWasControlled = false;
		} else {
            
            SwitchSensitiveManager.GetInstance().SwitchToSon();
            son.SetControllable(true, showControlVisuals);
            if (father != null)
                father.SetControllable(false);

            sonWasControlled = true;
		}
    }

    public void SetGodMode(bool active)
    {
        godMode = active;
    }

    //switches control
    public void SwitchControl()
    {
		if (switchingBlocked)
		{
			return;
		}

        // A character that is already controllable won't retake control while the other is dead.
        if (canControl && GetOther(this).isDead)
            return;

        InputManager.GetInstance().ResetInput();
        
        // Input is reset before control moves.
        SetControl(this);

        //reset the gui
        HUDManager.ShowJoystick(Vector2.zero);
        if(IsSon())
        {
            HUDManager.HideJumpVisuals(1f);
            HUDManager.HidePunchVisuals(1.0f);
        }else if (HUDManager.AlwaysShowControls)
        { 
            HUDManager.ShowJumpVisuals(1f);
        }
        followSkill.UnBlock();

		SwitchConfigureRelated();

        health.UpdateGUI(true);
        sphereIndicator.Fade(0.5f, 0.8f);
        var other = PlatformerController.GetOther(this);
        other.sphereIndicator.Fade(0.2f, 0);

        // The character left behind starts following again if it was set to follow.
        if (other.isFollowing)
            other.followSkill.StartFollow();

        HUDManager.OnCharacterSwitch();

    }

    public static void StartSwitching()
    {
        switching = true;
        InputManager.GetInstance().SetStatus(false);

    }

    public static void EndSwitching()
    {
        // Only a matching StartSwitching re-enables input, so a stray call leaves input as it is.
        if (switching)
        {
            switching = false;
            InputManager.GetInstance().SetStatus(true);
        }

    }

    public void SwitchConfigureRelated(){
     
		if (IsFather()) {
            VisibilityManager.GetInstance().CameraSwitch(VisibilityManager.Character.Father);
            SwitchSensitiveManager.GetInstance().SwitchToFather();
			CameraController.GetInstance().SwitchToTarget(CameraController.TargetMode.Father);
		} else {
            VisibilityManager.GetInstance().CameraSwitch(VisibilityManager.Character.Son);
            SwitchSensitiveManager.GetInstance().SwitchToSon();

            CameraController.GetInstance().SwitchToTarget(CameraController.TargetMode.Son);
		}
	}
    
    //Aggiunte funzioni per danger zone

    public void AIEnemyClose(Transform enemy)
    {
        

    }

    public static void InvokeDeathEvent()
    {
        if (OnCharacterDeath != null)
            OnCharacterDeath();
    }

    public void AIEnemyFar(Transform enemy)
    {
        
    }

    IEnumerator FrozenTiming()
    {
        yield return new WaitForSeconds(frozenTime);
        // rendererObject must be set before this runs.
        rendererObject.material.color = previousColor;
    }

    public virtual void DoSpawnSecuence()
    {
      
    }

	public bool IsGrounded(){
		return controller.isGrounded;
	}

	public static PlatformerController GetController(CharacterType Target){
		// Any target other than Father or Son returns the controlled character.
		return Target == CharacterType.Father ?
			PlatformerController.GetFather()
			: (Target == CharacterType.Son) ?
			PlatformerController.GetSon()
				: PlatformerController.GetControlled();
	}
	#endregion
	#endregion
	#region Structures

	public class SFX{
		public AudioSource StepSource;
		public AudioSource RollSource;
		public AudioSource ShoutSource;
		public AudioSource SkillSource;
	}
	#endregion
}
