/*
 * Plays the fix minigame and the part replacement through the game's command interface, then
 * checks the vehicle, the inventory, the coins and the delivery records. Two helpers reach a
 * starting screen: the fix minigame on a front wheel the test damages itself, or the replace
 * screen for the rear wheel that the first job breaks. Each test then taps, waits and asserts.
 * Coins, inventory and deliveries live in static data that GameTest.NewGame resets, so sums such
 * as 300 - 80 assume a new game's 300 coins.
 */
using System.Threading;
using Common.Managers;
using Common.Model;
using Gameplay;
using Mechanic;
using States;
using UnityEngine;
using VehicleAssembly;
using Xunit;

namespace Mechanic.Tests
{
    public class FixAndReplaceTests : GameTest
    {
        /// <summary>
        /// Set by OpenMinigameOnADamagedWheel so that a test can compare the wheel's health and
        /// placement before and after leaving the minigame.
        /// </summary>
        private VehiclePart wheel;

        /// <summary>
        /// The wheel is damaged before it is selected, so analysis finds it damaged and the fix
        /// button leads into the minigame; the last step fails the test unless that minigame is on
        /// top.
        /// </summary>
        private void OpenMinigameOnADamagedWheel()
        {
            StartFirstJob();
            wheel = Part("Front Left Wheel");
            wheel.DamagePart(80, 50);
            Do("part Front Left Wheel");
            Do("tap analizeElementButton");
            Do("tap fixButton");
            Top<FixPartMinigameState>();
        }

        /// <summary>
        /// No damage is added here: JobChoiceTests checks that accepting the first job leaves the
        /// Rear Left Wheel destroyed, and that is the state the replace screen works on.
        /// </summary>
        private void OpenReplaceOfTheBrokenWheel()
        {
            StartFirstJob();
            Do("part Rear Left Wheel");
            Do("tap analizeElementButton");
            Do("tap replaceButton");
            Top<ReplacePartState>();
        }

        [Fact]
        public void RubbingADamagedPartFixesItAndPutsItBack()
        {
            // The hood is opened first and given two seconds, which covers its swing;
            // RepairOverviewTests shows it fully open after 1.5 s.
            StartFirstJob();
            Do("part Hood");
            Do("tap analizeElementButton");
            Do("tap unmountButton");
            Wait(2f);
            VehiclePart battery = Part("Battery");
            battery.DamagePart(80, 50);
            Do("part Battery");
            Do("tap analizeElementButton");
            Do("tap fixButton");
            // While the minigame runs, the battery moves to the Render layer with the damage
            // shader, and the whole vehicle is hidden.
            Assert.Equal(LayerMask.NameToLayer("Render"), battery.gameObject.layer);
            Assert.Equal("_X/Diffuse + Damage", battery.GetComponent<MeshRenderer>().sharedMaterials[0].shader.name);
            Assert.False(GlobalData.repairVehicleScene.vehicle.gameObject.activeSelf);

            // The minigame is given three seconds after the rubbing to finish and show its result.
            Do("rub 3");
            Wait(3f);

            Assert.Contains("message \"Part fixed!\"", game.Screen());
            Assert.Equal(100f, battery.GetVehiclePartInfo().HealthPercentage);
            // After the fix, the part goes back under its Engine parent at its mounted local
            // position, on the Part layer with the highlight shader again.
            Assert.Equal("Engine", battery.transform.parent.name);
            Assert.Equal(new Vector3(0.4f, 0.9f, 1.3f), battery.transform.localPosition);
            Assert.Equal(LayerMask.NameToLayer("Part"), battery.gameObject.layer);
            Assert.Equal("_X/Diffuse + Color Highlight", battery.GetComponent<MeshRenderer>().sharedMaterials[0].shader.name);
            // The rightButton tap closes the "Part fixed!" message and returns to the overview.
            Do("tap rightButton");
            Top<RepairVehicleOverviewState>();
        }

        [Fact]
        public void TheMinigameEndsOnlyWhenMoreThanEightyPercentIsClean()
        {
            OpenMinigameOnADamagedWheel();
            CleanInput clean = Object.FindObjectOfType<CleanInput>();
            // Vertices are marked clean directly in the input's list, so the amount cleaned is
            // exact: six must stay at or below the end threshold and seven must pass it.
            for (int vertex = 0; vertex < 6; vertex++)
            {
                clean.cleanVerticesIndices.Add(vertex);
            }
            Wait(4f);
            Top<FixPartMinigameState>();

            clean.cleanVerticesIndices.Add(6);
            Wait(3f);
            Top<GenericPopupState>();
        }

        [Fact]
        public void BackDuringTheMinigamePutsThePartBackUnfixed()
        {
            OpenMinigameOnADamagedWheel();
            // Read before backing out, so the later assertion shows that leaving the minigame
            // neither fixes nor further damages the wheel.
            float health = wheel.GetVehiclePartInfo().HealthPercentage;

            Do("tap backButton");

            Top<RepairVehicleOverviewState>();
            Assert.Equal("FrontSuspension", wheel.transform.parent.name);
            Assert.Equal(Vector3.one, wheel.transform.localScale);
            Assert.Equal(LayerMask.NameToLayer("Part"), wheel.gameObject.layer);
            Assert.Equal(health, wheel.GetVehiclePartInfo().HealthPercentage);
            Assert.True(GlobalData.repairVehicleScene.vehicle.gameObject.activeSelf);

            // Opening the fix again must leave exactly one CleanInput, so the first minigame's
            // input did not outlive it.
            Do("tap fixButton");
            Assert.Single(Object.FindObjectsOfType<CleanInput>());
        }

        [Fact]
        public void UsingAPartFromStockRepairsAndTakesItFromTheInventory()
        {
            OpenReplaceOfTheBrokenWheel();
            VehiclePartData wheelData = Part("Rear Left Wheel").GetVehiclePartInfo().Data;
            // With no wheel in stock, the Use button is shown but cannot be pressed.
            Assert.Contains("[useButton \"Use\" (not interactable)]", game.Screen());
            Inventory.SetPartCount(wheelData, 2);
            Part("Battery").DestroyPart(50);
            // The short wait lets the replace screen pick up the new stock count of two.
            Assert.Contains("deliveryInfo \"x2\"", Do("wait 0.1"));

            Do("tap useButton");

            Top<RepairVehicleOverviewState>();
            Assert.Equal(100f, Part("Rear Left Wheel").GetVehiclePartInfo().HealthPercentage);
            // Using a stocked part takes one: 2 becomes 1, and the wheel is at full health.
            Assert.Equal(1, Inventory.GetPartCount(wheelData));
        }

        [Fact]
        public void AnOrderTakesTheCoinsAndArrivesAfterTheDeliveryTime()
        {
            OpenReplaceOfTheBrokenWheel();
            // The delivery time is set to one second so that the arrival can be awaited in the
            // test.
            Override(Manager.Get<ModelManager>().jobsBalance, model => model.AddDescription("jobs.delivery.time", 1f));
            string order = Do("tap orderButton");
            Top<OrderPartState>();
            // One wheel costs 40; after increaseQuantityButton the order is for two, so the second
            // order tap takes 80 coins and 300 - 80 = 220 remain.
            Assert.Contains("price \"40\"", order);
            Do("tap increaseQuantityButton");

            Do("tap orderButton");

            Top<ReplacePartState>();
            Assert.Equal(300 - 80, GlobalData.coins);
            Assert.True(DeliveryData.HasDelivery("Wheel"));
            Assert.Contains("deliveryInfo \"x0 (delivery in 00:01)\"", game.Screen());
            // Deliveries are timed by the real clock, so the test sleeps a little over the
            // one-second delivery and then runs one frame for the game to notice the arrival.
            Thread.Sleep(1100);
            game.Frames(1);
            Assert.Equal(2, GlobalData.PartCount("Wheel"));
            Assert.False(DeliveryData.HasDelivery("Wheel"));
            Assert.Contains("[useButton \"Use\"]", game.Screen());
        }

        [Fact]
        public void GettingAPendingDeliveryNowPaysTheModelsPrice()
        {
            OpenReplaceOfTheBrokenWheel();
            Do("tap orderButton");
            // The first tap opens the order screen and the second orders a single wheel for 40;
            // the replace screen then offers the pending delivery for 30 more.
            string replace = Do("tap orderButton");
            Assert.Contains("[getInstantlyButton \"Get it now! ($30)\"]", replace);

            Do("tap getInstantlyButton");

            // 300 coins, minus 40 for the order, minus 30 for getting it at once, leave 230, and
            // the delivered wheel is in stock.
            Assert.Equal(300 - 40 - 30, GlobalData.coins);
            Assert.Equal(1, GlobalData.PartCount("Wheel"));
            Assert.False(DeliveryData.HasDelivery("Wheel"));
        }

        [Fact]
        public void OrderingWithTooFewCoinsOpensTheWatchAdsPopup()
        {
            OpenReplaceOfTheBrokenWheel();
            // Ten coins are less than the 40 a wheel costs, so no delivery may be booked.
            GlobalData.coins = 10;
            Do("tap orderButton");

            Do("tap orderButton");

            Top<WatchXAdsPopUpState>();
            Assert.False(DeliveryData.HasDelivery("Wheel"));
        }

        [Fact]
        public void DeliveriesAreKeptAcrossARestart()
        {
            NewGame();
            System.DateTime arrival = System.DateTime.Now.AddMinutes(5);
            // The arrival is five minutes away, so it is still pending when the progress is
            // reloaded.
            DeliveryData.AddDelivery("Battery", arrival, 2);

            // keepProgress skips deleting PlayerPrefs, so whatever DeliveryData saved there is
            // read back by the new game.
            NewGame(keepProgress: true);

            Assert.True(DeliveryData.HasDelivery("Battery"));
            Assert.Equal(arrival, DeliveryData.GetNextDeliveryTime("Battery"));
        }
    }
}
