/*
 * Holds the replace-part screen's widgets and relays its three button clicks to Action fields that
 * ReplacePartState assigns in StartState. It also has two toggles that the state calls on every
 * delivery refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Common.GameUI;
using Common.Utils;
using Common.Managers.States.UI;

namespace States
{
    public class ReplacePartStateConnector : UIConnector
    {
        public Image partImage;
        public Text partName;
        public Text deliveryInfo;
        public Button orderButton;
        public Button getInstantlyButton;
        public Button useButton;
        public TranslateText getInstantlyText;

        public Action onOrderButton;
        public Action onGetInstantlyButton;
        public Action onUseButton;

        void Awake()
        {
            orderButton.onClick.AddListener(()=> { onOrderButton(); }) ;
            getInstantlyButton.onClick.AddListener(() => { onGetInstantlyButton(); });
            useButton.onClick.AddListener(() => { onUseButton(); }) ;
        }

        /// <summary>
        /// Hides the whole button object instead of only making it non-interactable.
        /// </summary>
        public void EnableGetInstantlyButton(bool enable)
        {
            getInstantlyButton.gameObject.SetActive(enable);
        }

        public void EnableUseButton(bool enable)
        {
            // Unlike the instant button, Use stays visible: when stock is empty it turns 0.4 grey
            // at 60% alpha and stops taking clicks.
            useButton.gameObject.GetComponent<Image>().color = enable ? new Color(1f, 1f, 1f, 1f) : new Color(0.4f, 0.4f, 0.4f, 0.6f);
            useButton.interactable = enable;
        }
    }
}
