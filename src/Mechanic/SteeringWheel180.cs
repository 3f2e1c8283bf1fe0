/*
 * Converts a finger dragging a UI wheel image into a steering factor. When the press starts, the
 * finger's angle is recorded. While the finger is held, each change in that angle is added to a
 * target angle that is kept from crossing the bottom of the wheel. After release, the wheel eases
 * back to upright. The factor is read from the image's current rotation, and it is 0 when the
 * image or area is unassigned.
 */
using Common.GameUI;
using Common.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Mechanic
{
    [System.Serializable]
    public class SteeringWheel180
    {
        public EaseType wheelReturnEaseType = EaseType.OutBack;
        public float wheelReturnDuration = 1;
        [HideInInspector]
        public Image steeringWheelImage;
        [HideInInspector]
        public SimpleRepeatButton steeringWheelArea;

        private float lastTouchAngle;
        private bool rotating;
        private float rotationEndTime;
        /// <summary>
        /// The target angle is in degrees and kept in [0, 360). 0 means upright, values below 180
        /// mean turned counterclockwise, and values above 180 mean turned clockwise.
        /// </summary>
        private float  currentTargetWheelAngle;
        private Vector3 lastTouchScreenPos;

        /// <summary>
        /// Calculates the steering factor from the steering wheel. Must be a value between [-1, 1].
        /// Caches the last <see cref="Touch"/> angle for an smooth steer.
        /// </summary>
        /// <returns>The steering factor from the steering wheel.</returns>
        public float CalculateSteeringFactor()
        {
            if(steeringWheelArea == null || steeringWheelImage == null)
                return 0;

            if (steeringWheelArea.pressed)
            {
                if (rotating == false)
                    StartRotation();

                UpdateRotating();
            }
            else
            {
                if (rotating)
                    EndRotation();

                UpdateNotRotating();
            }

            return GetCurrentSteerFactor();
        }

        void StartRotation()
        {
            rotating = true;
            ApplyTouchStartToWheelAngle();
        }

        void UpdateRotating()
        {
            ApplyTouchToWheelAngle();
            float angle = Mathf.LerpAngle(steeringWheelImage.transform.eulerAngles.z, currentTargetWheelAngle, .5f);
            steeringWheelImage.transform.eulerAngles = Vector3.forward * angle;
        }

        void EndRotation()
        {
            rotating = false;
            rotationEndTime = Time.realtimeSinceStartup;
        }

        void UpdateNotRotating()
        {
            // The wheel returns to whichever upright value is nearer. A target of 100 eases to 0,
            // and one of 300 eases to 360, which is the same pose, so the wheel never spins the
            // long way round.
            float target = currentTargetWheelAngle < 180 ? 0 : 360;
            float time = (Time.realtimeSinceStartup - rotationEndTime) / wheelReturnDuration;
            steeringWheelImage.transform.eulerAngles = Vector3.forward * Easing.Ease(wheelReturnEaseType, currentTargetWheelAngle, target, time);
        }

        private void ApplyTouchStartToWheelAngle()
        {
            float angle = GetCurrentTouchAngle();
            lastTouchAngle = angle;
            currentTargetWheelAngle = steeringWheelImage.transform.eulerAngles.z;
        }

        private void ApplyTouchToWheelAngle()
        {
            float angle = GetCurrentTouchAngle();
            var deltaAngle = Mathf.DeltaAngle(lastTouchAngle, angle);
            var newCurrentTargetWheelAngle = currentTargetWheelAngle + deltaAngle;

            // These checks stop the wheel at 179 or 181 degrees so it cannot pass upside down. For
            // example, a target of 170 turned by +20 would reach 190 and is held at 179 instead.
            if (currentTargetWheelAngle > 90 && currentTargetWheelAngle < 180 && newCurrentTargetWheelAngle > 179 && deltaAngle > 0)
                newCurrentTargetWheelAngle = 179;

            if (currentTargetWheelAngle > 180 && currentTargetWheelAngle < 270 && newCurrentTargetWheelAngle < 181 && deltaAngle < 0)
                newCurrentTargetWheelAngle = 181;
            // Negative results wrap around, so -10 becomes 350.
            currentTargetWheelAngle = Mathf.Repeat(newCurrentTargetWheelAngle, 360);
            lastTouchAngle = angle;
        }

        private float GetCurrentTouchAngle()
        {
            Vector3 touchScreenPos = GetTouchScreenPos();
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(steeringWheelArea.rectTransform, touchScreenPos, null, out localPoint);
            // Atan2 measures from the +X axis, and subtracting 90 makes 0 mean straight up. A
            // touch directly to the right gives 0, then -90, which wraps to 270.
            float angle = Mathf.Atan2(localPoint.y, localPoint.x) * Mathf.Rad2Deg;
            angle -= 90;

            if (angle < 0)
                angle += 360;

            return angle;
        }

        private Vector3 GetTouchScreenPos()
        {
            foreach (var touch in Input.touches)
            {
                // Only the first finger recorded on the area is followed. If that finger is not
                // found, the last known position is reused.
                if (touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
                    if (touch.fingerId == steeringWheelArea.fingerIds[0])
                    {
                        lastTouchScreenPos = touch.position;
                        break;
                    }
            }

            return lastTouchScreenPos;
        }

        private float GetCurrentSteerFactor()
        {
            float angle = steeringWheelImage.transform.eulerAngles.z;

            if (angle > 180)
                angle -= 360;

            // Maps the image angle to [-1, 1]. An angle of 90 gives -0.5, and 270 becomes -90 and
            // gives 0.5.
            return -angle / 180;
        }
    }
}
