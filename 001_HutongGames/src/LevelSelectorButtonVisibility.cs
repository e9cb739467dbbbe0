using UnityEngine;

/// <summary>
/// Only holds a selector reference; this class applies no visibility logic.
/// </summary>
public class LevelSelectorButtonVisibility : MonoBehaviour {
	public UILevelSelector levelSelector;

	// Use this for initialization
	void Start () {
	
	}

}
