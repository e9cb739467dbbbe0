/*
 * Each frame, orbits TotemObject about the z axis at RotateSpeed degrees per second. It then
 * resets rotation so the sprite stays upright, and copies only TargetColor's alpha onto its
 * UISprite. TotemObject must be set before the first Update.
 */
using UnityEngine;

public class TotemSymbol : MonoBehaviour {
	[HideInInspector]
	public Color TargetColor;
	public float RotateSpeed = 5f;
	public GameObject TotemObject {get; set;}

	private float distance;
	private float angle;

	void OnEnable () {
		animation.PlayQueued("SymbolIdleAnim");
	}
	
	// Update is called once per frame
	void Update () {
		transform.RotateAround(TotemObject.transform.position, new Vector3(0, 0, 1), RotateSpeed * Time.deltaTime);
		transform.rotation = Quaternion.Euler(Vector3.zero);

		var currentColor = GetComponent<UISprite>().color;
		currentColor.a = TargetColor.a;
		GetComponent<UISprite>().color = currentColor;
	}
}
