/*
 * Active pulling animation that mirrors the pull-idle state with the two pull checks swapped.
 * Update first gives any event to HandleEvent and returns its result if it is not null. Otherwise
 * world conditions are tested in priority order and the first match picks the next state. When
 * pull-idle applies, the state drops to PullIdle. With neither pull condition, it fades to Idle.
 */
using UnityEngine;

public class PullState : BaseState 
{
	private const string ANIMATION_STRING 	= "pullCharacter";

	public PullState (CharacterAnimationManager cam) : base (cam)
	{
	}

	public override BaseState Update ()
	{
        BaseState state = this;

        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
        if (lastEvent != CharacterAnimationManager.AnimEvent.None) {
            // Null means the event caused no transition, so the conditions below still run.
            BaseState stateFromEvent = HandleEvent(lastEvent);
            if(stateFromEvent != null) {
                return stateFromEvent;
            }
        }
        
        
        ConditionCheck condition =  cam.GetConditionCheck();
		if(condition.CheckFall())
		{
            state = SwapState(StateName.Fall, TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
        }
        else if (condition.CheckSlide())
        {
            state = SwapState(StateName.Slide, TransitionMode.Fade,0.5f, PlayMode.StopAll);
        }
        else if(condition.CheckLowHoist())
		{
            state = SwapState(StateName.LowHoist, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (condition.CheckHook ()) {
            state = SwapState (StateName.Hook, TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
        } 
        else if (condition.CheckHoistPullUp()) {
            state = SwapState (StateName.Hoist, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        } 
        else if (condition.CheckMediumHoistJump()) {
            state = SwapState (StateName.MediumHoistJump, TransitionMode.Play, 0.0f, PlayMode.StopAll);
        } 
		else if(condition.CheckRun())
		{
            state = SwapState(StateName.Run, TransitionMode.Fade, 0.3f, PlayMode.StopAll);
        }
		else if (condition.CheckPullCharacterIdle())
		{
			// Pull-idle is tested before the pulling check, so a character that matches both goes
			// to PullIdle.
			state = SwapState(StateName.PullIdle, TransitionMode.Fade, 0.1f,  PlayMode.StopAll);
		}
		else if (!condition.CheckPullCharacter())
		{
            // Reached only when neither pull-idle nor pulling holds. While pulling continues, the
            // state is kept.
            state = SwapState(StateName.Idle, TransitionMode.Fade, 0.5f, PlayMode.StopSameLayer);
        }
        
        
        
		return state;
	}
	
	public override void OnStart()
	{
		PlayAnimation(ANIMATION_STRING);
	}
	
	private BaseState HandleEvent(CharacterAnimationManager.AnimEvent lastEvent) {
        BaseState state = null;

        // Any event other than Jump leaves the result null.
        switch(lastEvent) {
		    case CharacterAnimationManager.AnimEvent.Jump:
                state = SwapState(StateName.Jump, TransitionMode.Play, 0.0f,  PlayMode.StopAll);
				break;           
		}
        
        return state;
    }
    
	/// <summary>
	/// True only when the player is not jumping, not hoisting and not climbing (a missing climb
	/// skill counts as not climbing), and the random draw lands in 0–24 or 50–74, half of 0–99. A
	/// draw of 80 returns false. Seeding with the whole seconds of Time.time repeats the draw
	/// within the same second.
	/// </summary>
	private bool ShouldPlayReaction() {
        
        PlatformerController player = cam.GetPlayer();
		if(
            !player.IsJumping() && 
            !player.hoistSkill.IsActive() && 
			(!player.climbSkill || !player.climbSkill.IsClimbing()))
		{
			UnityEngine.Random.seed = (int) Time.time;
			int result = UnityEngine.Random.Range(0, 100);
			if(result < 25 || (result >= 50 && result < 75))
			{
				return true;
			}
		}
        
		return false;
	}
}
