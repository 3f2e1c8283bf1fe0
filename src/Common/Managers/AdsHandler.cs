using System;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// The game's way to ads, through HeyzapManagerV2. Interstitials are shown only when one is
    /// available and not more often than every MIN_SECONDS_BETWEEN_VIDEOS of real time.
    /// </summary>
    public static class AdsHandler
    {
        public class VideoResult
        {
            public bool adWasShown;
        }

        private const float MIN_SECONDS_BETWEEN_VIDEOS = 60f;
        private const string REWARDED_TAG = "rewarded";

        private static HeyzapManagerV2 timedManager;
        private static float lastVideoTime;

        public static void TryToShowBanner()
        {
            Manager.Get<HeyzapManagerV2>().ShowBanner();
        }

        public static VideoResult TryToShowVideo(string contextId)
        {
            VideoResult result = new VideoResult();
            HeyzapManagerV2 heyzap = Manager.Get<HeyzapManagerV2>();
            float now = Time.realtimeSinceStartup;
            // The interval is counted within a run, from its ad manager's first show.
            if (heyzap != timedManager)
            {
                timedManager = heyzap;
                lastVideoTime = float.NegativeInfinity;
            }
            bool longEnough = now - lastVideoTime >= MIN_SECONDS_BETWEEN_VIDEOS;

            if (longEnough && heyzap.AreAnyAdsAvaible())
            {
                lastVideoTime = now;
                heyzap.ShowInterstitialAd(contextId);
                result.adWasShown = true;
            }
            return result;
        }

        /// <summary>
        /// onResult gets true when the video was watched till the end, false when it was not or
        /// could not be shown.
        /// </summary>
        public static void TryToShowRewardedVideo(Action<bool> onResult)
        {
            Manager.Get<HeyzapManagerV2>().ShowRewardedAd(REWARDED_TAG, type =>
            {
                if (type == HeyzapManagerV2.RewardedAdCallbackType.VIDEO_WATCHED_TILL_END)
                    onResult(true);
                else if (type == HeyzapManagerV2.RewardedAdCallbackType.VIDEO_NOT_WATCHED_TILL_END || type == HeyzapManagerV2.RewardedAdCallbackType.FAILED)
                    onResult(false);
            });
        }
    }
}
