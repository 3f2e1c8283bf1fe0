/*
 * Second Heyzap wrapper, which reports ad events to callers as enum values rather than booleans.
 * Init rejects an empty publisher id, starts the SDK, pre-fetches interstitial and rewarded ads,
 * and registers the display listeners. It then looks up StatsManager, which the show methods and
 * listeners use. Each show method keeps one delegate per ad type and replaces it on every call.
 * The listeners update stats first, then translate Heyzap's state strings into enum values,
 * ignoring states they do not map. The showingBanner flag drives re-requests of a failed banner
 * and makes OnGUI keep hiding the banner while none is wanted.
 */
using Common.Managers.Validators;
using UnityEngine;
using Heyzap;
using System;
using Common;

namespace Common.Managers
{
	/// <summary>
	/// Unity adds a ValidateAndroidManifestPackageID component to the same GameObject whenever this
	/// component is added.
	/// </summary>
	[RequireComponent(typeof(ValidateAndroidManifestPackageID))]
	public class HeyzapManagerV2 : Manager
	{
		private const string publisherId = "YOUR_HEYZAP_PUBLISHER_ID";
		StatsManager statsManager;

		#region init

		public override void Init() {
			if (string.IsNullOrEmpty(publisherId))
			{
				throw new Exception("publisherId in HeyzapManager cannot be empty!");
			}

            HeyzapAds.Start(publisherId, 0);

			FetchAds();
			SetStatsListeners();

			statsManager = Manager.Get<StatsManager>();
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
			// Interstitial events go to HZVideoAdListener, which only forwards them to
			// ProcessInterstitialCallback.
			HZInterstitialAd.SetDisplayListener(HZVideoAdListener);
			HZIncentivizedAd.SetDisplayListener(HZIncentivizedAdListener);
		}

		#endregion

		/// <summary>
		/// Checks interstitials only; a ready rewarded ad does not make this true.
		/// </summary>
		public bool AreAnyAdsAvaible()
		{
			return HZInterstitialAd.IsAvailable();
		}

		#region interstitial

		public delegate void InterstitialAdCallback(InterstitialAdCallbackType type);
		public enum InterstitialAdCallbackType
		{
			SHOW, HIDE, CLICK, FAILED
		}
		InterstitialAdCallback interstitialCallback;

		/// <summary>
		/// With no interstitial available, the callback receives FAILED at once and no show is
		/// counted. Otherwise the show is counted before it is requested, and the same callback
		/// later gets SHOW, HIDE, CLICK or FAILED from the listener.
		/// </summary>
		public void ShowInterstitialAd (string adTag, InterstitialAdCallback callback = null)
		{
			HZShowOptions showOptions = new HZShowOptions
			{
				Tag = UnityEngine.Application.productName+"."+adTag
			};

            // Set before the availability check, so any call replaces the previous delegate, and
            // null stops events from reaching the earlier caller.
            interstitialCallback = callback;
            if (HZInterstitialAd.IsAvailable()) {
				statsManager.AdShown();

                HZInterstitialAd.ShowWithOptions(showOptions);
            } else if (callback != null) {
				callback.Invoke(InterstitialAdCallbackType.FAILED);
			}
		}


		#endregion

		#region rewarded

		public delegate void RewardedAdCallback(RewardedAdCallbackType type);
		public enum RewardedAdCallbackType
		{
			SHOW, HIDE, CLICK, FAILED, VIDEO_WATCHED_TILL_END, VIDEO_NOT_WATCHED_TILL_END
		}
		RewardedAdCallback rewardedCallback;

		public void ShowRewardedAd(string adTag, RewardedAdCallback callback = null)
		{
			HZIncentivizedShowOptions showOptions = new HZIncentivizedShowOptions
			{
				Tag = UnityEngine.Application.productName + "." + adTag
			};

			// As with interstitials: with no rewarded ad available, the caller gets FAILED at once
			// and no show is counted.
			rewardedCallback = callback;
			if (HZIncentivizedAd.IsAvailable()) {
				statsManager.AdShown();

				HZIncentivizedAd.ShowWithOptions(showOptions);
			} else if (callback != null) {
				callback.Invoke(RewardedAdCallbackType.FAILED);
			}
		}

		#endregion

		#region banner

		public bool showingBanner { get; private set; }

		public delegate void BannerAdCallback(BannerAdCallbackType type);
		public enum BannerAdCallbackType
		{
			LOADED, ERROR, CLICK
		}
		BannerAdCallback bannerCallback;

		string lastBannerPosition;

		/// <summary>
		/// Defaults to "top", unlike HeyzapManager's "bottom"; the callback and position are kept
		/// so that an error retry reuses both.
		/// </summary>
		public void ShowBanner(BannerAdCallback callback = null, string hzBannerShowOptionsPosition = "top")
		{
			HZBannerShowOptions showOptions = new HZBannerShowOptions
			{
				Position = hzBannerShowOptionsPosition
			};
			HZBannerAd.ShowWithOptions(showOptions);

			bannerCallback = callback;
			lastBannerPosition = hzBannerShowOptionsPosition;

			showingBanner = true;
		}

		public void HideBanner()
		{
			HZBannerAd.Hide();

			showingBanner = false;
		}

		/// <summary>
		/// Unity can call OnGUI several times per frame, and each call made while no banner is
		/// wanted hides the banner again, so a banner appearing after HideBanner does not stay on
		/// screen.
		/// </summary>
		void OnGUI()
		{
			if (!showingBanner)
			{
                HZBannerAd.Hide();
            }
		}

		#endregion

		#region callbacks

		void HZVideoAdListener(string adState, string adTag)
		{
			ProcessInterstitialCallback(adState);
		}

		void HZInterstitialAdListener(string adState, string adTag)
		{
			ProcessInterstitialCallback(adState);
		}

		/// <summary>
		/// A "show" records a callback-confirmed show under "heyzap", on top of the AdShown counted
		/// at request time, and a "click" records a click. States other than the four mapped below
		/// reach no callback.
		/// </summary>
		void ProcessInterstitialCallback(string adState)
		{
			if (adState == "show")
			{
				statsManager.AdShownSuccessBasedOnCallbacks("heyzap");
			}

			if (adState == "click") {
				statsManager.AdClicked();
			}

			if (interstitialCallback != null)
            {
				switch(adState)
                {
					case "show":
						interstitialCallback.Invoke(InterstitialAdCallbackType.SHOW);
						break;
					case "hide":
						interstitialCallback.Invoke(InterstitialAdCallbackType.HIDE);
						break;
					case "click":
						interstitialCallback.Invoke(InterstitialAdCallbackType.CLICK);
						break;
					case "failed":
						interstitialCallback.Invoke(InterstitialAdCallbackType.FAILED);
						break;
                }
            }
		}

		/// <summary>
		/// Same stats updates as interstitials; beyond the four shared states, the two incentivized
		/// result states tell the caller whether the video was watched to the end.
		/// </summary>
		void HZIncentivizedAdListener(string adState, string adTag)
		{
			if (adState == "show")
			{
				statsManager.AdShownSuccessBasedOnCallbacks("heyzap");
			}

			if (adState == "click") {
				statsManager.AdClicked();
			}

			// A failed fetch is retried whether or not a rewarded callback is set.
			if (adState == "fetch_failed") {
				HZIncentivizedAd.Fetch();
			}

			if (rewardedCallback != null) {
				switch(adState)
                {
					case "show":
						rewardedCallback.Invoke(RewardedAdCallbackType.SHOW);
						break;
					case "hide":
						rewardedCallback.Invoke(RewardedAdCallbackType.HIDE);
						break;
					case "click":
						rewardedCallback.Invoke(RewardedAdCallbackType.CLICK);
						break;
					case "failed":
						rewardedCallback.Invoke(RewardedAdCallbackType.FAILED);
						break;
					case "incentivized_result_complete":
						rewardedCallback.Invoke(RewardedAdCallbackType.VIDEO_WATCHED_TILL_END);
						break;
					case "incentivized_result_incomplete":
						rewardedCallback.Invoke(RewardedAdCallbackType.VIDEO_NOT_WATCHED_TILL_END);
						break;
                }
            }
		}
		
		/// <summary>
		/// On "error" the retry runs before the caller hears ERROR, and ShowBanner stores the same
		/// callback and position again; clicks are counted before CLICK is delivered.
		/// </summary>
		void HZBannerAdListener(string adState, string adTag) {
			if (adState == "error" && showingBanner) {
				// Re-shows the banner only while it is wanted; HideBanner clears showingBanner.
				ShowBanner(bannerCallback, lastBannerPosition);
			} else if (adState == "click") {
				statsManager.AdClicked();
			}

			if (bannerCallback != null)
            {
				switch(adState)
                {
					case "loaded":
						bannerCallback.Invoke(BannerAdCallbackType.LOADED);
						break;
					case "error":
						bannerCallback.Invoke(BannerAdCallbackType.ERROR);
						break;
					case "click":
						bannerCallback.Invoke(BannerAdCallbackType.CLICK);
						break;
                }
            }
		}

        #endregion
    }

}
