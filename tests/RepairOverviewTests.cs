/*
 * Checks the repair overview: selecting a part and its group, analyzing, unmounting, and what each
 * back press does, along with the timers and popups around them. Most tests start from
 * StartFirstJob, which skips the tutorial; the tutorial test starts without it to see its popups.
 * Input is given by named commands, and in one test by raw pointer events with frames run between
 * them. Results are read from the screen text, renderers, shaders, transforms and the state stack.
 */
using System.Linq;
using Common.Utils;
using Gameplay;
using States;
using UnityEngine;
using VehicleAssembly;
using Xunit;

namespace Mechanic.Tests
{
    public class RepairOverviewTests : GameTest
    {
        [Fact]
        public void TappingAPartSelectsItsGroupAndShowsThePartButtons()
        {
            StartFirstJob();
            string screen = Do("part Rear Left Wheel");

            // Before analysis the health shows as "???" and Fix cannot be pressed.
            Assert.Contains("partState \"Rear Left Wheel ???\"", screen);
            Assert.Contains("[unmountButton \"Unmount\"]", screen);
            Assert.Contains("[analizeElementButton \"Analize element\"]", screen);
            Assert.Contains("[fixButton \"Fix\" (not interactable)]", screen);
            Assert.Contains("tutorialText \"Tap part to analize it\"", screen);
            // Selecting a group hides the renderers of parts outside it, such as the hood.
            Assert.False(Part("Hood").GetComponent<MeshRenderer>().enabled);
            Assert.Equal("_X/Diffuse + Color Highlight", Part("Rear Left Wheel").GetComponent<MeshRenderer>().sharedMaterials[0].shader.name);

            Wait(2f);
            Transform camera = GlobalData.repairVehicleScene.garageCamera.cameraController;
            Vector3 groupPivot = GlobalData.repairVehicleScene.vehicle.GetSelectedGroupPivot();
            // After two seconds the camera has moved to 3.5 units from the group's pivot, compared
            // to one decimal place.
            Assert.Equal(3.5f, Vector3.Distance(camera.position, groupPivot), 1);
        }

        [Fact]
        public void ADragLongerThanSevenPercentOfTheScreenSelectsNothing()
        {
            StartFirstJob();
            Camera camera = Object.FindObjectOfType<PlayerInput>().GetComponentInChildren<Camera>();
            Vector2 wheel = camera.WorldToScreenPoint(Part("Rear Left Wheel").GetComponent<Collider>().bounds.center);

            // The pointer goes down 100 pixels left of the wheel and comes up on it, with a frame
            // after each step so that every event is handled on its own frame.
            Host.PressPointer(9, wheel + new Vector2(-100f, 0f), PlayerInputInfo.inputArea.gameObject);
            game.Frames(1);
            Host.MovePointer(9, wheel);
            game.Frames(1);
            Host.ReleasePointer(9);
            game.Frames(2);

            Assert.False(GlobalData.repairVehicleScene.vehicle.HasSelectedGroup());
        }

        [Fact]
        public void CheckingShowsHealthAndUnmountingHidesOrOpensThePart()
        {
            StartFirstJob();
            // The car stands turned, as on a garage whose pivot is turned: the hood opens about its
            // own axis.
            GlobalData.repairVehicleScene.vehicle.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Do("part Rear Left Wheel");
            string screen = Do("tap analizeElementButton");
            // The health is cut to a whole number, so 37.8 would be expected as "37%".
            int health = (int)Part("Rear Left Wheel").GetVehiclePartInfo().HealthPercentage;
            Assert.Contains("partState \"Rear Left Wheel " + health + "%\"", screen);

            Do("tap unmountButton");
            // Unmounting a wheel deactivates its object.
            Assert.False(Part("Rear Left Wheel").gameObject.activeSelf);

            // The first back remounts the wheel and the second leaves the group, so the hood can
            // be selected.
            Do("tap backButton");
            Do("tap backButton");
            Do("part Hood");
            Quaternion closed = Part("Hood").transform.rotation;
            Do("tap unmountButton");
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), source => source.clip.name == "DOOR_OPEN");
            Wait(0.5f);
            // The angle after half a second shows the hood still moving; the later checks expect
            // it at 60 degrees after 1.5 s.
            float halfOpen = Quaternion.Angle(closed, Part("Hood").transform.rotation);
            Wait(1f);
            Assert.InRange(halfOpen, 10f, 50f);
            Assert.Equal(60f, Quaternion.Angle(closed, Part("Hood").transform.rotation), 0);
            // The -60 degree turn is composed on the right, about the hood's own x axis, so it
            // matches only if the hood turns in its local frame while the car is rotated.
            Assert.Equal(0f, Quaternion.Angle(closed * Quaternion.Euler(-60f, 0f, 0f), Part("Hood").transform.rotation), 0);
        }

        [Fact]
        public void HidingAGroupRemountsItsPartsAndLeavesNoneToPutBack()
        {
            StartFirstJob();
            Do("part Rear Left Wheel");
            Do("tap unmountButton");
            VehiclePartGroup wheels = GlobalData.repairVehicleScene.vehicle.GetComponentsInChildren<VehiclePartGroup>().Single(g => g.DefaultName == "Wheels");

            // HideAll remounts the unmounted wheel, so the group has nothing left to unmount.
            wheels.HideAll();
            Assert.True(Part("Rear Left Wheel").IsPartMounted);
            Assert.False(wheels.HasPartToUnmount());
        }

        [Fact]
        public void AMountedDependencyBlocksUnmountingWithAWarningForThreeSeconds()
        {
            StartFirstJob();
            Do("part Rear Left Brake");
            // The brake needs the wheel off first, so the unmount is refused and the brake stays
            // mounted.
            string screen = Do("tap unmountButton");

            Assert.Contains("warningText \"Unmount Rear Left Wheel first!\"", screen);
            Assert.True(Part("Rear Left Brake").IsPartMounted);
            // The warning is still there after 2.5 s and gone after 3.5 s, so it lasts about three
            // seconds.
            Wait(2.5f);
            Assert.Contains("warningText", game.Screen());
            Wait(1f);
            Assert.DoesNotContain("warningText", game.Screen());
        }

        [Fact]
        public void BackMountsThePartThenLeavesTheGroupThenOffersToResign()
        {
            StartFirstJob();
            Do("part Rear Left Wheel");
            Do("tap unmountButton");
            Do("part Rear Left Brake");

            // The first back remounts the wheel that was taken off but keeps the group selected.
            Assert.Contains("partState \"Rear Left Wheel ???\"", Do("tap backButton"));
            Assert.True(Part("Rear Left Wheel").gameObject.activeSelf);
            Assert.True(GlobalData.repairVehicleScene.vehicle.HasSelectedGroup());

            Assert.DoesNotContain("tutorialText", Do("tap backButton"));
            Assert.False(GlobalData.repairVehicleScene.vehicle.HasSelectedGroup());
            Assert.True(Part("Hood").GetComponent<MeshRenderer>().enabled);

            // With no group selected, back asks whether to resign; leftButton stays in the job.
            string popup = Do("tap backButton");
            Assert.Contains("Do you want to resign?", popup);
            Do("tap leftButton");
            Top<RepairVehicleOverviewState>();

            Do("tap backButton");
            Do("tap rightButton");
            Wait(2.5f);
            Assert.Equal("GarageState", Stack);
            // Resigning clears the job list, so the next visit to the jobs generates a new one.
            Assert.Null(GlobalData.generatedJobs);
        }

        [Fact]
        public void JobDetailsShowTheJobWithoutAcceptAndStopTheClock()
        {
            StartFirstJob();
            string screen = Do("tap jobDetailsButton");
            Top<JobDetailsState>();
            Assert.DoesNotContain("acceptButton", screen);

            float clock = Time.time;
            Wait(2f);
            // Time.time does not move during two seconds of waiting, so the details screen stops
            // game time.
            Assert.Equal(clock, Time.time);

            Do("tap backButton");
            Top<RepairVehicleOverviewState>();
            // After leaving the details, TimeScaleHelper.value is back at 1, so time runs again.
            Assert.Equal(1f, TimeScaleHelper.value);
        }

        [Fact]
        public void TheTutorialPopupsShowOnTheFirstRepairOnly()
        {
            // NewGame leaves "tutorial.show" unset, so this first repair shows the tutorial
            // popups.
            NewGame();
            AcceptJob();
            Assert.Contains("Find it and tap on it", game.Screen());
            Do("tap rightButton");
            Do("part Rear Left Wheel");
            Top<RepairVehicleOverviewState>();
            // The second tutorial popup comes only after a delay; 1.2 seconds is enough for it to
            // show.
            Wait(1.2f);
            Assert.Contains("check its condition", game.Screen());
            Do("tap rightButton");
            Top<RepairVehicleOverviewState>();

            // Two backs leave the group and ask to resign; rightButton resigns, and the second job
            // shows no popup.
            Do("tap backButton");
            Do("tap backButton");
            Do("tap rightButton");
            Wait(2.5f);
            AcceptJob();
            Do("part Rear Left Wheel");
            Wait(1.2f);
            Top<RepairVehicleOverviewState>();
        }
    }
}
