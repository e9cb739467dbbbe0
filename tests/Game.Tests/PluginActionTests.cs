/*
 * Builds PlayMakerFSM states in code, gives each one a game action and a transition, then advances
 * the Host a set number of frames and checks both the action's effect and the state the FSM
 * reached. The achievement and progression tests read global records (the SteamManager's
 * achievements and PlayerPrefs), so the achievement tests clear them first. The sound and run
 * tests call StartLevel, then use DemoLevel.FatherTrigger to enter a named state as the father,
 * walked with the D key, reaches a given x.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's PlayMaker actions run from a PlayMakerFSM state (sound layers among them), and the
/// progression kept as JSON in PlayerPrefs.
/// </summary>
public class PluginActionTests : GameTest
{
    [Fact]
    public void AFaderFadesThePanelsWidgetsInAndLeadsToTheNextState()
    {
        GameObject panel = new GameObject("Panel");
        UILabel label = new GameObject("Label").AddComponent<UILabel>();
        UISprite sprite = new GameObject("Sprite").AddComponent<UISprite>();
        label.transform.parent = panel.transform;
        sprite.transform.parent = panel.transform;

        PlayMakerFSM fsm = new GameObject("Menu").AddComponent<PlayMakerFSM>();
        FsmState fadeIn = fsm.AddState("FadeIn");
        NGUIFader fader = fadeIn.AddAction(new NGUIFader());
        // With recursive set, the fader reaches the label and the sprite under the panel, so the
        // alpha of both children changes.
        fader.NGUIGameobject = panel;
        fader.recursive = true;
        fader.speed = 2f;
        fader.finishEvent = new FsmEvent("FADED");
        // The fader raises FADED once alpha is full, and this transition then moves the FSM from
        // FadeIn to Shown.
        fadeIn.AddTransition("FADED", "Shown");
        fsm.AddState("Shown");

        // 2 alpha a second: half way after a quarter of a second (15 frames of 1/60 s).
        Host.Step(15);
        Assert.Equal(0.5f, label.alpha, 3);
        Assert.Equal(0.5f, sprite.alpha, 3);
        Assert.Equal("FadeIn", fsm.ActiveStateName);

        // 35 frames are about 0.58 s, so 2 alpha a second would give 1.17; the asserts show alpha
        // held at 1 and the state left.
        Host.Step(20);
        Assert.Equal(1f, label.alpha);
        Assert.Equal(1f, sprite.alpha);
        Assert.Equal("Shown", fsm.ActiveStateName);
    }

    [Fact]
    public void AReportedAchievementIsStoredAndTheStateFinishes()
    {
        // Clears the stored achievements so a status left by an earlier test cannot pass the
        // check.
        Achievements.ClearAllAchievements();
        PlayMakerFSM fsm = new GameObject("Shrine").AddComponent<PlayMakerFSM>();
        FsmState report = fsm.AddState("Report");
        report.AddAction(new ReportAchievement()).Achievement = Achievements.Achievement.Trinity;
        report.AddTransition("FINISHED", "Done");
        fsm.AddState("Done");

        Host.Step(1);

        Assert.True(SteamManager.sharedManager().GetAchievementStatus("Trinity"));
        Assert.Contains("Trinity", SteamManager.sharedManager().StoredAchievements);
        Assert.Equal("Done", fsm.ActiveStateName);
    }

    [Fact]
    public void ADestroyedFsmNoLongerHearsACharacterSwitch()
    {
        Achievements.ClearAllAchievements();
        SwitchSensitiveManager switches = new GameObject("Switches").AddComponent<SwitchSensitiveManager>();
        GameObject gone = SwitchGate(Achievements.Achievement.Raven);
        GameObject kept = SwitchGate(Achievements.Achievement.Bear);
        // This frame starts both gates in Wait, where each OnCharacterSwitch action listens for
        // the switch.
        Host.Step(1);

        // The destroyed gate leaves its state, so its action unsubscribes (OnExit).
        Object.Destroy(gone);
        Host.Step(1);
        // Only the kept gate still hears the switch, so Bear is reported and Raven stays unset.
        switches.SwitchToSon();

        Assert.True(SteamManager.sharedManager().GetAchievementStatus("Bear"));
        Assert.False(SteamManager.sharedManager().GetAchievementStatus("Raven"));
        Object.DestroyImmediate(kept);
    }

    [Fact]
    public void CompletedLevelsAreKeptAsJsonOnceEachAndSurviveAPrefsReload()
    {
        GameProgression.RegisterLevel("Level1");
        GameProgression.RegisterLevel("Level2");
        // The second Level1 is dropped, so the stored JSON array holds each name once, in order of
        // first registration.
        GameProgression.RegisterLevel("Level1");
        GameProgression.TrinityReached.Set(true);

        Assert.Equal("[\"Level1\",\"Level2\"]", PlayerPrefs.GetString("LevelsCompleted"));

        // PlayerPrefs read again from their file, as after a restart.
        Host.Reset(Application.persistentDataPath);
        Assert.Equal(2, GameProgression.LevelsCompleted.Get().Count);
        Assert.True(GameProgression.PlayedLevel("Level2"));
        Assert.False(GameProgression.PlayedLevel("Level3"));
        Assert.True(GameProgression.TrinityReached);
    }

    /// <summary>
    /// An FSM that waits for a switch to the son, then reports the achievement.
    /// </summary>
    static GameObject SwitchGate(Achievements.Achievement achievement)
    {
        GameObject gate = new GameObject("Gate");
        PlayMakerFSM fsm = gate.AddComponent<PlayMakerFSM>();
        FsmState wait = fsm.AddState("Wait");
        wait.AddAction(new OnCharacterSwitch()).OnSwitchToSon = new FsmEvent("SON");
        wait.AddTransition("SON", "Son");
        fsm.AddState("Son").AddAction(new ReportAchievement()).Achievement = achievement;
        return gate;
    }

    [Fact]
    public void ATriggersTwoSoundLayersFadeInOnTheirOwnSourcesAndALaterTriggerFadesOneOut()
    {
        StartLevel();
        // Play starts when the father reaches x 3; the Quiet trigger at x 8 enters Fade further
        // on.
        PlayMakerFSM sounds = DemoLevel.FatherTrigger("Sounds", 3f, "Play");
        FsmState play = sounds.AddState("Play");
        Layer(play, "Wind", 0.8f);
        Layer(play, "Music", 0.5f);
        sounds.gameObject.SetActive(true);
        PlayMakerFSM quiet = DemoLevel.FatherTrigger("Quiet", 8f, "Fade");
        FadeOutSoundOnLayer fadeOut = quiet.AddState("Fade").AddAction(new FadeOutSoundOnLayer());
        fadeOut.AudioLayer = "Wind";
        fadeOut.FadeOutTime = 0.5f;
        quiet.gameObject.SetActive(true);

        Host.SetKey(KeyCode.D, true);
        // AudioLayer_Music appears once Play has run, and the key is held for at most 300 frames.
        StepUntil(() => GameObject.Find("AudioLayer_Music") != null, 300);
        Host.SetKey(KeyCode.D, false);
        AudioSource wind = GameObject.Find("AudioLayer_Wind").GetComponent<AudioSource>();
        AudioSource music = GameObject.Find("AudioLayer_Music").GetComponent<AudioSource>();
        Assert.NotSame(wind, music);
        Assert.True(wind.isPlaying && music.isPlaying);

        // Half way up after half of the second's fade in, then at their volumes.
        Host.Step(30);
        // 30 frames are 0.5 s of the 1 s fade: 0.8 × 0.5 = 0.4 and 0.5 × 0.5 = 0.25.
        Assert.Equal(0.4f, wind.volume, 2);
        Assert.Equal(0.25f, music.volume, 2);
        Host.Step(40);
        Assert.Equal(0.8f, wind.volume);
        Assert.Equal(0.5f, music.volume);

        Host.SetKey(KeyCode.D, true);
        // Walking on reaches the Quiet trigger, and wind falling below 0.8 marks the start of its
        // fade out.
        StepUntil(() => wind.volume < 0.8f, 600);
        Host.SetKey(KeyCode.D, false);
        // 40 frames pass the 0.5 s fade (30 frames), so wind ends stopped at 0 while music keeps
        // its 0.5.
        Host.Step(40);
        Assert.Equal(0f, wind.volume);
        Assert.False(wind.isPlaying);
        Assert.Equal(0.5f, music.volume);
        Assert.True(music.isPlaying);
    }

    /// <summary>
    /// A looping clip played for ever on the layer, fading in over a second to volume.
    /// </summary>
    static void Layer(FsmState state, string layer, float volume)
    {
        PlaySoundOnLayer sound = state.AddAction(new PlaySoundOnLayer());
        sound.Samples = new[] { new AudioClip() };
        sound.Volume = volume;
        sound.FadeInTime = 1f;
        sound.PlayForever = true;
        sound.AudioLayer = layer;
    }

    [Fact]
    public void AStopTriggerEndsAnAutoRunAndGivesTheFatherBackHisControls()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        Transform far = new GameObject("Far").transform;
        far.position = new Vector3(40f, 0f, 0f);
        // Reaching x 2 starts an auto run toward Far at x 40, which takes the father's controls
        // away.
        PlayMakerFSM run = DemoLevel.FatherTrigger("Run", 2f, "Run");
        CharacterRun autoRun = run.AddState("Run").AddAction(new CharacterRun());
        autoRun.RunAction = CharacterRun.Action.AutoRun;
        autoRun.TargetPosition = far;
        run.gameObject.SetActive(true);
        PlayMakerFSM stop = DemoLevel.FatherTrigger("Stop", 8f, "Stop");
        stop.AddState("Stop").AddAction(new CharacterRun()).RunAction = CharacterRun.Action.Stop;
        stop.gameObject.SetActive(true);

        Host.SetKey(KeyCode.D, true);
        // D is released once control is taken, so only the auto run carries him on to the Stop
        // trigger.
        StepUntil(() => !father.IsControlled(), 300);
        Host.SetKey(KeyCode.D, false);
        StepUntil(() => stop.ActiveStateName == "Stop", 600);
        Host.Step(120);

        Assert.True(father.IsControlled());
        Assert.False(father.isFollowing);
        // Ending between 7 and 12, near the Stop trigger at 8 and far short of 40, shows that the
        // stop cut the run short.
        Assert.True(father.transform.position.x > 7f && father.transform.position.x < 12f, "at " + father.transform.position.x);
    }
}
