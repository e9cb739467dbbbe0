/*
 * Stops one character from following. Son and Father select that character, and any other type
 * selects whichever character is not controlled. SetFollow(false) is then called on that character
 * and the action finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor Character")]
[Tooltip("Forces the character to stop following.")]
public class UnfollowCharacter : FsmStateAction
{
	[Tooltip("When son, the son follows father. When father the father follows son. When either the not controlled follows controlled.")]
	public CharacterType FollowCharacterType = CharacterType.Son;

	public override void OnEnter() 
	{
		PlatformerController character;
		if(FollowCharacterType == CharacterType.Son)
		{
			character = PlatformerController.GetSon();
		}
		else
		if(FollowCharacterType == CharacterType.Father)
		{
			character = PlatformerController.GetFather();
		}
		else
		{
			// Any other type, such as Either, picks the character that is not currently
			// controlled.
			character = PlatformerController.GetOther(PlatformerController.GetControlled());
		}
		
		character.SetFollow(false);
		
		Finish();
	}
}
