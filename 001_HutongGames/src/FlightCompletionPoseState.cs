/*
 * Plays the completion clip once on entry, after clearing the direction-switch flag. Update always
 * returns the same state, so this state never swaps itself out.
 */
using UnityEngine;

public class FlightCompletionPoseState : BaseState
{
    private const string ANIMATION_STRING = "flight_completion";

    public FlightCompletionPoseState(CharacterAnimationManager cam) : base(cam)
    {
    }

    public override BaseState Update()
    {
        BaseState nextState = this;

        

        return nextState;
    }

    public override void OnStart()
    {
        cam.GetPlayer().moveSkill.IsSwitchingDirection = false;
        PlayAnimation(ANIMATION_STRING);
    }
}
