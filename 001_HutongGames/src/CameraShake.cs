/*
 * Shakes this object's transform by moving it toward random points on a sphere whose radius
 * shrinks over time. StartShaking resets the elapsed time and restarts the coroutine, and the
 * four-float overload packs its values into a Vector4. A character switch stops every coroutine
 * and clears IsShaking.
 */
using UnityEngine;
using System.Collections;
using System;

public class CameraShake : MonoBehaviour 
{
    public bool IsShaking { get; private set; }
	
	private float elapsedTime = 0.0f;
	private float lastUpdate = 0.0f;
	public Vector2 baseResolution = new Vector2(1024f,768f); // Default device resolution, for shake width adaptation
	
	private float currentWidth = 0.2f;
	private float shakeTime = 0.90f;
	private float shakeWidth = 0.2f;
	private float shakeFreq = 90f;
	private float shakeDecay = 5.5f;
    private float secondsPerUpdate = 0.015f;

    private static CameraShake instance = null;

    private void Start()
    {
        // GetInstance returns whichever CameraShake ran Start last, or null before any has.
        instance = this;
        SwitchSensitiveManager.OnCharacterSwitch += OnSwitch;
    }

    private void OnDestroy()
    {
        SwitchSensitiveManager.OnCharacterSwitch -= OnSwitch;
    }

    private void OnSwitch(bool father)
    {
        // Unity's overloaded equality makes this false for a destroyed component that is still
        // subscribed.
        if (this != null)
        {
            StopAllCoroutines();
            IsShaking = false;
        }
    }

    public static CameraShake GetInstance()
    {
        return instance;
    }
    
    public void StartShaking(float shakeTime, float currentWidth, float shakeFreq, float shakeDecay) 
	{
        // The order is x width, y frequency, z decay and w duration.
        StartShaking(new Vector4(currentWidth, shakeFreq, shakeDecay, shakeTime));
	}
	
	public void StartShaking(Vector4 configuration)
	{
		elapsedTime = 0f;
        shakeTime = configuration.w;
		// shakeWidth keeps the starting width, while currentWidth is the one that decays.
		currentWidth = shakeWidth = configuration.x;
		shakeFreq = configuration.y;
		shakeDecay = configuration.z;
		// Stopping by name first keeps only one shake running.
		StopCoroutine("ShakeCoroutine");
		StartCoroutine("ShakeCoroutine");
	}

    private IEnumerator ShakeCoroutine()
    {
        IsShaking = true;
        Transform thisTransform = transform;
        // Steps run only once lastUpdate reaches 0.015 s, and each step adds all the time
        // accumulated since the previous step.
        while (elapsedTime <= shakeTime)
        {
            lastUpdate += Time.deltaTime;
            if (lastUpdate >= secondsPerUpdate)
            {
                elapsedTime += lastUpdate;
                lastUpdate = 0.0f;
                // At 60 fps with a frequency of 90 the factor is 1.5, which clamps to 1, so the
                // whole random offset is applied.
                thisTransform.position = Vector3.Lerp(thisTransform.position, thisTransform.position + UnityEngine.Random.onUnitSphere * currentWidth, Time.deltaTime * shakeFreq);
                if (shakeDecay > 0)
                {
                    // With a width of 0.2, a decay of 5.5 and a dt of 0.016, the width drops to
                    // 0.1824.
                    currentWidth -= currentWidth * shakeDecay * Time.deltaTime;
                }
            }
            yield return null;
        }
        IsShaking = false;
    }
}
