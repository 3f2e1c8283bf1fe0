/*
 * Describes one switch with default 1; LeaderboardsEnabled is true only for exactly 1, and 0 is
 * the fallback for a missing key.
 */
namespace Common.Model
{
    public class LeaderboardsModule : ModelModule
    {
        private const string KEY_ENABLED = "leaderboards.enabled";

        public override void FillModelDescription(ModelDescription descriptions)
        {
            descriptions.AddDescription(KEY_ENABLED, 1);
        }

        public override void OnModelDownloaded()
        {
        }

        public bool LeaderboardsEnabled()
        {
            return settings.GetInt(KEY_ENABLED, 0) == 1;
        }
    }
}
