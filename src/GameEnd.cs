/*
 * Networked end-of-game state: it subscribes to end messages on entry and unsubscribes on exit,
 * but OnEvent ignores them and no frame work is done.
 */
using Brinofen;
using UnityEngine;

public class GameEnd : State, IEventHandler
{
    GameStateId id = GameStateId.GAME_END;

    public void Init()
    {
        
    }
    public void ComeEvent(State previousState)
    {
        NewGameManger.instance.insideMsg.AddEventListener("end", this);
    }

    public int GetCurrentStateId()
    {
        return (int)id;
    }

    public void LeaveEvent(State nextState)
    {
        NewGameManger.instance.insideMsg.RemoveEventListener("end");
    }

    public void OnFixedUpdate()
    {
        
    }

    public void OnLateUpdate()
    {
        
    }

    public void OnUpdate()
    {
       
    }

    public void OnEvent()
    {
    }

    public void OnEvent(string type, object data)
    {
    }
}
