/*
 * Holds the drag area that takes player input and the camera that renders the part during the
 * minigame.
 */
using Common.GameUI;
using UnityEngine;

namespace States
{
    public class FixPartMinigameStateConnector : Common.Managers.States.UI.UIConnector
    {
        public SimpleRepeatButton dragButton;
        public Camera cam;

        void Awake()
        {
        }
    }
}
