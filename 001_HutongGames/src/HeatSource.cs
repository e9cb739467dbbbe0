/*
 * Warms any FreezeSkill holder in the trigger within 3 units of its centre. It raises FreezeAmount
 * by HeatAmountPerSeconds scaled by frame time and marks them as at a fire. It reports FreezeSave
 * whenever FreezeAmount is below 50.
 */
using UnityEngine;

[AddComponentMenu("Caltalor/Heat Source")]
public class HeatSource : MonoBehaviour {
	
	public float HeatAmountPerSeconds = 20f;
	
	private void OnTriggerStay(Collider col) {
		
		FreezeSkill skill;
		
		if(skill = col.GetComponent<FreezeSkill>()) { // Are we colliding with the Dad?
			
			if (Vector3.Distance(col.transform.position, transform.position) < 3f) {

				if(skill.FreezeAmount < 50)
				Achievements.Report(Achievements.Achievement.FreezeSave,100f);

				skill.FreezeAmount += HeatAmountPerSeconds * Time.deltaTime;
				skill.IsStandingAtFire = true;
			}
		}
		
		
	}
	
}
