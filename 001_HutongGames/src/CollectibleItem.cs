/*
 * A pickup that reacts when something enters its trigger. At start it hides itself if the manager
 * already records the item as collected; otherwise it shows its graphic and plays the "idle" tween
 * event. When an accepted collider enters, it plays the collect sound, disables its collider and
 * graphic, and reports its id to the manager. It then deactivates the object once the sound has
 * stopped. isCorrectObject decides which colliders are accepted, based on the Character setting.
 */
using UnityEngine;
using System.Collections;

public class CollectibleItem : MonoBehaviour {

	public AudioSource collectSound;
	/// <summary>
	/// Count works as the "not set" marker: Start logs an error and skips all setup while itemId is
	/// still Count.
	/// </summary>
	public CollectibleItems itemId = CollectibleItems.Count;
	public CharacterType Character = CharacterType.Controlled;
	public GameObject graphicPivot;

	void Start(){
		if(itemId == CollectibleItems.Count){
			Debug.LogError("Collectible Item id Not Set", this);
			return;
		}
		if(CollectibleItemManager.sharedManager().isItemCollected(itemId)){
			gameObject.SetActive(false);
			return;
		}
		graphicPivot.SetActive(true);
		iTweenEvent.GetEvent(gameObject,"idle").Play();
	}
	
	
	void Activate(){
		collectSound.Play();
		collider.enabled =false;
		graphicPivot.SetActive(false);
		CollectibleItemManager.sharedManager().CollectItem(itemId);
		StartCoroutine(WaitForSoundCoroutine());
	}

	void CollectedComplete(){
		StartCoroutine(WaitForSoundCoroutine());
	}

	/// <summary>
	/// The object is deactivated only after collectSound has finished, checked every 0.1 seconds
	/// rather than every frame.
	/// </summary>
	IEnumerator WaitForSoundCoroutine () {
        while(collectSound.isPlaying){
			yield return new WaitForSeconds(0.1f);
		}
		gameObject.SetActive(false);
    }

	void OnTriggerEnter(Collider col){
		GameObject go;
		if(isCorrectObject(col, out go)){
			Activate();
		}
	}

	/// <summary>
	/// A collider carrying PlatformerController itself is rejected first. Enemies are matched on
	/// the collider's own object. Player characters are matched through the PlatformerController on
	/// the collider's parent, and go is then reassigned to that controller's object.
	/// </summary>
	bool isCorrectObject(Collider col, out GameObject go){
		go = col.gameObject;
		
		if(col.GetComponent<PlatformerController>()){
			return false;
		}
		
		if(Character== CharacterType.Any || Character== CharacterType.Enemy){
			//Only works with regular enemies not the final guys
			if(col.gameObject.GetComponent<Enemy>()){
				return true;
			}
		}

		 
		if(col.transform.parent == null || col.name == "Hands" || col.name == "CeilingListener"){ //Because most of the coliders are parented under Son
			return false;
		}
		
		PlatformerController controller = col.transform.parent.GetComponent<PlatformerController>();
		if(!controller){
			return false;
		}
		go = controller.gameObject;
		if(Character== CharacterType.Any){
			return controller;
		}
		if(Character== CharacterType.Controlled){
			return controller && PlatformerController.GetControlled() == controller;
		}
		if(Character== CharacterType.Father){
			return controller.IsFather();
		}
		if(Character== CharacterType.Son){
			return controller.IsSon();
		}
		if(Character == CharacterType.FatherControlled){
			return controller.IsFather() && controller.IsControlled();
		}
		if(Character == CharacterType.SonControlled){
			return controller.IsSon() && controller.IsControlled();
		}

		return false;
	}
}
