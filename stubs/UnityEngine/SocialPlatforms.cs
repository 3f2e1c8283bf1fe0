// Stand-in for Unity's social API (UnityEngine.Social and UnityEngine.SocialPlatforms): platforms
// keep reported scores and achievement progress in memory only; nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        string leaderboardID { get; set; }
        long value { get; set; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }

    public interface ISocialPlatform
    {
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }

    /// <summary>A score kept in memory for the single local player.</summary>
    public class Score : IScore
    {
        public Score(string leaderboardID, long value, DateTime date, int rank = 1)
        {
            this.leaderboardID = leaderboardID;
            this.value = value;
            this.date = date;
            this.rank = rank;
        }

        public string leaderboardID { get; set; }
        public long value { get; set; }
        public DateTime date { get; private set; }
        public string formattedValue { get { return value.ToString(); } }
        public int rank { get; private set; }
    }

    /// <summary>Achievement progress in percent; completed from 100 on.</summary>
    public class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return percentCompleted >= 100.0; } }
    }

    /// <summary>
    /// The default platform, like Unity's local one: every reported score is kept per leaderboard
    /// (in report order) and achievement progress per id (the highest reported value).
    /// </summary>
    public class Local : ISocialPlatform
    {
        protected readonly Dictionary<string, List<Score>> scores = new Dictionary<string, List<Score>>();
        protected readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

        public virtual void ReportScore(long score, string board, Action<bool> callback)
        {
            board = board ?? string.Empty;
            if (!scores.TryGetValue(board, out List<Score> list))
            {
                list = new List<Score>();
                scores[board] = list;
            }
            list.Add(new Score(board, score, DateTime.Now));
            callback?.Invoke(true);
        }

        public virtual void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievementID = achievementID ?? string.Empty;
            if (!achievements.TryGetValue(achievementID, out Achievement achievement))
            {
                achievement = new Achievement { id = achievementID, percentCompleted = progress };
                achievements[achievementID] = achievement;
            }
            achievement.percentCompleted = Math.Max(achievement.percentCompleted, progress);
            callback?.Invoke(true);
        }

        public virtual void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(achievements.Values.ToArray<IAchievement>());
        }

        public virtual void ShowLeaderboardUI()
        {
        }

        /// <summary>The kept scores of a board, best (highest) first; empty if none.</summary>
        protected List<Score> BestFirst(string board)
        {
            if (board == null || !scores.TryGetValue(board, out List<Score> list))
            {
                return new List<Score>();
            }
            return list.OrderByDescending(s => s.value).ToList();
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>Game Center stand-in: keeps reports in memory like the local platform.</summary>
    public class GameCenterPlatform : Local
    {
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform active;

        /// <summary>The platform the static calls go to; a Local one until another is set.</summary>
        public static ISocialPlatform Active
        {
            get { return active ??= new Local(); }
            set { active = value; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }
    }
}
