/*
 * Holds the title screen's images, buttons and objects; on Awake each of the three buttons is
 * wired to call its matching action field, which the code driving the screen assigns.
 */
using System;
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class TitleStateConnector : UIConnector
    {
        public Image titleImage;
        public Image logoImage;
        public Button startButton;
        public Button seeOtherGamesButton;
        public Button leaderboardsButton;
        public GameObject seeOtherGamesGO;
        public GameObject leaderboardsGO;

        public Action onStartButtonClicked;
        public Action onSeeOtherGamesButtonClicked;
        public Action onLeaderboardsButton;

        void Awake()
        {
            // The lambdas read the fields at click time, so an action set after Awake is still
            // used, but each must be set before its button's first click.
            startButton.onClick.AddListener(() => onStartButtonClicked());
            seeOtherGamesButton.onClick.AddListener(() => onSeeOtherGamesButtonClicked());
            leaderboardsButton.onClick.AddListener(() => onLeaderboardsButton());
        }
    }
}
