/*
 * Passes top bar, coin and timer updates on to its TopBarController, and switches the two
 * background objects on or off. Init starts with the bar hidden and both backgrounds off.
 */
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// The UI shared by all screens: the top bar and the two backgrounds.
    /// </summary>
    public class CommonUIManager : Manager
    {
        [SerializeField]
        private global::GameUI.TopBarController topBar;
        [SerializeField]
        private GameObject background;
        [SerializeField]
        private GameObject backgroundOverlay;

        public override void Init()
        {
            SetTopBarMode(global::GameUI.TopBarController.TopBarMode.Hidden);
            SetBackground(false, false);
        }

        public void SetTopBarMode(global::GameUI.TopBarController.TopBarMode mode)
        {
            topBar.SetMode(mode);
            // Coins are redrawn after every mode change, without animation, so the bar in its new
            // mode shows them straight away.
            RefreshTopBarCoins();
        }

        /// <summary>
        /// With null the back button pops the current state.
        /// </summary>
        public void SetTopBarBackTransition(global::GameUI.TopBarController.OnReturnTransition onReturn)
        {
            topBar.SetReturnTransition(onReturn);
        }

        public void SetBackground(bool hasBackground, bool hasBackgroundOverlay)
        {
            background.SetActive(hasBackground);
            // The overlay is set on its own, so it can be shown with or without the background
            // under it.
            backgroundOverlay.SetActive(hasBackgroundOverlay);
        }

        public void RefreshTopBarCoins(bool animate = false)
        {
            topBar.RefreshCoins(animate);
        }

        public void SetTopBarTimer(float secondsLeft)
        {
            topBar.SetTimer(secondsLeft);
        }
    }
}
