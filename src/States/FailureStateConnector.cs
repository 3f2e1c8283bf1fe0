/*
 * Exposes the failure screen's widgets; the accept button calls whatever onAcceptButton holds at
 * click time, so the state can set it after Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class FailureStateConnector : Common.Managers.States.UI.UIConnector
    {
        public Image customerPhoto;
        public Text description;
        public Button acceptButton;

        public System.Action onAcceptButton;

        void Awake()
        {
            acceptButton.onClick.AddListener(() =>
                {
                    onAcceptButton();
                });
        }
    }
}
