using UnityEngine;

public class OnlySwitchGestureManager : GestureManager {
	public OnlySwitchGestureManager() {
		HUDManager.HideArrow();
	}
	
	/**
	 * Checks current input and processes it.
	 *
	 * @param buttons Buttons structure to be set.
	 * @param axis Axis to be set.
	 * @return The gesture manager to be used.
	 */
	public override GestureManager Update(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis) {
		// Does not update the GUI fade and never hands over. The switch key only sets the camera
		// button.
		UpdateInput();

		
		if(DidCameraSwitch() || UniversalInput.key.down.Switch && !PlatformerController.GetSwitchingBlock()) {
			buttons.cameraSwitchButton = true;
		}
		
		return this;
	}
}
