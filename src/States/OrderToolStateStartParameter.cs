using Gameplay;
using GameUI;
using VehicleAssembly;
using Misc;
using Common.Extensions;
using Common.Managers;
using Gameplay.equipment;
using Common.Utils;

namespace States
{
    /// <summary>
    /// Holds the Tool for an order screen.
    /// </summary>
    public class OrderToolStateStartParameter : Common.Managers.States.StartParameter
    {
        public Tool tool;
    }
}
