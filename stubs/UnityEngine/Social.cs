// Stand-in for Unity: Social (Game Center): the local user is never signed in; reported scores and achievements are kept and handed back.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }

        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);

        bool authenticated { get; }

        bool underage { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }

        double percentCompleted { get; set; }

        bool completed { get; }

        void ReportProgress(Action<bool> callback);
    }

    public interface IAchievementDescription
    {
        string id { get; set; }

        string title { get; }
    }

    internal sealed class LocalUser : ILocalUser
    {
        public string userName
        {
            get { return ""; }
        }

        public string id
        {
            get { return ""; }
        }

        /// <summary>
        /// There is no Game Center here: signing in fails.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }

        public bool authenticated
        {
            get { return false; }
        }

        public bool underage
        {
            get { return false; }
        }
    }

    internal sealed class Achievement : IAchievement
    {
        public string id { get; set; }

        public double percentCompleted { get; set; }

        public bool completed
        {
            get { return percentCompleted >= 100.0; }
        }

        public void ReportProgress(Action<bool> callback)
        {
            Social.ReportProgress(id, percentCompleted, callback);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        internal static bool s_ShowCompletionBanner;

        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
            s_ShowCompletionBanner = value;
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly ILocalUser s_LocalUser = new LocalUser();
        static readonly Dictionary<string, long> s_Scores = new Dictionary<string, long>();
        static readonly Dictionary<string, Achievement> s_Achievements = new Dictionary<string, Achievement>();

        internal static void Reset()
        {
            s_Scores.Clear();
            s_Achievements.Clear();
        }

        public static ILocalUser localUser
        {
            get { return s_LocalUser; }
        }

        /// <summary>
        /// Keeps the score as the board's latest.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            s_Scores[board] = score;
            if (callback != null)
            {
                callback(true);
            }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            s_Achievements[achievementID] = new Achievement { id = achievementID, percentCompleted = progress };
            if (callback != null)
            {
                callback(true);
            }
        }

        /// <summary>
        /// The achievements reported so far.
        /// </summary>
        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(new List<IAchievement>(s_Achievements.Values).ToArray());
        }

        /// <summary>
        /// No descriptions: there is no Game Center configuration here.
        /// </summary>
        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            callback(new IAchievementDescription[0]);
        }
    }
}
