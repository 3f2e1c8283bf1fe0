/*
 * Reports achievement progress, sending it to native iOS code when Game Center is the active
 * platform on an iPhone player, and otherwise through Unity's Social API.
 */
using System.Runtime.InteropServices;

namespace UnityEngine.SocialPlatforms
{
    public class GKAchievementReporter
    {
        /// <summary>
        /// The __Internal binding resolves to native code linked into the iOS player, so it can
        /// only be called on that platform.
        /// </summary>
        [DllImport("__Internal")] static extern void _ReportAchievement(string achievementID, float progress, bool showsCompletionBanner);

        public static void ReportAchievement(string achievementID, float progress, bool showsCompletionBanner)
        {
            if (Social.Active is GameCenter.GameCenterPlatform && Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _ReportAchievement(achievementID, progress, showsCompletionBanner);
            }
            else
            {
                // The fallback drops the banner flag and passes no callback, so the outcome is
                // never observed.
                Social.ReportProgress(achievementID, progress, null);
            }
        }
    }
}
