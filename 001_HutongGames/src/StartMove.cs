/*
 * Draws an icon at this object's position in the editor's Scene view and has no runtime behaviour.
 */
using UnityEngine;

public class StartMove : MonoBehaviour {
	

	void OnDrawGizmos() {
        Gizmos.DrawIcon(transform.position, "StartMove.tif");
    }
	
}
