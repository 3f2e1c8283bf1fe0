/*
 * Holds a part's state: a checked flag, mounted by default, and health starting at 100.
 */
using UnityEngine;

namespace VehicleAssembly
{
    public class VehiclePartStatus
    {
        public bool isChecked;
        public bool isMounted = true;
        public float healthPercentage = 100f;
    }
}
