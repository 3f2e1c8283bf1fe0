/*
 * Base class for player-driven vehicles. Initialize supplies the steering wheel and pedals. After
 * that, Update passes the current inputs to ApplyFakeMovement for visuals, and FixedUpdate passes
 * them to Move for physics. Stop halts both until Initialize runs again.
 */
using Common.GameUI;
using UnityEngine;

namespace Mechanic
{
    [RequireComponent(typeof(Rigidbody))]
    public abstract class VehicleController : MonoBehaviour
    {
        private SteeringWheel180 steeringWheel;
        private SimpleRepeatButton gasPedal;
        private SimpleRepeatButton brakePedal;
        protected Rigidbody rigidBody;
        private bool isInitialized;

        protected virtual void Awake()
        {
            // rigidBody is cached here, so subclasses that override Awake must call the base
            // method or rigidBody stays null.
            rigidBody = GetComponent<Rigidbody>();
        }

        public virtual void Initialize(SteeringWheel180 steeringWheel, SimpleRepeatButton gasPedal, SimpleRepeatButton brakePedal)
        {
            this.steeringWheel = steeringWheel;
            this.gasPedal = gasPedal;
            this.brakePedal = brakePedal;
            isInitialized = true;
        }

        public void Stop()
        {
            isInitialized = false;
        }

        private bool IsGasPedalPressed()
        {
            return gasPedal.pressed;
        }

        private bool IsBrakePedalPressed()
        {
            return brakePedal.pressed;
        }

        private float CalculateSteeringFactor()
        {
            return steeringWheel.CalculateSteeringFactor();
        }

        void Update()
        {
            if (!isInitialized)
                return;

            ApplyFakeMovement(IsGasPedalPressed(), IsBrakePedalPressed(), CalculateSteeringFactor());
        }

        void FixedUpdate()
        {
            if (!isInitialized)
                return;

            // The steering factor is computed again here. SteeringWheel180 also moves the wheel
            // image on each call, so the image advances once per frame and once per physics step.
            Move(IsGasPedalPressed(), IsBrakePedalPressed(), CalculateSteeringFactor());
        }

        protected abstract void Move(bool isGasPedalPressed, bool isBrakePedalPressed, float steeringFactor);
        protected virtual void ApplyFakeMovement(bool isGasPedalPressed, bool isBrakePedalPressed, float steeringFactor) { }
    }
}
