using UnityEngine;

namespace Common.Model
{
    /// <summary>
    /// The rate-us reminder falls due after a first stretch of total playing time and then again
    /// after each interval; asking while it is due uses it up.
    /// </summary>
    public class TimeBasedRateUsModule : ModelModule
    {
        private const string KEY_FIRST = "rateus.first.seconds";
        private const string KEY_INTERVAL = "rateus.interval.seconds";
        private const string NEXT_REMINDER_KEY = "rateus.next";

        public override void FillModelDescription(ModelDescription descriptions)
        {
            descriptions.AddDescription(KEY_FIRST, 900);
            descriptions.AddDescription(KEY_INTERVAL, 3600);
        }

        public override void OnModelDownloaded()
        {
        }

        public bool HasToShowRateReminder(int totalPlaytimeSeconds)
        {
            int nextReminder = PlayerPrefs.GetInt(NEXT_REMINDER_KEY, settings.GetInt(KEY_FIRST, 900));
            if (totalPlaytimeSeconds < nextReminder)
                return false;

            PlayerPrefs.SetInt(NEXT_REMINDER_KEY, totalPlaytimeSeconds + settings.GetInt(KEY_INTERVAL, 3600));
            return true;
        }
    }
}
