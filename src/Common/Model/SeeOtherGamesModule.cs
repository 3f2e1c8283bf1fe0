/*
 * Both settings get defaults in the description, so the fallbacks in the getters apply only to
 * keys the model lacks.
 */
namespace Common.Model
{
    /// <summary>
    /// "See other games": whether the button shows and the address it opens.
    /// </summary>
    public class SeeOtherGamesModule : ModelModule
    {
        private const string KEY_ENABLED = "sog.enabled";
        private const string KEY_URL = "sog.url";
        private const string DEFAULT_URL = "https://play.google.com/store/apps";

        public override void FillModelDescription(ModelDescription descriptions)
        {
            descriptions.AddDescription(KEY_ENABLED, 1);
            descriptions.AddDescription(KEY_URL, DEFAULT_URL);
        }

        public override void OnModelDownloaded()
        {
        }

        public bool IsSOGEnabled()
        {
            // Only exactly 1 enables it; any other stored value disables it.
            return settings.GetInt(KEY_ENABLED, 0) == 1;
        }

        public string GetSOGURL()
        {
            // The same DEFAULT_URL serves as description default and as fallback.
            return settings.GetString(KEY_URL, DEFAULT_URL);
        }
    }
}
