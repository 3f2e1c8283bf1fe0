/*
 * Coordinates a vehicle's part groups during repair. While the vehicle is enabled, each group
 * reports clicks through OnPartInGroupClicked, and selecting a new group either hides or shows all
 * the other groups, depending on that group's setting. Most other methods forward to the selected
 * group, so they need a group to be selected. HasSelectedGroup and HasSelectedPart let callers
 * check this, and ShowVehicle clears the selection. Whole-vehicle queries, such as whether repair
 * is complete or which parts are broken, go through every group.
 */
using System.Collections.Generic;
using Common.Utils;
using UnityEngine;
using VehicleAssembly;

[System.Serializable]
public class ColorVariation
{
    public Material materialToChange;
    public Texture textureToChange;
    public Sprite icon;
    public Color color = Color.black;
}

/// <summary>
/// Vehicle is a class to control all the scene vehicle and its <see cref="VehiclePartGroup"/>
/// </summary>
public class Vehicle : MonoBehaviour
{
    public ColorVariation[] colorVariations;
    [SerializeField]
    private VehiclePartGroup[] vehiclePartGroups;
    private VehiclePartGroup selectedVehiclePartGroup;

    [Space(10)]
    [SerializeField]
    private VehiclePartGroup tutorialGroup;
    [SerializeField]
    private VehiclePart tutorialPart;

    public bool IsSelectedGroupHidden { get { return selectedVehiclePartGroup.IsHidden; } }

    void OnEnable()
    {
        foreach (var group in vehiclePartGroups)
        {
            // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled vehicle from
            // receiving clicks and avoids subscribing twice when it is re-enabled.
            group.OnPartInGroupClicked += OnPartInGroupClicked;
        }
    }
    void OnDisable()
    {
        foreach (var group in vehiclePartGroups)
        {
            group.OnPartInGroupClicked -= OnPartInGroupClicked;
        }
    }

    void OnPartInGroupClicked(VehiclePartGroup vehiclePartGroup)
    {
        // A click on a part in the group that is already selected changes nothing here, so
        // visibility is set only when the group changes.
        if (selectedVehiclePartGroup != vehiclePartGroup)
        {
            selectedVehiclePartGroup = vehiclePartGroup;

            if (selectedVehiclePartGroup.AllowHidingOfOtherGroups)
            {
                foreach (var group in vehiclePartGroups)
                {
                    if (group != selectedVehiclePartGroup)
                        group.HideAll();
                }
            }
            else
            {
                foreach (var group in vehiclePartGroups)
                {
                    if (group != selectedVehiclePartGroup)
                        group.ShowAll();
                }
            }
        }
    }

    public bool CanUnmountSelectedPart()
    {
        return selectedVehiclePartGroup.IsSelectedPartUnmountable();
    }

    public string GetSelectedPartDependency()
    {
        return selectedVehiclePartGroup.GetSelectedPartDependency();
    }

    public void MountLastHiddenPart()
    {
        selectedVehiclePartGroup.MountSelectedPart();
    }
	
    public void UnmountSelectedPart()
    {
        selectedVehiclePartGroup.UnmountSelectedPart();
    }

    public bool HasSelectedPart()
    {
        return HasSelectedGroup() && selectedVehiclePartGroup.HasSelectedPart();
    }

    public bool HasSelectedGroup()
    {
        return selectedVehiclePartGroup != null;
    }

    public void ShowVehicle()
    {
        foreach (var group in vehiclePartGroups)
        {
            group.ShowAll();
        }

        // After the selection is cleared, the forwarding methods must not be called until a group
        // is clicked again.
        selectedVehiclePartGroup = null;
    }

    public bool HasPartToUnmount()
    {
        return selectedVehiclePartGroup.HasPartToUnmount();
    }

    public bool IsVehicleFixed()
    {
        foreach (var group in vehiclePartGroups)
        {
            // One unfixed group is enough to fail the check, and a vehicle with no groups counts
            // as fixed.
            if (group.IsGroupFixed() == false)
                return false;
        }

        return true;
    }

    public void RepairSelectedPart()
    {
        selectedVehiclePartGroup.RepairSelectedPart();
    }

    public List<VehiclePartInfo> GetBrokenPartsInfo()
    {
        List<VehiclePartInfo> brokenInfos = new List<VehiclePartInfo>();

        foreach (var group in vehiclePartGroups)
        {
            List<VehiclePartInfo> groupBrokenInfo = group.GetBrokenPartsData();

            // The result follows the order of vehiclePartGroups, then each group's own order.
            if (groupBrokenInfo.Count > 0)
                brokenInfos.AddRange(groupBrokenInfo);
        }

        return brokenInfos;
    }

    public float GetSelectedGroupCameraDistance()
    {
        return selectedVehiclePartGroup.CameraDistance;
    }

    public Vector3 GetSelectedGroupPivot()
    {
        return selectedVehiclePartGroup.GetCenterPoint();
    }

    public VehiclePartInfo GetSelectedPartInfo()
    {
        return selectedVehiclePartGroup.GetSelectedPartInfo();
    }

    public void CheckSelectedPart()
    {
        selectedVehiclePartGroup.CheckSelectedPart();
    }

    public VehiclePartGroup GetRandomGroup()
    {
        return Misc.Random(vehiclePartGroups);
    }

    public void BreakGroup(VehiclePartGroup brokenGroup)
    {
        foreach (var group in vehiclePartGroups)
        {
            // Only groups equal to brokenGroup are broken, and if none match, nothing happens.
            if (group.Equals(brokenGroup))
            {
                group.Break(brokenGroup);
            }
        }
    }

    /// <summary>
    /// Gets the broken tutorial part group.
    /// </summary>
    /// <returns>The broken tutorial part group.</returns>
    public VehiclePartGroup GetBrokenTutorialGroup()
    {
        // This breaks the configured tutorial part on every call before returning its group, so it
        // is more than a lookup.
        tutorialGroup.BreakTutorialPart(tutorialPart);
        return tutorialGroup;
    }
}
