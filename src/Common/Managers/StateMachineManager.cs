/*
 * Control flows from the public calls into three private steps: FindState picks the first
 * component of the asked type under this object, StartNewState adds it, enables it and calls
 * StartState, and FinishTop removes the top and calls FinishState. PushState freezes the old top
 * before starting the new one, and PopState and PopStatesUntil unfreeze whichever state is left on
 * top.
 */
using System.Collections.Generic;
using Common.Managers.States;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// A stack of the State components below this manager. Only the top state is updated; the
    /// states under it are frozen. A state is enabled while it is in the stack. The stack never
    /// empties by popping: the last state stays, so there is always a screen.
    /// </summary>
    public class StateMachineManager : Manager
    {
        [SerializeField]
        private State firstState;

        private readonly List<State> stack = new List<State>();

        private State top
        {
            get
            {
                return stack.Count > 0 ? stack[stack.Count - 1] : null;
            }
        }

        public override void Init()
        {
            // Every state starts disabled, so enabled later marks exactly the states StartNewState
            // has put on the stack.
            foreach (State state in GetComponentsInChildren<State>(true))
            {
                state.enabled = false;
            }
            StartNewState(firstState, null);
        }

        void Update()
        {
            if (stack.Count > 0)
                top.UpdateState();
        }

        public bool IsCurrentStateA<T>() where T : State
        {
            // Also true for subclasses of T; false on an empty stack.
            return top is T;
        }

        public void SetState<T>(StartParameter startParameter = null) where T : State
        {
            while (stack.Count > 0)
            {
                FinishTop();
            }
            StartNewState(FindState<T>(), startParameter);
        }

        public void PushState<T>(StartParameter startParameter = null) where T : State
        {
            if (stack.Count > 0)
                top.FreezeState();
            StartNewState(FindState<T>(), startParameter);
        }

        public void PopState()
        {
            // With one state or none nothing is popped, which keeps the bottom state.
            if (stack.Count < 2)
                return;

            FinishTop();
            top.UnfreezeState();
        }

        public void PopStatesUntil<T>() where T : State
        {
            bool popped = false;
            // Stops at the first T from the top or at the bottom state; with no T in the stack
            // everything above the bottom goes.
            while (stack.Count > 1 && !(top is T))
            {
                FinishTop();
                popped = true;
            }

            if (popped)
                top.UnfreezeState();
        }

        private T FindState<T>() where T : State
        {
            T state = GetComponentInChildren<T>(true);
            if (state == null)
                throw new System.Exception("No state " + typeof(T).Name + " under " + name);
            return state;
        }

        private void StartNewState(State state, StartParameter startParameter)
        {
            stack.Add(state);
            state.enabled = true;
            state.StartState(startParameter);
        }

        private void FinishTop()
        {
            State state = top;
            stack.RemoveAt(stack.Count - 1);
            state.FinishState();
            // The same component can sit lower in the stack when it was pushed twice, and then it
            // stays enabled.
            if (!stack.Contains(state))
                state.enabled = false;
        }
    }
}
