using Common.Model;
using Gameplay;

namespace Common.Managers
{
    /// <summary>
    /// The game's settings model. The modules on this object describe their settings with
    /// defaults; no remote source is set up, so the described defaults are the model the modules
    /// read. OnModelDownloaded follows once the settings are in place.
    /// </summary>
    public class ModelManager : Manager
    {
        public LeaderboardsModule leaderboards { get; private set; }
        public SeeOtherGamesModule sog { get; private set; }
        public PricingModule pricing { get; private set; }
        public JobsBalanceModule jobsBalance { get; private set; }
        public TimeBasedRateUsModule timeBasedRateUs { get; private set; }
        public UpgradesModule upgrades { get; private set; }

        public override void Init()
        {
            leaderboards = GetComponentInChildren<LeaderboardsModule>(true);
            sog = GetComponentInChildren<SeeOtherGamesModule>(true);
            pricing = GetComponentInChildren<PricingModule>(true);
            jobsBalance = GetComponentInChildren<JobsBalanceModule>(true);
            timeBasedRateUs = GetComponentInChildren<TimeBasedRateUsModule>(true);
            upgrades = GetComponentInChildren<UpgradesModule>(true);

            ModelModule[] modules = GetComponentsInChildren<ModelModule>(true);
            ModelDescription description = new ModelDescription();
            foreach (ModelModule module in modules)
            {
                module.FillModelDescription(description);
            }

            ModelSettings settings = new ModelSettings(description);
            foreach (ModelModule module in modules)
            {
                module.settings = settings;
            }
            foreach (ModelModule module in modules)
            {
                module.OnModelDownloaded();
            }
        }
    }
}
