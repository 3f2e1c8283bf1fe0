/*
 * Exposes the score screen's point labels and animated total counter. It forwards the ranking and
 * OK clicks to Action fields that ScoreState fills in StartState, and those fields must be set
 * before any click.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Common.GameUI;
using Common.Utils;
using Common.Managers.States.UI;

namespace States
{
    public class ScoreStateConnector : UIConnector
    {
        public Button rankingButton;
        public Button okButton;

        public AnimatedTextCounter points;
        public Text diffPoints;
        public Text timeLeftPoints;

        public Action onRankingButton;
        public Action onOkButton;

        void Awake()
        {
            rankingButton.onClick.AddListener(() => { onRankingButton(); });
            okButton.onClick.AddListener(() => { onOkButton(); });
        }
    }
}
