/*
 * Abstract base for game states as Unity components, defining the lifecycle hooks: start with
 * parameters, update, freeze, unfreeze and finish.
 */
using UnityEngine;

namespace Common.Managers.States
{
    public abstract class State : MonoBehaviour
    {
        public abstract void StartState(StartParameter startParameter);
        public abstract void UpdateState();
        public abstract void FreezeState();
        public abstract void UnfreezeState();
        public abstract void FinishState();
    }
}
