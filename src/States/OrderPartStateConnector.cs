/*
 * Holds the order screen's labels, icon and buttons. Awake binds each button to the Action field
 * read at click time, so OrderPartState can assign the actions in StartState. EnableOrderButton
 * either greys the order button to 30% alpha and blocks clicks, or restores full opacity.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class OrderPartStateConnector : Common.Managers.States.UI.UIConnector
    {
        public Text partName;
        public Text quantity;
        public Text price;
        public Text deliveryInfo;
        public Image partIcon;
        public Button increaseQuantityButton;
        public Button decreaseQuantityButton;
        public Button cancelButton;
        public Button orderButton;

        public Action onIncreaseQuantityButton;
        public Action onDecreaseQuantityButton;
        public Action onCancelButton;
        public Action onOrderButton;

        void Awake()
        {
            increaseQuantityButton.onClick.AddListener(() => onIncreaseQuantityButton());
            decreaseQuantityButton.onClick.AddListener(() => onDecreaseQuantityButton());

            cancelButton.onClick.AddListener(() => onCancelButton());
            orderButton.onClick.AddListener(() => onOrderButton());
        }

        public void EnableOrderButton(bool enable)
        {
            // Full white keeps the sprite's own colors, while 0.3 alpha dims it.
            orderButton.gameObject.GetComponent<Image>().color = enable ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0.3f);
            orderButton.interactable = enable;
        }
    }
}
