using UnityEngine;

namespace Common.Utils
{
    /// <summary>
    /// Numbers the game's starts: the first call of a run takes the next session number.
    /// </summary>
    public static class PlayerSession
    {
        private const string SESSION_KEY = "player.session";

        private static int sessionNo;

        public static int GetSessionNo()
        {
            if (sessionNo == 0)
            {
                sessionNo = PlayerPrefs.GetInt(SESSION_KEY, 0) + 1;
                PlayerPrefs.SetInt(SESSION_KEY, sessionNo);
            }
            return sessionNo;
        }
    }
}
