/*
 * Holds the test drive popup's price label and forwards its analysis and test drive clicks to
 * Actions set by TestDrivePopupState. The listeners read those fields when a click happens.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.GameUI;
using Common.Managers.States.UI;
using System;

namespace States
{
    public class TestDrivePopupStateConnector : UIConnector
    {
        public TranslateText analysisButtonText;
        public Button analysisButton;
        public Button testDriveButton;
        
        public Action onAnalysisButton;
        public Action onTestDriveButton;

        void Awake()
        {
            analysisButton.onClick.AddListener(() => { onAnalysisButton(); });
            testDriveButton.onClick.AddListener(() => { onTestDriveButton(); });
        }
    }
}
