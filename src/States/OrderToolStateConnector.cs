/*
 * Holds the order screen's widgets and forwards button clicks to delegates that the state sets.
 */
using System;
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
	public class OrderToolStateConnector : UIConnector
	{
		public Text toolName;
		public Text price;
		public Text deliveryInfo;
		public Image toolIcon;
		public Button cancelButton;
		public Button orderButton;

		public Action onCancelButton;
		public Action onOrderButton;

		private void Awake ()
		{
			// Clicks call whichever delegate is current at click time, so the state can swap
			// onOrderButton later without adding listeners again.
			cancelButton.onClick.AddListener (() => onCancelButton());
			orderButton.onClick.AddListener (() => onOrderButton());
		}

		public void EnableOrderButton (bool enable)
		{
			GameObject buttonGameObject = orderButton.gameObject;
			Image buttonImage = buttonGameObject.GetComponent<Image>();
			// A disabled button is drawn 30% opaque and cannot be clicked.
			buttonImage.color = enable ? new Color (1, 1, 1, 1) : new Color (1, 1, 1, 0.3f);
			orderButton.interactable = enable;
		}
	}
}
