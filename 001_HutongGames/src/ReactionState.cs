using UnityEngine;

/// <summary>
/// Reaction pose held on its last frame by ClampForever. The clip is picked by facing direction.
/// </summary>
public class ReactionState : BaseState 
{
	private const string ANIMATION_STRING 		= "reaction";
    private const string ANIMATION_STRING_LEFT 	= "reactionLeft";

    
    /// <summary>
    /// Both clips are indexed without a null check, so the Animation must contain reaction and
    /// reactionLeft before this state is built.
    /// </summary>
    public ReactionState (CharacterAnimationManager cam) : base (cam)
    {
        cam.GetCharacterAnimation()[ANIMATION_STRING].wrapMode = WrapMode.ClampForever;
        cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT].wrapMode = WrapMode.ClampForever;

    }


    //We save this static variables in Reaction state, because it's only played after a small time.
    //Anyway this acction could be called from anywhere, not only from this state.
    public static float deadReactionTime = 7.0f;
    public static float noDeadReactionTime = 5.0f;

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
