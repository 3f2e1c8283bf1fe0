// Stand-in for the Google Play Games SDK (GooglePlayGames.BasicApi): client configuration,
// leaderboard query enums and the leaderboard result type.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }

    public enum LeaderboardStart
    {
        TopScores,
        PlayerCentered
    }

    public enum LeaderboardCollection
    {
        Public,
        Social
    }

    public enum LeaderboardTimeSpan
    {
        AllTime
    }

    public class LeaderboardScoreData
    {
        public LeaderboardScoreData(string id, IScore[] scores, ulong approxCount)
        {
            Id = id;
            Scores = scores ?? new IScore[0];
            ApproxCount = approxCount;
        }

        /// <summary>False when the leaderboard has no scores.</summary>
        public bool Valid { get { return Scores.Length > 0; } }
        public IScore[] Scores { get; private set; }
        public string Id { get; private set; }
        public ulong ApproxCount { get; private set; }
    }
}
