using UnityEngine;

namespace Common.Managers.States.UI
{
    /// <summary>
    /// A state with a screen: the connector's object is shown while the state is in the stack,
    /// the newest one drawn on top.
    /// </summary>
    public abstract class UIConnectedState<T> : State where T : UIConnector
    {
        [SerializeField]
        protected T connector;

        public override void StartState(StartParameter startParameter)
        {
            connector.transform.SetAsLastSibling();
            connector.gameObject.SetActive(true);
        }

        public override void UpdateState()
        {
        }

        public override void FreezeState()
        {
        }

        public override void UnfreezeState()
        {
        }

        public override void FinishState()
        {
            connector.gameObject.SetActive(false);
        }
    }
}
