using System;
using System.Collections;
using Common.Managers.States;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Runs an action once scene operations are done, or brings a state up behind the loading
    /// screen.
    /// </summary>
    public class LoadAsync : MonoBehaviourSingleton<LoadAsync>
    {
        public void Load(Action onComplete, params AsyncOperation[] operations)
        {
            StartCoroutine(WaitForOperations(operations, onComplete));
        }

        public void Load(AsyncOperation operation, Action onComplete)
        {
            Load(onComplete, operation);
        }

        /// <summary>
        /// Pushes the loading screen; when it is done it is replaced by T, on top of the states
        /// that were below it.
        /// </summary>
        public void Load<T>(StartParameter startParameter = null) where T : State
        {
            StateMachineManager stateMachine = Manager.Get<StateMachineManager>();
            stateMachine.PushState<global::States.LoadLevelState>(new global::States.LoadLevelStateStartParameter
            {
                onLoadAction = () =>
                {
                    stateMachine.PopState();
                    stateMachine.PushState<T>(startParameter);
                }
            });
        }

        private IEnumerator WaitForOperations(AsyncOperation[] operations, Action onComplete)
        {
            foreach (AsyncOperation operation in operations)
            {
                while (operation != null && !operation.isDone)
                {
                    yield return null;
                }
            }

            if (onComplete != null)
                onComplete();
        }
    }
}
