/*
 * Walks the father character toward a pushable hit by a raycast at the pointer. Each Update steers
 * toward it and returns a new BaseGestureManager on any input, a non-Basic state, or a flipped
 * direction.
 */
using UnityEngine;

/**
 * @class	RunToAndPushGestureManager
 * @brief	Only makes the character run towards the target and push. 
 */
public class RunToAndPushGestureManager : GestureManager {
	private Vector3 characterPosition;
	private float lastDirection = 0;
	public RunToAndPushGestureManager () {
		GestureManager.worldTargetPosition = CheckPushable(PlatformerController.GetControlled()).position;
		characterPosition = PlatformerController.GetFather().myTransform.position;
		// A target to the right gives 1, otherwise -1; Update compares each frame's direction
		// against this.
		lastDirection = GestureManager.worldTargetPosition.x > characterPosition.x ? 1 : -1;
	}
	
	public override GestureManager Update (ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis) {
		if(InputManager.GetInstance().GotAnyInput()) {
			PlatformerController.SetSwitchingBlock(false,false);
			return new BaseGestureManager();
		}
		if(PlatformerController.GetFather().GetState() != PlatformerController.State.Basic) {
			Debug.Log(PlatformerController.GetFather().GetState());
			axis.x = 0;
			return new BaseGestureManager();	
		}
		
		characterPosition = PlatformerController.GetFather().myTransform.position;
		axis.x = GestureManager.worldTargetPosition.x > characterPosition.x ? 1 : -1;
		// A flip means the character passed the target: with target x 5 and start x 2 the
		// direction is 1, and at x 6 it becomes -1, so the walk stops.
		if(lastDirection != axis.x) {
			axis.x = 0;
			return new BaseGestureManager();
		}
		return this;
	}
	
	private float distanceBetweenPcAndObject(PlatformerController pc, GameObject gameObject) {
		return Vector3.Distance(gameObject.collider.ClosestPointOnBounds(pc.myTransform.position), pc.myTransform.position);
	}
}
