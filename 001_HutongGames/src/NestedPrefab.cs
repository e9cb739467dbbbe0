/*
 * On Awake, creates an instance of the assigned prefab, makes it a child of this object and resets
 * its local position, rotation and scale.
 */
using UnityEngine;

public class NestedPrefab : MonoBehaviour {
	
	public GameObject Prefab;

	// Use this for initialization
	void Awake () {
		GameObject instance = Instantiate(Prefab) as GameObject;
		instance.transform.parent = transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localRotation = Quaternion.identity;
		instance.transform.localScale = Vector3.one;
	}
	
}
