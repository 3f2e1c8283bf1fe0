/*
 * Tests of the paid vehicle analysis, the colours of its results, paying for it with an ad, and
 * the test drive with its distance counter. They also check the input of the steering wheel
 * control and a suspension part following its wheel collider. Most tests start from the first job
 * and drive the UI through GameTest's Do and Top. The last two build or reach the components
 * directly.
 */
using System.Linq;
using Common.GameUI;
using Common.Managers;
using Gameplay;
using GameUI;
using Mechanic;
using States;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Mechanic.Tests
{
    public class AnalysisTests : GameTest
    {
        [Fact]
        public void APaidAnalysisListsTheBrokenPartsAndMarksTheJobAnalysed()
        {
            StartFirstJob();
            // Damages the battery so the analysis has a second broken part, next to the first
            // job's Rear Left Wheel.
            Part("Battery").DamagePart(80, 50);
            Assert.Contains("[analysisButton \"Analysis ($50)\"]", Do("tap analizeButton"));

            Do("tap analysisButton");

            Top<AnalysisResultsState>();
            // 300 starting coins minus the $50 fee gives 250.
            Assert.Equal(250, GlobalData.coins);
            Assert.Equal(new[] { "Rear Left Wheel", "Battery" }, game.TopScreen.GetComponentsInChildren<AnalysisItem>().Select(item => item.part.text));
            Assert.True(GlobalData.currentJob.analysisDone);

            Do("tap backButton");
            // The part screen is expected to show the health as a whole percent, truncated by the
            // int cast.
            int health = (int)Part("Battery").GetVehiclePartInfo().HealthPercentage;
            Assert.Contains("partState \"Battery " + health + "%\"", Do("part Battery"));
            Do("tap analizeButton");
            Top<AnalysisResultsState>();
            // A second analysis of the same job opens the results again with the same two items.
            Assert.Equal(2, game.TopScreen.GetComponentsInChildren<AnalysisItem>().Length);
        }

        [Fact]
        public void AnalysisResultsAreColouredByHealth()
        {
            StartFirstJob();
            Do("tap analizeButton");
            Do("tap analysisButton");
            AnalysisResultsStateConnector results = (AnalysisResultsStateConnector)game.TopScreen;
            ColorManager colors = Manager.Get<ColorManager>();

            // Each health is added as one extra item. The values sit on either side of the two
            // colour boundaries: 49 is red, 50 and 80 are yellow, and 81 is green.
            foreach (float health in new[] { 49f, 50f, 80f, 81f })
            {
                results.AddItem(null, "part", health);
            }

            // Skip(1) leaves out the item listed before the loop, so shown[i] belongs to the i-th
            // health added.
            Color[] shown = results.GetComponentsInChildren<AnalysisItem>().Skip(1).Select(item => item.fixPercentage.color).ToArray();
            Assert.Equal(colors.GetColorForCategory(ColorManager.ColorCategory.FONT_COLOR_RED), shown[0]);
            Assert.Equal(new Color(1, 1, 0, 1), shown[1]);
            Assert.Equal(new Color(1, 1, 0, 1), shown[2]);
            Assert.Equal(colors.GetColorForCategory(ColorManager.ColorCategory.FONT_COLOR_GREEN), shown[3]);
        }

        [Fact]
        public void WithTooFewCoinsAWatchedAdPaysForTheAnalysis()
        {
            StartFirstJob();
            // 10 coins is below the $50 fee, so the tap opens the watch-ads popup instead of
            // charging.
            GlobalData.coins = 10;
            Do("tap analizeButton");

            Do("tap analysisButton");
            Top<WatchXAdsPopUpState>();
            Do("tap unlockButton");
            Wait(5.5f);

            Top<AnalysisResultsState>();
            // The ad pays 50 and the analysis costs 50, so 10 + 50 - 50 leaves the balance at 10.
            Assert.Equal(10 + 50 - 50, GlobalData.coins);
            Wait(1f);
            Assert.Contains("coinsText \"10\"", game.Screen());
        }

        [Fact]
        public void DrivingTheTestDriveDistanceShowsTheResultsAndBackReturnsToTheOverview()
        {
            StartFirstJob();
            Do("tap analizeButton");
            Do("tap testDriveButton");
            // Waits out the move into the test drive. The repair scene's vehicle is then hidden,
            // and a copy in the job's colour stands under vehiclePivot.
            Wait(2.5f);
            Top<TestDriveState>();
            Assert.False(GlobalData.repairVehicleScene.vehicle.gameObject.activeSelf);
            TestWorldConfig world = Object.FindObjectOfType<TestWorldConfig>();
            GameObject car = world.vehiclePivot.GetChild(0).gameObject;
            Assert.Equal(GlobalData.currentJob.colorVariation.color, car.GetComponentInChildren<MeshRenderer>().sharedMaterials[0].GetColor("_Color"));
            Assert.True(car.transform.GetChild(car.transform.childCount - 1).gameObject.activeSelf);

            Do("hold gasPedal 4");
            // Four seconds of gas should carry the car between 30 and 90 units along z. It must
            // stay on the ground, with the camera following at 5 to 12 units.
            Assert.InRange(car.transform.position.z, 30f, 90f);
            Assert.InRange(car.transform.position.y, -0.01f, 0.01f);
            Transform camera = Object.FindObjectOfType<VehicleTuningCamera>().transform;
            Assert.InRange(Vector3.Distance(camera.position, car.transform.position), 5f, 12f);

            // Left and started again, the drive counts from 0.
            Do("tap backButton");
            Do("tap rightButton");
            Do("tap analizeButton");
            Do("tap testDriveButton");
            Wait(2.5f);
            // Two seconds on a fresh drive shows 16 of the 100 needed. Eight more seconds complete
            // the distance and lead to the analysis results.
            Assert.Contains("distanceText \"Distance 16/100\"", Do("hold gasPedal 2"));
            Do("hold gasPedal 8");

            Top<AnalysisResultsState>();
            Do("tap backButton");
            // One frame lets the test world be removed before the checks that it is gone and that
            // the repair vehicle is visible again.
            game.Frames(1);
            Top<RepairVehicleOverviewState>();
            Assert.True(GlobalData.repairVehicleScene.vehicle.gameObject.activeSelf);
            Assert.Null(Object.FindObjectOfType<TestWorldConfig>());
        }

        [Fact]
        public void TheSteeringFactorFollowsTheWheelAngle()
        {
            Host.Reset();
            GameObject area = new GameObject("steeringWheel", typeof(RectTransform), typeof(AnimatedRepeatButton));
            area.transform.position = new Vector3(200f, 200f, 0f);
            GameObject image = new GameObject("image", typeof(RectTransform), typeof(Image));
            SteeringWheel180 wheel = new SteeringWheel180 { steeringWheelArea = area.GetComponent<AnimatedRepeatButton>(), steeringWheelImage = image.GetComponent<Image>() };
            Assert.Equal(0f, wheel.CalculateSteeringFactor());

            // The pointer goes down 60 units above the wheel's centre at (200, 200) and moves to
            // 60 units left of it, a quarter turn. After settling for 20 frames, the test expects
            // a factor of -0.5.
            Host.PressPointer(1, new Vector2(200f, 260f), area);
            wheel.CalculateSteeringFactor();
            Host.MovePointer(1, new Vector2(140f, 200f));
            for (int frame = 0; frame < 20; frame++)
            {
                wheel.CalculateSteeringFactor();
            }
            Assert.Equal(-0.5f, wheel.CalculateSteeringFactor(), 2);

            Host.ReleasePointer(1);
            // After release, 40 frames are expected to bring the factor back to 0.
            for (int frame = 0; frame < 40; frame++)
            {
                Host.RunFrame();
                wheel.CalculateSteeringFactor();
            }
            Assert.Equal(0f, wheel.CalculateSteeringFactor(), 2);
        }

        [Fact]
        public void ASuspensionParentFollowsItsWheelCollider()
        {
            StartFirstJob();
            SuspensionController suspension = GlobalData.repairVehicleScene.vehicle.GetComponent<SuspensionController>();
            SuspensionWheel rear = suspension.suspensionWheels[0];
            float restHeight = rear.SuspensionParent.transform.localPosition.y;

            // An offset of 1 should raise the suspension parent 0.2 above its rest height once a
            // frame has run.
            suspension.UpdateWheelColliderOffset(rear, 1f);
            game.Frames(1);

            Assert.Equal(restHeight + 0.2f, rear.SuspensionParent.transform.localPosition.y, 3);
        }
    }
}
