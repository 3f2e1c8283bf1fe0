/*
 * Connects the repair overview screen's Unity widgets to callbacks set by its owning state. Each
 * button click forwards to the matching Action field. The state can also show or hide the part
 * action buttons, dim single buttons and flash a warning. ShowWarning arms a countdown that Update
 * consumes every frame, fading the warning text's alpha and hiding the text once the timer drops
 * below zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Common.GameUI;
using Common.Utils;
using Common.Managers.States.UI;

namespace States
{
    public class RepairVehicleOverviewStateConnector : UIConnector
    {
        public Button analizeButton;
        public Button replaceButton;
        public Button fixButton;
        public Button unmountButton;
        public Button analizeElementButton;
        public Button jobDetailsButton;
        public GameObject partDataPanel;
        public Text partState;
        public Text warningText;
        public Text tutorialText;

		public SimpleRepeatButton dragButton;

        public Action onAnalizeButton;
        public Action onReplaceButton;
        public Action onFixButton;
        public Action onUnmountButton;
        public Action onAnalizeElementButton;
        public Action onJobDetailsButton;

        private const float WARNING_DURATION = 3.0f;
        /// <summary>
        /// A negative value means no warning is active, and Update keeps the warning object hidden
        /// while it stays below zero.
        /// </summary>
        private float warningTimer = -1;

        /// <summary>
        /// The listeners read the Action fields when a click happens, so the state can assign or
        /// replace them after Awake, but each must be set before its button is clicked.
        /// </summary>
        void Awake()
        {
            analizeButton.onClick.AddListener(() => { onAnalizeButton(); });
            replaceButton.onClick.AddListener(() => { onReplaceButton(); });
            fixButton.onClick.AddListener(() => { onFixButton(); });
            unmountButton.onClick.AddListener(() => { onUnmountButton(); });
            analizeElementButton.onClick.AddListener(() => { onAnalizeElementButton(); });
            jobDetailsButton.onClick.AddListener(() => { onJobDetailsButton(); });
        }

        /// <summary>
        /// Calling this again while a warning is visible replaces the text and restarts the full
        /// three-second fade.
        /// </summary>
        public void ShowWarning(string text)
        {
            warningText.text = text;
            warningTimer = WARNING_DURATION;
        }

        /// <summary>
        /// The analyze and job details buttons are not affected by this toggle.
        /// </summary>
        public void SetButtonsVisible(bool enable)
        {
            analizeElementButton.gameObject.SetActive(enable);
            unmountButton.gameObject.SetActive(enable);
            fixButton.gameObject.SetActive(enable);
            replaceButton.gameObject.SetActive(enable);
        }

        public void EnableButton(Button button, bool enable)
	    {
            // A disabled button keeps its colour but drops to 30% alpha and stops taking clicks.
            button.gameObject.GetComponent<Image>().color = enable ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0.3f);
            button.interactable = enable;
	    }

        void Update()
        {
            if (warningTimer >= 0)
            {
                warningText.gameObject.SetActive(true);

                warningTimer -= Time.deltaTime;

                Color c = warningText.color;
                // The progress argument is the remaining fraction of the duration, so it runs from
                // 1 toward 0; for example, 1.5 s left gives 0.5.
                c.a = Easing.Ease(EaseType.OutExpo,0, 1, warningTimer / WARNING_DURATION);
                warningText.color = c;
            }
            else
            {
                warningText.gameObject.SetActive(false);
            }
        }
    }
}
