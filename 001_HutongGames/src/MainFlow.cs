/*
 * Per-scene controller that sets up the scene and then drives the characters, input and camera
 * each frame. Awake records the static instance, sets landscape rotation, registers the level, and
 * creates helper components. Start runs the Initialization coroutine: it sets up input, spawn
 * points, camera, death and level managers, waits four frames, starts the level and sets
 * Initialized. After that, Update and LateUpdate call the custom update methods of both characters
 * and the camera, so their per-frame work runs from here. It also counts play time, handles
 * multi-touch level shortcuts, rate popups, pausing through timeScale, and local notifications
 * scheduled from progression whenever the app goes to the background.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MainFlow : MonoBehaviour 
{
   
    	
	/// <summary>
	/// Set in Awake to the most recently awoken MainFlow. GetInstance returns null before any Awake
	/// has run.
	/// </summary>
	private static MainFlow instance = null;
	
	public static MainFlow GetInstance()
	{
		return instance;
	}
	
    private InputManager inputManager;
	
    /// <summary>
    /// Toggled only by SwitchPause. While it is true, Update stops before the touch shortcuts,
    /// input and character updates.
    /// </summary>
    private bool paused;
    
    /// <summary>
    /// Static seconds counter that carries over between scenes. Update rolls it into whole minutes
    /// of TotalPlayTime.
    /// </summary>
    private static float _playTime;
    
    [NonSerialized]
    public bool pixelFlightCamOn = false; 

    private SpawnPoint[] spawnPoints;

    /// <summary>
    /// Stored through OneGamePrefab, so the key is registered and included in GetSavedData.
    /// TimesStarted and TimesCompleted use PlayerPrefs directly instead. The setter passes false,
    /// so an increment does not trigger a cloud save.
    /// </summary>
    public static int TotalPlayTime
    {
        get
        {
            return OneGamePrefab.Get<int>("TotalPlayTime", 0);
        }
        set
        {
            OneGamePrefab.Set<int>("TotalPlayTime", value, false);
        }
    }
    public static int TimesStarted
    {
        get
        {
            return PlayerPrefs.GetInt("TimesStarted", 0);
        }
        set
        {
            PlayerPrefs.SetInt("TimesStarted", value);
        }
    }
    public static int TimesCompleted
    {
        get
        {
            return PlayerPrefs.GetInt("TimesCompleted", 0);
        }
        set
        {
            PlayerPrefs.SetInt("TimesCompleted", value);
        }
    }

    public static bool UseTransitionScene
    {
        get
        {
            return true;
        }
    }

	public static bool UseAsyncLoading
	{
		get 
		{
			return false;
		}
	}

    public bool fadeFromWhite = false;
    
    public UniversalInputManager.InputType InputType = UniversalInputManager.InputType.Keyboard;
    
    /// <summary>
    /// Passed to LevelManager.Initialize together with fadeFromWhite.
    /// </summary>
    public float mFadeInLevelDuration = 3.0f;

    /// <summary>
    /// Occurs when application pause state changes
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        // Notifications are rebuilt every time the app moves to the background.
        if (paused)
        {
            // Set up local notifications
            SetUpNotifications();
        }
    }

    private void OnMuteSwitchStateReturned(bool isMuted)
    {
        Analytics.ReportState(Analytics.Counters.PlayMuted, isMuted, "Value");
    }

    void Awake () 
    {
        if( fadeFromWhite )
            CameraFade.SetColor(1.0f, 1.0f);
        
        PlatformerController.SetSwitchingBlock(false, true);
        JumpSkill.Enabled = true;

        // Initialized is static, so it is reset here to make this scene's Update wait for its own
        // Initialization coroutine.
        Initialized = false;
        instance = this;
        
        TestFlight.TakeOff("YOUR_TESTFLIGHT_APP_TOKEN");
        MenuController.DisablePopups();
        HeadsetDetector.Start();

        HeadsetDetector.OnMuteSwitchStateReturned += OnMuteSwitchStateReturned;
        HeadsetDetector.RequestMuteSwitchState();

        OnSceneStart();
        
        AudioListener.volume = 0f;
        // AutoRotation with both portrait flags turned off lets the screen turn only between the
        // two landscape orientations.
        Screen.orientation = ScreenOrientation.AutoRotation;
		
		//Ipad mini should be landscape as well
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToLandscapeLeft = true;

		//Its landscape game
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.autorotateToPortrait = false;

		UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		
		// The level's name counts as completed as soon as the scene awakes. The save slot records
		// the level's build index.
		GameProgression.RegisterLevel(Application.loadedLevelName);
		SaveSlotManager.sharedManager().SetCurrentSlotLastLevel(Application.loadedLevel);
        new ConfigurationManager();

        CameraFade.SetColor(0, 1);
		// A LevelPersistentData object is created, as a child of this object, only when the scene
		// has none.
		if (FindObjectOfType(typeof(LevelPersistentData)) == null)
		{
			GameObject lpd = new GameObject("LPD");
			lpd.transform.parent = transform;
			lpd.AddComponent<LevelPersistentData>();
		}
		else if (LevelPersistentData.GetInstance() == null)
		{

		}
		gameObject.AddComponent<UniversalInputManager>();
        gameObject.AddComponent<UniversalInput>();
    }
	
	void Start ()
    {
        // Setup runs as a coroutine so it can wait frames before starting the level.
        StartCoroutine(Initialization());
	}

    IEnumerator Initialization()
    {
        Debug.Log("MAIN FLOW INITIALIZATION");
        InputType = UniversalInputManager.InputType.Keyboard;

        inputManager = InputManager.CreateInputManager(InputType);

        // Runs only while spawnPoints is still null. Spawn points are started from the last
        // element FindObjectsOfType returned to the first.
        if (spawnPoints == null)
        {
            spawnPoints = FindObjectsOfType(typeof(SpawnPoint)) as SpawnPoint[];
            for(int i = spawnPoints.Length-1; i>=0;i--)
                spawnPoints[i].Startup();
        }

        GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
        CameraController cameraController = camera.GetComponent<CameraController>();
        
        if (!cameraController)
        {
            Debug.Log("No camera controller was added to the camera");
        }
        else
        {
            cameraController.Startup();
        }
        
        // Places the scrolling camera at the controlled character's x and y before the camera
        // switches to that character.
        if (CameraController.GetInstance().GetCameraScrolling() != null)
        {
            CameraController.GetInstance().GetCameraScrolling().SetPosition(new Vector2(PlatformerController.GetControlled().myTransform.position.x, PlatformerController.GetControlled().myTransform.position.y));
        }
        CameraController.GetInstance().SwitchToCharacter(PlatformerController.GetControlled());

        DeathManager deathManager = gameObject.AddComponent<DeathManager>();

        // On failure the coroutine ends with Initialized still false, so Update returns at once on
        // every frame.
        if (!deathManager.Initialize())
        {
			Debug.Log("Death manager initialization went wrong.");
            yield break;
        }

        LevelManager levelManager = gameObject.AddComponent<LevelManager>();
        levelManager.Initialize(mFadeInLevelDuration, fadeFromWhite);

        // Each `yield return 0` waits one frame, so StartLevel runs four frames after the death
        // manager is set up.
        for (int i = 0; i < 4; i++)
        {
            yield return 0;
        }

		levelManager.StartLevel();

        // Only from here on does Update reach play-time counting, input and character updates.
        Initialized = true;
	}
	
	void Update () 
    {
		if (!Initialized) return;
        if (Input.touchCount == 3)
        {
            if (Input.GetTouch(2).phase == TouchPhase.Began)
            {
                Achievements.Report(Achievements.Achievement.EnemyDefeat, 100);
            }
        }
        
        // Worked example: at 60 fps deltaTime is about 0.0167, so the counter passes 60 after
        // about 3601 frames. One minute is added and the remainder is dropped. While paused,
        // timeScale is 0, so deltaTime is 0 and nothing accrues.
        _playTime += Time.deltaTime;
        if (_playTime > 60)
        {
            
            TotalPlayTime++;
            _playTime = 0;
        }
        
        if (paused) return;

        // Each new fifth finger adds one to quickSkipCounter. Lifting all fingers resets it, so
        // the taps must be made while at least one finger stays down. A new fourth touch then acts
        // on the count: 10 moves to the next level, and 13, 15 and 18 load the named scenes.
        if (Input.touchCount == 5)
        {
            if (Input.GetTouch(4).phase == TouchPhase.Began) quickSkipCounter++;
        }
            
        if (quickSkipCounter == 10 && Input.touchCount == 4)
        {
            if (Input.GetTouch(3).phase == TouchPhase.Began) LevelManager.GetInstance().NextLevel(false);
        }
        
        if (quickSkipCounter == 13 && Input.touchCount == 4)
        {
            if (Input.GetTouch(3).phase == TouchPhase.Began) LevelManager.LoadLevel("38_Shrine_Narwal");
        }
        
        if (quickSkipCounter == 15 && Input.touchCount == 4)
        {
            if (Input.GetTouch(3).phase == TouchPhase.Began) LevelManager.LoadLevel("AllSkillsTest");
        }
        
        if (quickSkipCounter == 18 && Input.touchCount == 4)
        {
            if (Input.GetTouch(3).phase == TouchPhase.Began) LevelManager.LoadLevel("Credits");
        }
        
        if (Input.touchCount == 0) 
        {
            quickSkipCounter = 0;
        }
        
        // Input is updated first, then the controlled character, then the other one.
        inputManager.Update();
        PlatformerController.GetControlled().CustomUpdate();
        PlatformerController.GetOther(PlatformerController.GetControlled()).CustomUpdate();
	}

    void LateUpdate()
    {

        if (paused && !Initialized) return;

        // Same character order as Update, with the camera updated last.
        PlatformerController.GetControlled().CustomLateUpdate();
        PlatformerController.GetOther(PlatformerController.GetControlled()).CustomLateUpdate();
        CameraController.GetInstance().CustomLateUpdate();
    }
    
    public int quickSkipCounter = 0;

    /// <summary>
    /// Any nonzero stored int counts as rated.
    /// </summary>
    private static bool GameRated
    {
        get
        {
            return !(PlayerPrefs.GetInt("GameRated", 0) == 0);
        }
        set
        {
            PlayerPrefs.SetInt("GameRated", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Persisted map of popup indexes, stored as strings, that have already been recorded, each set
    /// to true.
    /// </summary>
    private static PlayerPrefAdv<Dictionary<string, object>> RatePopupsShown = new PlayerPrefAdv<Dictionary<string, object>>("RatePopupsShown");

    /// <summary>
    /// Records a rate popup and picks its variant (if the game has not been rated previously and if there is an internet connection)
    /// </summary>
    public static void ShowRatePopup(int index)
    {
        // Nothing is recorded once the game is rated or while there is no network.
        if (GameRated || Application.internetReachability == NetworkReachability.NotReachable) return;

        Dictionary<string, object> ratePopups = RatePopupsShown;

        // The map is persisted, so each index is recorded only once across sessions. For example,
        // index 0 is stored under the key "0".
        if (ratePopups.ContainsKey(index.ToString())) return;

        ratePopups.Add(index.ToString(), true);
        RatePopupsShown.Set(ratePopups);

        string[] popVariants = { "a", "b", "c" };
        // For example, index 1 gives "Rate2_" followed by a, b or c, each equally likely.
        string currentPopupVariant = "Rate" + (index + 1) + "_" + popVariants[UnityEngine.Random.Range(0, popVariants.Length)];
    }
    
    private static void OnRateVewReturn(string button)
    {
        // Only the "Rate" button marks the game as rated, which stops every later ShowRatePopup.
        if (button == "Rate")
        {
            GameRated = true;
        }
    }
    
    /// <summary>
    /// A timeScale of 0 also stops time-based code, including the play-time counter in Update.
    /// </summary>
    public void SwitchPause()
    {
        if (paused)
        {
            Time.timeScale = 1.0f;

        }
        else
        {
            Time.timeScale = 0.0f;
        }
        paused = !paused;
    }
    
    public static class Social
    {
        public static bool Authenticated { get; set; }
        
        public static void OnAuthentication(bool succeed)
        {
            TestFlight.Log("Authentication succeeded: {0}", succeed);
            Authenticated = succeed;
            // Loads the achievement descriptions first. In the callback it loads the player's
            // achievements and reports AllAchievements when both lists have the same length.
            UnityEngine.Social.LoadAchievementDescriptions(AchievementDescriptionsLoaded);
        }

        static private void AchievementDescriptionsLoaded(UnityEngine.SocialPlatforms.IAchievementDescription[] descriptions)
        {
            UnityEngine.Social.LoadAchievements((UnityEngine.SocialPlatforms.IAchievement[] ach) => {
                Debug.Log("Achievements:" +descriptions.Length+" Completed:"+ach.Length);
                if (ach.Length == descriptions.Length)
                {
                    Analytics.ReportState(Analytics.Counters.AllAchievements);
                }
            });
        }
    }
    
    void OnApplicationQuit() { OnGameQuit(); }    
    
    public static void OnGameQuit()
    {
        Analytics.ReportState(Analytics.Counters.QuitGame);
    }

    public void SwitchInput(UniversalInputManager.InputType type)
    {
        // The new manager replaces the old one and is used by Update from the next frame.
        inputManager = InputManager.CreateInputManager(type);
        
        HUDManager.HideArrow();
    }

    public static void OnSceneStart()
    {
		// Awake calls this on every scene start, so levels are unlocked before the scene-start
		// report is sent.
		LevelManager.UnlockLevels();
        Analytics.ReportState(Analytics.Counters.SceneStarted);
    }

    public static void SetUpNotifications()
    {
        // Clearing first keeps repeated pauses from piling up duplicate notifications.
        RenronexExtentions.ClearLocalNotifications();
        // Current local time
        var timeNow = DateTime.Now;
        // Time + 3 days
        var timeRangePlus3 = timeNow.AddDays(3);
        // 8PM time in current time zone
        var timePlus3WorkTime = new DateTime(timeRangePlus3.Year,
                                             timeRangePlus3.Month,
                                             timeRangePlus3.Day,
                                             20, 0, 0);
        // 8Pm UTC time stamp
        var timeStampPlus3UTC = timePlus3WorkTime.ToUniversalTime();
        // Variants
        string[] variants = new string[]{"",};
        // Log
        TestFlight.Log("Trinity Reached: {0}", GameProgression.TrinityReached.Get());
        // Setup notifications
        if (!GameProgression.TrinityReached)
        {
            // The first unreached milestone, checked in the order Trinity, Raven, Bear, Narwal,
            // picks the text pool. For example, Trinity and Raven reached but Bear not gives the
            // Push3 pool. With all four reached, the Push5 pool is used.
            variants = new string[]{"Push1_a",};
        }
        else if (!GameProgression.RavenReached)
        {
            variants = new string[]{"Push2_a", "Push2_b"};
        }
        else if (!GameProgression.BearReached)
        {
            variants = new string[]{"Push3_a", "Push3_b"};
        }
		else if (!GameProgression.NarwalReached)
		{
			variants = new string[]{"Push4_a", "Push4_b", "Push4_c"};
		}
		else
		{
            variants = new string[]{"Push5_a", "Push5_b"};
		}
        Debug.Log(variants[0] + " " + GameProgression.BearReached.Get());

        // Before Narwal, the first two notifications fire 3 and 10 days from now, and the loop
        // adds one each week starting at 17 days.
        if (!GameProgression.NarwalReached)
        {
            RenronexExtentions.ScheduleLocalNotification(ToUnixTime(timeStampPlus3UTC), GetRandom(variants), 1);
            RenronexExtentions.ScheduleLocalNotification(ToUnixTime(timeStampPlus3UTC.AddDays(7)), GetRandom(variants), 1);
            // Here 7 * (i + 2) runs from 14 to 77 days after the base time, which is 17 to 80 days
            // from now. That makes 12 notifications in this branch.
            for (int i = 0; i < 10; i++)
            {
                RenronexExtentions.ScheduleLocalNotification(ToUnixTime(timeStampPlus3UTC.AddDays(7 * (i + 2))), GetRandom(variants), 1);
            }
        }
        else
        {
			// 7 * 3 + 4 = 25 days after the base time, which is 28 days from now. The loop adds one
			// each week starting at 3 + 56 = 59 days.
			RenronexExtentions.ScheduleLocalNotification(ToUnixTime(timeStampPlus3UTC.AddDays(7 * 3 + 4)), GetRandom(variants), 1);
            // Here 7 * (i + 8) runs from 56 to 119 days after the base time, which is 59 to 122
            // days from now. That makes 11 notifications in this branch.
            for (int i = 0; i < 10; i++)
            {
                RenronexExtentions.ScheduleLocalNotification(ToUnixTime(timeStampPlus3UTC.AddDays(7 * (i + 8))), GetRandom(variants), 1);
            }
        }
    }
    public static string GetRandom(string[] strings)
    {
        // Unity's integer Random.Range excludes its upper bound, so each index is equally likely.
        // The array must not be empty.
        string returnValue = strings[UnityEngine.Random.Range(0, strings.Length)];
        return returnValue;
    }
    public static int ToUnixTime(DateTime date)
    {
        // The subtraction ignores DateTimeKind, so the date must already be UTC, as
        // SetUpNotifications passes it. For example, epoch plus one day gives 86400.
        // Convert.ToInt32 rounds the seconds and throws OverflowException when they exceed the
        // Int32 range.
        var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return Convert.ToInt32((date - epoch).TotalSeconds);
    }
    
    /// <summary>
    /// Static, so it is shared across scenes. Awake resets it and Initialization sets it when it
    /// finishes.
    /// </summary>
    public static bool Initialized
    {
        get;
        private set;
    }
}
