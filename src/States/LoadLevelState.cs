/*
 * Waits about 2.1 seconds of real time after starting, then runs the caller's load action once.
 */
using Common.Managers.States;
using System;

namespace States
{
    public class LoadLevelStateStartParameter : StartParameter
    {
        public Action onLoadAction;
    }
    public class LoadLevelState : BaseUIState<LoadLevelStateConnector>
    {
        private LoadLevelStateStartParameter startParameter;
        private float loadIn;
        private bool waitingToLoad;
        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
            startParameter = (LoadLevelStateStartParameter)parameter;
            // Real time since startup is used, so a changed time scale does not stretch the 2.1
            // second delay.
            loadIn = UnityEngine.Time.realtimeSinceStartup + 2.1f;
            waitingToLoad = true;
        }

        /// <summary>
        /// OnGUI can run several times per frame; waitingToLoad keeps the action from running more
        /// than once.
        /// </summary>
        private void OnGUI()
        {
            if (UnityEngine.Time.realtimeSinceStartup > loadIn && waitingToLoad)
            {
                // A null onLoadAction is allowed: the delay still passes without running anything.
                if(startParameter.onLoadAction != null)
                    startParameter.onLoadAction();
                waitingToLoad = false;
            }
        }
    }
}
