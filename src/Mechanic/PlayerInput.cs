/*
 * Turns a short tap on the repair screen into the selection of a vehicle part. Update follows a
 * touch from its start to its release, and treats the release as a tap only if the pointer moved
 * less than 7% of the screen. CheckRaycast then looks for a collider on the Part layer. If it
 * finds a VehiclePart, it selects it and has the repair state refresh the tutorial, the part
 * buttons and the camera. Init must run before the first touch.
 */
using UnityEngine;
using Common.GameUI;
using VehicleAssembly;

namespace Mechanic
{
    public class PlayerInput : MonoBehaviour
    {
        const string partLayerName = "Part";
        const float MAXIMUM_SCREEN_DISTANCE_TO_ACCEPT_INPUT = .07f;
        States.RepairVehicleOverviewState repairState;
        Camera mainCam;
        RaycastHit raycastHit;
        CurrentInputInfo inputInfo;
        Vector3 lastInput;
        bool isMoving;
        Vector2 startPosition;

        public void Init(States.RepairVehicleOverviewState repairVehicleState, Camera cam, Vehicle vehicle)
        {
            repairState = repairVehicleState;
            mainCam = cam;
        }

        void Update()
        {
            inputInfo = PlayerInputInfo.inputInfo;

            if (inputInfo.TouchDetected())
            {
                if (isMoving == false)
                {
                    startPosition = inputInfo.position.XY();
                    isMoving = true;
                }

                lastInput = inputInfo.position;
            }
            else if (isMoving)
            {
                var lPos2D = lastInput.XY();
                // Each axis is normalised on its own. On a 1000x2000 screen, a 50-pixel horizontal
                // drag is 0.05 and still counts as a tap, while an 80-pixel drag is 0.08 and does
                // not.
                Vector2 lastPosPerc = new Vector2(lPos2D.x / Screen.width, lPos2D.y / Screen.height);
                Vector2 startPosPerc = new Vector2(startPosition.x / Screen.width, startPosition.y / Screen.height);
                float distPerc = Vector2.Distance(lastPosPerc, startPosPerc);

                if (distPerc < MAXIMUM_SCREEN_DISTANCE_TO_ACCEPT_INPUT)
                    CheckRaycast();

                isMoving = false;
            }
        }

        void CheckRaycast()
        {
            Ray ray = mainCam.ScreenPointToRay(lastInput);

            // The ray is 100 units long and can hit only colliders on the Part layer.
            if (Physics.Raycast(ray, out raycastHit, 100f, LayerMask.GetMask(partLayerName)))
            {
                GameObject part = raycastHit.collider.gameObject;
                VehiclePart vehiclePart = part.GetComponent<VehiclePart>();

                if (vehiclePart)
                {
                    var vpi = vehiclePart.Select();
                    repairState.UpdateTutorial(vpi);
                    repairState.EnablePartButtons(vpi);
                    repairState.UpdateCamera();
                }
                else
                {
                    Debug.LogError("RaycastTarget: " + part.name + ", has no " + nameof(VehiclePart) + " script attached.");
                }
            }
        }
    }
}
