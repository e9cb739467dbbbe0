// Stand-in for Unity: Application, the levels the host registered (loaded by index or name), the data folders and the platform.
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        internal static int s_LoadedLevel;
        internal static string s_LoadedLevelName = "";
        internal static string s_PersistentDataPath;

        /// <summary>
        /// The index of the level loaded last.
        /// </summary>
        public static int loadedLevel
        {
            get { return s_LoadedLevel; }
        }

        public static string loadedLevelName
        {
            get { return s_LoadedLevelName; }
        }

        /// <summary>
        /// The number of levels the host registered.
        /// </summary>
        public static int levelCount
        {
            get { return Host.s_Levels.Count; }
        }

        /// <summary>
        /// Loads the level at the end of this frame: everything not kept with DontDestroyOnLoad goes.
        /// </summary>
        public static void LoadLevel(int index)
        {
            Host.RequestLoad(index, index.ToString());
        }

        public static void LoadLevel(string name)
        {
            Host.RequestLoad(Host.LevelIndex(name), name);
        }

        /// <summary>
        /// Loads the level at the end of a frame in which allowSceneActivation is true.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(int index)
        {
            return Host.RequestLoadAsync(index, index.ToString());
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return Host.RequestLoadAsync(Host.LevelIndex(levelName), levelName);
        }

        /// <summary>
        /// The folder PlayerPrefs and saves live in, set by Host.Reset.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-prefs-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        internal static NetworkReachability s_InternetReachability;

        /// <summary>
        /// What the host reports of the network (Host.SetInternetReachability); none after a reset.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            get { return s_InternetReachability; }
        }
    }
}
