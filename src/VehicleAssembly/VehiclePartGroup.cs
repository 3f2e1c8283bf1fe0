/*
 * Groups the parts of one vehicle area and tracks which part the player has selected. Part clicks
 * reach the group through events subscribed while it is enabled; the group moves the highlight and
 * raises its own event. Unmounted parts go on a stack, so remounting happens in reverse order. The
 * group also breaks parts at random or by copying another group's damage, and reports broken parts
 * and repair prices using a threshold of 80 percent health.
 */
using Common.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace VehicleAssembly
{
    public class VehiclePartGroup : MonoBehaviour
    {
        #region Nested Types
        public delegate void EventOnPartInGroupClicked(VehiclePartGroup vehiclePartGroup);
        #endregion
        #region Events
        public event EventOnPartInGroupClicked OnPartInGroupClicked;
        #endregion
        #region Accessors
        public string DefaultName { get { return defaultName; } }
        public string GroupName { get { return Common.Managers.Manager.Get<TranslationsManager>().GetText(DefaultName.ToLower().Replace(" ", "."), defaultName); } }
        public string DefaultDescription { get { return defaultDescription; } }
        /// <summary>
        /// True when no part is mounted, including when the group has no parts.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                foreach (var part in vehicleParts)
                {
                    if (part.IsPartMounted)
                        return false;
                }
                return true;
            }
        }
        public float CameraDistance { get { return cameraDistance; } }
        public bool AllowHidingOfOtherGroups { get { return allowHidingOfOtherGroups; } }
        #endregion
        #region Fields
        [SerializeField] private string defaultName = null;
        [SerializeField] private string defaultDescription = null;
        [SerializeField] private float cameraDistance;
        [SerializeField] private bool allowHidingOfOtherGroups = true;
        [SerializeField] private List<MeshRenderer> additionalMeshRenderers = null;
        [SerializeField] private VehiclePart[] vehicleParts = null;
        private VehiclePart selectedPart = null;
        private Stack<VehiclePart> unmountedParts = new Stack<VehiclePart>();
        #endregion
        #region Overriden Methods
        /// <summary>
        /// Groups compare and hash by DefaultName, like VehiclePart.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null || GetType() != other.GetType()) return false;
            return DefaultName == (other as VehiclePartGroup).DefaultName;
        }

        public override int GetHashCode()
        {
            return DefaultName.GetHashCode();
        }
        #endregion
        #region Methods Public
        /// <summary>
        /// These selected-part methods need a part to be selected; check HasSelectedPart first.
        /// </summary>
        public bool IsSelectedPartUnmountable()
        {
            return selectedPart.IsReadyToUnmount();
        }
        /// <summary>
        /// GetFirstDependency returns null when no dependency is mounted, so call this only when
        /// IsSelectedPartUnmountable is false.
        /// </summary>
        public string GetSelectedPartDependency()
        {
            return selectedPart.GetFirstDependency().PartName;
        }
        /// <summary>
        /// Remounts the most recently unmounted part and makes it the selection; with an empty
        /// stack nothing changes.
        /// </summary>
        public void MountSelectedPart()
        {
            if (unmountedParts.Count > 0)
            {
                if (selectedPart && selectedPart.IsPartMounted)
                {
                    selectedPart.DisableHighlight();
                }
                selectedPart = unmountedParts.Pop();
                selectedPart.Mount();
                selectedPart.Show();
            }
        }
        /// <summary>
        /// Mounts and shows every part, clears highlights and empties the unmount stack, so no part
        /// is left to remount.
        /// </summary>
        public void ShowAll()
        {
            foreach (var part in vehicleParts)
            {
                part.Mount();
                part.Show();
                part.DisableHighlight();
            }
            if (additionalMeshRenderers != null)
            {
                additionalMeshRenderers.ForEach(p => p.enabled = true);
            }
            unmountedParts.Clear();
        }
        /// <summary>
        /// Mounts before hiding, so hidden parts count as mounted and the unmount stack is emptied.
        /// </summary>
        public void HideAll()
        {
            foreach (var part in vehicleParts)
            {
                part.Mount();
                part.Hide();
                part.DisableHighlight();
            }
            if (additionalMeshRenderers != null)
            {
                additionalMeshRenderers.ForEach(p => p.enabled = false);
            }
            unmountedParts.Clear();
        }
        /// <summary>
        /// Does nothing while a dependency is still mounted; otherwise the part is unhighlighted,
        /// unmounted and stacked for MountSelectedPart.
        /// </summary>
        public void UnmountSelectedPart()
        {
            if (selectedPart.IsReadyToUnmount())
            {
                selectedPart.DisableHighlight();
                selectedPart.Unmount();
                unmountedParts.Push(selectedPart);
            }
        }
        public bool HasSelectedPart()
        {
            return selectedPart != null;
        }
        /// <summary>
        /// Averages the parts' renderer bounds centres; e.g. centres (0,0,0) and (2,4,0) give
        /// (1,2,0).
        /// </summary>
        public Vector3 GetCenterPoint()
        {
            if (vehicleParts.Length == 0) return Vector3.zero;

            float xvalue = 0f, yvalue = 0f, zvalue = 0f;
            foreach (var part in vehicleParts)
            {
                xvalue += part.gameObject.GetComponent<MeshRenderer>().bounds.center.x;
                yvalue += part.gameObject.GetComponent<MeshRenderer>().bounds.center.y;
                zvalue += part.gameObject.GetComponent<MeshRenderer>().bounds.center.z;
            }
            return new Vector3(xvalue / vehicleParts.Length, yvalue / vehicleParts.Length, zvalue / vehicleParts.Length);
        }
        #endregion
        #region Methods Private
        /// <summary>
        /// Subscribing on enable and unsubscribing on disable keeps each part from holding more
        /// than one handler from this group.
        /// </summary>
        private void OnEnable()
        {
            foreach (var part in vehicleParts)
            {
                part.OnPartClicked += OnPartClicked;
            }
        }

        private void OnDisable()
        {
            foreach (var part in vehicleParts)
            {
                part.OnPartClicked -= OnPartClicked;
            }
        }
        private void OnPartClicked(VehiclePart vehiclePart)
        {
            // With no selection yet, the clicked part becomes the selection so the next check does
            // not touch a null part.
            if (!selectedPart) selectedPart = vehiclePart;
            if (selectedPart != vehiclePart) selectedPart.DisableHighlight();

            selectedPart = vehiclePart;
            vehiclePart.EnableHighlight(Mechanic.GameConfig.highlightColor);
            // OnPartInGroupClicked is invoked without a null check, so something must be
            // subscribed before parts are clicked.
            OnPartInGroupClicked(this);
        }
        #endregion
        #region Methods Public
        public bool HasPartToUnmount()
        {
            return unmountedParts.Count > 0;
        }
        /// <summary>
        /// False if any slot holds a destroyed object or any part is below 80 percent health.
        /// </summary>
        public bool IsGroupFixed()
        {
            foreach (var part in vehicleParts)
            {
                if (!part)
                {
                    return false;
                }

                if (part.GetVehiclePartInfo().HealthPercentage < 80f)
                {
                    return false;
                }
            }
            return true;
        }
        public void RepairSelectedPart()
        {
            selectedPart.Repair();
        }

        /// <summary>
        /// Every part is marked checked, even the healthy ones that are not returned.
        /// </summary>
        public List<VehiclePartInfo> GetBrokenPartsData()
        {
            List<VehiclePartInfo> vehiclePartsData = new List<VehiclePartInfo>();
            foreach (var part in vehicleParts)
            {
                part.CheckStatus();
                var info = part.GetVehiclePartInfo();
                if (info.HealthPercentage < 80)
                {
                    vehiclePartsData.Add(info);
                }
            }
            return vehiclePartsData;
        }

        public VehiclePartInfo GetSelectedPartInfo()
        {
            return selectedPart.GetVehiclePartInfo();
        }
        public void CheckSelectedPart()
        {
            selectedPart.CheckStatus();
        }

        /// <summary>
        /// One random unlocked part is always destroyed; then each unlocked part rolls on its own.
        /// A part is destroyed when a chanceToBreak roll and a destroyPartChance roll both pass,
        /// else it may be damaged after a fresh chanceToBreak roll and a damagePartChance roll.
        /// E.g. chanceToBreak 1, destroyPartChance 0.2 and damagePartChance 0.5 destroy a part with
        /// chance 0.2 and damage it with chance 0.4. A part destroyed earlier can be set to damaged
        /// by the loop.
        /// </summary>
        public void Break(float destroyPartChance, float damagePartChance, float chanceToBreak)
        {
            var partsToBreak = vehicleParts.Where(p => p.IsUnlocked).ToArray();
            if (partsToBreak.Length == 0 || partsToBreak == null)
            {
                Debug.LogError("Problem in object : " + gameObject.transform.GetChild(0).gameObject.name);
                return;
            }
            var randomPart = Misc.Random(partsToBreak);
            randomPart.DestroyPart(50);

            foreach (var part in partsToBreak)
            {
                if (UnityEngine.Random.Range(0f, 1f) < chanceToBreak && UnityEngine.Random.Range(0f, 1f) < destroyPartChance)
                {
                    part.DestroyPart(50);
                }
                else if (UnityEngine.Random.Range(0f, 1f) < chanceToBreak && UnityEngine.Random.Range(0f, 1f) < damagePartChance)
                {
                    part.DamagePart(80, 50);
                }
            }
        }

        /// <summary>
        /// Copies the damage category, not the exact health, from each part in the given group to
        /// the equally named part here.
        /// </summary>
        public void Break(VehiclePartGroup groupToBreak)
        {
            foreach (var part in groupToBreak.vehicleParts)
            {
                BreakPart(part);
            }
        }
        public void BreakTutorialPart(VehiclePart tutorialPart)
        {
            // LINQ First throws when no part here equals tutorialPart.
            var partToBreak = vehicleParts.First(p => p.Equals(tutorialPart));
            partToBreak.DestroyPart(50);

        }

        /// <summary>
        /// A part below 50 gets a new destroyed value; one from 50 up to 80 gets a new damaged
        /// value; a healthy source leaves the part unchanged.
        /// </summary>
        private void BreakPart(VehiclePart partToBreak)
        {
            foreach (var part in vehicleParts)
            {
                if (partToBreak.Equals(part))
                {
                    if (partToBreak.GetVehiclePartInfo().IsDestroyed(50f))
                    {
                        part.DestroyPart(50);
                    }
                    if (partToBreak.GetVehiclePartInfo().IsDamaged(80f, 50f))
                    {
                        part.DamagePart(80, 50);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// IsDestroyed(80) counts every part below 80, so damaged and destroyed parts are both
        /// priced.
        /// </summary>
        public int GetBrokenPartsPrice()
        {
            var price = 0;
            foreach (var part in vehicleParts)
            {
                var info = part.GetVehiclePartInfo();
                if (info.IsDestroyed(80f))
                {
                    price += info.Price;
                }
            }
            return price;
        }
        #endregion
    }
}
