using System.Linq;
using Common.Managers;
using UnityEngine;

namespace Mechanic
{
    /// <summary>
    /// The garage tools in the order they unlock. A job's difficulty is capped by the tools: the
    /// cap of tool id N comes from UpgradesModule (id 0 is the cap with no tool).
    /// </summary>
    public class UpgradesConfig : MonoBehaviour
    {
        public Tool[] Tools;

        public Tool GetNextToolToUnlock()
        {
            return Tools.FirstOrDefault(tool => !tool.IsUnlocked);
        }

        public float GetMaxDifficulty()
        {
            return GetDifficultyCap(Tools.Length);
        }

        /// <summary>
        /// The cap that the tools owned so far allow, or the cap of the given tool.
        /// </summary>
        public float GetDifficultyCap(Tool tool)
        {
            int id = tool != null ? System.Array.IndexOf(Tools, tool) + 1 : Tools.Count(t => t.IsUnlocked);
            return GetDifficultyCap(id);
        }

        private float GetDifficultyCap(int id)
        {
            return Manager.Get<ModelManager>().upgrades.ToolDifficulty(id, (float)id / Mathf.Max(1, Tools.Length - 1));
        }
    }
}
