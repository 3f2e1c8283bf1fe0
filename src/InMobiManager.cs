/*
 * Manager whose Init only logs a warning that INMOBI_ENABLED is not defined.
 */
using UnityEngine;
using Common.IAP;

public class InMobiManager : Common.Managers.Manager
{
    public InMobiManager()
    {
    }

    public override void Init()
    {
        Debug.LogWarning("Using InMobiManager, but INMOBI_ENABLED is not defined");
    }
}
