/*
 * Runs a timed spawn for this controller variant and gives it a flight animation manager.
 * DoSpawnSecuence runs the base spawn and then a coroutine. The coroutine blocks switching and
 * control, holds the character floating in teleport form for spawnDelay seconds, and leaves a
 * teleport-exit effect at its position. It then restores normal form and control, starts flight,
 * and shows the goal compass and flight HUD.
 */
using UnityEngine;
using System.Collections;

public class PlatformerControllerFenlerix : PlatformerController {
		
	public GameObject teleportExitPrefab;
	public float spawnDelay = 8f;
	
	public override void DoSpawnSecuence(){
		base.DoSpawnSecuence();
		// Starts only after the base spawn step has returned.
		StartCoroutine(SpawnSecuence());
	}	
	
	protected override CharacterAnimationManager CreateAnimationManager(){
		return new FlightCharacterAnimationManager(this);
	}
	
	private IEnumerator SpawnSecuence(){
		SetSwitchingBlock(true, false);
		SetControllable(false, true);
		
		teleportSkill.SwitchToTeleportForm();
		
		moveSkill.IsFloating = true;
		moveSkill.StopSlidingImmediately();
		
		// Character stays floating and uncontrollable for this many seconds, 8 by default.
		yield return new WaitForSeconds(spawnDelay);
		
		Instantiate(teleportExitPrefab, transform.position, Quaternion.identity);
		
		moveSkill.IsFloating = false;
		teleportSkill.SwitchToNormalForm(false);
		
		SetControllable(true, true);
		
		flightSkill.Fly();
		
		// Show goal compass
		GoalManager.sharedManager().ShowCompass();
		
		HUDManager.ShowFlyVisuals(1);
	}
	
	public override void CustomUpdate () {
		base.CustomUpdate();
	}
	
	public override void CustomLateUpdate () {
		base.CustomLateUpdate();
	}
	
	/// <summary>
	/// Empty override, so the base class's Update body does not run for this subclass.
	/// </summary>
	protected override void Update () { }
}
