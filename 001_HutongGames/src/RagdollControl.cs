/*
 * Marks itself as deprecated on trigger entry and, on trigger exit, tells the leaving character
 * the ragdoll is lost. GetAlive releases any held character by message, then revives through the
 * DieSkill given to SetCharacterDieSkill at this object's position.
 */
using UnityEngine;

public class RagdollControl : MonoBehaviour {
	
	private void OnTriggerEnter(Collider c) {
		Debug.LogWarning("Deprecated controll RagdollControl on: " + this + ", please convert to PullSkill");
	}
	
	private void OnTriggerExit(Collider c) {
		// Checks for the exact CharacterController type, not a subclass, before clearing
		// otherCharacter.
		if (c.GetType() == typeof(CharacterController)) {
			c.gameObject.SendMessage("RagdollLost", SendMessageOptions.DontRequireReceiver);
			otherCharacter = null;
		}
	}
	
	PlatformerController otherCharacter = null;
	
	DieSkill characterDieSkill = null;
	
	public float minHeight = 1f;
	
	public float snapPosition = 1.5f;
	
	public void SetCharacterDieSkill(DieSkill dieSkill) {
		characterDieSkill = dieSkill;
	}
	
	public void GetAlive() {
		if (otherCharacter) {
			// Sent without DontRequireReceiver, so Unity reports an error if no component handles
			// these messages.
			otherCharacter.SendMessage("ButtonUp");
			otherCharacter.SendMessage("RagdollLost");
		}
		
		// Requires SetCharacterDieSkill to have been called first.
		characterDieSkill.GetAliveFromPullableRagdoll(transform.position);
	}
}
