/*
 * Gives ice picks to the climb skill of the chosen character, Father by default, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor Character Skills")]
public class GrantIcePicks : FsmStateAction
{
	public CharacterType Target = CharacterType.Father;
	public override void OnEnter() 
	{
		PlatformerController.GetController(Target).climbSkill.GivePicks();
		Finish();
	}
}
