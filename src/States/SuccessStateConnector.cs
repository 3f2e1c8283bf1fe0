/*
 * Holds the success screen's photo and description, and forwards the accept click to
 * onAcceptButton, which SuccessState sets in StartState.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Common.GameUI;
using Common.Utils;
using Common.Managers.States.UI;

namespace States
{
    public class SuccessStateConnector : UIConnector
    {
        public Image customerPhoto;
        public Text description;
        public Button acceptButton;
        
        public Action onAcceptButton;

        void Awake() {
            acceptButton.onClick.AddListener(() => { onAcceptButton(); });
        }
    }
}
