/*
 * Start parameter carrying a single Tool for the state that receives it.
 */
using Gameplay;
using GameUI;
using VehicleAssembly;
using Common.Managers;
using Common.Utils;

namespace States
{
    public class OrderToolStateStartParameter : Common.Managers.States.StartParameter
    {
        public Tool tool;
    }
}
