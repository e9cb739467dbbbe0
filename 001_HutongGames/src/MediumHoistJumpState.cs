/*
 * Plays the jump clip while the medium-hoist jump condition holds and hands over to MediumHoist as
 * soon as it stops being true. That is its only exit.
 */
using UnityEngine;

public class MediumHoistJumpState : BaseState 
{
	private const string ANIMATION_STRING 	= "jump";

	public MediumHoistJumpState(CharacterAnimationManager cam) : base (cam)
	{
	}
	

    public override BaseState Update ()
    {
        BaseState state = this;
        ConditionCheck condition =  cam.GetConditionCheck();
        if (!condition.CheckMediumHoistJump())
        {
            state = SwapState(StateName.MediumHoist, TransitionMode.Fade, 0.1f,  PlayMode.StopSameLayer);
        }
        return state;
    }

    public override void OnStart()
    {
        PlayAnimation(ANIMATION_STRING);
    }

}
