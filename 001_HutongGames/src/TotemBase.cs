using UnityEngine;

/// <summary>
/// Collects every TotemSymbol under the shared parent, hides them, and shows them all on trigger
/// contact.
/// </summary>
public class TotemBase : MonoBehaviour {
   private TotemSymbol[] symbols;

	// Use this for initialization
	void Start () {
		symbols = transform.parent.GetComponentsInChildren<TotemSymbol>();
		foreach (TotemSymbol symbol in symbols) {
			symbol.TotemObject = gameObject;
			symbol.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter () {
		foreach (TotemSymbol symbol in symbols) {
			symbol.gameObject.SetActive(true);
		}
	}
}
