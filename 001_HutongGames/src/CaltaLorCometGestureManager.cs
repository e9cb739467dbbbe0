using UnityEngine;

public class CaltaLorCometGestureManager : GestureManager {
	public CaltaLorCometGestureManager() {
		HidePFIndicator();
	}
	
	/**
	 * Verifies input and processes it.
	 *
	 * @param buttons	Buttons structure to be set.
	 * @param axis		Axis location to be set.
	 * @return The gesture manager to be used.
	 */
	public override GestureManager Update(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis) {
		// Sets no buttons or axis. Only toggles the indicator on press and release.
		UpdateInput();
		
		if (TapDown(0)) {
			DrawPFIndicator();
		} else if(TapUp(0)) {
			HidePFIndicator();
		}
		
		return this;
	}
	
	protected void DrawPFIndicator() {
	}
	
	protected void HidePFIndicator() {
	}
}
