/*
 * Adds addedMass to this object's rigidbody and pushes it along y by downForce when a
 * CharacterController enters its trigger, removing the mass again on exit.
 */
using UnityEngine;

public class ContactAddMass : MonoBehaviour
{
	public float addedMass = 1f;
	public float downForce = -5;
	
	bool executed = false;
	
	void OnTriggerEnter(Collider c)
	{
		if(c.GetType()==typeof(CharacterController) && !executed)
		{
			rigidbody.mass += addedMass;
			executed = true;
			rigidbody.AddForce(new Vector3(0,downForce,0));
		}
	}
	
	void OnTriggerExit(Collider c)
	{
		if(c.GetType()==typeof(CharacterController) && executed)
		{
			rigidbody.mass -= addedMass;
			executed = false;
		}
	}
}
