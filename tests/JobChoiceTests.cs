/*
 * Walks from the title screen through the job list, the job details and accepting a job, and
 * checks the generated jobs and the vehicle they spawn. Because NewGame seeds the random
 * generator, the first job is always the same wheel job, and GlobalData.jobsDone is set directly
 * to reach the job list that includes a locked tool job. One test builds a part group by hand to
 * check breaking apart from the job flow.
 */
using System.Linq;
using Example;
using Gameplay;
using States;
using UnityEngine;
using UnityEngine.SceneManagement;
using VehicleAssembly;
using Xunit;

namespace Mechanic.Tests
{
    public class JobChoiceTests : GameTest
    {
        [Fact]
        public void StartOnTheTitleOpensTheGarageWithTheJobList()
        {
            NewGame();
            string screen = Do("tap startButton");

            Assert.Equal("GarageState > ChooseJobState", Stack);
            Assert.True(SceneManager.GetSceneByName("Garage0").isLoaded);
            // Three jobs are generated for a new game; the seeded first job is the one about
            // wheels.
            Assert.Equal(3, GlobalData.generatedJobs.Count);
            Assert.Contains("[reviewButton 3 \"Review\"]", screen);
            Assert.Contains("fixArea \"Fix the wheels\"", screen);
        }

        [Fact]
        public void ReviewAndAcceptSpawnTheJobsVehicleWithItsGroupBroken()
        {
            NewGame();
            Do("tap startButton");
            string details = Do("tap reviewButton 1");
            Top<JobDetailsState>();
            Assert.Contains("areaText \"Wheels\"", details);

            Do("tap acceptButton");
            Top<LoadLevelState>();
            // The LoadLevelState above must finish before the overview and its tutorial popup are
            // on the stack.
            Wait(2.5f);

            Assert.Equal("GarageState > RepairVehicleOverviewState > GenericPopupState", Stack);
            Vehicle vehicle = GlobalData.repairVehicleScene.vehicle;
            // The spawned vehicle hangs under the garage's VehiclePivot, so turning or moving the
            // pivot carries the car along.
            Assert.Same(GlobalData.repairVehicleScene.garage.VehiclePivot, vehicle.transform.parent);
            VehiclePart wheel = vehicle.GetComponentsInChildren<VehiclePart>().Single(p => p.name == "Rear Left Wheel");
            Assert.True(wheel.GetVehiclePartInfo().IsDestroyed(50));
        }

        [Fact]
        public void ALockedJobOpensTheOrderOfItsTool()
        {
            NewGame();
            // With one job done the list gains a fourth, locked job, and reviewing it opens the
            // order of the tool it needs.
            GlobalData.jobsDone = 1;
            Do("tap startButton");

            Do("tap reviewButton 4");

            Top<OrderToolState>();
            Assert.Equal("Wrench", ((OrderToolStateConnector)game.TopScreen).toolName.text);
        }

        [Fact]
        public void BreakingAGroupWhosePartsAllNeedALockedToolLeavesItWhole()
        {
            NewGame();
            GameObject car = Object.Instantiate(Mechanic.GameConfig.instance.vehicles[0]);
            VehiclePart brake = car.GetComponentsInChildren<VehiclePart>().Single(p => p.name == "Rear Left Brake");
            GameObject holder = new GameObject("Brakes");
            // The holder is inactive before the group is added, so the component's Awake waits and
            // its vehicleParts field can be set by name first.
            holder.SetActive(false);
            VehiclePartGroup brakes = holder.AddComponent<VehiclePartGroup>();
            GameWorld.Set(brakes, "vehicleParts", new[] { brake });
            brake.transform.SetParent(holder.transform, false);

            // A new game owns no tool, and the assertion expects the brake to stay at full health
            // after Break.
            brakes.Break(1f, 1f, 1f);
            Assert.Equal(100f, brake.GetVehiclePartInfo().HealthPercentage);
        }

        [Fact]
        public void TheJobListStaysUntilAJobEndsAndThenGainsAToolJob()
        {
            NewGame();
            Do("tap startButton");
            var jobs = GlobalData.generatedJobs;
            Assert.DoesNotContain(jobs, job => job.Locked);

            Do("tap backButton");
            Do("tap jobsButton");
            // Going back and reopening the list gives the very same list instance, so the jobs are
            // not generated again.
            Assert.Same(jobs, GlobalData.generatedJobs);

            GlobalData.jobsDone = 1;
            // Clearing the list while jobsDone is 1 forces a new generation on the next opening.
            GlobalData.generatedJobs = null;
            Do("tap backButton");
            Do("tap jobsButton");

            Assert.Equal(4, GlobalData.generatedJobs.Count);
            // The locked tool job is added last, after the three open jobs.
            Assert.True(GlobalData.generatedJobs[3].Locked);
            Assert.Equal(3, GlobalData.generatedJobs.Count(job => !job.Locked));
            // Each job keeps the damage its card was computed from, also where two share a group.
            Assert.All(GlobalData.generatedJobs, job => Assert.Equal(job.reward, job.brokenGroup.GetBrokenPartsPrice() + 50 * job.depthSummarized));
        }
    }
}
