namespace States
{
    /// <summary>
    /// DEFAULT pays the model's coins for a watched ad; CALLBACK_ONLY leaves the reward to the
    /// caller's doAfterWatchedAd.
    /// </summary>
    public enum WatchAdsBehaviour
    {
        DEFAULT, CALLBACK_ONLY
    }
}
