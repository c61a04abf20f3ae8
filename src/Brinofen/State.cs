/*
 * Contract for one state of a state machine: an id, enter and leave hooks that receive the
 * neighbouring state, and per-frame update callbacks.
 */
using UnityEngine;

namespace Brinofen {
    // 状态Model接口
    public interface State  {
        void Init();
        int GetCurrentStateId();
        void ComeEvent(State previousState);

        void LeaveEvent(State nextState);

        void OnUpdate();
        void OnFixedUpdate();
        void OnLateUpdate();

    }
}
