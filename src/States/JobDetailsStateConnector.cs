/*
 * Displays one job's details: the accept button calls onAccept at click time, and ApplyJob writes
 * the photo, formatted time limit, reward, description and area text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class JobDetailsStateConnector : Common.Managers.States.UI.UIConnector
    {
        public Image customerPhoto;
        public Text timeLimit;
        public Text reward;
        public Text description;
        public Text areaText;

        public Button acceptButton;

        public Action onAccept;

        void Awake()
        {
            acceptButton.onClick.AddListener(() => onAccept());
        }

        public void ApplyJob(Sprite photo, float time, int rew, string desc, string area)
        {
            customerPhoto.sprite = photo;
            // Keeps the photo's aspect ratio inside the image frame.
            customerPhoto.preserveAspect = true;
            timeLimit.text = Misc.TimeToString(time);
            reward.text = rew.ToString();
            description.text = desc;
            areaText.text = area;
        }
    }
}
