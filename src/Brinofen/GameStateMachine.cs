/*
 * Keeps registered states in a dictionary keyed by each state's id and tracks the current and
 * previous state. A switch calls LeaveEvent on the old state, then Init and ComeEvent on the new
 * one, so a state's Init setup is done before its entry logic runs. Frame callbacks go only to the
 * current state.
 */
using System.Collections.Generic;

namespace Brinofen
{
    public class GameStateMachine : StateMachine<State>
    {
        public State currentState;
        public State previousState;
        public Dictionary<int, State> stateDt;
        public GameStateMachine()
        {
            stateDt = new Dictionary<int, State>();
        }
        public State GetCurrentState()
        {
            return currentState;
        }

        public State GetPreviousState()
        {
            return previousState;
        }

        public void Register(State t)
        {
            // A duplicate id is ignored, so the first state registered under an id keeps it.
            if (stateDt.ContainsKey(t.GetCurrentStateId()))
            {
                return;
            }
            stateDt.Add(t.GetCurrentStateId(), t);
        }

        public void SwitchState(State t)
        {
            // Switching to a state that is not registered does nothing.
            if (!stateDt.ContainsKey(t.GetCurrentStateId()))
            {
                return;
            }

            // previousState changes only when a state is being left, so on the very first switch
            // ComeEvent receives null.
            if (currentState != null)
            {
                currentState.LeaveEvent(t);
                previousState = currentState;
            }
            // Unlike the id overload, switching to the state that is already current runs its
            // LeaveEvent, Init and ComeEvent again, and previousState becomes that same state.
            t.Init();
            currentState = t;
            currentState.ComeEvent(previousState);

        }

        public void SwitchState(int id)
        {
            if (!stateDt.ContainsKey(id))
            {
                return;
            }
            State t = stateDt[id];
            if (currentState != null)
            {
                if (currentState.GetCurrentStateId() == id)//如果是同一个状态 不进行跳转
                {
                    return;
                }
                currentState.LeaveEvent(t);
                previousState = currentState;
            }

            t.Init();
            currentState = t;
            currentState.ComeEvent(previousState);
        }

        /// <summary>
        /// Removing a state does not clear currentState, which keeps receiving frame callbacks if
        /// it was the one removed.
        /// </summary>
        public void RemoveState(State t)
        {
            if (!stateDt.ContainsKey(t.GetCurrentStateId()))
            {
                return;
            }
            stateDt.Remove(t.GetCurrentStateId());
        }

        public void RemoveState(int id)
        {
            if (!stateDt.ContainsKey(id))
            {
                return;
            }
            stateDt.Remove(id);
        }

        public void OnUpdate()
        {
            if (currentState != null)
            {
                currentState.OnUpdate();
            }
        }

        public void OnFixedUpdate()
        {
            if (currentState != null)
            {
                currentState.OnFixedUpdate();
            }
        }

        public void OnLateUpdate()
        {
            if (currentState != null)
            {
                currentState.OnLateUpdate();
            }
        }
    }
}
