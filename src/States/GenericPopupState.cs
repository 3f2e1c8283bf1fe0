/*
 * Generic two-button message popup whose content is set entirely by delegates in its start
 * parameter. On each start it resets the shared connector's buttons, lets each delegate configure
 * its button or message text, then forces the texts to refresh.
 */
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class GenericPopupStateStartParameter : StartParameter
    {
        /// <summary>
        /// Each delegate gets a button and its text so it can add listeners, hide the button or set
        /// translation fields.
        /// </summary>
        public delegate void ButtonConfiguration(Button button, TranslateText text);
        public ButtonConfiguration configureLeftButton;
        public ButtonConfiguration configureRightButton;
        public delegate void TextConfiguration(TranslateText text);
        public TextConfiguration configureMessage;
    }

    public class GenericPopupState : BaseUIState<GenericPopupStateConnector>
    {
        private GenericPopupStateStartParameter startParameter;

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

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
            // All three delegates are invoked without null checks, so a caller must set
            // configureLeftButton, configureRightButton and configureMessage.
            startParameter = parameter as GenericPopupStateStartParameter;
            // The connector's buttons persist between pushes, so old listeners are cleared;
            // otherwise a click would also run earlier popups' handlers.
            connector.leftButton.onClick.RemoveAllListeners();
            connector.rightButton.onClick.RemoveAllListeners();
            // Both buttons are reactivated because an earlier configuration may have hidden one.
            connector.leftButton.gameObject.SetActive(true);
            connector.rightButton.gameObject.SetActive(true);
            startParameter.configureLeftButton(connector.leftButton, connector.leftButtonText);
            startParameter.configureRightButton(connector.rightButton, connector.rightButtonText);
            startParameter.configureMessage(connector.message);
            // Refresh runs after configuration so the new translation keys and transformations
            // take effect.
            connector.leftButtonText.ForceRefresh();
            connector.rightButtonText.ForceRefresh();
            connector.message.ForceRefresh();
        }
    }
}
