using UnityEngine;

namespace Common.Utils
{
    /// <summary>
    /// The game clock's speed: 0 stops scaled time, 1 is normal.
    /// </summary>
    public static class TimeScaleHelper
    {
        public static float value
        {
            get
            {
                return Time.timeScale;
            }
            set
            {
                Time.timeScale = value;
            }
        }
    }
}
