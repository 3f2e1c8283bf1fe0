/*
 * Shows the failed-job screen over a dimming overlay, with the current job's customer photo and a
 * random failure text; its accept button sends the player back to the garage.
 */
using Gameplay;
using Mechanic;

namespace States
{
    public class FailureState : BaseUIState<FailureStateConnector>
    {
        protected override bool hasBackground { get { return false; } }
        protected override bool hasBackgroundOverlay { get { return true; } }

        public override void StartState(Common.Managers.States.StartParameter parameter)
        {
            base.StartState(parameter);

            connector.customerPhoto.sprite = GlobalData.currentJob.customerPhoto;
            connector.customerPhoto.preserveAspect = true;
            connector.description.text = Misc.Random(GameConfig.jobsConfig.jobFailureTexts);
            connector.onAcceptButton = OnAccept;

            // The generated job list is discarded when the job fails.
            GlobalData.generatedJobs = null;
        }

        private void OnAccept()
        {
            EndGameplay.GoBackToGarage(null);
        }
    }
}
