/*
 * Keeps suspension visuals in step with their wheel colliders. Each frame it reads every
 * WheelCollider's world pose and copies only its height, in the space of the suspension object's
 * parent, onto that suspension object. UpdateWheelColliderOffset separately slides a collider
 * between its position at Awake and that position plus MaximumWheelOffset.
 */
using System;
using Common.Utils;
using UnityEngine;


[Serializable]
public class SuspensionWheel
{
    public WheelCollider wheelCollider;
    public Vector3 MaximumWheelOffset;
    [HideInInspector]
    public Vector3 WCDefaultLocalPosition;

    public GameObject SuspensionParent;
}

public class SuspensionController : MonoBehaviour
{
    public SuspensionWheel[] suspensionWheels;
    private Vector3 WCWorldPose;

    void Awake()
    {
        foreach (SuspensionWheel wheel in suspensionWheels)
        {
            wheel.WCDefaultLocalPosition = wheel.wheelCollider.transform.localPosition;
        }
    }

    public void UpdateWheelColliderOffset(SuspensionWheel wheel, float Value)
    {
        // A value of 0 gives the default position, 1 gives the full offset, and 0.5 gives half.
        // Vector3.Lerp clamps values outside [0, 1].
        wheel.wheelCollider.transform.localPosition = Vector3.Lerp(wheel.WCDefaultLocalPosition, wheel.WCDefaultLocalPosition + wheel.MaximumWheelOffset, Value);
    }

    void PoseSuspensionHeight()
    {
        foreach (SuspensionWheel wheel in suspensionWheels)
        {
            if (wheel.SuspensionParent == null || wheel.wheelCollider == null)
                continue;
            Quaternion q;

            wheel.wheelCollider.GetWorldPose(out WCWorldPose, out q);

            if (wheel.SuspensionParent != null)
            {
                Vector3 localPose = wheel.SuspensionParent.transform.parent.InverseTransformPoint(WCWorldPose);
                Vector3 parentLocalPos = wheel.SuspensionParent.transform.localPosition;

                // Only Y is copied, so X and Z keep their authored values.
                parentLocalPos.y = localPose.y;
                wheel.SuspensionParent.transform.localPosition = parentLocalPos;
            }
        }
    }

    void Update()
    {
        PoseSuspensionHeight();
    }
}
