// Stand-in for the HeadsetDetector native plug-in: there is no mute switch here, so every request answers "not muted".
using System;

public static class HeadsetDetector
{
    /// <summary>Answers RequestMuteSwitchState with whether the device is muted.</summary>
    public static event Action<bool> OnMuteSwitchStateReturned;

    public static void Start()
    {
    }

    public static void RequestMuteSwitchState()
    {
        if (OnMuteSwitchStateReturned != null)
        {
            OnMuteSwitchStateReturned(false);
        }
    }
}
