/*
 * Sets up and toggles the repair scene. Init reads the current job, finds the scene's
 * GarageConfig, and spawns a copy of the job's vehicle at the garage pivot, broken and tinted for
 * that job. EnableAll and EnableVehicle use the spawned vehicle and garage, so they need Init to
 * have run first.
 */
using UnityEngine;

namespace Mechanic
{
    public class RepairVehicleScene
    {
        public Vehicle vehicle { get; private set; }
        public GarageConfig garage { get; private set; }
        public GarageCamera garageCamera;

        private Job job;

        public void EnableAll(bool enable)
        {
            vehicle.gameObject.SetActive(enable);
            garage.gameObject.SetActive(enable);
            garageCamera.cameraController.gameObject.SetActive(enable);
        }

        public void EnableVehicle(bool enable)
        {
            vehicle.gameObject.SetActive(enable);
        }

        public void Init()
        {
            job = Gameplay.GlobalData.currentJob;
            garage = GameObject.FindObjectOfType<GarageConfig>();

            SpawnVehicle();
        }

        void SpawnVehicle()
        {
            GameObject prefabVehicle = job.vehicle.gameObject;
            GameObject newVehicleGameObject = GameObject.Instantiate(prefabVehicle);
            // Parenting with worldPositionStays set to false, then zeroing local position and
            // rotation, places the vehicle exactly on the pivot.
            newVehicleGameObject.transform.SetParent(garage.VehiclePivot, false);
            newVehicleGameObject.transform.localPosition = Vector3.zero;
            newVehicleGameObject.transform.localRotation = Quaternion.identity;
            vehicle = newVehicleGameObject.GetComponent<Vehicle>();
            vehicle.BreakGroup(job.brokenGroup);
            ColorVariation jobColor = Gameplay.GlobalData.currentJob.colorVariation;
            Misc.ApplyColorToVehicle(vehicle.gameObject, jobColor);
            // Freezing rotation and the X and Z positions leaves only vertical movement, so the
            // vehicle cannot roll or slide sideways.
            vehicle.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX;
        }
    }
}
