using UnityEngine;
using System.Collections;

public class MediumHoistSkill : MonoBehaviour {

	public Vector3 vector = new Vector3(0, 0, 0);
	public float speed = 1.0f;

	/// <summary>
	/// Overwritten before use, where it becomes the rise duration in seconds.
	/// </summary>
	private float rateUp = 2.9f;
	/// <summary>
	/// Fraction of the slide completed per second, so the slide lasts about 1/0.83 ≈ 1.2 seconds.
	/// </summary>
	private float rate = 0.83f;

	//stole from HoistSkill
	public void HandleMediumHoist(BoxCollider collider){
		GetComponent<PlatformerController>().SetState(PlatformerController.State.MediumHoistJump);
		// Started by name, so StopCoroutine with that name, or StopAllCoroutines, can end it.
		StartCoroutine("HoistingCoroutine", collider);
	}
	
	private IEnumerator HoistingCoroutine(BoxCollider collider){
		PlatformerController pc = GetComponent<PlatformerController>();

		float shouldersY = transform.position.y + pc.hoistSkill.ShoulderHeight;
		
		Vector3 startPosition = transform.position;
		// A forward step of 0.39 in the looking direction during the rise.
		float offsetX = 0.39f * pc.GetLookingDirection();
		Vector3 endPosition = startPosition + new Vector3(offsetX, collider.bounds.max.y - shouldersY + 0.47f, 0f);
		
		float accumulated = 0.0f;
		
		pc.ResetHangTime();
		
		float timeIdle = Time.time;
		// Holds the jump pose for 0.2 seconds before rising.
		while(Time.time - timeIdle < 0.2f){
			GetComponent<PlatformerController>().SetState(PlatformerController.State.MediumHoistJump);
			yield return null;
		}			
		
		// The rise duration scales with height, so 0.95 units take 0.1 seconds. Lerp clamps t, so
		// Y reaches the target exactly and the loop ends.
		rateUp = (endPosition.y - startPosition.y) / 9.5f;
		float startTime = Time.time;
		while (transform.position.y < endPosition.y)
		{
			transform.position = Vector3.Lerp (startPosition, endPosition, (Time.time - startTime) / rateUp);
			
			if (transform.position.y >= endPosition.y) {
				transform.position = new Vector3(transform.position.x, endPosition.y, transform.position.z);
			}
			GetComponent<PlatformerController>().SetState(PlatformerController.State.MediumHoistJump);
			yield return null;
		}

		accumulated = 0.0f;
		startPosition = transform.position;
		offsetX = Mathf.Abs(pc.hoistSkill.FinalPositionOffsetLowX) * pc.GetLookingDirection();
		Vector3 offset = new Vector3(offsetX, collider.bounds.max.y - startPosition.y + pc.hoistSkill.FinalPositionOffsetLowY, 0f);
		endPosition = startPosition + offset;

		offsetX = 0.2f * pc.GetLookingDirection();
		float pX = pc.GetLookingDirection() > 0 ? collider.bounds.min.x : collider.bounds.max.x;
		// End position actually used: 0.2 past the near edge in the looking direction, at the
		// ledge top plus FinalPositionOffsetLowY, with Z set to 0.
		endPosition = new Vector3(pX + offsetX, collider.bounds.max.y + pc.hoistSkill.FinalPositionOffsetLowY, 0f);
		
		while (accumulated < 1.0f)
		{
			accumulated += Time.deltaTime * rate;
			transform.position = Vector3.Lerp(startPosition, endPosition, accumulated);
			
			//Avoid the "slipping" effect
			if (transform.position.y > endPosition.y) {
				transform.position = new Vector3(transform.position.x, endPosition.y, transform.position.z);
			}

			//HACK
			GetComponent<PlatformerController>().SetState(PlatformerController.State.MediumHoist);
			yield return null;
		}
		
		//This is important ... cause if not, we may sink a hoistable box to the ground on low hoist!
		pc.ResetHangTime();
		// Waits one frame before Reset clears the hoist flags.
		yield return null;
		pc.hoistSkill.Reset();
		
		//Hack this to reset Rigidbody for Pushable Struct
		SwitchSensitiveManager.GetInstance().RefreshCollisions();
	}
}
