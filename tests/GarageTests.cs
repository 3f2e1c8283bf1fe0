/*
 * Checks choosing, buying and persisting garages through the garage screens. Each test reaches the
 * bare GarageState by starting and backing out, then drives the garage list by taps. Results are
 * read from the state stack, the loaded scenes, the coins and GlobalData's lock flags. Garage
 * buttons are numbered from 1 while GlobalData counts garages from 0, so "button 2" is garage 1.
 */
using System.Linq;
using Gameplay;
using Mechanic;
using States;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Mechanic.Tests
{
    public class GarageTests : GameTest
    {
        private void OpenGarage(bool keepProgress = false)
        {
            NewGame(keepProgress: keepProgress);
            Do("tap startButton");
            // Start opens the job list over the garage; backing out leaves GarageState alone on
            // the stack.
            Do("tap backButton");
        }

        private static string[] Scenes
        {
            get
            {
                // Scenes are listed in SceneManager's load order, so the assertions also check
                // which scene is loaded first.
                return Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();
            }
        }

        [Fact]
        public void ChoosingAnUnlockedGarageLoadsItsSceneAndARestartKeepsIt()
        {
            OpenGarage();
            // Garage 1 is unlocked directly, so choosing it does not go through the purchase.
            GlobalData.UnlockGarage(1);
            Do("tap changeGarageButton");
            Do("tap button 2");

            Assert.Equal("GarageState", Stack);
            // The chosen garage replaces Garage0, and only the Initial scene stays beside it.
            Assert.Equal(new[] { "Initial", "Garage1" }, Scenes);
            Assert.Equal("Garage1", Object.FindObjectOfType<GarageConfig>().name);
            Assert.NotNull(Object.FindObjectOfType<DeactivatePlatformWhenUnderGround>());

            // The restart keeps progress, and the game comes back with Garage1 loaded.
            OpenGarage(keepProgress: true);
            Assert.Equal("GarageState", Stack);
            Assert.Equal(new[] { "Initial", "Garage1" }, Scenes);
        }

        [Fact]
        public void BuyingALockedGarageAsksFirstThenTakesThePriceAndUnlocksIt()
        {
            OpenGarage();
            GlobalData.coins = 600;
            string screen = Do("tap changeGarageButton");
            Assert.Contains("price \"0\"", screen);
            Assert.Contains("price \"500\"", screen);
            // Exactly one screen line carries "Locked": garage 0 costs 0 and is open, garage 1
            // costs 500.
            Assert.Single(screen.Split('\n'), l => l.Contains("\"Locked\""));
            Assert.False(GlobalData.LockedGarage(0));

            screen = Do("tap button 2");
            Assert.Contains("message \"Do you want to buy this garage for 500$?\"", screen);
            // leftButton declines the purchase: the coins stay at 600 and the garage stays locked.
            Do("tap leftButton");
            Assert.Equal("GarageState > ChooseGarageState", Stack);
            Assert.Equal(600, GlobalData.coins);
            Assert.True(GlobalData.LockedGarage(1));

            Do("tap button 2");
            // rightButton confirms: 600 - 500 leaves 100, the lock is gone, and the list is
            // redrawn without any "Locked" line.
            screen = Do("tap rightButton");
            Assert.Equal("GarageState > ChooseGarageState", Stack);
            Assert.Equal(100, GlobalData.coins);
            Assert.False(GlobalData.LockedGarage(1));
            Assert.DoesNotContain("\"Locked\"", screen);
        }

        [Fact]
        public void TooFewCoinsForAGarageOpenTheAdsPopupWhichClosesAfterAnAd()
        {
            OpenGarage();
            Do("tap changeGarageButton");
            Do("tap button 2");
            // A new game's coins are below the 500 price, so the ads popup opens instead of the
            // purchase question.
            Top<WatchXAdsPopUpState>();

            Do("tap unlockButton");
            // Six seconds cover the ad; afterwards the popup has closed back to the garage list
            // with 350 coins, and garage 1 is still locked.
            Wait(6f);
            Assert.Equal("GarageState > ChooseGarageState", Stack);
            Assert.Equal(350, GlobalData.coins);
            Assert.True(GlobalData.LockedGarage(1));
        }
    }
}
