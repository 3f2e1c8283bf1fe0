/*
 * Shared base for UI states: on start and on unfreeze it pushes this state's top bar mode, back
 * action and background settings to the common UI manager. Subclasses override the virtual
 * properties to choose these. On start it may also play a sound and request a banner ad. While a
 * state that is not a GameplayState<T> updates, it ticks delivery data and checks whether the next
 * garage tool should appear. If that tool should appear, it replaces the current state with a
 * popup.
 */
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Gameplay;
using GameUI;
using Mechanic;
using Common.Managers.Audio;
using UnityEngine;
using Gameplay.Audio;

using Common.Utils;
using Common;
using Common.Audio;

namespace States
{
    public abstract class BaseUIState<T> : UIConnectedState<T> where T : UIConnector
    {
        #region Vars
        /// <summary>
        /// When true, StartState plays playSoundOnStartSound through the UI mixer group.
        /// </summary>
        public bool playSoundOnStart = false;
        public GameSound playSoundOnStartSound = GameSound.WINDOW_SLIDE_IN;

        #endregion

        #region Properties

        protected virtual bool hasBackground
        {
            get
            {
                return false;
            }
        }
        protected virtual bool hasBackgroundOverlay
        {
            get
            {
                return true;
            }
        }
        protected virtual TopBarController.TopBarMode topBarMode
        {
            get
            {
                return TopBarController.TopBarMode.Hidden;
            }
        }
        protected virtual TopBarController.OnReturnTransition topBarOnReturnTransition
        {
            get
            {
                return null;
            }
        }

        protected virtual bool canShowBanner
        {
            get
            {
                return true;
            }
        }
        #endregion

        private ModelManager modelManager;
        private bool shownInterstitial;

        /// <summary>
        /// The base start runs first, then the common UI is reset so the top bar and background
        /// match this state before sounds or ads run.
        /// </summary>
        public override void StartState(StartParameter startParameter)
        {
            base.StartState(startParameter);
            shownInterstitial = false;
            ResetCommonUI();
            
            if (playSoundOnStart)
            {
                PlayGUISound(playSoundOnStartSound);
            }

            modelManager = Manager.Get<ModelManager>();

            if(canShowBanner)
            {
                AdsHandler.TryToShowBanner();
            }
        }

        protected virtual void TryToShowAd()
        {
            // The ad context is derived from this state's type, then turned into the string id the
            // ads handler expects.
            AdsContext.ContextType context = AdsContext.StateToContextType(this);
            string contextId = AdsContext.ContextTypeToStringId(context);
            var result = AdsHandler.TryToShowVideo(contextId);
            if (result.adWasShown)
            {
                shownInterstitial = true;
            }
        }

        public override void UpdateState()
        {
            base.UpdateState();
            // Gameplay states skip the delivery and garage-upgrade checks, which run only in
            // menu-like states.
            if (!(this is GameplayState<T>))
            {
                DeliveryData.Update();
                UpdateGarageUpgrades();
            }
        }

        /// <summary>
        /// Runs each update: finds the first tool whose "tool.spawned.&lt;index&gt;" flag is not 1,
        /// and unlocks that one tool once the player owns any part under its DefaultKey.
        /// </summary>
        private void UpdateGarageUpgrades()
        {
            int tool = 0;
            // Walks forward past tools already flagged; e.g. with flags set for 0 and 1 but not 2,
            // the loop stops at tool = 2.
            for (; tool < GameConfig.upgradesConfig.Tools.Length && PlayerPrefs.GetInt("tool.spawned." + tool) == 1; tool++)
            {
            }

            // When every tool is flagged, tool equals the array length and nothing happens.
            if (tool < GameConfig.upgradesConfig.Tools.Length)
            {
                Tool nextTool = GameConfig.upgradesConfig.Tools[tool];
                if(GlobalData.PartCount(nextTool.DefaultKey) > 0)
                {
                    // The flag is saved before the popup, so later updates move on to the next
                    // tool and show no second popup for this one.
                    PlayerPrefs.SetInt("tool.spawned." + tool, 1);

                    ShowUpgradeAppearedPopup();
                }
            }
        }

        private void ShowUpgradeAppearedPopup()
        {
            // The current state is popped first, so the popup replaces it instead of stacking on
            // top.
            Manager.Get<StateMachineManager>().PopState();
            Manager.Get<StateMachineManager>().PushState<GenericPopupState>(new GenericPopupStateStartParameter
            {
                configureMessage = (t) =>
                {
                    t.translationKey = "tool.appear.info";
                    t.defaultText = "New tools appeared in your garage";
                    t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;
                },
                configureLeftButton = (b, t) =>
                {
                    // Hidden here; GenericPopupState turns both buttons back on at each start, so
                    // later popups are unaffected.
                    b.gameObject.SetActive(false);
                },
                configureRightButton = (b, t) =>
                {
                    b.onClick.AddListener(() =>
                    {
                        Manager.Get<StateMachineManager>().PopState();
                    });
                    t.translationKey = "ok";
                    t.defaultText = "Ok";
                    t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;
                }
            });
        }

        public override void FreezeState()
        {
            base.FreezeState();
        }

        /// <summary>
        /// The common UI is set again because a state pushed above may have changed the top bar or
        /// background.
        /// </summary>
        public override void UnfreezeState()
        {
            base.UnfreezeState();
            ResetCommonUI();
        }

        public override void FinishState()
        {
            base.FinishState();
        }

        void ResetCommonUI()
        {
            CommonUIManager cm = Manager.Get<CommonUIManager>();
            cm.SetTopBarMode(topBarMode);
            cm.SetTopBarBackTransition(topBarOnReturnTransition);
            cm.SetBackground(hasBackground, hasBackgroundOverlay);
        }

        #region Sounds
        protected void PlayGUISound(GameSound gameSound)
        {
            // The enum name is used as-is as the clip key, and the sound plays on the UI mixer
            // group.
            Sound sound = new Sound() { clip = Manager.Get<ClipsManager>().GetClipFor(gameSound.ToString()), mixerGroup = Manager.Get<MixersManager>().uiMixerGroup };
            sound.Play();
        }
        #endregion
    }
}
