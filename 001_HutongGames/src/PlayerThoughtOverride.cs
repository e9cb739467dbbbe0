/*
 * Exposes father and son thought events through a static Singleton that points to whichever
 * instance woke last.
 */
using UnityEngine;

public class PlayerThoughtOverride : MonoBehaviour {
    public static PlayerThoughtOverride Singleton { get; private set; }
	public PlatformerController.CharacterTooFarEvent[] FatherThoughs;
	public PlatformerController.CharacterTooFarEvent[] SonThoughts;
	/// Use this for initialization
	void Awake () {
		Singleton = this;
	}
}
