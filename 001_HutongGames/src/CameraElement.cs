/*
 * Supplies the default camera scrolling configuration as a ConfigElement named Camera: six scripts
 * of attributes with default springiness, distance and offset values. The defaults are built only
 * when a CameraController can be found. Their script and attribute names are the keys
 * FillConfiguration uses to add missing entries to a loaded configuration.
 */
using System.Collections.Generic;
using System.Xml.Schema;
using UnityEngine;
using Renronex;

// Custom configuration for each scene and prefab

#region Camera

public class CameraElement : ConfigElement
{
    /// <summary>
    /// Must equal the saved configuration's name for FillConfiguration to merge into it.
    /// </summary>
    public CameraElement()
    {
		name = "Camera";
    }

    public override void InitConfiguration()
    {
        StartVariables();
    }

    // For setting default variables
    protected override void StartVariables()
    {
		// Get current camera
		GameObject cameraGO;
		// Prefers the controller's own instance and falls back to a scene search; the object found
		// only confirms that a camera exists.
		if(CameraController.GetInstance() != null)
			cameraGO = CameraController.GetInstance().gameObject;
		else if(GameObject.FindObjectOfType(typeof(CameraController)) != null)
			cameraGO = ((CameraController)GameObject.FindObjectOfType(typeof(CameraController))).gameObject;
		else
			cameraGO = null;

        // Returning here leaves scripts as it was, so if it is still null FillConfiguration adds
        // no defaults.
        if (cameraGO == null) // If the object doesn't exist
        {
            UnityEngine.Debug.Log("Error with the path to the camera prefab while setting the default variables");
            return;
        }

        // A new list on each call, so repeated calls replace the defaults rather than add to them;
        // WriteXml writes these scripts in reverse order.
        scripts = new List<ScriptElement>();
        scripts.Add(GetBaseCameraScrolling());
        scripts.Add(GetNormalCameraScrolling());
        scripts.Add(GetPixelFlightCameraScrolling());
        scripts.Add(GetSwitchCameraScrolling());
        scripts.Add(GetClimbScrolling());
        scripts.Add(GetCaltaLorFlightScrolling());

        Debug.Log("Camera initialized");
    }

    /// <summary>
    /// Name and alias are the same string here, and the final true marks each attribute enabled.
    /// </summary>
    private ScriptElement GetBaseCameraScrolling()
    {
        // get default values (Springiness, LLdistance and distance);
        // Springiness, 4
        // Listener level distance, -5
        // Distance, 600
        return new ScriptElement
        {
            name = "Base camera scrolling",
            attributes = new List<ConfigAttribute>
            {
                new ConfigAttribute(4f, typeof(float), "Springiness", "Springiness", true),
                new ConfigAttribute(-5f, typeof(float), "Listener level distance", "Listener level distance", true),
                new ConfigAttribute(600f, typeof(float), "Distance", "Distance", true)
            }
        };
    }

    /// <summary>
    /// Vector2 defaults are written as two space-separated numbers and split back on that space
    /// when read.
    /// </summary>
    private ScriptElement GetNormalCameraScrolling()
    {
        // get default values:
        // Center offset, V2: 0, 0
        // CTA distance modifier, 1
        // CTA Max look ahead, V2: 3, 3
        // CTA velocity look ahead, 0.15
        // Direction change speed, 1
        // Min offset movement, 0.4
        // Springiness, 3

        return new ScriptElement
        {
            name = "Normal camera scrolling",
            attributes = new List<ConfigAttribute>
            {
                new ConfigAttribute(new Vector2(0, 0), typeof(Vector2), "Center offset", "Center offset", true),
                new ConfigAttribute(1f, typeof(float), "CTA distance modifier", "CTA distance modifier", true),
                new ConfigAttribute(new Vector2(3, 3), typeof(Vector2), "CTA Max look ahead", "CTA Max look ahead", true),
                new ConfigAttribute(0.15f, typeof(float), "CTA velocity look ahead", "CTA velocity look ahead", true),
                new ConfigAttribute(1f, typeof(float), "Direction change speed", "Direction change speed", true),
                new ConfigAttribute(0.4f, typeof(float), "Min offset movement", "Min offset movement", true),
                new ConfigAttribute(3f, typeof(float), "Springiness", "Springiness", true)
            }
        };
    }

    /// <summary>
    /// The second attribute is named Distance modifier but aliased Listener level distance;
    /// matching goes by name, and the alias is only stored and written.
    /// </summary>
    private ScriptElement GetPixelFlightCameraScrolling()
    {
        // get default values  (distance modifier, max center offset);
        // Max center offset, V2: 1, 1
        // Distance modifier, 1

        return new ScriptElement
        {
            name = "Pixel flight camera scrolling",
            attributes = new List<ConfigAttribute>
            {
                new ConfigAttribute(new Vector2(1, 1), typeof(Vector2), "Max center offset", "Max center offset", true),
                new ConfigAttribute(1f, typeof(float), "Distance modifier", "Listener level distance", true)
            }
        };
    }

    /// <summary>
    /// Matched against saved data by the script name Switch camera scrolling.
    /// </summary>
    private ScriptElement GetSwitchCameraScrolling()
    {
        // get default values  (cam switch speed);
        // Cam switch speed, 1

        return new ScriptElement
        {
            name = "Switch camera scrolling",
            attributes = new List<ConfigAttribute>
            {
                new ConfigAttribute(1f, typeof(float), "Cam switch speed", "Cam switch speed", true)
            }
        };
    }

    private ScriptElement GetClimbScrolling()
    {
        // get default values  (offset);
        // Offset, V2: 1 1

        return new ScriptElement
        {
            name = "Climb camera scrolling",
            attributes = new List<ConfigAttribute>
            {
                new ConfigAttribute(new Vector2(1, 1), typeof(Vector2), "Offset", "Offset", true)
            }
        };
    }

    /// <summary>
    /// The script is stored and matched as Pixel fire comet, not by this method's name, so a saved
    /// file must use that name.
    /// </summary>
    private ScriptElement GetCaltaLorFlightScrolling()
    {
        // get default values  (distance, offset);
        // Distance, 650
        // Offset, V2: 0 0

        return new ScriptElement
        {
            name = "Pixel fire comet",
            attributes = new List<ConfigAttribute>
            {
                new ConfigAttribute(650f, typeof(float), "Distance", "Distance", true),
                new ConfigAttribute(new Vector2(0,0), typeof(Vector2), "Offset", "Offset", true)
            }
        };
    }
}
#endregion
