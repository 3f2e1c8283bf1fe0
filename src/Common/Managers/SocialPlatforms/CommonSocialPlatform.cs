using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Common.Managers.SocialPlatforms
{
    /// <summary>
    /// Base of the platforms that keep leaderboards and achievements. Scores are reported through
    /// Unity's Social API, so they go to whatever platform is active.
    /// </summary>
    public abstract class CommonSocialPlatform
    {
        public delegate void OnScoreLoaded(IScore score);

        public virtual void Init()
        {
            Debug.Log(GetType().Name + " started");
        }

        public virtual void SaveScore(string rankingId, long score)
        {
            Social.ReportScore(score, rankingId, ok =>
            {
                Debug.Log("Score reported to " + rankingId + ": " + ok);
            });
        }

        public abstract void LoadPlayerScore(string rankingId, OnScoreLoaded onPlayerScoreLoaded);
        public abstract void LoadBestFriendScore(string rankingId, OnScoreLoaded onBestFriendScoreLoaded);
        public abstract void LoadBestScore(string rankingId, OnScoreLoaded onBestScoreLoaded);
        public abstract void ReportProgress(string achievementId, double progress);
        public abstract void ShowRanking(string rankingId);
        public abstract void ShowRankings();
    }
}
