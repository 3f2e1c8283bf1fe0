using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Knows the canvas the common UI is drawn on.
    /// </summary>
    public class CanvasManager : Manager
    {
        public Canvas canvas;

        public override void Init()
        {
        }
    }
}
