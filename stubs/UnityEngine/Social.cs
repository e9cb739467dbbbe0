// Stand-in for Unity: Social (Game Center): the local user is never signed in; reported scores are kept; no achievements.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
    }

    public interface IAchievement
    {
    }

    public interface IAchievementDescription
    {
    }

    internal sealed class LocalUser : ILocalUser
    {
        public bool authenticated
        {
            get { return false; }
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly ILocalUser s_LocalUser = new LocalUser();
        static readonly Dictionary<string, long> s_Scores = new Dictionary<string, long>();

        internal static void Reset()
        {
            s_Scores.Clear();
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

        /// <summary>
        /// None: nothing reports achievement progress here.
        /// </summary>
        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(new IAchievement[0]);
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
