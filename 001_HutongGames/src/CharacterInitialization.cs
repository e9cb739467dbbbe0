/*
 * On wake, looks up the scene objects named Father and Son and writes both to the log.
 */
using UnityEngine;

public class CharacterInitialization : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		GameObject father = GameObject.Find("Father");
		GameObject son = GameObject.Find("Son");
		Debug.Log(father);
		Debug.Log(son);
	}
}
