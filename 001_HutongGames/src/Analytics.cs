/*
 * Times gameplay intervals and writes named events to the TestFlight log. All callers share one
 * static dictionary that holds each counter's start time (Unity's Time.time) under its enum name.
 * StartCounter sets that time, GetCounter reads the elapsed time, and ReportCounter logs it and
 * drops the entry. The ReportState overloads and ReportStateWithData log one-off events with no
 * timing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic;

public static class Analytics {
    public enum Counters {
        SwipeStarted,
        SwipeStopped,
        AlwaysShowControls,

        ActivateTrinity,
        PlaytimeForCompletition, 
        GameCompleted, 
        SceneStarted, 
        ScenePlayTimes,

        AllAchievements,
        QuitGame,
        DeathReason,
        TimesCompleted,
        NewGameStarted,
        LevelSelectorUsed,
        SceneRestarted,
        GameCenterOpened,
        PlayMuted,
        PlayWithHeadphones,
        DeviceVolume,
        MonologueSkipped
    }

    /// <summary>
    /// At most one start time is held per counter, so two users of the same counter share and
    /// overwrite it.
    /// </summary>
    private static Dictionary<string, float> startTimes = new Dictionary<string, float>();

    /// <summary>
    /// Restarting a running counter overwrites its start time instead of adding a second entry.
    /// </summary>
    public static void StartCounter(Counters counter){
        if (!startTimes.ContainsKey (counter.ToString ())) {
            startTimes.Add (counter.ToString (), UnityEngine.Time.time);
        } else {
            startTimes[counter.ToString ()] = UnityEngine.Time.time;
        }
        TestFlight.Log ("Flurry Counter Started: {0}", counter.ToString());
    }
    
    /// <summary>
    /// NaN marks a counter that was never started or has already been reported; started at 3.0 s
    /// and read at 5.5 s, it gives 2.5.
    /// </summary>
    public static float GetCounter(Counters counter){
        if (startTimes.ContainsKey (counter.ToString ())) {
            return UnityEngine.Time.time - startTimes[counter.ToString ()];
        } else
            return float.NaN;
    }
    
    /// <summary>
    /// Removing the entry turns any further report into a no-op until StartCounter runs again.
    /// </summary>
    public static void ReportCounter (Counters counter){
        if (startTimes.ContainsKey (counter.ToString ())) {
            var Params = new Dictionary<string, string> {{"Level", UnityEngine.Application.loadedLevelName}};
            TestFlight.Log ("Flurry Counter Finished: {0} Time: {1}", counter.ToString(), (UnityEngine.Time.time - startTimes[counter.ToString ()]).ToString());
            startTimes.Remove (counter.ToString ());
        }
    }
    
    public static void ReportState(Counters counter){
        var Params = new Dictionary<string, string> {{"Level", UnityEngine.Application.loadedLevelName}};
        TestFlight.Log ("Flurry Event: {0}", counter.ToString());
    }

    public static void ReportState(Counters counter, System.Object state, string key = "Value") {
        var Params = new Dictionary<string, string> { { "Level", UnityEngine.Application.loadedLevelName }, { key, state.ToString() } };
        TestFlight.Log("Flurry Event: {0} Value: {1}", counter.ToString(), state);
    }
    
    public static void ReportStateWithData(Counters counter, Dictionary<string, string> data){
        TestFlight.Log(
            "Flurry Event: {0} Data: {1}", 
            counter.ToString(), 
            MiniJSON.Json.Serialize(data));

        // Level is added to the caller's own dictionary after serialization, so the logged JSON
        // holds Level only if the caller supplied it.
        if (!data.ContainsKey("Level"))
            data.Add("Level", UnityEngine.Application.loadedLevelName);
    }
}
