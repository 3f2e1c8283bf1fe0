/*
 * A view component for the garage selection screen. It creates one panel per garage from a prefab
 * under a parent object and sets the panel's image, lock overlay and price. Each panel's button
 * reports its index through onGarageClicked.
 */
using System;

using Common.Managers.States.UI;
using GameUI;

using Gameplay;
using Mechanic;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
	public class ChooseGarageStateConnector : UIConnector
	{
		public GameObject garagePanelPrefab;
		public GameObject garagePanelsParent;

		public Action<int> onGarageClicked;

		private void Awake()
		{
		}

		public void AddGaragePanel(int index, Sprite sprite, bool locked, int price)
		{
			GameObject garagePanel = Instantiate(garagePanelPrefab, garagePanelsParent.transform, false);

			ChooseGarageItem chooseGarageItem = garagePanel.GetComponent<ChooseGarageItem>();

			chooseGarageItem.garageImage.sprite = sprite;
			chooseGarageItem.lockOverlay.SetActive(locked);
			chooseGarageItem.price.text = price.ToString();

			// The delegate captures this call's index, so each panel reports its own garage.
			chooseGarageItem.button.onClick.AddListener(delegate() {
				onGarageClicked(index);
			});
		}

		public void RemoveAllPanels()
		{
			while (garagePanelsParent.transform.childCount > 0)
			{
				// DestroyImmediate drops the child at once, so childCount shrinks each pass;
				// deferred Destroy would leave the count unchanged and the loop would never end.
				DestroyImmediate(garagePanelsParent.transform.GetChild(0).gameObject);
			}
		}
	}
}
