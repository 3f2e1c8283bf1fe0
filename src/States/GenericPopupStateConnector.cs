/*
 * Holds the popup's scene references: two buttons, their texts and the message text.
 */
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class GenericPopupStateConnector : UIConnector
    {
        public Button rightButton;
        public Button leftButton;
        public TranslateText rightButtonText;
        public TranslateText leftButtonText;
        public TranslateText message;
    }
}
