using System.Collections.Generic;
using Mechanic;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// The player's progress, kept in PlayerPrefs (coins, jobs done, garages, stock counts), and
    /// the current run's job data, kept in memory.
    /// </summary>
    public static class GlobalData
    {
        private const int START_COINS = 300;
        private const string COINS_KEY = "coins";
        private const string JOBS_DONE_KEY = "jobs.done";
        private const string CURRENT_GARAGE_KEY = "garage.current";
        private const string UNLOCKED_GARAGE_KEY = "garage.unlocked.";

        public static Job currentJob;
        /// <summary>
        /// Null means the job list has to be generated again.
        /// </summary>
        public static List<Job> generatedJobs;
        public static RepairVehicleScene repairVehicleScene;
        public static int CurrentVehicle;

        public static int coins
        {
            get
            {
                return PlayerPrefs.GetInt(COINS_KEY, START_COINS);
            }
            set
            {
                PlayerPrefs.SetInt(COINS_KEY, value);
            }
        }

        public static int jobsDone
        {
            get
            {
                return PlayerPrefs.GetInt(JOBS_DONE_KEY, 0);
            }
            set
            {
                PlayerPrefs.SetInt(JOBS_DONE_KEY, value);
            }
        }

        public static int currentGarage
        {
            get
            {
                return PlayerPrefs.GetInt(CURRENT_GARAGE_KEY, 0);
            }
            set
            {
                PlayerPrefs.SetInt(CURRENT_GARAGE_KEY, value);
            }
        }

        public static bool LockedGarage(int index)
        {
            return PlayerPrefs.GetInt(UNLOCKED_GARAGE_KEY + index, 0) == 0;
        }

        public static void UnlockGarage(int index)
        {
            PlayerPrefs.SetInt(UNLOCKED_GARAGE_KEY + index, 1);
        }

        /// <summary>
        /// The stock count kept under a part's or tool's key, the count Inventory reads.
        /// </summary>
        public static int PartCount(string partKey)
        {
            return PlayerPrefs.GetInt(partKey, 0);
        }
    }
}
