// Stand-in for the Google Play Games SDK (PlayGamesPlatform): a single local player, scores and
// achievements kept in memory only; the Show*UI calls print what they would show.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local, ISocialPlatform
    {
        static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }

        /// <summary>The instance, created on first use.</summary>
        public static PlayGamesPlatform Instance
        {
            get { return instance ??= new PlayGamesPlatform(); }
        }

        /// <summary>Creates the instance if needed (the configuration has no settings here).</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance ??= new PlayGamesPlatform();
        }

        /// <summary>Makes the instance Social.Active and returns it.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// Answers from the scores reported to this leaderboard: TopScores gives at most rowCount
        /// of them, best first; PlayerCentered gives the player's best. Not valid when none.
        /// </summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount,
            LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            List<Score> best = BestFirst(leaderboardId);
            int rows = start == LeaderboardStart.PlayerCentered ? 1 : Math.Max(rowCount, 0);
            IScore[] result = best.Take(rows)
                .Select((s, i) => (IScore)new Score(s.leaderboardID, s.value, s.date, i + 1))
                .ToArray();
            callback?.Invoke(new LeaderboardScoreData(leaderboardId, result, (ulong)best.Count));
        }

        public override void ShowLeaderboardUI()
        {
            Console.WriteLine("[Google Play Games] all leaderboards");
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            List<Score> best = BestFirst(leaderboardId);
            string rows = best.Count == 0
                ? "no scores yet"
                : string.Join(", ", best.Select((s, i) => (i + 1) + ". " + s.formattedValue));
            Console.WriteLine("[Google Play Games] leaderboard " + leaderboardId + ": " + rows);
        }
    }
}
