/*
 * Each frame, copies CameraToCopy's field of view onto this object's Camera.
 */
using UnityEngine;

public class CopyCamera : MonoBehaviour
{
	public Camera CameraToCopy; // Camera to copy
	
	private Camera thisCamera; // This camera
	
	private void Awake()
	{
		thisCamera = this.GetComponent<Camera>();
	}

	private void Update () 
	{
		thisCamera.fieldOfView = CameraToCopy.fieldOfView;
	}
}
