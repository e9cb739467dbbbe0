/*
 * Makes objectToFall non-kinematic when objects whose names are listed in TriggerObjectNames enter
 * this trigger. With allTriggerObjectsActivate, each listed name must have entered at least once,
 * because the flags are never cleared here.
 */
using UnityEngine;
using System.Collections.Generic;

public class FallingObjectsTrigger : MonoBehaviour
{
	public GameObject objectToFall;
	
	//If false, ONE trigger object triggers the falling object, if true: ALL TriggerObjects must enter the trigger to begin falling 
	public bool allTriggerObjectsActivate = false;
	public List<string> TriggerObjectNames = new List<string> ();	
	/// <summary>
	/// One flag per entry of TriggerObjectNames at the same index, filled with false in Start.
	/// </summary>
	private List<bool> TriggerObjectsAreActive = new List<bool> ();
	
	void Start() 
	{
		for (int i = 0; i < TriggerObjectNames.Count; i++) {
			TriggerObjectsAreActive.Add(false);
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		EnterExecute(other);
	}
	
	public void EnterExecute (Collider other)
	{
		bool startFalling = false;
		for (int i = 0; i < TriggerObjectNames.Count; i++) {
			if (other.gameObject.name == TriggerObjectNames[i]) {
				startFalling = true;
				TriggerObjectsAreActive[i] = true;
			}
		}
		// For example, with names A and B, A entering sets only flag 0, so startFalling becomes
		// false; when B enters later, both flags are true and the object is released.
		if (allTriggerObjectsActivate) {
			foreach (bool isActive in TriggerObjectsAreActive) {
				if(isActive == false)
				{
					startFalling = false;
					break;
				}
			}
		}
		if (startFalling) {
			setRigidbodyKinematic(false);
		}
	}
	
	public void setRigidbodyKinematic(bool value)
	{
		if(objectToFall == null)
		{
			return;
		}
		if(objectToFall.rigidbody)
		{
			objectToFall.rigidbody.isKinematic = value;
			if(value == false)
			{
				objectToFall.rigidbody.AddForce(0,0,0);
			}
		}
	}
}
