using System;
using Common.Managers.States;
using Common.Managers.States.UI;
using Mechanic;
using UnityEngine.UI;

namespace States
{
    public class TutorialSuccessStateConnector : UIConnector
    {
        public Button okButton;

        public Action onOkButton;

        void Awake()
        {
            okButton.onClick.AddListener(() => onOkButton());
        }
    }

    /// <summary>
    /// Tells the player the tutorial job is done; OK leads back to the garage.
    /// </summary>
    public class TutorialSuccessState : BaseUIState<TutorialSuccessStateConnector>
    {
        public override void StartState(StartParameter startParameter)
        {
            base.StartState(startParameter);
            connector.onOkButton = OnOk;
        }

        private void OnOk()
        {
            EndGameplay.GoBackToGarage();
        }
    }
}
