/*
 * Records which side of this trigger, by x, the player's CharacterController entered from, and
 * when the player leaves through the other side, sets VisibilityManager's temporary visibility. A
 * static record of the trigger that switched after a checkpoint commit lets only that trigger
 * restore the committed visibility on rollback.
 */
using UnityEngine;

public class ObjectsVisibilityTrigger : PlayerTrigger {
	private bool enteredLeft = false;
	private bool visibilityState = false;
	private bool lastVisbilityState = false;
	public bool enteringLeftActivates = true;
	
	private static bool isCommited;
	private static ObjectsVisibilityTrigger firstExecuted = null;
	private static bool committedVisibility;
	
	private void OnTriggerEnter(Collider c)
	{
		if (c.tag.CompareTo("Player") == 0 && c.GetType()==typeof(CharacterController))
		{
			EnterExecute(c);
		}
	}
	
	private void OnTriggerExit(Collider c)
	{
		if (c.tag.CompareTo("Player") == 0 && c.GetType()==typeof(CharacterController) && CheckConditions(c))
		{
			ExitExecute(c);
		}
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "ObjectsVisibilityTrigger.tif");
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
	
	public override void ExitExecute(Collider c)
	{
		// Crossing left to right applies enteringLeftActivates and crossing right to left applies
		// its opposite; leaving on the entry side changes nothing.
		if(c.transform.position.x > transform.position.x && enteredLeft)
		{
			SwitchVisibility(enteringLeftActivates);
		}
		
		else if(c.transform.position.x < transform.position.x && !enteredLeft)
		{
			SwitchVisibility(!enteringLeftActivates);
		}
	}

	private void SwitchVisibility(bool activate)
	{
		// isCommited stays true after the first commit, so each later switch overwrites
		// firstExecuted, and the field holds the last trigger to switch since the commit.
		if(isCommited) { firstExecuted = this; }
		visibilityState = activate;
		VisibilityManager.GetInstance().SetTemporaryVisibility(activate);
	}
	
	public static bool MustRollback()
	{
		return firstExecuted != null;
	}
	
	public override void Startup()
	{
		base.Startup();
	}
	
	public override void CPCommit()
	{
		base.CPCommit();
		lastVisbilityState = visibilityState;
		committedVisibility = VisibilityManager.GetInstance().TemporaryVisibility;
		isCommited = true;
		ObjectsVisibilityTrigger.firstExecuted = null;
	}
	
	public override void CPRollBack()
	{
		base.CPRollBack();
		// Only the recorded trigger restores visibility, and only if the current value differs
		// from the one saved at commit.
		if(this == firstExecuted && VisibilityManager.GetInstance().TemporaryVisibility != committedVisibility)
		{
			SwitchVisibility(committedVisibility);
		}
		visibilityState = lastVisbilityState;
	}
}
