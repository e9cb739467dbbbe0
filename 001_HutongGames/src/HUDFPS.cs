/*
 * Averages FPS over updateInterval seconds and shows it in a TextMesh. When an interval's average
 * is the lowest so far, it logs the player position and DrawCallCounter data on non-desktop
 * devices.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5F;
	
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	float worstFPS = float.MaxValue;

    void Start()
	{
        timeleft = updateInterval;
	}
	
    void Update()
    {
		timeleft -= Time.deltaTime;
		// This counts frames per scaled second: at a timeScale of 1 and a dt of 0.02 it adds 50,
		// and at a timeScale of 0 it adds nothing.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
            float fps = accum/frames;

            // worstFPS starts at float.MaxValue, so the first interval always counts as the worst.
            if (fps < worstFPS)
            {
                Vector3 playerPosition = Vector3.zero;
                if (PlatformerController.GetControlled())
                {
                    playerPosition = PlatformerController.GetControlled().myTransform.position;
                }

                int tris = 0, drawCalls = 0, batchedCalls = 0;

                if (DrawCallCounter.instance)
                {
                    DrawCallCounter.instance.GetData(out drawCalls, out batchedCalls, out tris);
                }
                if (SystemInfo.deviceType != DeviceType.Desktop)
                {
                    Debug.Log(string.Format("Lowest FPS: {0:F2} at: {1}\ndraws: {2} batched: {3} tris: {4}", fps, playerPosition, drawCalls, batchedCalls, tris));
                }
                worstFPS = fps;
            }

            string format = System.String.Format("{0:F2} FPS",fps);
            GetComponent<TextMesh>().text = format;

            // Below 10 shows red, 10 up to but not including 30 shows yellow, and 30 or more shows
            // green.
            if (fps < 10)
            {
                GetComponent<TextMesh>().color = Color.red;
            }
            else
                if (fps < 30)
                {
                    GetComponent<TextMesh>().color = Color.yellow;
                }
                else
                {
                    GetComponent<TextMesh>().color = Color.green;
                }
		    // Resetting all three values starts a fresh interval.
		    timeleft = updateInterval;
		    accum = 0.0F;
		    frames = 0;
		}

        // Touching with three or more fingers resets the worst value, so the next interval logs
        // again.
        if (Input.touchCount >= 3)
            worstFPS = float.MaxValue;
    }
}
