/*
 * Drives the character's animation as two state machines that run side by side, one for the body
 * and one for the arms. Both draw from a table of state objects built once per manager. Gameplay
 * code pushes events with PushEvent, and Update lets each current state return its successor
 * before clearing the event, so each event is seen for one frame. States query the player through
 * the shared ConditionCheck and the Animation component exposed here. Start must run after
 * construction so the initial states play their clips.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterAnimationManager {

	BaseState.StateName currentStateName;
	public BaseState.StateName CurrentStateName
	{ 
		get { return currentStateName; }
		set { currentStateName = value; }
	}
	
	PlatformerController player;
    BaseState currentState;
    BaseState currentArmsState;

    /// <summary>
    /// Maps each BaseState.StateName to one shared state instance; InitializeStates fills it.
    /// </summary>
    protected Hashtable states;
	
	public enum AnimEvent
	{
		None,
        Jump,
        JumpFall,
        Land,
		Punch,
        Reaction,
        PowerPunchStart,
        PowerPunchCancel,
        PowerPunchHit,
        BecomePullable,
        MediumHoist,
        Balance,
        Roll,
        PixelCometIdle,
        EndPixelCometIdle,
        Attack,
        TeleportCharge,
        TeleportStop,
        Teleport,
        TeleportFall,
        TeleportReady,	
        TeleportStandUp,
        TeleportRecover,
        ClimbFail,			
        Slide,
        SwitchDirection,
        Shout,
        Flight,
        FlightLand,
        FlightUp,
        FlightDown,
        FlightPose,
        FlightBump,
        FlightCeilingBump,
        FlightTakeOff,
	}

	/// <summary>
	/// Holds only the most recent pushed event, so a second PushEvent in the same frame replaces
	/// the first.
	/// </summary>
	AnimEvent lastEvent = AnimEvent.None;

	ConditionCheck conditionCheck;

	AnimationConfig animationConfig;

    /// <summary>
    /// Type names of the idle states; Update compares the current state's type name against this
    /// list to decide whether to switch breath particles off.
    /// </summary>
    List<string> idleStates = new List<string> {
         typeof(GroundIdleState).Name,
         typeof(IdleNoActiveState).Name,
         typeof(IdleState).Name,
         typeof(IdleTransitionBackState).Name,
         typeof(IdleTransitionState).Name, 
     };

    public CharacterAnimationManager(PlatformerController player) {
        this.player = player;
		
		// The states must be built before the lookups below, since GetState reads from the table.
		// InitializeStates is virtual, so a subclass override runs here during base construction.
		InitializeStates();

		currentState = GetState(BaseState.StateName.Idle);
        currentArmsState = GetState(BaseState.StateName.ArmsIdleState);

		// Created after the states, so it is not yet available while the state constructors run.
		conditionCheck = new ConditionCheck(player);
    }
	
	public void Reset()
	{
		Debug.Log("CHAR ANIM RESET");
		// Both machines jump straight to their idle states with no fade, stopping every playing
		// clip.
		currentState = currentState.SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Play, 0f, PlayMode.StopAll);
		currentArmsState = currentArmsState.SwapState(BaseState.StateName.ArmsIdleState, BaseState.TransitionMode.Play, 0f, PlayMode.StopAll);
	}

    public void Start() {
        currentState.OnStart();
        currentArmsState.OnStart();
    }

    public void Update() {
        // Outside the listed idle states, breath particles are disabled every frame.
        if (!idleStates.Contains(currentState.GetType().Name))
        {
            currentState.DisableBreathParticles();
        }

		// The body and arms states both read the same lastEvent in this frame before it is cleared
		// below.
		currentState = currentState.Update();
        currentArmsState = currentArmsState.Update();

        // Because the event is cleared here, an event pushed after Update is handled next frame,
        // and one pushed before it is consumed by this frame only.
        lastEvent = AnimEvent.None;
	}

    /// <summary>
    /// The state whose LateUpdate runs. It lags one LateUpdate behind currentState, so after a swap
    /// the outgoing state still gets one more LateUpdate call.
    /// </summary>
    BaseState lateState;
    public void LateUpdate()
    {
        // On the first call no earlier state exists, so the current one is used.
        if (lateState == null)
            lateState = currentState;

        lateState.LateUpdate();
        lateState = currentState;
    }

    public BaseState GetState(BaseState.StateName stateName)
    {
        // A name never registered in InitializeStates gives null, since the Hashtable indexer
        // returns null for a missing key.
        return (BaseState)states[stateName];
    }

	public BaseState GetCurrentState(){
		return currentState;
	}


	public Animation GetCharacterAnimation(){
		return player.animation;
	}
	public float getTime(string clipName){
		// Wraps the playback time into a single clip length; for example, time 2.5 on a 1.0 s clip
		// gives 0.5.
		return (player.animation [clipName].time) % (player.animation [clipName].clip.length);
	}
	public void PushEvent(AnimEvent eventType){
		lastEvent = eventType;
	}

	public AnimEvent GetLastEvent(){
		return lastEvent;
	}

	public ConditionCheck GetConditionCheck(){
		return conditionCheck;
	}

    /// <summary>
    /// Registers one instance per state name. A later assignment to the same key replaces the
    /// earlier one, which lets subclasses add or replace entries after calling the base.
    /// </summary>
    protected virtual void InitializeStates()
    {
        states = new Hashtable();
        states[BaseState.StateName.ArmsIdleState] = new ArmsIdleState(this);
        states[BaseState.StateName.Hoist] = new HoistState(this);
        states[BaseState.StateName.BePulled] = new BePulledState(this);
        states[BaseState.StateName.BigFall] = new BigFallState(this);
        states[BaseState.StateName.BigFallHit] = new BigFallHitState(this);
        states[BaseState.StateName.ClimbDownStep] = new ClimbDownStepState(this);
        states[BaseState.StateName.ClimbIdle] = new ClimbIdleState(this);
        states[BaseState.StateName.ClimbLook] = new ClimbLookState(this);
        states[BaseState.StateName.ClimbStep] = new ClimbStepState(this);
        states[BaseState.StateName.Dead] = new DeadState(this);
        states[BaseState.StateName.Fall] = new FallState(this);
        states[BaseState.StateName.GroundIdle] = new GroundIdleState(this);
        states[BaseState.StateName.Hook] = new HookState(this);
        states[BaseState.StateName.Idle] = new IdleState(this);
        states[BaseState.StateName.Jump] = new JumpState(this);
        states[BaseState.StateName.JumpFall] = new JumpFallState(this);
        states[BaseState.StateName.JumpLand] = new JumpLandState(this);
        states[BaseState.StateName.LowHoist] = new LowHoistState(this);
        states[BaseState.StateName.PullCharacter] = new PullState(this);
        states[BaseState.StateName.PullIdle] = new PullIdleState(this);
        states[BaseState.StateName.Punch] = new PunchState(this);        
        states[BaseState.StateName.Push] = new PushState(this);
        states[BaseState.StateName.PushIdle] = new PushIdleState(this);
        states[BaseState.StateName.PushWalk] = new PushWalkState(this);
        states[BaseState.StateName.Reaction] = new ReactionState(this);
        states[BaseState.StateName.Run] = new RunState(this);
        states[BaseState.StateName.Slide] = new SlideState(this);
        states[BaseState.StateName.StandUp] = new StandUpState(this);
        states[BaseState.StateName.SuperPunch] = new SuperPunchState(this);
        states[BaseState.StateName.SuperPunchPrepare] = new SuperPunchPrepareState(this);
        states[BaseState.StateName.Walk] = new WalkState(this);
        states[BaseState.StateName.MediumHoist] = new MediumHoistState(this);
        states[BaseState.StateName.MediumHoistJump] = new MediumHoistJumpState(this);
        states[BaseState.StateName.Balance] = new BalanceState(this);
        states[BaseState.StateName.Roll] = new RollState(this);
        states[BaseState.StateName.IdleNoActive] = new IdleNoActiveState(this);
        states[BaseState.StateName.IdleTransition] = new IdleTransitionState(this);
        states[BaseState.StateName.IdleTransitionBack] = new IdleTransitionBackState(this);
        states[BaseState.StateName.PixelCometIdle] = new PixelCometIdleState(this);
        states[BaseState.StateName.CeilingClimbing] = new CeilingClimbingState(this);
        states[BaseState.StateName.CeilingClimbingIdle] = new CeilingClimbingIdleState(this);
        states[BaseState.StateName.Attack] = new AttackState(this);

		states[BaseState.StateName.TeleportTransition] = new IdleToTeleportState(this);
		states[BaseState.StateName.TeleportCharge] = new TeleportChargeState(this);
		states[BaseState.StateName.TeleportReady] = new TeleportReadyState(this);
		states[BaseState.StateName.Teleport] = new TeleportState(this);
		states[BaseState.StateName.TeleportFall] = new TeleportFallState(this);
		states[BaseState.StateName.TeleportRecover] = new TeleportRecoverState(this);
		states[BaseState.StateName.TeleportImpact] = new TeleportImpactState(this);
		states[BaseState.StateName.TeleportLie] = new TeleportLieState(this);
		states[BaseState.StateName.TeleportStandUp] = new TeleportStandUpState(this);	
		states[BaseState.StateName.ClimbFail] = new ClimbFailState(this);
		states[BaseState.StateName.ClimbFailHook] = new ClimbFailHookState(this);	
		states[BaseState.StateName.SwitchDirection] = new SwitchDirectionState(this);	
		states[BaseState.StateName.Shout] = new ShoutState(this);
    }

	public PlatformerController GetPlayer()
	{
		return player;
	}
}
