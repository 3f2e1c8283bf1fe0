/*
 * Drives the replace-part screen for one vehicle part. It shows the part's name, icon, stock count
 * and any pending delivery, and lets the player order a part, use one from stock or pay coins to
 * skip the next delivery. StartState caches the instant price, wires the connector callbacks and
 * fills the panel. UpdateState then polls DeliveryData and refreshes the delivery line every
 * frame, so the countdown and the counts stay live. UnfreezeState refreshes the panel when a state
 * pushed on top, such as the order screen, is removed.
 */
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Gameplay;
using GameUI;
using Mechanic;
using System;
using UnityEngine;
using VehicleAssembly;

namespace States
{
    public class ReplacePartStateStartParameter : StartParameter
    {
        public VehiclePartInfo vehiclePartInfo;
        public Vehicle vehicle;
    }

    public class ReplacePartState : GameplayState<ReplacePartStateConnector>
    {
        private ReplacePartStateStartParameter startParameter;

        /// <summary>
        /// This holds the stock last read by UpdateDeliveryInfo, and the delivery text visitor
        /// reads this field when it runs.
        /// </summary>
        private int partCount;
        /// <summary>
        /// The coin cost to skip the next delivery, read once in StartState and used both for the
        /// label and for the charge.
        /// </summary>
        int getInstantPrice;

        protected override TopBarController.TopBarMode topBarMode => TopBarController.TopBarMode.All;
        protected override bool hasBackground => false;
        protected override bool hasBackgroundOverlay => true;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            startParameter = parameter as ReplacePartStateStartParameter;

            getInstantPrice = Manager.Get<ModelManager>().pricing.GetItNowPrice();

            connector.onOrderButton = OnOrder;
            connector.onUseButton = OnUse;
            connector.onGetInstantlyButton = OnGetInstantly;
            // Puts the cached price into the {0} placeholder of the translated button label.
            connector.getInstantlyText.AddVisitor((t) =>
            {
                return t.Replace("{0}", "" + getInstantPrice);
            });

            UpdatePartInfo();
        }

        void UpdatePartInfo()
        {
            connector.partName.text = startParameter.vehiclePartInfo.PartName;
            connector.partImage.sprite = startParameter.vehiclePartInfo.Icon;
            connector.partImage.preserveAspect = true;
            UpdateDeliveryInfo();
        }

        void UpdateDeliveryInfo()
        {
            // Stock is read again on every call, so the count shown follows inventory changes.
            partCount = Inventory.GetPartCount(startParameter.vehiclePartInfo.Data);

            TranslateText tt = connector.deliveryInfo.GetComponent<TranslateText>();
            bool hasDelivery = DeliveryData.HasDelivery(startParameter.vehiclePartInfo.BasePartDefaultKey);
            if (hasDelivery)
            {
                tt.enabled = true;

                var nextDelivery = DeliveryData.GetNextDeliveryTime(startParameter.vehiclePartInfo.BasePartDefaultKey);
                // The span is measured against the local clock, and it is negative once the
                // delivery time has passed.
                var timeToNextDelivery = nextDelivery - DateTime.Now;

                tt.translationKey = "replace.delivery.details";
                tt.defaultText = "x{0} (delivery in {1})";
                // Visitors are cleared before one is added, because this method runs every frame
                // through UpdateState.
                tt.ClearVisitors();
                tt.AddVisitor((t) =>
                {
                    t = t.Replace("{0}", "" + partCount);
                    t = t.Replace("{1}", Misc.TimeToString((float)timeToNextDelivery.TotalSeconds));
                    return t;
                });
            }
            else
            {
                // With no pending delivery, translation is switched off and the label is written
                // directly; for example, three parts in stock show "x3".
                tt.enabled = false;
                connector.deliveryInfo.text = "x" + partCount;
            }
            // Instant purchase is offered only while a delivery for this part's base key is
            // pending.
            connector.EnableGetInstantlyButton(hasDelivery);
            connector.EnableUseButton(Inventory.GetPartCount(startParameter.vehiclePartInfo.Data) > 0);
        }

        public override void UpdateState()
        {
            base.UpdateState();

            DeliveryData.Update();
            UpdateDeliveryInfo();
        }

        public override void UnfreezeState()
        {
            base.UnfreezeState();
            UpdatePartInfo();
        }

        private void OnOrder()
        {
            Manager.Get<StateMachineManager>().PushState<OrderPartState>(new OrderPartStateStartParameter()
            {
                isGameplay = true,
                vehiclePartData = startParameter.vehiclePartInfo.Data
            });
        }

        private void OnUse()
        {
            // Takes one part from stock using the vehicle's currently selected part, repairs that
            // part, then unwinds the state stack back to the overview.
            Inventory.DecrementPartCount(startParameter.vehicle.GetSelectedPartInfo().Data);
            startParameter.vehicle.RepairSelectedPart();
            Manager.Get<StateMachineManager>().PopStatesUntil<RepairVehicleOverviewState>();
        }

        private void OnGetInstantly()
        {
            // With enough coins, the price is deducted and the next delivery for this base key is
            // removed. Otherwise an ad popup is pushed, and when the ad finishes it only closes
            // itself: no coins are spent and no delivery is removed.
            if (GlobalData.coins >= getInstantPrice)
            {
                GlobalData.coins-= getInstantPrice;
                DeliveryData.RemoveNextDelivery(startParameter.vehiclePartInfo.BasePartDefaultKey);
            }
            else
            {
                Manager.Get<StateMachineManager>().PushState<WatchXAdsPopUpState>(new WatchXAdsPopUpStateStartParameter() {
                    doAfterWatchedAd = () => {
                        Manager.Get<StateMachineManager>().PopState();
                    }
                });
            }
        }
    }
}
