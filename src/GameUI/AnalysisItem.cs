using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    /// <summary>
    /// One row of the analysis results: part icon, name and health.
    /// </summary>
    public class AnalysisItem : MonoBehaviour
    {
        public Image icon;
        public Text part;
        public Text fixPercentage;
    }
}
