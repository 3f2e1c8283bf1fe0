using UnityEngine;
using VehicleAssembly;

namespace Mechanic
{
    /// <summary>
    /// The parts sold in the parts shop.
    /// </summary>
    public class PartsConfig : MonoBehaviour
    {
        public VehiclePartData[] availableParts;
    }
}
