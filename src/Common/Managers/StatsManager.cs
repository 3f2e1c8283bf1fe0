using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Counts ad and promotion events in PlayerPrefs, one key per stat ("stats.ad_shown", ...);
    /// shows confirmed by callbacks are also counted per network.
    /// </summary>
    public class StatsManager : Manager
    {
        public enum Stat
        {
            AD_SHOWN, AD_SHOWN_BY_CALLBACKS, AD_CLICKED, REWARDED_AD_SHOWN, SEE_OTHER_GAMES_CLICKED
        }

        public override void Init()
        {
            // The counts live in PlayerPrefs; there is nothing to set up.
        }

        public void AdShown()
        {
            Count(Key(Stat.AD_SHOWN));
        }

        public void AdShownSuccessBasedOnCallbacks(string network)
        {
            Count(Key(Stat.AD_SHOWN_BY_CALLBACKS));
            Count(Key(Stat.AD_SHOWN_BY_CALLBACKS) + "." + network);
        }

        public void AdClicked()
        {
            Count(Key(Stat.AD_CLICKED));
        }

        public void RewardedAdShown()
        {
            Count(Key(Stat.REWARDED_AD_SHOWN));
        }

        public void SeeOtherGamesClicked()
        {
            Count(Key(Stat.SEE_OTHER_GAMES_CLICKED));
        }

        private static string Key(Stat stat)
        {
            return "stats." + stat.ToString().ToLower();
        }

        private static void Count(string key)
        {
            PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + 1);
        }
    }
}
