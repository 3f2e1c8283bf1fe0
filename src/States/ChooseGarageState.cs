/*
 * Runs the garage selection screen. UpdatePanels builds one panel per configured garage, and any
 * garage priced at zero is unlocked first. A click on a locked garage opens a buy popup if the
 * player has enough coins, or a rewarded-ad popup if not. A click on an unlocked garage swaps the
 * loaded garage scene for the chosen one. Coins, lock flags and currentGarage live in GlobalData,
 * so other screens see any purchase or switch made here.
 */
using System;
using Common.Managers;
using Gameplay;
using Common.Managers.States;
using Common.Managers.States.UI;

using Mechanic;
using UnityEngine;
using GameUI;
using UnityEngine.SceneManagement;

namespace States
{
	public class ChooseGarageState : BaseUIState<ChooseGarageStateConnector>
	{
		protected override GameUI.TopBarController.TopBarMode topBarMode
		{
			get
			{
				return TopBarController.TopBarMode.BackAndCoins;
			}
		}

		protected override GameUI.TopBarController.OnReturnTransition topBarOnReturnTransition
		{
			get
			{
				// Back removes this screen from the stack and then makes GarageState the current
				// state.
				return () => {
					Manager.Get<StateMachineManager>().PopState();
					Manager.Get<StateMachineManager>().SetState<GarageState>();
				};
			}
		}

		protected override bool hasBackground
		{
			get
			{
				return true;
			}
		}

		public override void StartState(StartParameter parameter)
		{
			base.StartState(parameter);

			// The callback is assigned before UpdatePanels runs, so each panel's button listener
			// sees it when clicked.
			connector.onGarageClicked = OnGarageClicked;

			UpdatePanels();
		}

		private void UpdatePanels()
		{
			connector.RemoveAllPanels();

			for (int i = 0; i < GameConfig.instance.garageDetails.Length; i++)
			{
				GarageDetails garageDetails = GameConfig.instance.garageDetails[i];
				var price = Manager.Get<ModelManager>().pricing.GaragePrice(i);

				// A free garage is unlocked before its lock state is read for the panel below.
				if (price == 0)
				{
					GlobalData.UnlockGarage(i);
				}

				connector.AddGaragePanel(i, garageDetails.sprite, GlobalData.LockedGarage(i), price);
			}
		}

		private void OnGarageClicked(int i)
		{
			if (GlobalData.LockedGarage(i))
			{
				// Equal coins are enough: with 100 coins and a price of 100, the buy popup opens.
				if (GlobalData.coins >= Manager.Get<ModelManager>().pricing.GaragePrice(i))
				{
					ShowBuyPopup(i);
				}
				else
				{
					// The ad popup's completion callback only pops that popup. Nothing is
					// unlocked, so the player comes back here and can retry once coins are enough.
					Manager.Get<StateMachineManager>().PushState<WatchXAdsPopUpState>(new WatchXAdsPopUpStateStartParameter
					{
						doAfterWatchedAd = delegate()
						{
							Manager.Get<StateMachineManager>().PopState();
						}
					});
				}
			}
			else
			{
                // The scene to unload is named from currentGarage before it is overwritten below;
                // swapping these steps would unload the newly chosen garage instead.
                var scene = SceneManager.UnloadSceneAsync("Garage" + GlobalData.currentGarage);
                EndGameplay.ClearInitialScene();

                GlobalData.currentGarage = i; 

                var garageToLoad = SceneManager.LoadSceneAsync("Garage" + i, LoadSceneMode.Additive);

                Action onComplete = delegate ()
                {
					Manager.Get<StateMachineManager>().SetState<GarageState>();
                };

                // LoadAsync is handed both the unload and the additive load, and enters
                // GarageState through onComplete.
                MonoBehaviourSingleton<LoadAsync>.get.Load(onComplete, scene, garageToLoad);
            }
		}

		private void DestroyCurrentGarage(){}

		private void ShowBuyPopup(int i)
		{
			Manager.Get<StateMachineManager>().PushState<GenericPopupState>(new GenericPopupStateStartParameter
			{
				configureLeftButton = delegate(UnityEngine.UI.Button b, TranslateText t)
				{
					t.translationKey = "cancel";
					t.defaultText = "cancel";
					t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;

					b.onClick.AddListener(delegate() {
						Manager.Get<StateMachineManager>().PopState();
					});
				},

				configureRightButton = delegate(UnityEngine.UI.Button b, TranslateText t)
				{
					t.translationKey = "shop.buy";
					t.defaultText = "buy";
					t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;

					b.onClick.AddListener(delegate() {
						// The price is read again at click time, while the coin check happened
						// when the popup opened.
						GlobalData.coins -= Manager.Get<ModelManager>().pricing.GaragePrice(i);
						GlobalData.UnlockGarage(i);
						Manager.Get<StateMachineManager>().PopState();
						// Panels are rebuilt after the popup closes, so this garage's lock overlay
						// disappears.
						UpdatePanels();
					});
				},

				configureMessage = delegate(TranslateText t)
				{
					t.translationKey = "choosegarage.buy";
					t.defaultText = "Do you want to buy this garage for {0}$?";
					t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;
					t.AddVisitor((x) =>
						{
							// The {0} placeholder in the translated message is replaced by the
							// garage price.
							return x.Replace("{0}", Manager.Get<ModelManager>().pricing.GaragePrice(i).ToString());
						});
				}
			});
		}
	}
}
