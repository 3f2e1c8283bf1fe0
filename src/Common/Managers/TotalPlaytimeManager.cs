/*
 * Each GetTotalPlaytime call adds the real time since the previous call, or since Init, to the
 * stored total and moves the mark forward, so no span is counted twice.
 */
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Adds up real playing time over all sessions in PlayerPrefs.
    /// </summary>
    public class TotalPlaytimeManager : Manager
    {
        private const string TOTAL_PLAYTIME_KEY = "playtime.total";

        private float countedUntil;

        public override void Init()
        {
            countedUntil = Time.realtimeSinceStartup;
        }

        public float GetTotalPlaytime()
        {
            float now = Time.realtimeSinceStartup;
            // E.g. stored 100, mark 20 and now 50 give 130.
            float total = PlayerPrefs.GetFloat(TOTAL_PLAYTIME_KEY, 0f) + now - countedUntil;
            PlayerPrefs.SetFloat(TOTAL_PLAYTIME_KEY, total);
            countedUntil = now;
            return total;
        }
    }
}
