/*
 * The connector wires its two buttons to action fields that the state fills in StartState; rating
 * opens the store page for this app's identifier and then, like the later button, sends the player
 * to the garage.
 */
using System;
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Common.Managers.States
{
    public class RateUsStateConnector : UIConnector
    {
        public Button rateButton;
        public Button laterButton;

        public Action onRateButton;
        public Action onLaterButton;

        void Awake()
        {
            // The lambdas read the fields on each click, so the actions set later in StartState
            // are the ones called.
            rateButton.onClick.AddListener(() => onRateButton());
            laterButton.onClick.AddListener(() => onLaterButton());
        }
    }

    /// <summary>
    /// Asks the player to rate the game; either answer leads back to the garage.
    /// </summary>
    public class RateUsState : global::States.BaseUIState<RateUsStateConnector>
    {
        private const string STORE_URL = "market://details?id=";

        public override void StartState(StartParameter startParameter)
        {
            base.StartState(startParameter);
            connector.onRateButton = OnRate;
            connector.onLaterButton = OnLater;
        }

        private void OnRate()
        {
            Application.OpenURL(STORE_URL + Application.identifier);
            global::Mechanic.EndGameplay.GoBackToGarage();
        }

        private void OnLater()
        {
            global::Mechanic.EndGameplay.GoBackToGarage();
        }
    }
}
