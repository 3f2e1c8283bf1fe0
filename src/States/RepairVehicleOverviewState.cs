/*
 * Drives the main repair screen. The player orbits a garage camera around the vehicle, picks a
 * group and a part, then analyses, fixes, replaces or unmounts that part. StartState wires the
 * connector, loads the saved tutorial flag, builds a RepairVehicleScene, publishes it in
 * Gameplay.GlobalData and spawns the camera platform. The vehicle, garage and camera properties
 * all read through that scene. UpdateState moves the camera and steps the tutorial popups.
 * UnfreezeState refreshes the part buttons after a pushed screen closes and switches to the
 * success state once the vehicle is fixed.
 */
using UnityEngine;
using Common.Managers;
using GameUI;
using Common.Managers.States;
using Mechanic;
using VehicleAssembly;
using Common.Utils;
using UnityEngine.UI;

namespace States
{
	public class RepairVehicleOverviewState : GameplayState<RepairVehicleOverviewStateConnector>
	{
		private bool tutorialShown;
		private bool firstTutorialPartShown;
		private bool secondTutorialPartShown;
		private bool thirdTutorialPartShown;
		/// <summary>
		/// Time after which the second popup may show; 0 means the one-second wait has not started.
		/// </summary>
		private float tutorialTapZoomInEndTime;

		private RepairVehicleScene repairVehicleScene;

		protected override bool hasBackground
		{
			get
			{
				return false;
			}
		}

		protected override bool hasBackgroundOverlay
		{
			get
			{
				return false;
			}
		}

		protected override TopBarController.TopBarMode topBarMode
		{
			get
			{
				return TopBarController.TopBarMode.All;
			}
		}

		protected override TopBarController.OnReturnTransition topBarOnReturnTransition
		{
			get
			{
				return OnBack;
			}
		}

		/// <summary>
		/// Stored in PlayerPrefs as 1 or 0 so it survives restarts; a missing key reads as false.
		/// </summary>
		bool shownTutorialPopup
		{
			set
			{
				PlayerPrefs.SetInt("tutorial.show", value ? 1 : 0);
			}
			get
			{
				return PlayerPrefs.GetInt("tutorial.show", 0) == 1;
			}
		}

		private Vehicle vehicle
		{
			get
			{
				return repairVehicleScene.vehicle;
			}
		}

		private Mechanic.Job job
		{
			get
			{
				return Gameplay.GlobalData.currentJob;
			}
		}

		private GarageConfig garage
		{
			get
			{
				return repairVehicleScene.garage;
			}
		}

		private GarageCamera garageCamera
		{
			get
			{
				return repairVehicleScene.garageCamera;
			}
			set
			{
				repairVehicleScene.garageCamera = value;
			}
		}

		public override void StartState (StartParameter parameter)
		{			
			base.StartState (parameter);

			InitConnector ();
			InitTutorial ();

			PlayerInputInfo.inputArea = connector.dragButton;
			// Order matters: repairVehicleScene must exist before SpawnCamera, because the
			// garageCamera setter and the vehicle and garage getters go through it.
			repairVehicleScene = new RepairVehicleScene ();
			repairVehicleScene.Init ();
			Gameplay.GlobalData.repairVehicleScene = repairVehicleScene;
			SpawnCamera ();
			DisablePartButtons ();
		}

		private void InitConnector()
		{
			connector.onAnalizeButton = OnAnalizeVehicle;
			connector.onFixButton = OnFixElement;
			connector.onReplaceButton = OnReplaceElement;
			connector.onUnmountButton = OnUnmountElement;
			connector.onAnalizeElementButton = OnAnalizeElement;
			connector.onJobDetailsButton = OnJobDetails;

			connector.warningText.gameObject.SetActive (false);
			connector.partDataPanel.gameObject.SetActive (false);
		}

		/// <summary>
		/// Focuses the camera on the selected group, using that group's own distance and pivot.
		/// </summary>
		public void UpdateCamera()
		{
			float distance = vehicle.GetSelectedGroupCameraDistance ();
			garageCamera.ChangeDistance (distance);
			Vector3 newLookAtPosition = vehicle.GetSelectedGroupPivot ();
			garageCamera.ChangeLookAtPosition (newLookAtPosition);

		}

		private void InitTutorial()
		{
			// All four tutorial flags start from the saved flag, so a player who finished the
			// tutorial gets no popups.
			tutorialShown = firstTutorialPartShown = secondTutorialPartShown = thirdTutorialPartShown = shownTutorialPopup;
		}

		private void SpawnCamera()
		{
			GameObject cameraPlatform = Instantiate (GameConfig.instance.cameraPrefab);
			// The camera gets the garage's camera config, the vehicle as its target, the spawned
			// platform and the drag button as its input area.
			garageCamera = new GarageCamera (garage.cameraConfig ,vehicle.transform, cameraPlatform.transform, connector.dragButton);


			PlayerInput playerInput = cameraPlatform.AddComponent<PlayerInput> ();
			playerInput.Init (this,cameraPlatform.GetComponentInChildren<Camera>(), vehicle);

			DeactivatePlatformWhenUnderGround deactivatePlatform = cameraPlatform.AddComponent<DeactivatePlatformWhenUnderGround> ();
			// This gets the GameObject of the first MeshRenderer found on the vehicle or its
			// parents.
			deactivatePlatform.Init (vehicle.transform.GetComponentInParent<MeshRenderer> ().gameObject);
		}

		public override void UpdateState ()
		{
			base.UpdateState ();
			garageCamera.Update ();

			// Once tutorialShown is true, popups are never checked again in this state.
			if (!tutorialShown) {
				UpdateTutorialPopups ();
			}
		}

		private void UpdateTutorialPopups ()
		{
			// Stepped once per frame. The first popup shows on the first frame. The second shows
			// after a group has stayed selected for over a second. On the frame after that, the
			// flag is saved.
			if (!firstTutorialPartShown) {
				ShowFirstTutorialPopup ();
				firstTutorialPartShown = true;
			} else if (!secondTutorialPartShown) {
				if (vehicle.HasSelectedGroup ()) {
					// For example, a group selected at Time.time 10 sets the end to 11, and the
					// popup shows on the first frame past 11; deselecting resets the wait to 0.
					if (tutorialTapZoomInEndTime == 0f) {
						tutorialTapZoomInEndTime = Time.time + 1f;
					} else if (tutorialTapZoomInEndTime < Time.time) {
						ShowSecondTutorialPopup ();
						secondTutorialPartShown = true;
					}
				} else {
					tutorialTapZoomInEndTime = 0f;
				}
			} else {
				shownTutorialPopup = true;
				tutorialShown = true;
			}
		}

		private void ShowFirstTutorialPopup ()
		{
			// Time scale is 0 while the popup is open; its OK button sets it back to 1 before
			// popping.
			TimeScaleHelper.value = 0;
			Manager.Get<StateMachineManager> ().PushState<GenericPopupState> (new GenericPopupStateStartParameter {				
				configureMessage = t => {					
					t.translationKey = "tutorial.popup.first";
					t.defaultText = "Customer has said that rear left wheel needs servicing. Find it and tap on it to start repairing";
					t.transformation = TranslateText.TransformationMode.UNTOUCHED;
				},
				configureLeftButton = (b, t) => {					
					// Hiding the left button leaves OK as the only choice.
					b.gameObject.SetActive(false);
				},
				configureRightButton = (b, t) => {					
					t.defaultText = "ok";
					t.translationKey = "ok";
					t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;

					b.onClick.AddListener(() => {
						TimeScaleHelper.value = 1;
						Manager.Get<StateMachineManager>().PopState();
					});
				}				
			});
		}

		private void ShowSecondTutorialPopup ()
		{
			TimeScaleHelper.value = 0;
			Manager.Get<StateMachineManager> ().PushState<GenericPopupState> (new GenericPopupStateStartParameter {				
				configureMessage = t => {					
					t.translationKey = "tutorial.popup.second";
					t.defaultText = "Now you need to find out, which part has been broken. Tap on each part and check its condition!";
					t.transformation = TranslateText.TransformationMode.UNTOUCHED;
				},
				configureLeftButton = (b, t) => {					
					b.gameObject.SetActive(false);
				},
				configureRightButton = (b, t) => {					
					t.defaultText = "ok";
					t.translationKey = "ok";
					t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;

					b.onClick.AddListener(() => {
						TimeScaleHelper.value = 1;
						Manager.Get<StateMachineManager>().PopState();
					});
				}				
			});
		}

		public override void UnfreezeState ()
		{
			base.UnfreezeState ();
			// PlayerInputInfo.inputArea is static, so it is assigned again here when this screen
			// is back on top.
			PlayerInputInfo.inputArea = connector.dragButton;

			// The selected part is read again so the buttons and texts match its state after the
			// pushed screen.
			if (vehicle.HasSelectedPart ()) {
				EnablePartButtons (vehicle.GetSelectedPartInfo ());
				UpdateTutorial(vehicle.GetSelectedPartInfo());
			}

			CheckSuccess ();
		}

		private void CheckSuccess ()
		{
			if (vehicle.IsVehicleFixed ()) {
				// thirdTutorialPartShown is only set in InitTutorial, so the tutorial success
				// screen is chosen when the saved tutorial flag was false at start.
				Manager.Get<StateMachineManager> ().SetState<SuccessState> (new SuccessStateStartParameter {goToTutorialSuccess = !thirdTutorialPartShown} );
			} 
		}

	

		public void UpdateTutorial (VehiclePartInfo vehiclePartInfo)
		{
			UpdatePartTutorialText (vehiclePartInfo);			
			UpdateTutorialText ();
		}

		private void UpdateTutorialText ()
		{
			if (vehicle.HasSelectedGroup ()) {				
				if (vehicle.IsSelectedGroupHidden) {
					connector.tutorialText.text = Manager.Get<TranslationsManager>().GetText("tutorial.mount.part", "Tap back button to mount last unmounted part");
				} else {
					connector.tutorialText.text = Manager.Get<TranslationsManager>().GetText("tutorial.tap.part", "Tap part to analize it");
				}
			} else {
				connector.tutorialText.text = string.Empty;
			}
		}

		private void UpdatePartTutorialText (VehiclePartInfo vehiclePartInfo)
		{
			string healthString = string.Empty;

			// Health stays hidden until the part is checked or the whole vehicle is analysed; for
			// example "Wheel ???" becomes "Wheel 75%".
			if (vehiclePartInfo.IsChecked || job.analysisDone) {
				healthString = vehiclePartInfo.HealthPercentage.ToString () + "%";
			} else {
				healthString = "???";
			}

			connector.partState.text = vehiclePartInfo.PartName + " " + healthString;
			connector.partDataPanel.SetActive (true);
		}

		public void EnablePartButtons (VehiclePartInfo status)
		{
			connector.SetButtonsVisible (true);
			// Unmount is offered for mounted parts, and its label comes from the part's
			// ActionName.
			connector.EnableButton (connector.unmountButton, status.IsMounted);
			connector.unmountButton.GetComponentInChildren<Text>().text = status.ActionName;

			// Fix and replace need a checked part plus the IsDestroyed and IsDamaged tests with
			// these arguments; analysis is offered only for unchecked parts.
			connector.EnableButton (connector.replaceButton, status.IsChecked && status.IsDestroyed (50));
			connector.EnableButton (connector.fixButton, status.IsChecked && status.IsDamaged (80, 50));
			connector.EnableButton (connector.analizeElementButton, !status.IsChecked);			
		}			

		public void DisablePartButtons ()
		{
			connector.SetButtonsVisible (false);
		}

		private void OnJobDetails ()
		{
			TimeScaleHelper.value = 0;
			// Job details pause time like the tutorial popups; accept is hidden, and both
			// callbacks restore time and pop.
			Manager.Get<StateMachineManager> ().PushState<JobDetailsState> (new JobDetailsStateStartParameter {
				onAccept = () => {
					TimeScaleHelper.value = 1;
					Manager.Get<StateMachineManager>().PopState();
				},

				onReturn = () => {
					TimeScaleHelper.value = 1;
					Manager.Get<StateMachineManager>().PopState();
				},

				showAcceptButton = false
			});
		}

		private void OnAnalizeVehicle()
		{
			// Before the analysis is done this offers the test drive; afterwards it shows the
			// results.
			if (!job.analysisDone)
				Manager.Get<StateMachineManager> ().PushState<TestDrivePopupState> (new TestDrivePopupStateParameter {vehicle = vehicle});
			else
				Manager.Get<StateMachineManager> ().PushState<AnalysisResultsState> (new AnalysisResultsStateParameter {vehicle = vehicle});
		}

		private void OnAnalizeElement()
		{
			// All four part actions, even a simple check, first require CanUnmountSelectedPart;
			// otherwise the warning names the dependency to remove first.
			if (vehicle.CanUnmountSelectedPart ()) {
				vehicle.CheckSelectedPart ();
				VehiclePartInfo partInfo = vehicle.GetSelectedPartInfo ();
				UpdateTutorial (partInfo);
				EnablePartButtons (partInfo);
			} else {
				ShowCantUnmountPart (vehicle.GetSelectedPartDependency());
			}
		}

		private void OnFixElement()
		{
			if (vehicle.CanUnmountSelectedPart ()) {
				Manager.Get<StateMachineManager> ().PushState<FixPartMinigameState> (new FixPartMinigameStateStartParameter {
					partGameObject = vehicle.GetSelectedPartInfo ().PartGameObject,
					OnFixedPart = () => {					
						// The repair happens only through the minigame's callback; UnfreezeState
						// then refreshes the buttons and checks for success.
						vehicle.RepairSelectedPart ();
					}
				});			
			} else {
				ShowCantUnmountPart(vehicle.GetSelectedPartDependency());
			}
		}

		private void OnReplaceElement()
		{
			if (vehicle.CanUnmountSelectedPart ()) {
				Manager.Get<StateMachineManager> ().PushState<ReplacePartState> (new ReplacePartStateStartParameter { vehiclePartInfo = vehicle.GetSelectedPartInfo(), vehicle = vehicle});
			} else {
				ShowCantUnmountPart(vehicle.GetSelectedPartDependency());				
			}
		}

		private void OnUnmountElement()
		{
			if (vehicle.CanUnmountSelectedPart ()) {
				// The texts use the part info read before the unmount; the part buttons are hidden
				// afterwards.
				UpdateTutorial (vehicle.GetSelectedPartInfo ());
				vehicle.UnmountSelectedPart ();
				DisablePartButtons ();
			} else {
				ShowCantUnmountPart (vehicle.GetSelectedPartDependency());
			}
		}

		private void ShowCantUnmountPart (string dependency)
		{
			string warningText = Manager.Get<TranslationsManager>().GetText("unmount.need", "Unmount {0} first!");
			// Capitalising before the substitution affects only the template's first letter:
			// "unmount {0} first!" with "wheel" gives "Unmount wheel first!".
			warningText = StringTransformations.FirstLetterUpper (warningText);
			warningText = warningText.Replace("{0}", dependency);
			connector.ShowWarning (warningText);
		}

		private void OnBack()
		{
			// Back works in three levels. With a hidden part, it remounts the last one and
			// refreshes. Otherwise, with a group selected, it returns to the whole vehicle at the
			// garage's default pivot and distance. Otherwise it asks to resign.
			if (vehicle.HasSelectedPart () && vehicle.HasPartToUnmount ()) {
				vehicle.MountLastHiddenPart ();
				EnablePartButtons (vehicle.GetSelectedPartInfo ());
				UpdateTutorial (vehicle.GetSelectedPartInfo ());
			} else if (vehicle.HasSelectedGroup ()) {
				vehicle.ShowVehicle ();
				connector.partDataPanel.gameObject.SetActive (false);
				DisablePartButtons ();
				UpdateTutorialText ();
				garageCamera.ChangeLookAtPosition (garage.VehiclePivot.position);
				garageCamera.ChangeDistance (garage.DefaultDistance);
			}
			else {
				ShowResignPopup();
			}
		}

		private void ShowResignPopup()
		{
			// Cancel only closes the popup; OK ends gameplay through EndGameplay.GoBackToGarage.
			Manager.Get<StateMachineManager>().PushState<GenericPopupState>(new GenericPopupStateStartParameter {
				configureMessage = t => {
					t.translationKey = "gameplay.surrender";
					t.defaultText = "Do you want to resign? You won't get any money and you might lose your reputation";
					t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;
				},

				configureLeftButton = (b, t) => {
					t.translationKey = "cancel";
					t.defaultText = "Cancel";
					t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;

					b.onClick.AddListener(() => {
						Manager.Get<StateMachineManager>().PopState();
					});
				},

				configureRightButton = (b, t) => {
					t.translationKey = "ok";
					t.defaultText = "ok";
					t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;

					b.onClick.AddListener(() => {
						EndGameplay.GoBackToGarage();
					});
				}
			});
		}
	}
}
