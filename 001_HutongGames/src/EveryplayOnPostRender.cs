using UnityEngine;

// This is a helper script that is responsible for waiting until camera renders a complete frame.
// Required because Everyplay.SnapshotRenderbuffer() has to be called from OnPostRender() function.

public class EveryplayOnPostRender : MonoBehaviour
{
	/// <summary>
	/// Unity calls this only on a script attached to a Camera's object, after that camera renders.
	/// </summary>
	void OnPostRender ()
	{
	    Everyplay.SharedInstance.SnapshotRenderbuffer();
	}
}
