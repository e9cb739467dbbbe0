/*
 * An empty MonoBehaviour with a constructor that does nothing, so it adds no behaviour.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class CaveColliderTrigger : MonoBehaviour 
{
	public CaveColliderTrigger()
	{
	}
}
