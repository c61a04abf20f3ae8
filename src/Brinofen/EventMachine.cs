/*
 * Declares a listener registry that is generic over the listener type and keyed by event-type
 * strings, plus a handler contract that can be called with or without an event type and a payload.
 */
using UnityEngine;
using LitJson;

namespace Brinofen
{
    /// <summary>
    /// 自定义监听接口
    /// </summary>
    public interface EventMachine<T>
    {
        void AddEventListener(string type,T listher);
        void RemoveEventListener(string type);
        void RemoveEventListener(T listener);
        void ClearEventListener();
        void DispachEvent(string type, object data);

    }
    public interface IEventHandler
    {
        void OnEvent();
        void OnEvent(string type, object data);
    }
}
