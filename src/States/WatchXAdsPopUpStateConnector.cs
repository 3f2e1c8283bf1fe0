/*
 * Holds the watch-ads popup's text, buttons and waiting overlay; Awake routes each button's clicks
 * to the matching action field.
 */
using System;
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class WatchXAdsPopUpStateConnector : UIConnector
    {
        public Text watchAdToGetCoinsText;
        public Button unlockButton;
        public Button returnButton;
        public GameObject waitingOverlayGameObject;

        public Action onUnlockButtonClicked;
        public Action onReturnButtonClicked;

        void Awake()
        {
            // The fields are read at click time, so they may be assigned after Awake but must be
            // set before a click.
            unlockButton.onClick.AddListener(() => onUnlockButtonClicked());
            returnButton.onClick.AddListener(() => onReturnButtonClicked());
        }
    }
}
