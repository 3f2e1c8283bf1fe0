using Common.GameUI;
using Common.Managers;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    /// <summary>
    /// The bar above the screens: a back button, the coins and the job timer, each shown as the
    /// mode says. Back runs the current screen's return transition, or pops the screen when it
    /// has none.
    /// </summary>
    public class TopBarController : MonoBehaviour
    {
        public enum TopBarMode
        {
            Hidden, All, Back, Coins, BackAndCoins, BackAndTimer, BackAndCoinsAndTimer
        }

        public delegate void OnReturnTransition();

        [SerializeField] private Button backButton = null;
        [SerializeField] private GameObject coinsGroup = null;
        [SerializeField] private Text coinsText = null;
        [SerializeField] private GameObject timerGroup = null;
        [SerializeField] private Text timerText = null;

        private OnReturnTransition onReturn;
        private int shownCoins = -1;

        void Awake()
        {
            backButton.onClick.AddListener(OnBack);
        }

        void Update()
        {
            // Coins changed elsewhere (a reward, a purchase) show without an explicit refresh.
            if (shownCoins != GlobalData.coins)
                RefreshCoins(false);
        }

        public void SetMode(TopBarMode mode)
        {
            gameObject.SetActive(mode != TopBarMode.Hidden);
            backButton.gameObject.SetActive(mode == TopBarMode.All || mode == TopBarMode.Back || mode == TopBarMode.BackAndCoins || mode == TopBarMode.BackAndTimer || mode == TopBarMode.BackAndCoinsAndTimer);
            coinsGroup.SetActive(mode == TopBarMode.All || mode == TopBarMode.Coins || mode == TopBarMode.BackAndCoins || mode == TopBarMode.BackAndCoinsAndTimer);
            timerGroup.SetActive(mode == TopBarMode.All || mode == TopBarMode.BackAndTimer || mode == TopBarMode.BackAndCoinsAndTimer);
        }

        public void SetReturnTransition(OnReturnTransition onReturn)
        {
            this.onReturn = onReturn;
        }

        /// <summary>
        /// Animated, the number counts up to the new amount (with an AnimatedTextCounter on the
        /// coins text); otherwise it shows at once, and a count still running stops.
        /// </summary>
        public void RefreshCoins(bool animate)
        {
            shownCoins = GlobalData.coins;
            AnimatedTextCounter counter = coinsText.GetComponent<AnimatedTextCounter>();
            if (counter != null)
                counter.enabled = animate;
            if (animate && counter != null)
                counter.AnimateTo(shownCoins);
            else
                coinsText.text = shownCoins.ToString();
        }

        public void SetTimer(float secondsLeft)
        {
            timerText.text = Misc.TimeToString(secondsLeft);
        }

        private void OnBack()
        {
            if (onReturn != null)
                onReturn();
            else
                Manager.Get<StateMachineManager>().PopState();
        }
    }
}
