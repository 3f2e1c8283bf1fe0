/*
 * Connects the game's leaderboards and achievements to Google Play Games by subclassing the common
 * social platform. Init must run before the other calls, since it configures and activates the
 * Play Games platform and then runs the base setup. The three score loaders each ask for a single
 * all-time entry, differ only in start position and collection, and pass that entry to the
 * caller's callback. Achievement progress goes through Unity's Social API, while leaderboard
 * screens are opened directly on the Play Games instance.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Common.Managers.SocialPlatforms
{
    public class GooglePlayGamesSocialPlatform : CommonSocialPlatform
    {
        public override void Init()
        {
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            // The instance is initialized with a configuration built from the builder's defaults;
            // this has to happen before Activate.
            PlayGamesPlatform.InitializeInstance(config);
            // Verbose plugin logging is turned on only in development builds.
            if (Debug.isDebugBuild)
            {
                PlayGamesPlatform.DebugLogEnabled = true;
            }
            // Activate makes Play Games the active Social platform, which ReportProgress depends
            // on because it calls Social rather than the plugin.
            PlayGamesPlatform.Activate();
            base.Init();
        }

        public override void LoadPlayerScore(string rankingId, OnScoreLoaded onPlayerScoreLoaded)
        {
            // A player-centered query with one row returns the player's own entry from the social
            // collection.
            PlayGamesPlatform.Instance.LoadScores(rankingId, LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Social, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
            {
                // The callback runs only for valid data holding a score; callers are never
                // notified otherwise.
                if (data.Valid && data.Scores.Length > 0)
                {
                    IScore score = data.Scores[0];
                    onPlayerScoreLoaded(score);
                }
            });
        }

        public override void LoadBestFriendScore(string rankingId, OnScoreLoaded onBestFriendScoreLoaded)
        {
            // Top scores of the social collection with one row returns only the first-placed entry
            // among the player's social circle.
            PlayGamesPlatform.Instance.LoadScores(rankingId, LeaderboardStart.TopScores, 1, LeaderboardCollection.Social, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
            {
                if (data.Valid && data.Scores.Length > 0)
                {
                    IScore score = data.Scores[0];
                    onBestFriendScoreLoaded(score);
                }
            });
        }

        public override void LoadBestScore(string rankingId, OnScoreLoaded onBestScoreLoaded)
        {
            // The same query over the public collection, so the single row is the overall all-time
            // leader.
            PlayGamesPlatform.Instance.LoadScores(rankingId, LeaderboardStart.TopScores, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
            {
                if (data.Valid && data.Scores.Length > 0)
                {
                    IScore score = data.Scores[0];
                    onBestScoreLoaded(score);
                }
            });
        }

        public override void ReportProgress(string achievementId, double progress)
        {
            // The result is only logged, so callers get no success or failure signal.
            Social.ReportProgress(achievementId, progress, ok =>
            {
                Debug.Log("Achievement finished reporting: " + ok);
            });
        }

        public override void ShowRanking(string rankingId)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(rankingId);
        }

        public override void ShowRankings()
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
    }
}
