/*
 * Fades a material's "_Alpha" shader value linearly toward a target, driven by Update, which is
 * enabled only while a fade runs. Fade sets the rate, target and time limit. Update steps the
 * value and snaps it to the target when it arrives or time runs out. Reaching 0.8 schedules a
 * follow-up fade through the DelayedFade coroutine.
 */
using UnityEngine;
using System.Collections;

public class SphereIndicator : MonoBehaviour
{

    private Material material;
    private float speed;
    private float target;
    private float startTime;
    private float duration;

    void Awake()
    {
        material = renderer.material;

        // Update stays off until Fade starts a fade.
        enabled = false;
    }

    public void SetTexture(Texture2D texture)
    {
        if (texture != null)
        {
            Debug.Log(texture);
            material.SetTexture("_MainTex", texture);
        }
    }

    public void Fade(float duration, float target)
    {
        // Cancels a pending delayed fade, so a new Fade call replaces it instead of being
        // overridden later.
        StopCoroutine("DelayedFade");

        float	alpha;

        alpha = material.GetFloat("_Alpha");
        // The rate is per second. For example, fading from 0 to 0.8 over 0.5 seconds gives a speed
        // of 1.6.
        speed = (target - alpha) / duration;
        this.target	= target;
        this.duration = duration;
        startTime = Time.time;

        enabled	= true;
    }

    void Update()
    {
        float	alpha;

        alpha = material.GetFloat("_Alpha");
        alpha += Time.deltaTime * speed;

        // The fade also ends once duration has passed, so a rate that skips past the target still
        // lands exactly on it.
        if (Mathf.Abs(alpha - target) < 0.0000001f || Time.time - startTime > duration)
        {
            material.SetFloat("_Alpha", target);

            if (target == 0.8f)
            {
                // After reaching 0.8, the coroutine waits parameters.x = 1 second, then fades to 0
                // over 2 seconds.
                StartCoroutine("DelayedFade", new Vector3(1, 2, 0));
            }
            else
            {
                enabled = false;
            }
        }
        else
        {
            material.SetFloat("_Alpha", alpha);
        }
    }

    private IEnumerator DelayedFade(Vector3 parameters)
    {
        yield return new WaitForSeconds(parameters.x);
        Fade(parameters.y, parameters.z);
    }
}
