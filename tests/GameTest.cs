/*
 * Starts the game the way its example scene does and gives the test classes a small vocabulary for
 * playing it: commands that return the rendered screen, waits, the state stack and lookups of
 * vehicle parts. Before the module runs, PlayerPrefs are pointed at a file of their own in the
 * temp folder for each test process. The game keeps its progress in static fields and in
 * PlayerPrefs, so tests run one after another, and NewGame clears both before each game unless
 * progress is meant to be kept.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Common.Managers;
using Common.Managers.States;
using Common.Model;
using Example;
using Gameplay;
using Heyzap;
using States;
using UnityEngine;
using VehicleAssembly;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mechanic.Tests
{
    internal static class TestSetup
    {
        [ModuleInitializer]
        internal static void UseOwnPlayerPrefs()
        {
            // Naming the file after the process id keeps test runs in separate processes from
            // sharing saved progress.
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "mechanic-tests-" + Environment.ProcessId + ".txt"));
        }
    }

    /// <summary>
    /// Starts the game as the example does, with no progress saved, and plays it by commands.
    /// </summary>
    public abstract class GameTest
    {
        protected GameHost game;

        /// <summary>
        /// generatedJobs and currentJob are static and would survive from the previous test, so
        /// they are cleared here. Seeding Random with 7 makes each new game produce the same job
        /// list, which the tests rely on.
        /// </summary>
        protected GameHost NewGame(bool adsAvailable = true, bool keepProgress = false)
        {
            if (!keepProgress)
                PlayerPrefs.DeleteAll();
            GlobalData.generatedJobs = null;
            GlobalData.currentJob = null;
            HeyzapAds.NetworkAvailable = adsAvailable;
            UnityEngine.Random.InitState(7);
            game = GameHost.Start();
            return game;
        }

        protected string Do(string command)
        {
            string screen = game.Do(command);
            // Each command passes through this check, so a test fails at the command whose first
            // screen line contains "! ", not at some later assertion.
            Assert.DoesNotContain("! ", screen.Split('\n')[0]);
            return screen;
        }

        protected void Wait(float seconds)
        {
            game.Wait(seconds);
        }

        protected string Stack
        {
            get
            {
                // States are listed from the bottom of the stack to the top, as in "GarageState >
                // ChooseJobState".
                return string.Join(" > ", game.Stack.Select(s => s.GetType().Name));
            }
        }

        protected T Top<T>() where T : State
        {
            // Assert.IsType requires the exact type, so a derived state on top also fails.
            return Assert.IsType<T>(game.Top);
        }

        /// <summary>
        /// Accepts the first job, with the tutorial already done.
        /// </summary>
        protected void StartFirstJob()
        {
            NewGame();
            PlayerPrefs.SetInt("tutorial.show", 1);
            AcceptJob();
        }

        protected void AcceptJob()
        {
            // A new game starts on the title screen; from the garage, the job list is opened
            // instead.
            Do(game.Top is TitleState ? "tap startButton" : "tap jobsButton");
            Do("tap reviewButton 1");
            Do("tap acceptButton");
            // Accepting loads the job's level; 2.5 seconds is the wait the tests use for that load
            // to finish.
            Wait(2.5f);
        }

        /// <summary>
        /// Gives a model module settings changed from its described defaults.
        /// </summary>
        protected static void Override(ModelModule module, Action<ModelDescription> change)
        {
            ModelDescription description = new ModelDescription();
            // The description starts from the module's own defaults, so keys the change leaves
            // alone keep their default values.
            module.FillModelDescription(description);
            change(description);
            module.settings = new ModelSettings(description);
        }

        protected static VehiclePart Part(string name)
        {
            // Inactive children are searched too, so an unmounted, deactivated part is still
            // found; Single fails when the name matches no part or more than one.
            return GlobalData.repairVehicleScene.vehicle.GetComponentsInChildren<VehiclePart>(true).Single(p => p.name == name);
        }
    }
}
