/*
 * Runs the test drive. It hides the repair scene, spawns a test world, a copy of the current
 * vehicle and a following camera, and gives the on-screen steering, gas and brake controls to the
 * vehicle controller. Each frame, the distance moved since the last frame is added to a running
 * total shown on the connector. Reaching the target distance from the jobs balance pushes the
 * analysis results. Back asks for confirmation, and FinishState destroys the three spawned
 * objects.
 */
using UnityEngine;
using Common.Managers;
using Common.Managers.States;
using Common.Utils;
using Gameplay;
using Mechanic;
using Common.Managers.States.UI;

namespace States
{
    public class TestDriveStateParameter : StartParameter
    {
        public Vehicle vehicle;
    }

    public class TestDriveState : GameplayState<TestDriveStateConnector>
	{
		public TestDriveStateParameter startParameter;
		public Sprite steeringWheelImage;

        protected override bool hasBackground => false;
		protected override bool hasBackgroundOverlay => false;
		protected override GameUI.TopBarController.TopBarMode topBarMode => GameUI.TopBarController.TopBarMode.BackAndTimer;
        /// <summary>
        /// Back from the top bar does not leave directly; it opens the confirmation popup.
        /// </summary>
        protected override GameUI.TopBarController.OnReturnTransition topBarOnReturnTransition => () =>
        {
            OnBack();
        };

        GameObject testWorld;
        GameObject vehicle;
        GameObject cam;

        /// <summary>
        /// Total path length built up frame by frame, not the straight-line distance from the
        /// start.
        /// </summary>
        float distance;
        float maxDistance;

		Vector3 lastVehiclePosition;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            startParameter = parameter as TestDriveStateParameter;

            // The spawn order below matters: SpawnVehicle needs the pivot in testWorld, and
            // SpawnCamera targets the spawned vehicle.
            GlobalData.repairVehicleScene.EnableAll(false);

            SpawnTerrain();
            SpawnVehicle();
            SpawnCamera();

            SteeringWheel180 steerimWheelObject = new SteeringWheel180();
	        steerimWheelObject.steeringWheelArea = connector.steeringWheel;
	        steerimWheelObject.steeringWheelImage = connector.steeringWheelImage;

	        VehicleController controller = vehicle.GetComponent<VehicleController>();
            if (controller)
            {
				controller.Initialize(steerimWheelObject, connector.gasPedal, connector.brakePedal);
                // Turns on the vehicle's last child only when a controller is present; otherwise
                // that child stays as the prefab left it.
                vehicle.transform.GetChild(vehicle.transform.childCount - 1).gameObject.SetActive(true);
            }

            distance = 0;
            maxDistance = Manager.Get<ModelManager>().jobsBalance.TestDriveDistance();
            // Seeding the last position with the spawn point makes the first frame add nothing.
            lastVehiclePosition = vehicle.transform.position;

            connector.SetMaxDistance(maxDistance);
            connector.SetDistance(distance);

			connector.steeringWheelImage.sprite = steeringWheelImage;
        }

        void SpawnTerrain()
        {
            GameObject prefab = GameConfig.instance.testWorldPrefab;
            testWorld = GameObject.Instantiate(prefab);
        }

        void SpawnVehicle()
        {
            Transform vehiclePivot = testWorld.GetComponent<TestWorldConfig>().vehiclePivot;
            // The prefab is chosen by indexing the configured vehicles with
            // GlobalData.CurrentVehicle.
            vehicle = GameObject.Instantiate(GameConfig.instance.vehicles[GlobalData.CurrentVehicle]);
            vehicle.transform.SetParent(vehiclePivot, false);
            vehicle.transform.localPosition = Vector3.zero;
            vehicle.transform.localRotation = Quaternion.identity;
            // Gravity stays off until the callback registered with DoWhenGroundAvaible turns it
            // back on.
            vehicle.GetComponent<Rigidbody>().useGravity = false;
            DoWhenGroundAvaible.Add(vehicle, () =>
            {
                vehicle.GetComponent<Rigidbody>().useGravity = true;
            });

            // Paints the copy with the current job's colour variation.
            ColorVariation colorVariation = GlobalData.currentJob.colorVariation;
            Misc.ApplyColorToVehicle(vehicle, colorVariation);
        }

        void SpawnCamera()
        {
            cam = new GameObject("Camera");
            Camera camera = cam.AddComponent<Camera>();
            camera.fieldOfView = 60;

            VehicleTuningCamera cameraScript = cam.GetComponent<VehicleTuningCamera>();
            if (cameraScript == null)
            {
                cameraScript = cam.AddComponent<VehicleTuningCamera>();
            }
            // The camera is set to follow the spawned vehicle.
            cameraScript.ChangeMainTarget(vehicle.transform);
            cameraScript.DoFollowCamera();
        }
        
        public override void UpdateState()
        {
            base.UpdateState();

            // Movement is summed per frame, so driving in circles also counts; for example, 0.5
            // units per frame reaches 50 after 100 frames.
            distance += Vector3.Distance(vehicle.transform.position, lastVehiclePosition);
            connector.SetDistance(distance);
			lastVehiclePosition = vehicle.transform.position;

            // Reaching the target pushes the analysis results on top of this state.
            if (distance >= maxDistance)
            {
                OnFinish();
            }
        }

        /// <summary>
        /// The repair scene is re-enabled only in the confirm path of OnBack, not here.
        /// </summary>
        public override void FinishState()
        {
            base.FinishState();
            GameObject.Destroy(vehicle);
            GameObject.Destroy(testWorld);
            GameObject.Destroy(cam);
        }

        private void OnBack()
        {
	        Manager.Get<StateMachineManager>().PushState<GenericPopupState>(new GenericPopupStateStartParameter()
	        {
		        configureMessage = (t) => {
			        t.translationKey = "testdrive.leave";
					t.defaultText = "Are you sure you want to leave?";
					t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;
		        },
		        configureLeftButton = (b, t) => {
					t.translationKey = "cancel";
					t.defaultText = "Cancel";
					t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;
			        // Cancel pops only the popup and returns to the drive.
			        b.onClick.AddListener(() =>	{
						Manager.Get<StateMachineManager>().PopState();
			        });
		        },
		        configureRightButton = (b, t) => {
					t.translationKey = "ok";
					t.defaultText = "Ok";
					t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;
			        b.onClick.AddListener(() =>
			        {
				        // The repair scene is made visible again before the stack unwinds back to
				        // the overview.
				        GlobalData.repairVehicleScene.EnableAll(true);
				        Manager.Get<StateMachineManager>().PopStatesUntil<RepairVehicleOverviewState>();
			        });
		        },
	        });
        }

        private void OnFinish()
        {
            Manager.Get<StateMachineManager>().PushState<AnalysisResultsState>(new AnalysisResultsStateParameter()
            {
                vehicle = startParameter.vehicle
            });
        }
    }
}
