/*
 * Lists the tools from the upgrades config as shop entries and opens an order screen for a clicked
 * tool. A tool is buyable when it is the first tool and not owned, or when the tool before it is
 * owned, so tools unlock in sequence. The list is rebuilt on start and whenever the state
 * unfreezes after a pushed screen is removed. UpdateState keeps DeliveryData ticking, and back
 * pops this state and sets the garage state.
 */
using UnityEngine;
using Common.Managers.States;
using Common.Managers;
using Common.Managers.States.UI;
using Gameplay;
using Mechanic;

namespace States
{
    public class ToolsShopState : BaseUIState<ToolsShopStateConnector>
    {
        protected override bool hasBackground => true;
        protected override GameUI.TopBarController.TopBarMode topBarMode => GameUI.TopBarController.TopBarMode.BackAndCoins;
        protected override GameUI.TopBarController.OnReturnTransition topBarOnReturnTransition => () => {
            Manager.Get<StateMachineManager>().PopState();
            Manager.Get<StateMachineManager>().SetState<GarageState>();
        };

        Tool[] Tools
        {
            get
            {
                return GameConfig.upgradesConfig.Tools;
            }
        }

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            connector.onToolClick = OnToolClick;
            UpdateList();
        }

        void UpdateList()
        {
            connector.ClearList();

            for (int i = 0; i < Tools.Length; i++)
            {
                Tool tool = Tools[i];

                bool canBuy = false;
                // For example, with tools A, B and C where only A is owned: A is shown as owned, B
                // can be bought and C stays locked.
                if (i == 0 && !Tools[i].IsUnlocked)
                {
                    canBuy = true;
                }
                else if (i != 0 && Tools[System.Array.IndexOf(Tools, tool) - 1].IsUnlocked)
                {
                    canBuy = true;
                }

                connector.AddTool(tool, canBuy);
            }
        }

        public override void UpdateState()
        {
            base.UpdateState();

            DeliveryData.Update();
        }

        public override void UnfreezeState()
        {
            base.UnfreezeState();
            UpdateList();
        }

        private void OnToolClick(Tool tool)
        {
            Manager.Get<StateMachineManager>().PushState<OrderToolState>(new OrderToolStateStartParameter()
            {
                tool = tool,
            });
        }
    }
}
