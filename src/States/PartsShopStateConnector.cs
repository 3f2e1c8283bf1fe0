/*
 * Builds the part list UI. Each added part instantiates the prefab under the list parent and fills
 * in its icon, name and an owned-count visitor. Its click is wired to onPartClick, and the item is
 * recorded in partShopItems so the state can update it each frame.
 */
using System;
using System.Collections.Generic;
using Common.Managers;
using Common.Managers.States.UI;
using GameUI;
using UnityEngine;
using UnityEngine.UI;
using VehicleAssembly;

namespace States
{
	public class PartsShopStateConnector : UIConnector
	{
		public GameObject partItemPrefab;
		public GameObject partItemParent;
		public Action<VehiclePartData> onPartClick;

		[HideInInspector]
		public List<GameUI.PartShopItem> partShopItems;

		private void Awake ()
		{
			partShopItems = new List<PartShopItem> ();
		}

		public void AddPart (VehiclePartData vehiclePartData, string translatedName, Sprite sprite, int owned, bool unlocked)
		{
			GameObject partItem = Instantiate (partItemPrefab, partItemParent.transform, false);
			PartShopItem partShopItem = partItem.GetComponent<PartShopItem> ();
			partShopItem.vehiclePartData = vehiclePartData;
			partShopItem.partIcon.sprite = sprite;
			partShopItem.partName.text = translatedName;
			partShopItem.button.onClick.AddListener (() => onPartClick (vehiclePartData));
			// This visitor fixes the count passed in at creation; the state replaces it every
			// frame.
			partShopItem.owned.gameObject.GetComponent<TranslateText>().AddVisitor(t => {
				return t.Replace("{0}", owned.ToString());
			});

			PartShopItem.State state;

			if (unlocked)
				state = PartShopItem.State.CAN_BUY;
			else
				state = PartShopItem.State.NEED_UPGRADE;

			partShopItem.SetState (state);
			partShopItems.Add (partShopItem);
		}

		public void ClearList ()
		{
			while (partItemParent.transform.childCount > 0) {
				// DestroyImmediate is needed here: Destroy is deferred to the end of the frame, so
				// childCount would not drop and this loop would never end.
				DestroyImmediate (partItemParent.transform.GetChild (0).gameObject);
			}

			partShopItems = new List<PartShopItem>();
		}
	}
}
