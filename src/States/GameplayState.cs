/*
 * Base for timed gameplay screens: starting or unfreezing resets the time scale to 1. Each update,
 * unless canLose is false, it computes the job's remaining time, shows it in the top bar, and
 * switches to the failure state once the time drops below zero.
 */
using Common.Managers;
using Gameplay;
using GameUI;
using UnityEngine;

namespace States
{
    public abstract class GameplayState<T> : BaseUIState<T> where T : Common.Managers.States.UI.UIConnector
    {
        protected virtual bool canLose { get { return true; } }

        public override void StartState(Common.Managers.States.StartParameter startParameter)
        {
            base.StartState(startParameter);
            Common.Utils.TimeScaleHelper.value = 1;
        }

        public override void UnfreezeState()
        {
            base.UnfreezeState();
            Common.Utils.TimeScaleHelper.value = 1;
        }

        public override void UpdateState()
        {
            base.UpdateState();
            if (canLose)
            {
                UpdateFailure();
            }
        }

        private void UpdateFailure()
        {
            // Example: a 300-second limit with the job started at time 100 gives -50 at time 450,
            // which triggers Failure.
            var timeLeft = GlobalData.currentJob.timeLimitInSeconds - (Time.time - GlobalData.currentJob.jobsStartTime);

            if (timeLeft < 0)
            {
                Failure();
            }

            Manager.Get<CommonUIManager>().SetTopBarTimer(timeLeft);
        }

        private void Failure()
        {
            Manager.Get<Common.Managers.StateMachineManager>().SetState<FailureState>();
        }
    }
}
