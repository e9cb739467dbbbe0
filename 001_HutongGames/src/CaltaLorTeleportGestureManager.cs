using UnityEngine;

/**
 * GestureManager for the pixel fire head teleports.
 */
public class CaltaLorTeleportGestureManager : GestureManager {	
	public CaltaLorTeleportGestureManager() {
		HUDManager.HideArrow();
	}
	
	/**
	 * Verifies input and processes it.
	 *
	 * @param buttons	Buttons structure to be set.
	 * @param axis		Axis location to be set.
	 * @return The gesture manager to be used.
	 */
	public override GestureManager Update(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis) {
		// The press frame reports both down and held. The else chain keeps press and release from
		// being reported in the same frame.
		UpdateInput();
		
		if (TapDown(0)) {
			buttons.actionButtonDown = true;
			buttons.actionButton = true;
			DrawPFIndicator();
		} else if(Tap(0)) {
			buttons.actionButton = true;
		} else if(TapUp(0)) {
			buttons.actionButtonUp = true;
			HidePFIndicator();
		}
		
		return this;
	}
	
	protected void DrawPFIndicator() {
	}
	
	protected void HidePFIndicator() {
	}
}
