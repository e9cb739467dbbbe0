/*
 * Zombie whose punch first plays the Yeti hit reaction on the target player.
 */
using UnityEngine;
using System.Collections;

public class Yeti : Zombie
{
	protected override IEnumerator Punch()
	{
		// Runs when Punch is called, before the base enumerator is stepped.
		targetPlayer.hitReactionSkill.PlayHitReaction(targetPlayer.hitReactionSkill.YetiHitReaction, transform);
		return base.Punch();

    }
	
}
