/*
 * Declares the start data and the UI references for a policy popup state. The start parameter
 * carries a queue of popup entries, and the connector exposes the popup's two buttons, checkbox
 * group, translated texts and message scroll view as inspector fields.
 */
using System.Collections.Generic;
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Common.Managers.States
{
		public class PolicyPopupStateStartParameter : StartParameter
		{
				public Queue<PolicyPopupData> popupDataQueue;

				public static PolicyPopupStateStartParameter DefaultStartState(Queue<PolicyPopupData> setup)
				{
						// The caller's queue is stored by reference, not copied, so later changes
						// to it are seen here.
						return new PolicyPopupStateStartParameter { popupDataQueue = setup };
				}
		}

		public class PolicyPopupStateConnector : UIConnector
		{
				public Button rightButton;
				public Button leftButton;
				public GameObject checkboxGroup;
				public Toggle checkbox;
				public TranslateText rightButtonText;
				public TranslateText leftButtonText;
				public TranslateText checkboxText;
				public TranslateText message;
				public ScrollRect messageScrollRect;
		}
}
