/*
 * Spawns copies of a prefab around an anchor object, with a delay that shrinks toward a floor.
 * OnEnter counts down elapsedTime and calls DoSpawn when it falls below zero, then always sends
 * successEvent. DoSpawn places one instance at a random offset around the chosen anchor. After
 * each successful spawn it shortens the delay stored in time by decreaseTime, stopping at minTime.
 * A static list is kept for spawned objects added from outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor")]
[Tooltip("Spawn GameObject or Prefab. Use spawnPoint to define the transform of the spawned GameObject.")]
public class Spawner : FsmStateAction
{
	[UIHint(UIHint.FsmFloat)]
	[Tooltip("max Number")]
	public FsmInt maxNumber;
	
	/// <summary>
	/// Picks the anchor: the spawn point, the father or the son.
	/// </summary>
	public enum Stick{OnFather, OnSon, OnSelf}
	public Stick stick = Stick.OnSelf;
	
	[UIHint(UIHint.FsmFloat)]
	[Tooltip("min Radius from stick object")]
	public FsmFloat minRadius;
	
	[UIHint(UIHint.FsmFloat)]
	[Tooltip("max Radius from stick object")]
	public FsmFloat maxRadius;
	
	/// <summary>
	/// Delay before the next spawn; DoSpawn writes the shortened value back into this FSM variable.
	/// </summary>
	[UIHint(UIHint.FsmFloat)]
	[Tooltip("next GameObject or prefab spawn time")]
	public FsmFloat time;
	
	[UIHint(UIHint.FsmFloat)]
	[Tooltip("next GameObject or prefab min spawn time")]
	public FsmFloat minTime;
	
	[Tooltip("increase spawn time at each spawn")]
	[UIHint(UIHint.FsmFloat)]
	public FsmFloat decreaseTime;

	[UIHint(UIHint.FsmString)]
	[RequiredField]
	[Tooltip("Instance name")]
	public FsmString instanceName;

	[UIHint(UIHint.FsmGameObject)]
	[Tooltip("GameObject or prefab to spawn")]
	[RequiredField]
	public FsmGameObject gameObject;
	
	[Tooltip("Use this to define the transform of the spawned GameObject when created")]
	[UIHint(UIHint.FsmGameObject)]
	public FsmGameObject spawnPoint;
	
	[Tooltip("Event triggered if spawn was successful")]
	public FsmEvent successEvent;
	
	[Tooltip("Event triggered if spawn was not successful. It fails if the 'limit' option was used and the limit was reached.")]
	public FsmEvent failEvent;

	/// <summary>
	/// Keeps its value across state entries. It starts at 0, so the first entry always spawns.
	/// </summary>
	private float elapsedTime = 0f;
	
	PlatformerController characterFather;
	PlatformerController characterSon;
	
	/// <summary>
	/// Static, so it is shared by all spawners and kept across instances.
	/// </summary>
	public static List<GameObject> SpawnedGameObject = new List<GameObject>();
	public static void AddSpawnedGameObject(GameObject _gameObject)
	{
		SpawnedGameObject.Add(_gameObject);
	}
	
	public override void Reset()
	{
		instanceName = null;
		gameObject = null;
		successEvent = null;
		failEvent = null;
	}
	
	public override void OnEnter()
	{
		// Only one frame's time is taken off per entry. With time = 2 and 0.02 s frames, it takes
		// about a hundred entries before the next spawn.
		elapsedTime -= Time.deltaTime;
		
		if(elapsedTime < 0f)
		{
			elapsedTime = time.Value;
			DoSpawn();
		}
		
		// Sent on every entry, whether or not anything spawned.
		Fsm.Event(successEvent);
	}
	
	public void DoSpawn()
	{
		characterFather = PlatformerController.GetFather();
		characterSon = PlatformerController.GetSon();
		
		// An empty instance name stops the spawn before anything is created.
		if (instanceName.Value == string.Empty) {
			return;
		}

		if (gameObject.Value == null) {
			return;
		}
		
		Vector3 spawnPosition = Vector3.zero;
		
		// The rotation is always taken from spawnPoint, so it has to be set even when the anchor
		// is the father or the son.
		Quaternion spawnRotation = spawnPoint.Value.transform.rotation;
		
		GameObject stickObj = null;
		switch(stick)
		{
			case Stick.OnSelf: 		stickObj = spawnPoint.Value;break;
			case Stick.OnFather: 	stickObj = characterFather.gameObject; break;
			case Stick.OnSon:		stickObj = characterSon.gameObject; 	break;
		}

		// With no anchor the offset is measured from the world origin.
		if(stickObj != null)
		{
			spawnPosition = stickObj.transform.position;
		}
		
		// The direction is random within a square and is not normalised. With (1,1,0) and radius 2
		// the offset is (2,2,0), about 2.83 away.
		Vector3 randomDirection = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0);
		spawnPosition = spawnPosition + randomDirection * UnityEngine.Random.Range(minRadius.Value, maxRadius.Value);
		// Depth comes from the prefab, not from the anchor.
		spawnPosition.z = gameObject.Value.transform.position.z;
		
		GameObject spawedObject = (GameObject)UnityEngine.Object.Instantiate(gameObject.Value, spawnPosition, spawnRotation);

		if(spawedObject != null)
		{
			// Example: time 3, decreaseTime 0.5, minTime 2 gives 2.5, then 2, then stays at 2 once
			// time is no longer above minTime.
			if(time.Value > minTime.Value)
				time.Value -= decreaseTime.Value;
			else
				time.Value = minTime.Value;
		}
	}
}
