/*
 * Lets the player order copies of a vehicle part. The unit price is the part price times the
 * pricing multiplier, and the quantity starts at 1 and changes through the plus and minus buttons.
 * Ordering with enough coins schedules a delivery, pays and closes the screen. Each update
 * refreshes deliveries and the line showing the owned count and the time to the next delivery. The
 * start parameter decides whether the job timer runs and can fail the job.
 */
using Common.Managers;
using Gameplay;
using GameUI;
using VehicleAssembly;

namespace States
{
    public class OrderPartStateStartParameter : Common.Managers.States.StartParameter
    {
        /// <summary>
        /// True when opened during a job; this adds the timer to the top bar and enables failure.
        /// </summary>
        public bool isGameplay;

        public VehiclePartData vehiclePartData;
    }

    public class OrderPartState : GameplayState<OrderPartStateConnector>
    {
        private OrderPartStateStartParameter startParameter;

        private int quantity;
        private int partPrice;

        /// <summary>
        /// Inventory count for the part, read again on each update by UpdateDeliveryInfo.
        /// </summary>
        private int partCount;

        protected override bool hasBackground { get { return false; } }
        protected override bool hasBackgroundOverlay { get { return true; } }
        protected override GameUI.TopBarController.TopBarMode topBarMode { get { return startParameter != null && startParameter.isGameplay ? GameUI.TopBarController.TopBarMode.BackAndCoinsAndTimer : GameUI.TopBarController.TopBarMode.BackAndCoins; } }
        protected override bool canLose { get { return startParameter.isGameplay; } }

        public override void StartState(Common.Managers.States.StartParameter parameter)
        {
            // Assigned before base.StartState, so topBarMode and canLose already see this
            // parameter if the base start reads them.
            startParameter = parameter as OrderPartStateStartParameter;
            base.StartState(parameter);

            // Truncated to int: a price of 100 with a 1.25 multiplier gives 125, and a 1.255
            // multiplier also gives 125.
            partPrice = (int)(startParameter.vehiclePartData.Price * Manager.Get<ModelManager>().pricing.GetPartPriceMultiplier());
            quantity = 1;

            UpdateQuantity();
            UpdateDeliveryInfo();

            connector.partName.text = startParameter.vehiclePartData.PartName.FirstLetterUpper();
            connector.partIcon.sprite = startParameter.vehiclePartData.Icon;
            connector.partIcon.preserveAspect = true;

            connector.onCancelButton = OnCancel;
            connector.onDecreaseQuantityButton = OnDecreaseQuantity;
            connector.onIncreaseQuantityButton = OnIncreaseQuantity;
            connector.onOrderButton = OnOrder;
        }

        private void UpdateQuantity()
        {
            connector.quantity.text = quantity.ToString();
            // The minus button is hidden at quantity 1, so the UI cannot take the quantity below
            // 1.
            connector.decreaseQuantityButton.gameObject.SetActive(quantity > 1);

            UpdatePrice();
        }

        private void UpdatePrice()
        {
            connector.price.text = (partPrice * quantity).ToString();
        }

        private void UpdateDeliveryInfo()
        {
            partCount = Inventory.GetPartCount(startParameter.vehiclePartData);

            var transText = connector.deliveryInfo.GetComponent<TranslateText>();

            // With a pending delivery, the translated text shows the count and the countdown;
            // otherwise translation is turned off and the raw count is written.
            if (DeliveryData.HasDelivery(startParameter.vehiclePartData.DefaultName))
            {
                transText.enabled = true;

                var deliveryTime = DeliveryData.GetNextDeliveryTime(startParameter.vehiclePartData.DefaultName);
                var timeToNextDelivery = deliveryTime - System.DateTime.Now;

                transText.translationKey = "replace.delivery.details";
                transText.defaultText = "x{0} (delivery in {1})";
                // Visitors are cleared first because this runs on every update; without it, a new
                // visitor would be added each frame.
                transText.ClearVisitors();
                transText.AddVisitor(
                    t =>
                    {
                        t = t.Replace("{0}", partCount.ToString());
                        t = t.Replace("{1}", Misc.TimeToString((float)timeToNextDelivery.TotalSeconds));
                        return t;
                    }
                );
            }
            else
            {
                transText.enabled = false;
                connector.deliveryInfo.text = "x" + partCount;
            }
        }

        public override void UpdateState()
        {
            base.UpdateState();

            DeliveryData.Update();
            UpdateDeliveryInfo();
        }

        private void OnCancel()
        {
            Manager.Get<StateMachineManager>().PopState();
        }

        private void OnDecreaseQuantity()
        {
            quantity--;
            UpdateQuantity();
        }

        private void OnIncreaseQuantity()
        {
            quantity++;
            UpdateQuantity();
        }

        private void OnOrder()
        {
            // Total cost is quantity times unit price: 3 parts at 125 need 375 coins.
            if (GlobalData.coins >= quantity * partPrice)
            {
                var deliveryTimeBalance = Manager.Get<ModelManager>().jobsBalance.DeliveryTime();
                // The delivery is due a balance-defined number of seconds from now, measured on
                // wall-clock time.
                var deliveryTime = System.DateTime.Now.AddSeconds(deliveryTimeBalance);

                DeliveryData.AddDelivery(startParameter.vehiclePartData.DefaultName, deliveryTime, quantity);

                GlobalData.coins -= partPrice * quantity;
                Manager.Get<CommonUIManager>().RefreshTopBarCoins();
                Manager.Get<StateMachineManager>().PopState();
            }
            else
            {
                // Without enough coins, an ad popup is pushed, and after the ad is watched its
                // callback pops one state.
                Manager.Get<StateMachineManager>()
                    .PushState<WatchXAdsPopUpState>(new WatchXAdsPopUpStateStartParameter()
                {
                    doAfterWatchedAd = () =>
                        {
                            Manager.Get<StateMachineManager>().PopState();
                        },
                });
            }
        }
    }
}
