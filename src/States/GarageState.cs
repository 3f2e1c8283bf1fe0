/*
 * Runs the garage hub. StartState binds the connector's buttons to pushing the jobs, parts shop,
 * tools shop and garage choice states, or to showing the leaderboard, and sets up a garage camera
 * driven by the rotate button. Each update tries to show an ad and updates the camera. The back
 * button switches to the title state and tears down the garages and the scene.
 */
using Common.Managers;
using UnityEngine;

namespace States
{
    public class GarageState : BaseUIState<GarageStateConnector>
    {
        /// <summary>
        /// Kept across entries; InitGarage builds it only when it is missing or its controller is
        /// gone.
        /// </summary>
        private Mechanic.GarageCamera garageCamera;

        protected override GameUI.TopBarController.TopBarMode topBarMode { get { return GameUI.TopBarController.TopBarMode.BackAndCoins; } }
        protected override GameUI.TopBarController.OnReturnTransition topBarOnReturnTransition
        {
            get
            {
                return () =>
                {
                    Manager.Get<Common.Managers.StateMachineManager>().SetState<TitleState>();

                    Mechanic.EndGameplay.DestroyAllGarages();
                    Mechanic.EndGameplay.ClearInitialScene();
                };
            }
        }
        protected override bool hasBackground { get { return false; } }
        protected override bool hasBackgroundOverlay { get { return false; } }


        public override void StartState(Common.Managers.States.StartParameter parameter)
        {
            base.StartState(parameter);

            connector.onJobsButton = OnJobs;
            connector.onLeaderboardsButton = OnLeaderboards;
            connector.onShopButton = OnShop;
            connector.onChangeGarageButton = OnChangeGarage;
            connector.onToolsButton = OnTools;

            InitGarage();
        }

        void InitGarage()
        {
            // Builds a new camera from the config prefab, using the garage config found in the
            // scene, when there is no camera or its controller has been destroyed.
            if (garageCamera == null || garageCamera.cameraController == null)
            {
                var garageGO = FindObjectOfType<Mechanic.GarageConfig>().gameObject;
                var garageConfig = garageGO.GetComponent<Mechanic.GarageConfig>();


                var cameraGO = Object.Instantiate(Mechanic.GameConfig.instance.cameraPrefab);

                garageCamera = new Mechanic.GarageCamera(garageConfig.cameraConfig, garageConfig.VehiclePivot, cameraGO.transform, connector.rotateButton);

                // The camera gets a DeactivatePlatformWhenUnderGround component, initialised with
                // the mesh renderer object above the vehicle pivot.
                var deactivatePlatformScript = cameraGO.AddComponent<DeactivatePlatformWhenUnderGround>();
                deactivatePlatformScript.Init(garageConfig.VehiclePivot.GetComponentInParent<MeshRenderer>().gameObject);
            }
            else
            {
                // A live camera is reused and only bound to this connector's rotate button.
                garageCamera.dragButton = connector.rotateButton;
            }
        }

        public override void UpdateState()
        {
            base.UpdateState();

            TryToShowAd();
            garageCamera.Update();
        }

        public override void UnfreezeState()
        {
            base.UnfreezeState();

            // Returning from a pushed state rebinds the rotate button; the null checks cover an
            // unfreeze before a camera or connector exists.
            if (garageCamera != null && connector != null)
                garageCamera.dragButton = connector.rotateButton;
        }

        void OnJobs()
        {
            Manager.Get<StateMachineManager>().PushState<ChooseJobState>();
        }

        void OnShop()
        {
            Manager.Get<StateMachineManager>().PushState<PartsShopState>();
        }

        void OnTools()
        {
            Manager.Get<StateMachineManager>().PushState<ToolsShopState>();
        }

        void OnLeaderboards()
        {
            // Opens the ranking for the leaderboard ID looked up by its key.
            Manager.Get<Common.Managers.SocialPlatformManager>().social.ShowRanking(GooglePlayConstants.get.GetIDFor("leaderboard_leaderboard"));
        }

        void OnChangeGarage()
        {
            Manager.Get<StateMachineManager>().PushState<ChooseGarageState>();
        }
    }

}
