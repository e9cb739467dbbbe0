/*
 * Drives the character's falling-after-a-jump animation state. The constructor reads a
 * per-character minimum roll height, OnStart picks a fall clip by facing direction, and Update
 * runs each tick to choose the next state. A pending Jump event takes precedence; otherwise
 * grab-type conditions are tested in a fixed order and the first match wins. When falling stops,
 * the character either rolls with a camera shake or does a plain land that also installs a fresh
 * gesture manager. Returning this keeps the state.
 */
using UnityEngine;

public class JumpFallState : BaseState
{
    private const string ANIMATION_STRING 	= "ledgeFall";
    private const string ANIMATION_STRING_LEFT 	= "ledgeFallLeft";
    private float rollHeight = 2.5f;
    public JumpFallState (CharacterAnimationManager cam) : base (cam)
    {
        // get roll height from configuration
        
        ConfigurationManager configurationManager = ConfigurationManager.GetInstance();
        // Son settings are the default and the father overrides them, so each character gets its
        // own roll threshold.
        ConfigurationManager.ConfigurationName configurationName = ConfigurationManager.ConfigurationName.SonElement;
        if(cam.GetPlayer().IsFather())
        {
            configurationName = ConfigurationManager.ConfigurationName.FatherElement;
        }
        // Replaces the 2.5 default. The value is used only when landing is detected below.
        rollHeight = (float)configurationManager.GetAttribute(configurationName, "Animation", "Minimum roll height");
    }

    public override BaseState Update ()
    {
        BaseState state = this;

        // Events are handled before conditions, so a Jump event returns at once even if a hook or
        // ledge condition is also true this tick.
        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
        if (lastEvent != CharacterAnimationManager.AnimEvent.None) {
              
            switch(lastEvent) {
            case CharacterAnimationManager.AnimEvent.Jump:
                return SwapState(StateName.Jump);
            }
        }

        ConditionCheck condition = cam.GetConditionCheck();
        if(condition.CheckLowHoist())
        {
            state = SwapState(StateName.LowHoist, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if(condition.CheckHook()) {
            state = SwapState(StateName.Hook, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if(condition.CheckClimbFailHook()){
            state = SwapState(StateName.ClimbFailHook, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (condition.CheckHoistPullUp ()) {
            state = SwapState (StateName.Hoist, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if(condition.CheckClimbIdle())
        {
            state = SwapState(StateName.ClimbIdle, TransitionMode.Fade, 0.3f, PlayMode.StopAll);
        }
        else if (condition.CheckCeilingClimbingIdle ()) {
            state = SwapState (StateName.CeilingClimbingIdle, TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (!condition.CheckFall())
        {
            // Reached only when no grab condition matched and the fall check has turned false,
            // which is treated as landing. ShouldRoll gets the configured height (2.5 unless
            // configuration says otherwise) to choose between a roll and a plain land.
            if(condition.ShouldRoll(rollHeight))
            {
                CameraShake.GetInstance().StartShaking(new Vector4(2f,1f,120f,1f));
                state = SwapState(StateName.Roll, TransitionMode.Fade, 0.1f, PlayMode.StopAll);
            }
            else
            {

                state = SwapState(StateName.JumpLand, TransitionMode.Fade, 0.1f, PlayMode.StopAll);
                // Only the JumpLand branch replaces the gesture manager. The roll branch leaves it
                // as it is.
                GestureManager.SetManager(new BaseGestureManager());
            }
        }

        return state;
    }

    public override void OnStart()
    {
        if (cam.GetConditionCheck().IsCharacterLookingLeft())
        {
            PlayAnimation(ANIMATION_STRING_LEFT);
        }
        else
        {
            PlayAnimation(ANIMATION_STRING);
        }
    }

}
