/*
 * Hides the renderer of one named child when the object starts, if it exists.
 */
using UnityEngine;

public class DisableShawl : MonoBehaviour
{
	private void Start()
    {
        Transform shawlTransform = this.transform.Find("group1/Boy_Sjawl2");
        if(!!shawlTransform)
        {
            shawlTransform.renderer.enabled = false;
        }
	}
}
