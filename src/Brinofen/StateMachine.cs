/*
 * Contract for a generic state machine that registers and switches states, remembers the current
 * and previous ones, and forwards the three Unity update callbacks.
 */
using UnityEngine;

namespace Brinofen
{
        //状态管理接口
    public interface StateMachine<T> {
        //注册状态
        void Register(T t);

        //移除状态
        void RemoveState(T t);

        //切换状态
        void SwitchState(T t);

        //获取当前状态
        T GetCurrentState();

        T GetPreviousState();

        void OnUpdate();
        void OnFixedUpdate();
        void OnLateUpdate();

    }
}
