/*
 * Reports whether the current pointer input lands on a collider in any of a chosen set of named
 * physics layers. Adding or removing a name rebuilds a bit mask from the stored layer numbers.
 * ignore() then casts an infinite ray from the main camera through the mouse position against that
 * mask, but only while a touch or mouse button is active.
 */
using System.Collections.Generic;

using UnityEngine;

public class IgnoreInputs
{
	int _layerMask;
	
	RaycastHit _hit;
	Ray _ray;
	
	/// <summary>
	/// Maps each added name to the layer number LayerMask.NameToLayer gave it; reload reads only
	/// these numbers.
	/// </summary>
	public Dictionary< string, int > layerNames = new Dictionary< string, int >();
	
	/*
	* Publics:
	*/
	public IgnoreInputs()
	{
	
	}
	
	public bool ignore()
	{
		if (!onClick()) return false;
			_ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(_ray, out _hit, Mathf.Infinity, _layerMask))
			{
				Debug.Log(_hit.collider.tag);
				
				return true;
			}
		return false;
	}
	
	public void addLayer(string _name)
	{
		if (!layerNames.ContainsKey(_name)) 
		{
			layerNames.Add(_name, LayerMask.NameToLayer(_name));
			reload();
		}
	}
	
	public void removeLayer(string _name)
	{
		if (layerNames.ContainsKey(_name)) 
		{
			layerNames.Remove(_name);
			reload();
		}
	}
	
	/*
	* Privates:
	*/
	
	void reload()
	{
		_layerMask = 0;
		
		foreach ( int i in layerNames.Values )
		{
			// Sets one bit per stored layer, so layers 8 and 9 give 256 | 512 = 768.
			_layerMask |= ( 1 << ( i &~ 0 ) );
		}
	}
	
	private bool onClick()
	{
		// On handheld devices a touch counts in the Began, Moved or Ended phase but not
		// Stationary; elsewhere any of mouse buttons 0 to 2 held counts.
		if 	( SystemInfo.deviceType == DeviceType.Handheld ) 
			for ( int i = 0 ; i < Input.touchCount ; i++ )
			{
				if 
				(
					Input.GetTouch(i).phase.Equals(TouchPhase.Began) 
					|| Input.GetTouch(i).phase.Equals(TouchPhase.Moved)
					|| Input.GetTouch(i).phase.Equals(TouchPhase.Ended)
				)
					return true;
			}
		else
			for ( int i = 0 ; i < 3 ; i++ )
			{
				if ( Input.GetMouseButton( i ) )
					return true;	
			}
		return false;
	}
}
