// Stand-in for Visual iTween Editor: iTweenEvent, a named tween kept on an object and started with Play.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A tween set up beforehand (its kind and its iTween arguments), found by name and played.</summary>
public class iTweenEvent : MonoBehaviour
{
    public enum TweenType
    {
        AudioTo,
        ScaleTo,
        ValueTo
    }

    public string tweenName = string.Empty;
    public TweenType type = TweenType.ScaleTo;
    public bool playAutomatically;
    public float delay;

    private Dictionary<string, object> values = new Dictionary<string, object>();

    /// <summary>The iTween arguments, e.g. "scale", "time", "looptype".</summary>
    public Dictionary<string, object> Values
    {
        get { return values; }
        set { values = value; }
    }

    /// <summary>The event named name on obj; throws when there is none.</summary>
    public static iTweenEvent GetEvent(GameObject obj, string name)
    {
        foreach (iTweenEvent tweenEvent in obj.GetComponents<iTweenEvent>())
        {
            if (tweenEvent.tweenName == name)
            {
                return tweenEvent;
            }
        }
        throw new ArgumentException("No tween with the name '" + name + "' could be found on the GameObject named '" + obj.name + "'");
    }

    private void Start()
    {
        if (playAutomatically)
        {
            Play();
        }
    }

    /// <summary>Starts the tween on this object after delay seconds.</summary>
    public void Play()
    {
        StartCoroutine(StartEvent());
    }

    private IEnumerator StartEvent()
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        Hashtable args = new Hashtable();
        foreach (KeyValuePair<string, object> pair in values)
        {
            args[pair.Key] = pair.Value;
        }
        switch (type)
        {
            case TweenType.AudioTo:
                iTween.AudioTo(gameObject, args);
                break;
            case TweenType.ScaleTo:
                iTween.ScaleTo(gameObject, args);
                break;
            case TweenType.ValueTo:
                iTween.ValueTo(gameObject, args);
                break;
        }
    }
}
