/*
 * Drives a vehicle through its Rigidbody and animates its visuals. VehicleController calls Move on
 * each physics step to change velocity and heading. It calls ApplyFakeMovement each frame to tilt
 * the body, turn the steering object and spin the wheels. Both methods read the same
 * SteeringParameters, and Initialize also makes the rider visible.
 */
using Common.GameUI;
using UnityEngine;

namespace Mechanic
{
    public class MotorController : VehicleController
    {
        [SerializeField]
        private SteeringParameters steeringParameters;
        [SerializeField]
        private GameObject steering;
        [SerializeField]
        private GameObject[] wheels;
        [SerializeField]
        private GameObject body, rider;

        private bool HasVelocity {
            // This is a threshold on squared speed: 0.0001 equals a speed of 0.01 units per
            // second, below which the vehicle counts as stopped.
            get { return rigidBody.velocity.sqrMagnitude > 0.0001; }
        }

        public override void Initialize(SteeringWheel180 steeringWheel, SimpleRepeatButton gasPedal, SimpleRepeatButton brakePedal)
        {
            base.Initialize(steeringWheel, gasPedal, brakePedal);
            rider.SetActive(true);
        }

        protected override void ApplyFakeMovement(bool isGasPedalPressed, bool isBrakePEdalPressed, float steeringFactor)
        {
            Quaternion steeringAngle = Quaternion.identity;
            Quaternion bodyAngle = Quaternion.identity;

            // When the vehicle is stopped, the target angles stay at identity, so the steering and
            // body ease back to straight.
            if (HasVelocity) {
                steeringAngle = Quaternion.AngleAxis(steeringFactor * steeringParameters.wheelAngle, Vector3.up);
                bodyAngle = Quaternion.AngleAxis(steeringFactor * steeringParameters.bodyAngle, Vector3.back);

                foreach (var wheel in wheels)
                    wheel.transform.rotation *= Quaternion.AngleAxis(
                        rigidBody.velocity.sqrMagnitude * Time.deltaTime, Vector3.forward);
            }

            // A lerp factor of 0.1 closes 10% of the remaining angle each frame, so how fast the
            // visuals respond depends on frame rate.
            steering.transform.localRotation = Quaternion.Lerp(steering.transform.localRotation, steeringAngle, 0.1f);
            body.transform.localRotation = Quaternion.Lerp(body.transform.localRotation, bodyAngle, 0.1f);
        }

        protected override void Move(bool isGasPedalPressed, bool isBrakePedalPressed, float steeringFactor)
        {
            if (isGasPedalPressed)
                rigidBody.velocity += transform.forward * steeringParameters.forwardAcceleration;

            if (isBrakePedalPressed)
                rigidBody.velocity -= transform.forward * steeringParameters.reverseAcceleration;

            // Damping is applied every physics step, so speed decays geometrically. For example, a
            // dampFactor of 0.98 leaves about 36% of the speed after 50 steps.
            rigidBody.velocity *= steeringParameters.dampFactor;

            // Turning only while moving keeps a stationary vehicle from spinning in place.
            if (HasVelocity)
                Turn(steeringFactor);
        }

        private void Turn(float steeringFactor)
        {
            Quaternion angleRotation = Quaternion.AngleAxis(steeringFactor * steeringParameters.turnFactor, transform.up);
            rigidBody.rotation *= angleRotation;
            // The sign is +1 when moving forward and -1 when reversing. This lets the velocity be
            // realigned with the new facing without turning reverse into forward.
            float velocitySign = Mathf.Sign(Vector3.Dot(rigidBody.velocity,
                transform.forward * rigidBody.velocity.magnitude));

            // Each step moves the velocity 10% of the way toward the facing direction while
            // keeping its speed, so a turn bends the path gradually instead of sliding sideways.
            rigidBody.velocity = Vector3.Lerp(rigidBody.velocity,
                velocitySign * transform.forward * rigidBody.velocity.magnitude, 0.1f);
        }

        [System.Serializable]
        public struct SteeringParameters
        {
            public float forwardAcceleration;
            public float reverseAcceleration;
            public float turnFactor;
            public float wheelAngle;
            public float bodyAngle;
            public float dampFactor;
        }
    }
}
