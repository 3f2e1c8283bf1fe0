/*
 * Shows the job-complete screen. On start it records the finish time, sets the time scale to zero,
 * pays the job reward, counts the job as done and clears the generated job list. It then shows the
 * customer photo and a random success line. Accepting passes the recorded end time and the
 * tutorial flag on to ScoreState.
 */
using UnityEngine;
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Common.Utils;
using Mechanic;
using Gameplay;

namespace States
{
    public class SuccessStateStartParameter : StartParameter
    {
	    public bool goToTutorialSuccess;
    }

    public class SuccessState : BaseUIState<SuccessStateConnector>
    {
        private SuccessStateStartParameter startParameter;

	    private float endTime;

        protected override bool hasBackground => false;
        protected override bool hasBackgroundOverlay => true;
        protected override GameUI.TopBarController.TopBarMode topBarMode => GameUI.TopBarController.TopBarMode.Coins;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            startParameter = parameter as SuccessStateStartParameter;

	        // Captured on entry; ScoreState subtracts the job start time from it to find the time
	        // used.
	        endTime = Time.time;

            TimeScaleHelper.value = 0;

            Job currentJob = GlobalData.currentJob;

            // The reward is paid once, on entering this state.
            GlobalData.coins += currentJob.reward;
            GlobalData.jobsDone++;
			GlobalData.generatedJobs = null;

            connector.customerPhoto.sprite = currentJob.customerPhoto;
            connector.customerPhoto.preserveAspect = true;

            // Picks one line at random from the configured success texts.
            connector.description.text = Misc.Random(GameConfig.jobsConfig.jobSuccessTexts);

            connector.onAcceptButton = OnAccept;
        }

        private void OnAccept()
        {
			Manager.Get<StateMachineManager>().SetState<ScoreState>(new ScoreStateStartParameter() {
				endTime = endTime,
				goToTutorialSuccess = startParameter.goToTutorialSuccess
			});	    
        }
    }
}
