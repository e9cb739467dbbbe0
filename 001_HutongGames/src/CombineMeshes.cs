/*
 * Holds editor-set configuration and no behaviour: four depth bands given by Z ranges, each able
 * to carry combine instances grouped by material, plus a flag for sprite animations.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;


public class CombineMeshes : MonoBehaviour {
	
	[System.Serializable]
	public class DepthGroup
	{
		public int MinZ;
		public int MaxZ;
		
		/// <summary>
		/// This is a property, so Unity does not serialize it, and it stays null until something
		/// assigns it.
		/// </summary>
		public Dictionary<Material, List<CombineInstance>> CombineInstances { get; set; }
		
		public DepthGroup( int minZ, int maxZ ) { MinZ = minZ; MaxZ = maxZ; }
	}
	
	public DepthGroup[] DepthGroups = {
		new DepthGroup( -300, 0 ),
		new DepthGroup( 0, 110 ),
		new DepthGroup( 110, 160 ),
		new DepthGroup( 160, 300 )
	};
	
	public bool DisableSpriteAnimations;
}
