using UnityEngine;
using System.Collections.Generic;

public class OrbPosition : MonoBehaviour
{
	public bool ActivateParticleEmission;
	public float ActivationRange = 10f;						// the MainOrb will run to this orb position from ActivateRange distance from the player
	public float AutoEmissionRange = 1f;		

	public Vector3 Position { get; private set; }

	public static List<OrbPosition> OrbPositions { get; private set; }
	
	void Start()
	{
		// All positions share one static list. Position is cached here, so moving the object later
		// does not move the target.
		if (OrbPositions == null) {
			OrbPositions = new List<OrbPosition>();
		}
		OrbPositions.Add(this);

		Position = transform.position;
	}

	void OnDestroy()
	{
		// Destroying any one position clears the whole list, and the next Start builds a new one.
		OrbPositions = null;
	}
}
