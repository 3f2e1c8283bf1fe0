/*
 * Holds the test drive controls and the distance label. The state sets the target once with
 * SetMaxDistance, then passes the running total every frame to SetDistance. SetDistance rewrites
 * the label only after more than one unit of progress since the last rewrite.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.GameUI;
using Common.Managers;
using Common.Managers.States.UI;

namespace States
{
    public class TestDriveStateConnector : UIConnector
    {
        public SimpleRepeatButton gasPedal;
        public SimpleRepeatButton brakePedal;
        public AnimatedRepeatButton steeringWheel;
		public Image steeringWheelImage;

        public Text distanceText;

        float lastDistance;
        float maxDistance;

        void Awake()
        {
        }

        public void SetMaxDistance(float distance)
        {
            maxDistance = distance;
            // Resetting the last value lets the next SetDistance call above 1 update the label.
            lastDistance = 0;
            SetDistanceText(0, maxDistance);
        }

        public void SetDistance(float distance)
        {
            // For example, with 10 last shown, 10.8 is skipped and 11.2 updates the label, so the
            // text is not rebuilt every frame.
            if ((distance - lastDistance) > 1)
            {
                SetDistanceText(distance, maxDistance);
                lastDistance = distance;
            }
        }

        private void SetDistanceText(float distance, float maxDistance)
        {
	        string txt = StringTransformations.FirstLetterUpper(Manager.Get<TranslationsManager>().GetText("testdrive.distance", "Distance"));
	        
	        // The distance is rounded to a whole number, so 42.6 of 100 shows as "Distance
	        // 43/100".
	        txt = txt + " " + Mathf.RoundToInt(distance) + "/" + maxDistance;
            distanceText.text = txt;
        }
    }
}
