/*
 * A plain class, not a component, so its owner must call Update every frame. The camera platform
 * sits at the current distance back from the look-at point along a fixed pitch and a yaw that
 * dragging changes. A drag reads the first finger held on dragButton through PlayerInputInfo, and
 * ChangeDistance and ChangeLookAtPosition only set targets that the point and distance then glide
 * towards. Time.unscaledDeltaTime drives the glide, so it keeps moving while the time scale is
 * zero.
 */
using Common.GameUI;
using UnityEngine;

namespace Mechanic
{
    /// <summary>
    /// Orbits the camera platform around a point: a horizontal drag on the drag button turns it,
    /// and the point and distance glide to the ones asked for. Runs on real time, so it moves
    /// while the game clock is stopped.
    /// </summary>
    public class GarageCamera
    {
        /// <summary>
        /// Serializable so it can be edited in the inspector as a field of a component; pitch and
        /// yaw are degrees.
        /// </summary>
        [System.Serializable]
        public class GarageCameraConfig
        {
            public float distance = 6f;
            public float pitch = 20f;
            public float yaw = 0f;
            public float rotationSpeed = 0.3f;
            public float followSpeed = 5f;
        }

        public Transform cameraController;
        public SimpleRepeatButton dragButton;

        private readonly GarageCameraConfig config;
        private Vector3 lookAtPosition;
        private Vector3 targetLookAtPosition;
        private float distance;
        private float targetDistance;
        private float yaw;
        private bool dragging;
        private Vector2 lastDragPosition;

        /// <summary>
        /// Starts at the target's position and the config distance with no glide and places the
        /// camera at once; the target's position is read only here, so later moves of lookAtTarget
        /// are not followed.
        /// </summary>
        public GarageCamera(GarageCameraConfig config, Transform lookAtTarget, Transform cameraPlatform, SimpleRepeatButton dragButton)
        {
            this.config = config;
            this.dragButton = dragButton;
            cameraController = cameraPlatform;
            lookAtPosition = targetLookAtPosition = lookAtTarget.position;
            distance = targetDistance = config.distance;
            yaw = config.yaw;
            PlaceCamera();
        }

        public void ChangeDistance(float distance)
        {
            targetDistance = distance;
        }

        public void ChangeLookAtPosition(Vector3 position)
        {
            targetLookAtPosition = position;
        }

        public void Update()
        {
            Vector2 dragPosition;
            if (PlayerInputInfo.TryGetTouchPosition(dragButton, out dragPosition))
            {
                // The first frame of a drag only records the finger, so a new drag does not jump
                // from where the last one ended; moving 100 pixels at rotationSpeed 0.3 turns 30
                // degrees.
                if (dragging)
                    yaw += (dragPosition.x - lastDragPosition.x) * config.rotationSpeed;
                lastDragPosition = dragPosition;
                dragging = true;
            }
            else
            {
                dragging = false;
            }

            // The step is the fraction of the remaining gap closed this frame, clamped so a long
            // frame cannot overshoot; followSpeed 5 over 0.02 s closes 10 percent.
            float step = Mathf.Clamp01(config.followSpeed * Time.unscaledDeltaTime);
            lookAtPosition = Vector3.Lerp(lookAtPosition, targetLookAtPosition, step);
            distance = Mathf.Lerp(distance, targetDistance, step);
            PlaceCamera();
        }

        private void PlaceCamera()
        {
            Quaternion rotation = Quaternion.Euler(config.pitch, yaw, 0f);
            // Backs off along the view direction, so with a pitch of 20 the camera sits above and
            // behind the point, looking down at it.
            cameraController.position = lookAtPosition - rotation * Vector3.forward * distance;
            cameraController.rotation = rotation;
        }
    }
}
