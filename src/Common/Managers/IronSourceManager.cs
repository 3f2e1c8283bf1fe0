/*
 * Manager with no ad behavior: Init only logs a warning that IronSource is not defined.
 */
using Common.IAP;
using UnityEngine;

namespace Common.Managers
{
    public class IronSourceManager : Manager
    {
        public IronSourceManager()
        {
        }

        public override void Init()
        {
            Debug.LogWarning("Using IronSourceManager but IronSource is not defined");
        }
    }
}
