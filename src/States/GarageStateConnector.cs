/*
 * Holds the garage screen's buttons and camera settings. Awake binds each button to a lambda that
 * calls its Action field at click time, so the state can assign the actions later in StartState.
 * The rotate button is a repeat button that GarageState hands to the camera as its drag input.
 */
using System;
using Mechanic;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class GarageStateConnector : Common.Managers.States.UI.UIConnector
    {
        public GarageCamera.GarageCameraConfig garageCameraConfig;
        public Vector3 garageCameraPosition;
        public Vector3 garageCameraRotation;

        public Button jobsButton;
        public Button shopButton;
        public Button toolsButton;
        public Button leaderboardsButton;
        public Button changeGarageButton;
        public Common.GameUI.SimpleRepeatButton rotateButton;

        public Action onJobsButton;
        public Action onShopButton;
        public Action onToolsButton;
        public Action onLeaderboardsButton;
        public Action onChangeGarageButton;

        void Awake()
        {
            jobsButton.onClick.AddListener(() => onJobsButton());
            shopButton.onClick.AddListener(() => onShopButton());
            toolsButton.onClick.AddListener(() => onToolsButton());
            leaderboardsButton.onClick.AddListener(() => onLeaderboardsButton());
            changeGarageButton.onClick.AddListener(() => onChangeGarageButton());
        }
    }
}
