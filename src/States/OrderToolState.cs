/*
 * Runs a modal screen for ordering one tool with coins. StartState reads the tool from its start
 * parameter and fills in the name, icon, price and delivery text. It also restores the order
 * button's first label. While this state is on top, UpdateState refreshes delivery data, the
 * delivery text and the button every frame. Ordering spends the tool price and books a single
 * delivery. Once a delivery is pending, the same button pays the get-it-now price instead, which
 * removes the next delivery and closes the screen.
 */
using System;
using Common.Managers;
using Common.Managers.States;
using GameUI;
using UnityEngine;
using UnityEngine.UI;
using VehicleAssembly;

namespace States
{
	public class OrderToolState : BaseUIState<OrderToolStateConnector>
	{
		private OrderToolStateStartParameter startParameter;
		private int toolPrice;
		/// <summary>
		/// Set once the order button has been switched to get-it-now mode; it picks which price is
		/// shown and stops the switch from running again every frame.
		/// </summary>
		private bool isOrdered;
		/// <summary>
		/// These two hold the order button's label as the scene set it, kept across later starts of
		/// this instance.
		/// </summary>
		private string orderButtonKey;
		private string orderButtonText;

		protected override bool hasBackground
		{
			get
			{
				return false;
			}
		}

		protected override bool hasBackgroundOverlay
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

		public override void StartState (StartParameter parameter)
		{
			// The parameter must be an OrderToolStateStartParameter; any other type leaves
			// startParameter null, and the next line throws.
			startParameter = parameter as OrderToolStateStartParameter;
			base.StartState (parameter);
			toolPrice = startParameter.tool.Price;
			UpdateDeliveryInfo ();


			connector.toolName.text = StringTransformations.FirstLetterUpper (startParameter.tool.ToolName);
			connector.toolIcon.sprite = startParameter.tool.Icon;
			connector.toolIcon.preserveAspect = true;
			connector.onCancelButton = OnCancel;
			connector.onOrderButton = OnOrder;
			isOrdered = false;
			// The order button's label goes back to the one the scene gave it, which get-it-now
			// replaces.
			TranslateText orderLabel = connector.orderButton.GetComponentInChildren<TranslateText> ();
			// The label is captured only once, so a restart after get-it-now relabelled the button
			// does not store the get-it-now key as the original.
			if (orderButtonText == null) {
				orderButtonKey = orderLabel.translationKey;
				orderButtonText = orderLabel.defaultText;
			}
			orderLabel.translationKey = orderButtonKey;
			orderLabel.defaultText = orderButtonText;
			orderLabel.ClearVisitors ();
			orderLabel.ForceRefresh ();
			UpdatePrice ();
			UpdateOrderButton ();
		}

		private void UpdatePrice ()
		{
			if(isOrdered)
				connector.price.text = startParameter.tool.GetItNowPrice.ToString();
			else
				connector.price.text = toolPrice.ToString ();
		}

		private void UpdateDeliveryInfo ()
		{
			TranslateText translate = connector.deliveryInfo.GetComponent<TranslateText> ();
			translate.enabled = true;
			translate.translationKey = "replace.delivery.details";
			translate.defaultText = "x{0} (delivery in {1})";
			// Visitors are cleared first because this runs every frame from UpdateState; otherwise
			// each call would stack another visitor.
			translate.ClearVisitors ();

			if (Gameplay.DeliveryData.HasDelivery (startParameter.tool.IsLockedKey)) {
				DateTime nextDeliveryTime = Gameplay.DeliveryData.GetNextDeliveryTime (startParameter.tool.IsLockedKey);
				TimeSpan timeToNextDelivery = nextDeliveryTime - System.DateTime.Now;
				// Both visitors drop the quantity marker and fill {1}: with the time left until
				// the pending delivery, or else with the tool's full delivery time. With no
				// delivery, "x{0} (delivery in {1})" becomes "(delivery in " plus the formatted
				// DeliveryTime plus ")".
				translate.AddVisitor (t => {
					t = t.Replace ("x{0} ", string.Empty);
					t = t.Replace ("x{0}", string.Empty);
					t = t.Replace ("{1}", Misc.TimeToString ((float)timeToNextDelivery.TotalSeconds)); 
					return t;
				});
			} else {
				translate.AddVisitor (t => {
					t = t.Replace ("x{0} ", string.Empty);
					t = t.Replace ("x{0}", string.Empty);
					t = t.Replace ("{1}", Misc.TimeToString (startParameter.tool.DeliveryTime));
					return t;
				});
			}
		}

		private void UpdateOrderButton()
		{
			// There are three cases. An unlocked tool closes the screen. Without a pending
			// delivery, the button is usable only when coins cover the price. With a pending
			// delivery, the button is rewired once to OnGetItNow and relabelled with the
			// get-it-now price.
			if (startParameter.tool.IsUnlocked) {
				Manager.Get<StateMachineManager> ().PopState ();
			} else if (!Gameplay.DeliveryData.HasDelivery (startParameter.tool.IsLockedKey)) {				
				bool enableButton = Gameplay.GlobalData.coins >= toolPrice;
				connector.EnableOrderButton (enableButton);	
			} else if (!isOrdered) {
				connector.onOrderButton = OnGetItNow;
				TranslateText translate = connector.orderButton.GetComponentInChildren<TranslateText> ();
				translate.translationKey = "replace.get.instantly";
				translate.defaultText = "get it now! (${0})";
				translate.ClearVisitors ();
				float itNowPrice = startParameter.tool.GetItNowPrice;
				translate.AddVisitor (t => {
					return t.Replace ("{0}", itNowPrice.ToString());
				});
				translate.ForceRefresh ();
				isOrdered = true;
				UpdatePrice ();
			}
		}

		public override void UpdateState ()
		{
			base.UpdateState ();
			// Refreshing is skipped while another state, such as the ad popup, sits on top.
			if (!Manager.Get<StateMachineManager> ().IsCurrentStateA<OrderToolState> ())
				return;
			Gameplay.DeliveryData.Update ();
			UpdateDeliveryInfo ();
			UpdateOrderButton ();
		}

		private void OnCancel ()
		{
			Manager.Get<StateMachineManager> ().PopState ();
		}

		private void OnOrder ()
		{			
			if (Gameplay.GlobalData.coins >= toolPrice) {
				float deliveryTime = startParameter.tool.DeliveryTime;
				// The delivery is due DeliveryTime seconds from now, so 120 gives two minutes; the
				// next UpdateState sees it pending and switches the button to get-it-now.
				var deliveryDate = System.DateTime.Now.AddSeconds (deliveryTime);
				Gameplay.DeliveryData.AddDelivery (startParameter.tool.IsLockedKey, deliveryDate, 1);
				Gameplay.GlobalData.coins -= toolPrice;
				Manager.Get<CommonUIManager> ().RefreshTopBarCoins (false);
				UpdatePrice ();
			} else {
				Manager.Get<StateMachineManager>().PushState<WatchXAdsPopUpState>(new WatchXAdsPopUpStateStartParameter {
					doAfterWatchedAd = () => {
						Manager.Get<StateMachineManager>().PopState();
					}
				});
			}
		}

		private void OnGetItNow()
		{
			if (Gameplay.GlobalData.coins >= startParameter.tool.GetItNowPrice) {
				Gameplay.GlobalData.coins -= startParameter.tool.GetItNowPrice;
				Gameplay.DeliveryData.RemoveNextDelivery (startParameter.tool.IsLockedKey);
				Manager.Get<StateMachineManager> ().PopState ();
			} else {
				Manager.Get<StateMachineManager>().PushState<WatchXAdsPopUpState>(new WatchXAdsPopUpStateStartParameter {
					doAfterWatchedAd = () => {
						Manager.Get<StateMachineManager>().PopState();
					}
				});
			}
		}
	}
}
