/*
 * Adds no Update override, so the base version keeps returning itself.
 */
using UnityEngine;

public class JumpGestureManager : GestureManager {
	public enum	PreviousManager {
		BASE, CONTINUOUS
	}
	
	public JumpGestureManager(float axis, PreviousManager previousManager) {
	}
}
