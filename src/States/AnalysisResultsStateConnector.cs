/*
 * Builds one analysis row per call from a prefab and colours its percentage text by health band.
 */
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;
using GameUI;


namespace States
{
    public class AnalysisResultsStateConnector : UIConnector
    {
        public GameObject analysisParent;
        public GameObject analysisItem;
        void Awake()
        {
        }

        public void AddItem(Sprite icon, string partName, float percentage)
        {
            // Passing false makes the new row use its local transform under the parent, so the
            // layout places it.
            var analysisObject = Instantiate(analysisItem, analysisParent.transform, false);
            var analysisItemComponent = analysisObject.GetComponent<AnalysisItem>();
            analysisItemComponent.icon.sprite = icon;
            analysisItemComponent.part.text = partName;
            // The float's default ToString is used, so 45.5 shows as "45.5%" and 100 as "100%".
            analysisItemComponent.fixPercentage.text = percentage.ToString()+"%";
            // Bands: below 50 is red, 50 up to and including 80 is yellow, above 80 is green; so
            // 80 shows yellow and 80.5 shows green.
            if (percentage < 50)
            {
                analysisItemComponent.fixPercentage.color = Common.Managers.Manager.Get<ColorManager>().GetColorForCategory(ColorManager.ColorCategory.FONT_COLOR_RED);
            }
            else if (percentage <= 80)
            {
                analysisItemComponent.fixPercentage.color = new Color(1,1,0,1);
            }
            else
            {
                analysisItemComponent.fixPercentage.color = Common.Managers.Manager.Get<ColorManager>().GetColorForCategory(ColorManager.ColorCategory.FONT_COLOR_GREEN);
            }
        }
    }
}
