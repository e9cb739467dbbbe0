/*
 * Holds inspector data only: replacement objects and a flag for keeping scale.
 */
using UnityEngine;

public class PlatformDependentObject : MonoBehaviour {
	[System.Serializable]
	public class ReplaceObject {
		public GameObject ReplaceWith;
	}
	
	public ReplaceObject[] ReplaceWith;
	public bool PreserveScale = true;
}
