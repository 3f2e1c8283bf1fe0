/*
 * Shows the current job's photo, time limit, reward, description and broken area. The start
 * parameter decides whether the accept button is shown, and the caller supplies the accept and
 * back actions.
 */
using Common.Managers;
using Gameplay;
using GameUI;
using UnityEngine;

namespace States
{
    public class JobDetailsStateStartParameter : Common.Managers.States.StartParameter
    {
        /// <summary>
        /// Called by the back button when set; otherwise the state pops itself.
        /// </summary>
        public System.Action onReturn;
        public System.Action onAccept;
        public bool showAcceptButton = true;
    }

    public class JobDetailsState : BaseUIState<JobDetailsStateConnector>
    {
        JobDetailsStateStartParameter startParameter;

        protected override bool hasBackground { get { return false; } }

        protected override bool hasBackgroundOverlay { get { return true; } }

        protected override GameUI.TopBarController.TopBarMode topBarMode { get { return GameUI.TopBarController.TopBarMode.BackAndCoins; } }

        protected override GameUI.TopBarController.OnReturnTransition topBarOnReturnTransition
        {
            get
            {
                if (startParameter != null && startParameter.onReturn != null)
                    return () => { startParameter.onReturn(); };
                else
                    return () => { Manager.Get<StateMachineManager>().PopState(); };
            }
        }

        public override void StartState(Common.Managers.States.StartParameter parameter)
        {
            base.StartState(parameter);
            // A direct cast: any other parameter type throws, so callers must pass
            // JobDetailsStateStartParameter.
            startParameter = (JobDetailsStateStartParameter)parameter;
            // The connector's accept click calls this action as given, so it must be set whenever
            // the button is shown.
            connector.onAccept = startParameter.onAccept;

            var job = GlobalData.currentJob;

            connector.ApplyJob(job.customerPhoto, job.timeLimitInSeconds, job.reward, job.description, job.brokenGroup.GroupName);

            connector.acceptButton.gameObject.SetActive(startParameter.showAcceptButton);
        }
    }
}
