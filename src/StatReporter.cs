/// <summary>
/// Abstract contract pairing a tracked stat with an update-and-check step.
/// </summary>
public abstract class StatReporter
{
    public abstract Common.Managers.StatsManager.Stat GetStat();
    public abstract bool UpdateAndCheck();
}
