/*
 * Teleport destinations that show or hide their child particle systems together, can be looked up
 * by point, pulse a particle's size when chosen, and link to a Next location drawn as an arrow in
 * the editor.
 */
using UnityEngine;
using System.Collections;

public class TeleportLocation : MonoBehaviour
{
    public float WindowOfOpportunityTime = 1.5f;

	public bool IsHidden;
	public void SetState(bool s)
	{
		// True plays every child particle system and clears IsHidden; false stops them and sets
		// it.
		IsHidden = !s;
		foreach (var ps in GetComponentsInChildren<ParticleSystem>())
		{
			if(s)
				ps.Play ();
			else ps.Stop ();
		}
	}

	public float MinScale = 1f;
	public float MaxScale = 2f;
	public float ScaleTime = 0.5f;
	public ParticleSystem ParticleToScale;
    public void OnClick()
    {
        StartCoroutine(_OnClick());
    }
    IEnumerator _OnClick()
    {
        var startTime = Time.time;
        while (Time.time <= startTime + ScaleTime)
        {
            var t = Time.time - startTime;
            var f = t / ScaleTime;
            // Size follows a raised sine: at f 0 it is MinScale, at f 0.5 MaxScale, and back to
            // MinScale at f 1.
            ParticleToScale.startSize = MinScale + (MaxScale - MinScale) * (Mathf.Sin(2 * Mathf.PI * f - Mathf.PI / 2) / 2 + 0.5f);
            yield return 0;
        }
    }

    public TeleportLocation Next;

    void Awake ()
    {
        SetState(false);
    }

    public static void SetLocationsActive(bool p)
    {
        // FindObjectsOfTypeAll also returns inactive objects, so those locations change too.
        foreach( TeleportLocation tl in Resources.FindObjectsOfTypeAll(typeof(TeleportLocation)))
        {
            tl.SetState(p);
        }
	}
	
	public static TeleportLocation GetLocationInPosition(Vector3 pos)
	{
        foreach (TeleportLocation tl in Resources.FindObjectsOfTypeAll(typeof(TeleportLocation)))
		{
            // Axis-aligned bounds test; the first match in search order wins.
            if (tl.collider.bounds.Contains(pos))
				return tl;
		}
		return null;
	}
	
    void OnDrawGizmosSelected() {
        if (Next != null)
        {
            Gizmos.color = Color.red;
            DrawArrow(transform.position, Next.transform.position, 1);
        }
    }
 
    void DrawArrow(Vector3 p0, Vector3 p1, float size) {
        // dir points from the tip back toward p0 with length size; rotating it by plus and minus
        // 30 degrees gives the two arrowhead strokes at p1.
        Vector2 dir = ((Vector2)(p0 - p1)).normalized * size;
        Vector2 left = new Vector2(p1.x + (dir.x * Mathf.Cos(30 * Mathf.Deg2Rad) + dir.y * -Mathf.Sin(30 * Mathf.Deg2Rad))
                                    , p1.y + (dir.x * Mathf.Sin(30 * Mathf.Deg2Rad) + dir.y * Mathf.Cos(30 * Mathf.Deg2Rad)));
        Vector2 right = new Vector2(p1.x + (dir.x * Mathf.Cos(-30 * Mathf.Deg2Rad) + dir.y * -Mathf.Sin(-30 * Mathf.Deg2Rad))
                                    , p1.y + (dir.x * Mathf.Sin(-30 * Mathf.Deg2Rad) + dir.y * Mathf.Cos(-30 * Mathf.Deg2Rad)));
 
        Gizmos.DrawLine(p0, p1);
        Gizmos.DrawLine(p1, left);
        Gizmos.DrawLine(p1, right);
    }
}
