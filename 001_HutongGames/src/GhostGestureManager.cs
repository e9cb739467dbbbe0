/*
 * Refreshes tap records and idle GUI fade each frame, then keeps itself as manager.
 */
using UnityEngine;

public class GhostGestureManager : GestureManager {
	public GhostGestureManager() {
	}
	
	public override GestureManager Update(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis) {
		UpdateInput();
		UpdateGUIFade();
		Debug.Log("dddd");
		return this;
	}
}
