/*
 * Sets the player's depth to splitDepth or back to 0 when the player's CharacterController crosses
 * this trigger along x, using the side it entered from to tell the direction. Its checkpoint
 * methods are empty, so this trigger keeps no checkpoint state.
 */
using UnityEngine;

public class SplitWaysTrigger : PlayerTrigger
{	
	bool enteredLeft;
	public bool leftTriggers = true;
	public float splitDepth = 3f;
	
	void OnTriggerEnter (Collider c)
	{
		if(c.tag.CompareTo("Player") == 0 && c.GetType()==typeof(CharacterController))
		{
			EnterExecute(c);
		}
	}
	
	void OnTriggerExit (Collider c)
	{
		if(c.tag.CompareTo("Player") == 0 && c.GetType()==typeof(CharacterController) && CheckConditions(c))
		{
			ExitExecute(c);
		}
	}
	
	public override void EnterExecute(Collider c)
	{
		if(c.transform.position.x > transform.position.x)
		{
			enteredLeft = false;
		}
		else
		{
			enteredLeft = true;
		}
	}
	
	/// <summary>
	/// Crossing left to right applies leftTriggers. Crossing right to left applies the opposite.
	/// </summary>
	public override void ExitExecute(Collider c)
	{
		if(c.transform.position.x > transform.position.x && enteredLeft)
		{
			SwitchPosition(c.GetComponent<PlatformerController>(), leftTriggers);
		}
		else if(c.transform.position.x <= transform.position.x && !enteredLeft)
		{
			SwitchPosition(c.GetComponent<PlatformerController>(), !leftTriggers);
		}
	}
	
	void SwitchPosition(PlatformerController character, bool moveBehind)
	{		
		// Moving behind sets the depth to splitDepth, which is 3 by default; otherwise the depth
		// returns to 0.
		if(moveBehind)
		{
			character.SetCharacterDepth(splitDepth);
		}
		else
		{
			character.SetCharacterDepth(0f);
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "SplitWaysTrigger.tif");
	}
	
	//override of the CheckPointable methods
	public override void Startup()
	{
	}
	
	public override void CPCommit ()
	{
	}
	
	public override void CPRollBack ()
	{
	}
}
