/*
 * Shows every available part from the parts config as a list. The list is rebuilt on start and
 * whenever this state becomes active again. Owned counts are refreshed every frame after
 * deliveries are updated. Clicking a part pushes the order screen for it, and back pops this
 * screen before setting the garage state.
 */
using System;
using Common.Managers;
using Common.Managers.States;
using GameUI;
using VehicleAssembly;

namespace States
{
	public class PartsShopState : BaseUIState<PartsShopStateConnector>
	{
		protected override bool hasBackground
		{
			get
			{
				return true;
			}
		}

		protected override TopBarController.TopBarMode topBarMode
		{
			get
			{
				return TopBarController.TopBarMode.BackAndCoins;
			}
		}

		protected override TopBarController.OnReturnTransition topBarOnReturnTransition
		{
			get
			{
				return () => {
					Manager.Get<StateMachineManager>().PopState();
					Manager.Get<StateMachineManager>().SetState<GarageState>();
				};
			}
		}

		public override void StartState (StartParameter parameter)
		{
			base.StartState (parameter);
			connector.onPartClick = OnPartClick;
			UpdateList ();
		}

		private void UpdateList ()
		{
			connector.ClearList ();

			foreach (VehiclePartData partData in Mechanic.GameConfig.partsConfig.availableParts) {
				AddPartToList (partData, partData.IsUnlocked);	
			}
		}

		private void AddPartToList (VehiclePartData vehiclePartData, bool isUnlocked)
		{
			connector.AddPart (vehiclePartData, vehiclePartData.PartName, vehiclePartData.Icon, VehicleAssembly.Inventory.GetPartCount (vehiclePartData), vehiclePartData.IsUnlocked);
		}

		private void UpdateQuantities()
		{
			foreach(PartShopItem partShopItem in connector.partShopItems) {
				// Clearing first keeps one count visitor per label; the visitor reads the
				// inventory when the text is built, so finished deliveries show up.
				partShopItem.owned.gameObject.GetComponent<TranslateText>().ClearVisitors();
				partShopItem.owned.gameObject.GetComponent<TranslateText>().AddVisitor(t => {
					return t.Replace("{0}", VehicleAssembly.Inventory.GetPartCount(partShopItem.vehiclePartData).ToString());
				});
			}
		}

		public override void UpdateState ()
		{
			base.UpdateState ();
			Gameplay.DeliveryData.Update ();
			UpdateQuantities ();
		}

		public override void UnfreezeState ()
		{
			base.UnfreezeState ();
			// The list is rebuilt on return so unlock states and counts are read again after a
			// pushed screen closes.
			UpdateList ();
		}

		private void OnPartClick (VehiclePartData vehiclePartData)
		{
			Manager.Get<StateMachineManager> ().PushState<OrderPartState> (new OrderPartStateStartParameter {vehiclePartData = vehiclePartData});
		}


	}
}
