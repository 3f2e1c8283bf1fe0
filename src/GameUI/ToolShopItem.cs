using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    /// <summary>
    /// One tool of the tools shop: owned, can be bought, or locked; only a tool that can be bought
    /// takes taps.
    /// </summary>
    public class ToolShopItem : MonoBehaviour
    {
        public enum State
        {
            OWNED, CAN_BUY, LOCKED
        }

        public Button button;
        public Image toolIcon;
        public Text toolName;
        public Tool tool;

        [SerializeField] private Text stateText = null;

        public void SetState(State state)
        {
            string defaultText = state == State.OWNED ? "owned" : state == State.CAN_BUY ? "buy" : "locked";
            stateText.text = Manager.Get<TranslationsManager>().GetText("tools." + defaultText, defaultText).FirstLetterUpper();
            button.interactable = state == State.CAN_BUY;
        }
    }
}
