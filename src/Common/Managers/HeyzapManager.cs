/*
 * Wraps the Heyzap ads SDK for interstitial, rewarded and banner ads. Init must run first. It
 * rejects an empty publisherId, starts the SDK, pre-fetches interstitial and rewarded ads, and
 * registers one display listener per ad type. Only then does it look up StatsManager, which the
 * show methods use. Each show method stores the caller's delegate in a single field that the
 * matching SDK listener invokes later, so a newer request replaces an older delegate. Banner
 * requests record whether a banner is wanted and where, so an error event can re-request it.
 */
using Heyzap;
using System;

namespace Common.Managers
{
    public class HeyzapManager : Manager
    {
        /// <summary>
        /// Passed to HeyzapAds.Start; Init throws if it is null or empty.
        /// </summary>
        public string publisherId = "YOUR_HEYZAP_PUBLISHER_ID";

        StatsManager statsManager;

        #region init

        public override void Init()
        {
            if (string.IsNullOrEmpty(publisherId))
            {
                throw new Exception("publisherId in HeyzapManager cannot be empty!");
            }

            HeyzapAds.Start(publisherId, 0);

            FetchAds();
            SetStatsListeners();

            // Assigned after the listeners are registered; click tracking does not use this field
            // because TrackClickStat looks StatsManager up on each click.
            statsManager = Manager.Get<StatsManager>();
        }

        #endregion

        #region status

        public bool interstitialAdsAvaible
        {
            get
            {
                return HZInterstitialAd.IsAvailable();
            }
        }

        public bool interstitialAdDownloadDone
        {
            get; private set;
        }

        #endregion

        #region ads

        void FetchAds()
        {
            HZInterstitialAd.Fetch();
            HZIncentivizedAd.Fetch();
        }

        #endregion

        #region stats callbacks

        void SetStatsListeners()
        {
            HZBannerAd.SetDisplayListener(HZBannerAdListener);
            HZInterstitialAd.SetDisplayListener(HZInterstitialAdListener);
            HZIncentivizedAd.SetDisplayListener(HZIncentivizedAdListener);
        }

        #endregion

        #region interstitial

        public delegate void OnInterstitialAdShow();
        OnInterstitialAdShow onInterstitialAdShow;

        /// <summary>
        /// The tag sent to Heyzap is prefixed with the product name: product "Runner" and tag
        /// "level_end" give "Runner.level_end". If no interstitial is available, nothing is shown
        /// or counted and the callback is never invoked.
        /// </summary>
        public void TryToShowAdWithTag(string tag, OnInterstitialAdShow callback = null)
        {
            HZShowOptions showOptions = new HZShowOptions
            {
                Tag = UnityEngine.Application.productName + "." + tag
            };

            // Stored before the availability check, so even an unavailable request replaces the
            // delegate that the listener calls on "show", and passing null clears it.
            onInterstitialAdShow = callback;
            if (HZInterstitialAd.IsAvailable())
            {
                HZInterstitialAd.ShowWithOptions(showOptions);

                // Counts the show when it is requested, not when the SDK reports a "show" event.
                statsManager.AdShown();
            }
        }

        #endregion

        #region rewarded

        public delegate void OnRewardedAdResult(bool completed);
        OnRewardedAdResult onRewardedAdResult;

        /// <summary>
        /// The stored delegate later receives true or false from HZIncentivizedAdListener,
        /// depending on whether the video was completed.
        /// </summary>
        public void TryToShowRewardedAdWithTag(string tag, OnRewardedAdResult callback)
        {
            HZIncentivizedShowOptions showOptions = new HZIncentivizedShowOptions
            {
                Tag = UnityEngine.Application.productName + "." + tag
            };

            onRewardedAdResult = callback;
            // With no rewarded ad available, nothing is shown or counted and the caller gets false.
            if (HZIncentivizedAd.IsAvailable())
            {
                HZIncentivizedAd.ShowWithOptions(showOptions);

                statsManager.AdShown();
            }
            else if (callback != null)
            {
                callback.Invoke(false);
            }
        }

        #endregion

        #region banner

        bool tryingToShowBanner = false;
        string tryingToShowBannerPosition = string.Empty;

        public void ShowBanner(string hzBannerShowOptionsPosition = "bottom")
        {
            HZBannerShowOptions showOptions = new HZBannerShowOptions
            {
                Position = hzBannerShowOptionsPosition
            };
            HZBannerAd.ShowWithOptions(showOptions);

            tryingToShowBanner = true;
            tryingToShowBannerPosition = hzBannerShowOptionsPosition;
        }

        public void HideBanner()
        {
            HZBannerAd.Hide();

            tryingToShowBanner = false;
        }

        #endregion

        #region callbacks

        /// <summary>
        /// While a banner is wanted, every "error" event re-requests it at the last position, and
        /// this repeats on each error until HideBanner clears the flag; clicks are counted.
        /// </summary>
        void HZBannerAdListener(string adState, string adTag)
        {
            if (tryingToShowBanner && adState == "error")
            {
                ShowBanner(tryingToShowBannerPosition);
            }
            else if (adState == "click")
            {
                TrackClickStat();
            }
        }

        /// <summary>
        /// The delegate is not cleared after it runs, so it also fires for later "show" events
        /// until another call replaces it.
        /// </summary>
        void HZInterstitialAdListener(string adState, string adTag)
        {
            if (adState == "click")
            {
                TrackClickStat();
            }
            else if (adState == "show" && onInterstitialAdShow != null)
            {
                onInterstitialAdShow.Invoke();
            }
        }

        /// <summary>
        /// "incentivized_result_complete" passes true and "incentivized_result_incomplete" passes
        /// false; any other state except "click" is ignored.
        /// </summary>
        void HZIncentivizedAdListener(string adState, string adTag)
        {
            if (adState == "click")
            {
                TrackClickStat();
            }
            else if (adState == "incentivized_result_complete")
            {
                if (onRewardedAdResult != null)
                {
                    onRewardedAdResult.Invoke(true);
                }
            }
            else if (adState == "incentivized_result_incomplete")
            {
                if (onRewardedAdResult != null)
                {
                    onRewardedAdResult.Invoke(false);
                }
            }
        }

        static void TrackClickStat()
        {
            Manager.Get<StatsManager>().AdClicked();
        }

        #endregion
    }

}
