// Stand-in for the HeadsetDetector native plug-in: there is no mute switch here, so every request answers "not muted".
using System;

public static class HeadsetDetector
{
    /// <summary>Answers RequestMuteSwitchState with whether the device is muted.</summary>
    public static event Action<bool> OnMuteSwitchStateReturned;

    /// <summary>True once Start has run.</summary>
    public static bool Started { get; private set; }

    public static void Start()
    {
        Started = true;
    }

    public static void RequestMuteSwitchState()
    {
        if (OnMuteSwitchStateReturned != null)
        {
            OnMuteSwitchStateReturned(false);
        }
    }
}
