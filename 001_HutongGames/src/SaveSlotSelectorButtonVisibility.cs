using UnityEngine;

public class SaveSlotSelectorButtonVisibility : MonoBehaviour {
	public UISaveSelector saveSlotSelector;

	void OnEnable () {
		// Only hides the button; nothing here shows it again later.
		if (!saveSlotSelector.isNotEmpty ()) {
            // if there are no save slots, hide this button
            NGUITools.SetActive(gameObject, false);
		}
	}
}
