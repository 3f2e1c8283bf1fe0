/*
 * Offers two ways to check a vehicle after repairs: a paid analysis that opens the results screen,
 * or a test drive loaded asynchronously. StartState caches the analysis price and puts it into the
 * button label. If the player lacks the coins, an ad popup is pushed. When the ad finishes, its
 * callback closes the popup, deducts the price and opens the results.
 */
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Gameplay;
using GameUI;
using Mechanic;
using UnityEngine;

namespace States
{
    public class TestDrivePopupStateParameter : StartParameter
    {
        public Vehicle vehicle;
    }

    public class TestDrivePopupState : GameplayState<TestDrivePopupStateConnector>
    {
        private TestDrivePopupStateParameter startParameter;
        /// <summary>
        /// Read once at start so that the label and the charge use the same value.
        /// </summary>
        private int analizePrice;

        protected override bool hasBackground => false;
        protected override bool hasBackgroundOverlay => true;
        protected override TopBarController.TopBarMode topBarMode => TopBarController.TopBarMode.All;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            startParameter = parameter as TestDrivePopupStateParameter;

            analizePrice = Manager.Get<ModelManager>().pricing.AnalizePrice();
            
            // Puts the cached price into the {0} placeholder of the analysis label.
            connector.analysisButtonText.AddVisitor((t) =>
            {
                return t.Replace("{0}", "" + analizePrice);
            });
            connector.onAnalysisButton = OnAnalysis;
            connector.onTestDriveButton = OnTestDrive;
        }

        private void OnAnalysis()
        {
            if (GlobalData.coins < analizePrice)
            {
                Manager.Get<StateMachineManager>().PushState<WatchXAdsPopUpState>(new WatchXAdsPopUpStateStartParameter() {
                    behaviour = WatchAdsBehaviour.DEFAULT,
                    doAfterWatchedAd = () => {
                        // The ad popup is popped first so that the results screen is pushed above
                        // this state and not above the popup.
                        Manager.Get<StateMachineManager>().PopState();
                        GlobalData.coins -= analizePrice;
                        Manager.Get<StateMachineManager>().PushState<AnalysisResultsState>(new AnalysisResultsStateParameter()
                        {
                            vehicle = startParameter.vehicle
                        });
                    }
                });
            }
            else
            {
                GlobalData.coins -= analizePrice;
                Manager.Get<StateMachineManager>().PushState<AnalysisResultsState>(new AnalysisResultsStateParameter()
                {
                    vehicle = startParameter.vehicle
                });
            }
        }

        private void OnTestDrive()
        {
            // The test drive is loaded through LoadAsync rather than pushed on the state machine
            // directly.
            LoadAsync.instance.Load<TestDriveState>(new TestDriveStateParameter() {
                vehicle = startParameter.vehicle
            });
        }
    }
}
