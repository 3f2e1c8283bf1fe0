/*
 * Tests of the ad flows, driven through the GameTest harness. Do sends UI commands, Top and Stack
 * check the state stack, and GlobalData, PlayerPrefs counters and captured console text show the
 * results. Failures are provoked by turning HeyzapAds.NetworkAvailable off before a Fetch, and ad
 * events are injected with SimulateEvent. These tests cover the watch-ads popup (paid, failing and
 * developer mode), the spacing of interstitials, and the event and stats handling of
 * HeyzapManagerV2 and the hand-built HeyzapManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common.Behaviours;
using Common.Managers;
using Gameplay;
using Heyzap;
using States;
using UnityEngine;
using Xunit;

namespace Mechanic.Tests
{
    public class AdsTests : GameTest
    {
        /// <summary>
        /// Starts a new game and taps through to the garage chooser. Top then fails unless the tap
        /// on button 2 left WatchXAdsPopUpState on top, so every caller starts from the open popup.
        /// </summary>
        private void OpenWatchAdsPopup()
        {
            NewGame();
            Do("tap startButton");
            Do("tap backButton");
            Do("tap changeGarageButton");
            Do("tap button 2");
            Top<WatchXAdsPopUpState>();
        }

        /// <summary>
        /// Swaps Console.Out for a StringWriter while the action runs and returns everything
        /// written. The finally block puts the old writer back even when an assertion inside the
        /// action throws, so later output is not left going into the buffer.
        /// </summary>
        private string ConsoleOf(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void TheAdsPopupPaysForAWatchedVideoOnlyAndRunsTheCallersAction()
        {
            OpenWatchAdsPopup();
            Assert.Contains("\"Watch an ad to get 50 coins\"", game.Screen());
            // Read before the tap because the counter keeps its earlier value; the last assertion
            // only needs it to have grown.
            int shown = PlayerPrefs.GetInt("stats.ad_shown");

            Assert.Contains("rewarded video shown", ConsoleOf(() => Do("tap unlockButton")));
            Assert.Equal("GarageState > ChooseGarageState", Stack);
            // Coins are credited at once (300 at the start plus 50 gives 350), while the coinsText
            // label may still be counting up between 300 and 350. The one-second wait lets the
            // label reach 350.
            Assert.Equal(350, GlobalData.coins);
            Assert.InRange(int.Parse(game.Screen().Split("coinsText \"")[1].Split('"')[0]), 300, 350);
            Wait(1f);
            Assert.Contains("coinsText \"350\"", game.Screen());
            Assert.Equal(1, PlayerPrefs.GetInt("numberOfWatchedRewardedAds"));
            Assert.Equal(1, PlayerPrefs.GetInt("stats.rewarded_ad_shown"));
            Assert.True(PlayerPrefs.GetInt("stats.ad_shown") > shown);

            // A video that can't be shown pays nothing, also once the wait for it has timed out.
            HeyzapAds.NetworkAvailable = false;
            // With the network off, this Fetch leaves no video to show. Six seconds is past the
            // wait for it, and after that the popup is expected back on top with no waiting text
            // and no coins paid.
            HZIncentivizedAd.Fetch();
            Do("tap button 2");
            Do("tap unlockButton");
            Wait(6f);
            Top<WatchXAdsPopUpState>();
            Assert.DoesNotContain("Waiting for the video", game.Screen());
            Assert.Equal(350, GlobalData.coins);
        }

        [Fact]
        public void InDeveloperModeThePopupPaysAtOnceWithoutAVideo()
        {
            OpenWatchAdsPopup();
            // Set after the popup opens, so developer mode is what the unlock tap sees. The test
            // expects it to pay the 50 coins with no video output.
            MonoBehaviourSingleton<DeveloperModeBehaviour>.get.isDeveloper = true;

            Assert.DoesNotContain("rewarded video shown", ConsoleOf(() => Do("tap unlockButton")));
            Assert.Equal(350, GlobalData.coins);
            Assert.Equal("GarageState > ChooseGarageState", Stack);

            Do("tap button 2");
            // Closing a reopened popup with returnButton keeps the chooser state and pays nothing,
            // so coins stay 350.
            Do("tap returnButton");
            Assert.Equal("GarageState > ChooseGarageState", Stack);
            Assert.Equal(350, GlobalData.coins);
        }

        [Fact]
        public void AnInterstitialIsNotShownTwiceWithinTheInterval()
        {
            // Hiding the banner first makes the IsShowing check prove that starting a new game
            // showed it again.
            HZBannerAd.Hide();
            string title = ConsoleOf(() => NewGame());
            Assert.Contains("interstitial shown (Mechanic.title)", title);
            Assert.True(HZBannerAd.IsShowing);

            Do("tap startButton");
            Do("tap backButton");
            // No interstitial may appear in the 55 seconds after the garage is reached. Within the
            // following 60 seconds, exactly one output line may report the garage interstitial.
            Assert.DoesNotContain("interstitial", ConsoleOf(() => Wait(55f)));
            string garage = ConsoleOf(() => Wait(60f));
            Assert.Single(garage.Split('\n'), line => line.Contains("interstitial shown (Mechanic.garage)"));
        }

        [Fact]
        public void HeyzapV2PassesEachAdEventToItsCallerAndCountsShowsAndClicks()
        {
            // A failed rewarded fetch is fetched again before anyone asked for a video.
            NewGame();
            HeyzapAds.NetworkAvailable = false;
            HZIncentivizedAd.Fetch();
            HeyzapAds.NetworkAvailable = true;
            // Network access is turned back on before the failure event, so the refetch that the
            // comment expects can succeed.
            HZIncentivizedAd.SimulateEvent("fetch_failed", null);
            HeyzapManagerV2 heyzap = Manager.Get<HeyzapManagerV2>();
            List<string> events = new List<string>();
            int shown = PlayerPrefs.GetInt("stats.ad_shown");
            int confirmed = PlayerPrefs.GetInt("stats.ad_shown_by_callbacks.heyzap");
            int clicked = PlayerPrefs.GetInt("stats.ad_clicked");

            // The expected list shows that each show call reports SHOW and then HIDE (or
            // watched-till-end, then HIDE) by itself. The simulated click, failed and incomplete
            // events then add one entry each.
            heyzap.ShowInterstitialAd("test", t => events.Add("ad " + t));
            HZInterstitialAd.SimulateEvent("click", null);
            HZInterstitialAd.SimulateEvent("failed", null);
            heyzap.ShowRewardedAd("test", t => events.Add("video " + t));
            HZIncentivizedAd.SimulateEvent("incentivized_result_incomplete", null);
            heyzap.ShowBanner(t => events.Add("banner " + t));
            // A frame is needed before the banner reports LOADED. A hide followed by an error must
            // make the banner show again, unlike the error after HideBanner near the end.
            game.Frames(1);
            HZBannerAd.Hide();
            HZBannerAd.SimulateEvent("error", null);
            Assert.True(HZBannerAd.IsShowing);
            HZBannerAd.SimulateEvent("click", null);
            HZBannerAd.SimulateEvent("hide", null);
            game.Frames(1);
            heyzap.HideBanner();
            HZBannerAd.SimulateEvent("error", null);
            Assert.False(HZBannerAd.IsShowing);
            Assert.False(heyzap.showingBanner);

            Assert.Equal(new[]
            {
                "ad SHOW", "ad HIDE", "ad CLICK", "ad FAILED",
                "video SHOW", "video VIDEO_WATCHED_TILL_END", "video HIDE", "video VIDEO_NOT_WATCHED_TILL_END",
                "banner LOADED", "banner ERROR", "banner CLICK", "banner LOADED", "banner ERROR"
            }, events);
            // Two shows (the interstitial and the video) and two clicks (on the interstitial and
            // on the banner) are counted. Banner loads are not counted as shows.
            Assert.Equal(shown + 2, PlayerPrefs.GetInt("stats.ad_shown"));
            Assert.Equal(confirmed + 2, PlayerPrefs.GetInt("stats.ad_shown_by_callbacks.heyzap"));
            Assert.Equal(clicked + 2, PlayerPrefs.GetInt("stats.ad_clicked"));

            // With both fetches failed, each show call reports only FAILED and the shown counter
            // stays unchanged.
            HeyzapAds.NetworkAvailable = false;
            HZInterstitialAd.Fetch();
            HZIncentivizedAd.Fetch();
            events.Clear();
            heyzap.ShowInterstitialAd("test", t => events.Add("ad " + t));
            heyzap.ShowRewardedAd("test", t => events.Add("video " + t));
            Assert.Equal(new[] { "ad FAILED", "video FAILED" }, events);
            Assert.Equal(shown + 2, PlayerPrefs.GetInt("stats.ad_shown"));
        }

        [Fact]
        public void HeyzapV1RunsItsInterstitialCallbackOnShowAndPassesTheRewardedResult()
        {
            NewGame();
            // This manager is built by hand under ManagersContainer and needs Init before any show
            // call.
            GameObject holder = new GameObject("HeyzapV1");
            holder.transform.SetParent(ManagersContainer.get.transform, false);
            HeyzapManager heyzap = holder.AddComponent<HeyzapManager>();
            heyzap.Init();

            bool shown = false;
            // The callback is expected to have run by the time TryToShowAdWithTag returns, so the
            // flag is checked on the next line.
            heyzap.TryToShowAdWithTag("test", () => shown = true);
            Assert.True(shown);

            bool? completed = null;
            heyzap.TryToShowRewardedAdWithTag("test", c => completed = c);
            Assert.True(completed);

            HeyzapAds.NetworkAvailable = false;
            HZIncentivizedAd.Fetch();
            int counted = PlayerPrefs.GetInt("stats.ad_shown");
            // A failed rewarded video passes false and leaves the shown counter unchanged.
            heyzap.TryToShowRewardedAdWithTag("test", c => completed = c);
            Assert.False(completed);
            Assert.Equal(counted, PlayerPrefs.GetInt("stats.ad_shown"));

            heyzap.ShowBanner();
            // After being hidden and then getting an error, the banner is expected to be showing
            // again at the bottom.
            HZBannerAd.Hide();
            HZBannerAd.SimulateEvent("error", null);
            Assert.True(HZBannerAd.IsShowing);
            Assert.Equal("bottom", HZBannerAd.Position);
        }
    }
}
