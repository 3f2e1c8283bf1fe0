namespace States
{
    /// <summary>
    /// What a watched ad in the watch-ads popup gives: DEFAULT pays the model's coins for an ad.
    /// </summary>
    public enum WatchAdsBehaviour
    {
        DEFAULT
    }
}
