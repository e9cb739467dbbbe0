// Stand-in for iTween: tweens that run over time on their target (audio volume/pitch, scale, a value sent by name, the camera fade).
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One running tween, a component on the object it animates (as in iTween). Each Update moves the
/// tween along by Time.deltaTime with iTween's default ease (easeOutExpo) and removes it at the end.
/// A new audio, scale or camera-fade tween replaces a running one of the same kind on that object.
/// </summary>
public class iTween : MonoBehaviour
{
    /// <summary>The object CameraFadeAdd made, or null.</summary>
    public static GameObject cameraFade;

    private string type;
    private Hashtable args;
    private float duration = 1f;
    private float elapsed;
    private bool started;
    private bool pingPong;
    private bool loop;
    private bool reverse;

    private AudioSource audioSource;
    private Vector2 audioFrom;
    private Vector2 audioTo;
    private Vector3 scaleFrom;
    private Vector3 scaleTo;
    private float valueFrom;
    private float valueTo;
    private iTweenCameraFade fade;
    private float fadeFrom;

    /// <summary>A Hashtable from alternating keys and values.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2)
        {
            table.Add(args[i], args[i + 1]);
        }
        return table;
    }

    /// <summary>Fades the volume and pitch of the target's AudioSource over time seconds.</summary>
    public static void AudioTo(GameObject target, float volume, float pitch, float time)
    {
        AudioTo(target, Hash("volume", volume, "pitch", pitch, "time", time));
    }

    /// <summary>Keys: "audiosource" (default: the target's), "volume", "pitch", "time", "looptype".</summary>
    public static void AudioTo(GameObject target, Hashtable args)
    {
        Launch(target, "audio", args);
    }

    /// <summary>Changes the target's local scale to scale over time seconds.</summary>
    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    /// <summary>Keys: "scale", "time", "looptype" ("loop" or "pingPong").</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, "scale", args);
    }

    /// <summary>
    /// Moves a number from "from" to "to" over "time" seconds and sends each value to the method
    /// named "onupdate" on "onupdatetarget" (default: the target).
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, "value", args);
    }

    /// <summary>Adds the full-screen fade (transparent black) unless there is one; returns it, or null.</summary>
    public static GameObject CameraFadeAdd()
    {
        if (cameraFade)
        {
            return null;
        }
        cameraFade = new GameObject("iTween Camera Fade");
        cameraFade.AddComponent<iTweenCameraFade>();
        return cameraFade;
    }

    /// <summary>Changes the opacity of the camera fade to amount over time seconds.</summary>
    public static void CameraFadeTo(float amount, float time)
    {
        if (cameraFade)
        {
            Launch(cameraFade, "camerafade", Hash("amount", amount, "time", time));
        }
        else
        {
            Debug.LogError("iTween Error: You must first add a camera fade object with CameraFadeAdd() before atttempting to use camera fading.");
        }
    }

    private static void Launch(GameObject target, string type, Hashtable args)
    {
        if (type != "value")
        {
            foreach (iTween other in target.GetComponents<iTween>())
            {
                if (other.type == type)
                {
                    other.enabled = false;
                    Destroy(other);
                }
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.args = args;
        if (args.Contains("time"))
        {
            tween.duration = Convert.ToSingle(args["time"]);
        }
        string loopType = args.Contains("looptype") ? args["looptype"].ToString().ToLowerInvariant() : "none";
        tween.loop = loopType == "loop";
        tween.pingPong = loopType == "pingpong";
    }

    // The start values are read when the tween first runs, so a replacing tween goes on from where the last stopped.
    private bool Begin()
    {
        switch (type)
        {
            case "audio":
                audioSource = args.Contains("audiosource") ? (AudioSource)args["audiosource"] : GetComponent<AudioSource>();
                if (!audioSource)
                {
                    Debug.LogError("iTween Error: AudioTo requires an AudioSource.");
                    return false;
                }
                audioFrom = new Vector2(audioSource.volume, audioSource.pitch);
                audioTo = new Vector2(
                    args.Contains("volume") ? Convert.ToSingle(args["volume"]) : audioFrom.x,
                    args.Contains("pitch") ? Convert.ToSingle(args["pitch"]) : audioFrom.y);
                break;
            case "scale":
                scaleFrom = transform.localScale;
                scaleTo = (Vector3)args["scale"];
                break;
            case "value":
                valueFrom = Convert.ToSingle(args["from"]);
                valueTo = Convert.ToSingle(args["to"]);
                break;
            case "camerafade":
                fade = GetComponent<iTweenCameraFade>();
                fadeFrom = fade.color.a;
                break;
        }
        return true;
    }

    private void Update()
    {
        if (!started)
        {
            started = true;
            if (!Begin())
            {
                Destroy(this);
                return;
            }
        }
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        Apply(reverse ? 1f - t : t);
        if (t < 1f)
        {
            return;
        }
        if (loop || pingPong)
        {
            elapsed = 0f;
            reverse = pingPong && !reverse;
            return;
        }
        if (args.Contains("oncomplete"))
        {
            GameObject completeTarget = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
            completeTarget.SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
        }
        enabled = false;
        Destroy(this);
    }

    private void Apply(float t)
    {
        float eased = t >= 1f ? 1f : -Mathf.Pow(2f, -10f * t) + 1f;
        switch (type)
        {
            case "audio":
                if (audioSource)
                {
                    audioSource.volume = audioFrom.x + (audioTo.x - audioFrom.x) * eased;
                    audioSource.pitch = audioFrom.y + (audioTo.y - audioFrom.y) * eased;
                }
                break;
            case "scale":
                transform.localScale = scaleFrom + (scaleTo - scaleFrom) * eased;
                break;
            case "value":
                GameObject updateTarget = args.Contains("onupdatetarget") ? (GameObject)args["onupdatetarget"] : gameObject;
                if (args.Contains("onupdate"))
                {
                    updateTarget.SendMessage((string)args["onupdate"], valueFrom + (valueTo - valueFrom) * eased, SendMessageOptions.DontRequireReceiver);
                }
                break;
            case "camerafade":
                if (fade)
                {
                    Color c = fade.color;
                    c.a = fadeFrom + (Convert.ToSingle(args["amount"]) - fadeFrom) * eased;
                    fade.color = c;
                }
                break;
        }
    }
}

/// <summary>The full-screen fade CameraFadeAdd puts up: black, with the opacity CameraFadeTo moves.</summary>
public class iTweenCameraFade : MonoBehaviour
{
    public Color color = new Color(0f, 0f, 0f, 0f);
}
