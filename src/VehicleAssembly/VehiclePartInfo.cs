/*
 * Read-only view of one part, taken from the part's live status object plus its data asset.
 * HealthPercentage, IsMounted and IsChecked read that status, so they follow later changes to the
 * part. IsDamaged and IsDestroyed apply the health thresholds that callers pass in.
 */
using UnityEngine;
namespace VehicleAssembly
{
    public class VehiclePartInfo
    {
        #region Accessors
        public VehiclePartData Data { get; private set; } = null;
        public GameObject PartGameObject { get { return partGameObject; } }
        public string ActionName { get { return actionName; } }
        /// <summary>
        /// Display name chosen by the part, which may come from its override; BasePartName always
        /// comes from the data asset.
        /// </summary>
        public string PartName { get; private set; } = null;
        public string BasePartName { get { return Data.PartName; } }
        public Sprite Icon { get { return Data.Icon; } }
        public bool IsMounted { get { return status.isMounted; } }
        public bool IsChecked { get { return status.isChecked; } }
        public float HealthPercentage { get { return status.healthPercentage; } }
        public int Price { get { return Data.Price; } }
        public string BasePartDefaultKey { get { return Data.DefaultName; } }
        #endregion
        #region Fields
        private VehiclePartStatus status = null;
        private GameObject partGameObject = null;
        private string actionName = null;
        #endregion
        #region Methods Private
        #endregion
        #region Methods Public
        public VehiclePartInfo(VehiclePartStatus vehiclePartStatus, VehiclePartData vehiclePartData, GameObject partGameObject, string partName, string actionName)
        {
            this.status = vehiclePartStatus;
            this.Data = vehiclePartData;

            this.PartName = partName;

            this.actionName = actionName;
            this.partGameObject = partGameObject;
        }

        /// <summary>
        /// The range includes the lower bound and excludes the upper; with (80, 50), 50 and 79.9
        /// are damaged, 80 is not, and 49.9 is destroyed.
        /// </summary>
        public bool IsDamaged(float damagedThreshold, float destroyedThreshold)
        {
            return status.healthPercentage < damagedThreshold && status.healthPercentage >= destroyedThreshold;
        }
        
        /// <summary>
        /// Below the threshold only; 50 is not destroyed at threshold 50.
        /// </summary>
        public bool IsDestroyed(float destroyedThreshold)
        {
            return status.healthPercentage < destroyedThreshold;
        }
        #endregion
    }
}
