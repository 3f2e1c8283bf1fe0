namespace Common.Managers.States
{
    /// <summary>
    /// One popup of the policy popup queue.
    /// </summary>
    public class PolicyPopupData
    {
    }
}
