/*
 * Checks the parts shop and the tools shop from the garage: ordering, prices, delivery, tool locks
 * and the popup about new tools. Deliveries are booked in DeliveryData against the real clock.
 * Give makes a tool delivered at once by booking its delivery and removing it. SetUpgrade
 * overrides the upgrades model through GameTest.Override. ToolStates reads the tool list's state
 * words in order, so a whole row of tools can be compared as one string.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Common.Managers;
using Common.Model;
using Gameplay;
using Mechanic;
using States;
using Xunit;

namespace Mechanic.Tests
{
    public class ShopTests : GameTest
    {
        private static Tool[] Tools
        {
            get
            {
                return GameConfig.upgradesConfig.Tools;
            }
        }

        private void OpenGarage()
        {
            NewGame();
            Do("tap startButton");
            Do("tap backButton");
        }

        private static void Give(Tool tool)
        {
            // Removing the next delivery is what delivers it: ShopTests shows the owned count rise
            // to 2 after RemoveNextDelivery on the wheel, so the one-hour arrival time never has
            // to pass.
            DeliveryData.AddDelivery(tool.IsLockedKey, DateTime.Now.AddHours(1), 1);
            DeliveryData.RemoveNextDelivery(tool.IsLockedKey);
        }

        private static void SetUpgrade(string key, int value)
        {
            Override(Manager.Get<ModelManager>().upgrades, model => model.AddDescription(key, value));
        }

        private static string ToolStates(string screen)
        {
            // Every quoted word after state is collected in screen order and joined with commas,
            // as in "Buy,Locked,Locked".
            return string.Join(",", Regex.Matches(screen, "state \"(\\w+)\"").Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void PartsShopOrderBooksADeliveryAndShowsTheCountWhenItArrives()
        {
            OpenGarage();
            Assert.Contains("owned \"Owned: 0\"", Do("tap shopButton"));

            Do("tap button 1");
            Assert.Equal("GarageState > PartsShopState > OrderPartState", Stack);
            Do("tap increaseQuantityButton");
            // Two wheels at 40 each cost 80, and 300 - 80 leaves 220 after the order.
            Assert.Contains("price \"80\"", Do("wait 0.1"));
            Do("tap orderButton");

            Assert.Equal("GarageState > PartsShopState", Stack);
            Assert.Equal(220, GlobalData.coins);
            Assert.True(DeliveryData.HasDelivery("Wheel"));

            DeliveryData.RemoveNextDelivery("Wheel");
            // Once the delivery is removed, the shop shows both ordered wheels as owned.
            Assert.Contains("owned \"Owned: 2\"", Do("wait 0.1"));
            Do("tap backButton");
            Assert.Equal("GarageState", Stack);
        }

        [Fact]
        public void PartsNeedTheirToolToBeBought()
        {
            OpenGarage();
            string screen = Do("tap shopButton");
            Assert.Contains("[button 2 \"Order\" (not interactable)]", screen);
            Assert.Contains("[button 5 \"Order\" (not interactable)]", screen);
            // Two parts, buttons 2 and 5, are locked behind tools in a new game; owning the first
            // tool frees only button 2.
            Assert.Equal(2, Regex.Matches(screen, "Needs a tool upgrade").Count);

            Give(Tools[0]);
            Do("tap backButton");
            // rightButton closes the popup that the delivered tool brings up, before the shop is
            // opened again.
            Do("tap rightButton");
            screen = Do("tap shopButton");
            Assert.Contains("[button 2 \"Order\"]", screen);
            Assert.Contains("[button 5 \"Order\" (not interactable)]", screen);
            Assert.Single(Regex.Matches(screen, "Needs a tool upgrade"));
        }

        [Fact]
        public void OnlyTheFirstToolOrTheOneAfterAnOwnedToolCanBeBought()
        {
            OpenGarage();
            string screen = Do("tap toolsButton");
            // Only the first tool can be bought at first; after it is owned, only the next one
            // can.
            Assert.Equal("Buy,Locked,Locked", ToolStates(screen));
            Assert.Contains("[button 2 \"Order\" (not interactable)]", screen);

            Give(Tools[0]);
            Do("tap backButton");
            Do("tap rightButton");
            screen = Do("tap toolsButton");
            Assert.Equal("Owned,Buy,Locked", ToolStates(screen));
            Assert.Contains("[button 1 \"Order\" (not interactable)]", screen);
            Assert.Contains("[button 2 \"Order\"]", screen);
        }

        [Fact]
        public void ToolPricesComeFromTheModelWithSettingsOverridingTheDefaults()
        {
            OpenGarage();
            // Defaults: prices 100, 200 and 300, delivery times 30, 60 and 90, and get-it-now
            // prices of half the price.
            Assert.Equal(new[] { 100, 200, 300 }, Tools.Select(t => t.Price));
            Assert.Equal(new[] { 30f, 60f, 90f }, Tools.Select(t => t.DeliveryTime));
            Assert.Equal(new[] { 50, 100, 150 }, Tools.Select(t => t.GetItNowPrice));
            Assert.Equal(200, Manager.Get<ModelManager>().upgrades.ToolPrice(2, 0));

            // Overriding the first tool's price to 70 changes both the order screen and the
            // charge: 300 - 70 = 230.
            SetUpgrade("upgrades.price.1", 70);
            Do("tap toolsButton");
            Assert.Contains("price \"70\"", Do("tap button 1"));
            Do("tap orderButton");
            Assert.Equal(230, GlobalData.coins);
        }

        [Fact]
        public void AnOrderedToolUnlocksOnArrivalAndTheOrderScreenCloses()
        {
            OpenGarage();
            // A one-second delivery shows as 00:01 and can be awaited in the test.
            SetUpgrade("upgrades.delivery.1", 1);
            Do("tap toolsButton");
            string screen = Do("tap button 1");
            Assert.Contains("price \"100\"", screen);
            Assert.Contains("deliveryInfo \"(delivery in 00:01)\"", screen);

            screen = Do("tap orderButton");
            // Ordering takes the 100 at once (300 - 100 = 200), but the tool stays locked until
            // its delivery arrives.
            Assert.Equal(200, GlobalData.coins);
            Assert.Contains("[orderButton \"get it now! ($50)\"]", screen);
            Assert.False(Tools[0].IsUnlocked);

            // The sleep lets the real clock pass the arrival; the short Wait then runs frames so
            // the game unlocks the tool and shows the popup, with no further charge.
            Thread.Sleep(1100);
            Wait(0.1f);
            Assert.True(Tools[0].IsUnlocked);
            Assert.Equal("GarageState > ToolsShopState > GenericPopupState", Stack);
            Do("tap rightButton");
            Assert.Equal("GarageState > ToolsShopState", Stack);
            Assert.Equal(200, GlobalData.coins);
        }

        [Fact]
        public void GetItNowDeliversAtOnceAndTooFewCoinsOpenTheAdsPopup()
        {
            OpenGarage();
            GlobalData.coins = 120;
            Do("tap toolsButton");
            Do("tap button 1");
            Do("tap orderButton");

            // 120 - 100 leaves 20, below the 50 get-it-now price, so the ads popup opens and the
            // coins stay at 20.
            Do("tap orderButton");
            Top<WatchXAdsPopUpState>();
            Assert.Equal(20, GlobalData.coins);
            Do("tap returnButton");

            GlobalData.coins = 70;
            // With 70 coins, getting it now costs 50 and leaves 20; the tool is unlocked, its
            // delivery is gone and the order screen has closed.
            Do("tap orderButton");
            Assert.Equal(20, GlobalData.coins);
            Assert.True(Tools[0].IsUnlocked);
            Assert.False(DeliveryData.HasDelivery(Tools[0].IsLockedKey));
            Assert.DoesNotContain("OrderToolState", Stack);

            Do("tap rightButton");
            Do("tap toolsButton");
            // The prefix matches whether or not the button is interactable, so this only checks
            // that the second tool's order screen opens.
            Assert.Contains("[orderButton \"Order\"", Do("tap button 2"));
        }

        [Fact]
        public void TheNewToolsPopupShowsOnceAndOkLeadsBackToTheGarage()
        {
            OpenGarage();
            // A delivery due now arrives on the next frame, so the popup about new tools appears.
            DeliveryData.AddDelivery(Tools[0].IsLockedKey, DateTime.Now, 1);
            string screen = Do("wait 0.1");
            Assert.Equal("GarageState > GenericPopupState", Stack);
            Assert.Contains("message \"New tools appeared in your garage\"", screen);

            Do("tap rightButton");
            Assert.Equal("GarageState", Stack);
            Do("tap toolsButton");
            Do("tap backButton");
            // Opening the tools and backing out does not bring the popup back.
            Do("wait 0.1");
            Assert.Equal("GarageState", Stack);

            // The popup stays shown-once even after a restart that keeps progress.
            NewGame(keepProgress: true);
            Do("tap startButton");
            Do("tap backButton");
            Do("wait 0.1");
            Assert.Equal("GarageState", Stack);
        }
    }
}
