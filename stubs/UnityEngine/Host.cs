// Stand-in for Unity: the host's side of the engine (what the player executable does): reset, levels, input, stepping frames, quitting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<KeyValuePair<string, Action>> s_Levels = new List<KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, Func<GameObject>> s_Prefabs = new Dictionary<string, Func<GameObject>>();
        internal static bool s_InFrame;
        internal static bool s_DeferAwake;
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<AsyncOperation> s_AsyncLoads = new List<AsyncOperation>();
        static int s_PendingLevel = -1;
        static bool s_Quit;
        static string s_TempFolder;
        static GameObject s_MouseDownTarget;

        /// <summary>
        /// The real seconds one Step lasts (1/60 by default).
        /// </summary>
        public static float FrameTime { get; set; } = 1f / 60f;

        /// <summary>
        /// Destroys every object and clears levels, input, coroutines and time; PlayerPrefs are read again
        /// from the folder (a new temporary folder when null).
        /// </summary>
        public static void Reset(string persistentDataPath = null)
        {
            foreach (GameObject go in GameObject.s_All)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            GameObject.s_All.Clear();
            MonoBehaviour.s_All.Clear();
            Coroutine.s_Running.Clear();
            s_Levels.Clear();
            s_Prefabs.Clear();
            s_Destroys.Clear();
            s_AsyncLoads.Clear();
            s_PendingLevel = -1;
            s_InFrame = false;
            s_DeferAwake = false;
            s_Quit = false;
            s_MouseDownTarget = null;
            FrameTime = 1f / 60f;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.s_LoadedLevel = 0;
            Application.s_LoadedLevelName = "";
            Application.s_InternetReachability = NetworkReachability.NotReachable;
            Resources.Reset();
            Social.Reset();

            bool temporary = persistentDataPath == null;
            if (temporary)
            {
                persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-prefs-" + Guid.NewGuid().ToString("N"));
            }
            if (s_TempFolder != null && s_TempFolder != persistentDataPath)
            {
                if (Directory.Exists(s_TempFolder))
                {
                    Directory.Delete(s_TempFolder, true);
                }
                s_TempFolder = null;
            }
            if (temporary)
            {
                s_TempFolder = persistentDataPath;
            }
            Directory.CreateDirectory(persistentDataPath);
            Application.s_PersistentDataPath = persistentDataPath;
            PlayerPrefs.Load(persistentDataPath);
        }

        /// <summary>
        /// Adds a level; its index is its place in registration order. Loading it runs the builder.
        /// </summary>
        public static void RegisterLevel(string name, Action build)
        {
            s_Levels.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>
        /// Adds a prefab that Resources.Load(name) gives. The builder makes it, inactive, the first time it is
        /// asked for.
        /// </summary>
        public static void RegisterPrefab(string name, Func<GameObject> build)
        {
            s_Prefabs[name] = build;
        }

        /// <summary>
        /// Runs frames of FrameTime seconds each: input edges, Start, FixedUpdate and physics per fixed step,
        /// Update, coroutines, animation, LateUpdate, particle collisions, OnPostRender, OnGUI, end-of-frame
        /// coroutines, destroys, level loads.
        /// </summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                s_InFrame = true;
                try
                {
                    Frame();
                }
                finally
                {
                    s_InFrame = false;
                }
            }
        }

        static void Frame()
        {
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            RunStarts();
            SendMouseEvents();
            float fixedStep = Time.fixedDeltaTime;
            while (fixedStep > 0f && Time.s_FixedTime + fixedStep <= Time.s_Time + 1e-6)
            {
                Time.s_FixedTime += fixedStep;
                Time.s_InFixedStep = true;
                try
                {
                    Broadcast("FixedUpdate");
                    Physics.Simulate(fixedStep);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }
            RunStarts();
            Broadcast("Update");
            Coroutine.ResumeFrame();
            Animation.TickAll(Time.deltaTime);
            Broadcast("LateUpdate");
            ParticleSystem.SendCollisions();
            Camera.SendPostRender();
            Broadcast("OnGUI");
            Coroutine.ResumeEndOfFrame();
            RunDestroys();
            RunLevelLoads();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in MonoBehaviour.s_All.ToArray())
            {
                if (!b.m_Started && b.m_Awoken && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    IEnumerator routine = Messages.Send(b, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        Coroutine.Start(b, routine, "Start");
                    }
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in MonoBehaviour.s_All.ToArray())
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    Messages.Send(b, message);
                }
            }
        }

        /// <summary>
        /// OnMouseDown to the collider under the mouse (seen from the main camera) when button 0 goes down,
        /// OnMouseUp to the same object when it comes up.
        /// </summary>
        static void SendMouseEvents()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Camera camera = Camera.main;
                RaycastHit hit;
                if (camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider != null)
                {
                    s_MouseDownTarget = hit.collider.gameObject;
                    s_MouseDownTarget.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                }
            }
            if (Input.GetMouseButtonUp(0) && s_MouseDownTarget != null)
            {
                GameObject target = s_MouseDownTarget;
                s_MouseDownTarget = null;
                target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.Now + delay));
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 10; round++)
            {
                List<KeyValuePair<Object, double>> due = s_Destroys.FindAll(d => d.Value <= Time.s_Time + 1e-6);
                if (due.Count == 0)
                {
                    return;
                }
                s_Destroys.RemoveAll(d => d.Value <= Time.s_Time + 1e-6);
                foreach (KeyValuePair<Object, double> d in due)
                {
                    Object.DestroyNow(d.Key);
                }
            }
        }

        internal static int LevelIndex(string name)
        {
            return s_Levels.FindIndex(l => l.Key == name);
        }

        /// <summary>
        /// Loads at the end of the current frame, or at once when no frame is running.
        /// </summary>
        internal static void RequestLoad(int index, string label)
        {
            if (index < 0 || index >= s_Levels.Count)
            {
                Debug.LogError("Level '" + label + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (s_InFrame)
            {
                s_PendingLevel = index;
            }
            else
            {
                LoadNow(index);
            }
        }

        internal static AsyncOperation RequestLoadAsync(int index, string label)
        {
            AsyncOperation operation = new AsyncOperation();
            if (index < 0 || index >= s_Levels.Count)
            {
                Debug.LogError("Level '" + label + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
                return operation;
            }
            operation.m_Level = index;
            s_AsyncLoads.Add(operation);
            return operation;
        }

        static void RunLevelLoads()
        {
            if (s_PendingLevel >= 0)
            {
                int index = s_PendingLevel;
                s_PendingLevel = -1;
                LoadNow(index);
            }
            foreach (AsyncOperation operation in s_AsyncLoads.ToArray())
            {
                if (operation.allowSceneActivation)
                {
                    s_AsyncLoads.Remove(operation);
                    LoadNow(operation.m_Level);
                    operation.isDone = true;
                }
            }
        }

        /// <summary>
        /// Destroys what is not kept with DontDestroyOnLoad, runs the level's builder (Awake and OnEnable come
        /// after it, as when a scene file is read), then sends OnLevelWasLoaded(index).
        /// </summary>
        static void LoadNow(int index)
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (!go.m_Destroyed && (object)go.transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                {
                    Object.DestroyNow(go);
                }
            }
            Application.s_LoadedLevel = index;
            Application.s_LoadedLevelName = s_Levels[index].Key;
            s_DeferAwake = true;
            try
            {
                s_Levels[index].Value();
            }
            finally
            {
                s_DeferAwake = false;
            }
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if ((object)go.transform.m_Parent == null)
                {
                    go.AwakeTree();
                }
            }
            foreach (MonoBehaviour b in MonoBehaviour.s_All.ToArray())
            {
                if (b.m_Awoken && !b.m_Destroyed && b.gameObject.activeInHierarchy)
                {
                    Messages.Send(b, "OnLevelWasLoaded", index);
                }
            }
        }

        public static void SetKey(KeyCode key, bool held)
        {
            Input.SetHeld(key, held);
        }

        /// <summary>
        /// Releases every key and mouse button and lifts all touches.
        /// </summary>
        public static void ReleaseAll()
        {
            Input.ReleaseAll();
        }

        public static void SetMouse(Vector3 position)
        {
            Input.s_MousePosition = position;
        }

        /// <summary>
        /// Holds or releases mouse button 0 (left), 1 (right) or 2 (middle).
        /// </summary>
        public static void SetMouseButton(int button, bool held)
        {
            Input.SetHeld(KeyCode.Mouse0 + button, held);
        }

        /// <summary>
        /// The touches Input reports from the next frame on, as given (phases included).
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            Input.s_Touches = (Touch[])touches.Clone();
        }

        /// <summary>
        /// What Application.internetReachability reports until the next Reset.
        /// </summary>
        public static void SetInternetReachability(NetworkReachability reachability)
        {
            Application.s_InternetReachability = reachability;
        }

        /// <summary>
        /// The device SystemInfo reports until the next Reset (a desktop after it), as the engine's
        /// player on a phone reports the phone.
        /// </summary>
        public static void SetDeviceType(DeviceType type)
        {
            SystemInfo.s_DeviceType = type;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.s_Width = width;
            Screen.s_Height = height;
        }

        /// <summary>
        /// Sends OnApplicationPause(paused) to the active behaviours, as when the app goes to or comes back
        /// from the background.
        /// </summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in MonoBehaviour.s_All.ToArray())
            {
                if (b.m_Awoken && !b.m_Destroyed && b.gameObject.activeInHierarchy)
                {
                    Messages.Send(b, "OnApplicationPause", paused);
                }
            }
        }

        /// <summary>
        /// Sends OnApplicationQuit to the active behaviours and saves PlayerPrefs (once until the next Reset).
        /// </summary>
        public static void Quit()
        {
            if (s_Quit)
            {
                return;
            }
            s_Quit = true;
            foreach (MonoBehaviour b in MonoBehaviour.s_All.ToArray())
            {
                if (b.m_Awoken && !b.m_Destroyed && b.gameObject.activeInHierarchy)
                {
                    Messages.Send(b, "OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
        }
    }
}
