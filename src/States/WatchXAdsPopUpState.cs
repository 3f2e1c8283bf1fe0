/*
 * A popup that rewards the player for watching a rewarded video. The unlock button either rewards
 * at once in developer mode, or shows a waiting overlay and asks for a video. The ad result
 * callback, or a five-second real-time timeout checked in OnGUI, ends the wait. In the DEFAULT
 * behaviour the reward adds coins. In every case it bumps a PlayerPrefs counter, records stats and
 * runs the caller's doAfterWatchedAd.
 */
using System.Collections.Generic;
using Common.Behaviours;
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using System;

using Gameplay;
using UnityEngine;
using GameUI;
using Common.Utils;

namespace States
{
	public class WatchXAdsPopUpStateStartParameter : StartParameter
	{
		public WatchAdsBehaviour behaviour;
		public string customText;

		public System.Action doAfterWatchedAd;
	}

	public class WatchXAdsPopUpState : BaseUIState<WatchXAdsPopUpStateConnector>
	{
		/// <summary>
		/// True only between showing the overlay and the first result or timeout. OnGUI reads it to
		/// decide whether the timeout applies.
		/// </summary>
		private bool waitingForAdCallback;
		private float callbackTimeoutTime;
		/// <summary>
		/// The coin amount read at start, used only for the on-screen text.
		/// </summary>
		private int coins;

		private const float CALLBACK_TIME_OUT = 5f;

		private WatchXAdsPopUpStateStartParameter startParameter;

		protected override bool hasBackground
		{
			get
			{
				return true;
			}
		}

		protected override GameUI.TopBarController.TopBarMode topBarMode
		{
			get
			{
				return TopBarController.TopBarMode.BackAndCoins;
			}
		}

		public override void StartState(StartParameter parameter)
		{
			// The cast gives null for any other parameter type. That case is replaced with a
			// DEFAULT parameter below.
			startParameter = parameter as WatchXAdsPopUpStateStartParameter;
			base.StartState(parameter);

			connector.onUnlockButtonClicked = OnUnlock;
			connector.onReturnButtonClicked = OnReturn;

			waitingForAdCallback = false;

			if (startParameter == null)
			{
				startParameter = new WatchXAdsPopUpStateStartParameter
				{
					behaviour = WatchAdsBehaviour.DEFAULT
				};
			}

			coins = Manager.Get<ModelManager>().pricing.CoinsForAd();

			if (startParameter.behaviour == WatchAdsBehaviour.DEFAULT)
			{
				// Only DEFAULT shows the coin amount, by replacing {0} in the translated text.
				connector.watchAdToGetCoinsText.GetComponent<TranslateText>().AddVisitor(delegate(string t) {
					t = t.Replace("{0}", coins.ToString());
					return t;
				});
			}

			// A non-empty custom text replaces the label text outright.
			if (!string.IsNullOrEmpty(startParameter.customText))
				connector.watchAdToGetCoinsText.text = startParameter.customText;
		}

		private void OnUnlock()
		{
			// In developer mode the reward is granted immediately, with no video and no overlay.
			if (MonoBehaviourSingleton<DeveloperModeBehaviour>.get.isDeveloper)
			{
				WatchedDesiredAd();
			}
			else
			{
				// Waiting starts first, so a result that comes at once ends it; the timeout in OnGUI
				// rewards only when no result has come.
				ShowOverlayAndStartWaiting();
				AdsHandler.TryToShowRewardedVideo(InterstitalAdShowCallback);
			}
		}

		private void OnReturn()
		{
			Manager.Get<StateMachineManager>().PopState();
		}

		private void OnGUI()
		{
			// Once 5 real-time seconds pass while still waiting for the result, the overlay closes
			// and the reward is granted.
			if (waitingForAdCallback && Time.realtimeSinceStartup > callbackTimeoutTime)
			{
				HideOverlayAndEndWaiting();
				WatchedDesiredAd();
			}
		}

		private void ShowOverlayAndStartWaiting()
		{
			connector.waitingOverlayGameObject.SetActive(true);
			waitingForAdCallback = true;
			callbackTimeoutTime = Time.realtimeSinceStartup + CALLBACK_TIME_OUT;
		}

		private void HideOverlayAndEndWaiting()
		{
			connector.waitingOverlayGameObject.SetActive(false);
			waitingForAdCallback = false;
			// The connector object is re-enabled when the wait ends.
			connector.gameObject.SetActive(true);
		}

        private void InterstitalAdShowCallback(bool ok)
        {
			// A result that arrives after this popup is no longer the current state is ignored, so
			// it neither rewards nor touches this UI.
			if (Manager.Get<StateMachineManager>().IsCurrentStateA<WatchXAdsPopUpState>())
			{
				if (ok)
				{
					HideOverlayAndEndWaiting();
					WatchedDesiredAd();
				}
				else
				{
					HideOverlayAndEndWaiting();
				}
			}
        }

		private void WatchedDesiredAd()
		{
			// Only DEFAULT adds coins, rereading the amount from pricing; other behaviours depend
			// on doAfterWatchedAd.
			if (startParameter.behaviour == WatchAdsBehaviour.DEFAULT)
			{
				GlobalData.coins += Manager.Get<ModelManager>().pricing.CoinsForAd();
				Manager.Get<CommonUIManager>().RefreshTopBarCoins(true);
			}

			IncrementAdsCounter();

			Manager.Get<StatsManager>().AdShown();
			Manager.Get<StatsManager>().RewardedAdShown();

			if (startParameter.doAfterWatchedAd != null)
			{
				startParameter.doAfterWatchedAd();
			}
		}

		private void IncrementAdsCounter()
		{
			// Each key in the list has its stored count raised by one, starting from 0 when the
			// key is absent.
			var keys = new List<string>
			{
				"numberOfWatchedRewardedAds"
			};

			foreach(var key in keys) 
			{
				var adsNum = PlayerPrefs.GetInt(key, 0);
				adsNum++;
				PlayerPrefs.SetInt(key, adsNum);
			}
		}
	}
}
