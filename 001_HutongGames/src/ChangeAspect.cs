using UnityEngine;

/// <summary>
/// Changes the camera aspect ratio depending on the device aspect ratio
/// </summary>
public class ChangeAspect : MonoBehaviour
{	
	void Awake() 
	{
        // At 1024×768 mult is 576/768 = 0.75, leaving bars of 0.125 above and below. Screens wider
        // than 16:9 give a mult above 1.
        float mult = (((float)Screen.width / (float)16) * 9) / (float)Screen.height;
        camera.rect = new Rect(0f, (1f - mult) / 2, 1f, mult);
	}
}
