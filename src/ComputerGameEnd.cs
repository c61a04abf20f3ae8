/*
 * Final state for computer matches: it only reports the GAME_END id and does no work on entry,
 * exit or any frame.
 */
using Brinofen;
using UnityEngine;

public class ComputerGameEnd:State
{
    GameStateId id = GameStateId.GAME_END;
    public void Init()
    {

    }
    public void ComeEvent(State previousState)
    {
        
    }

    public int GetCurrentStateId()
    {
        return (int)id;
    }

    public void LeaveEvent(State nextState)
    {
        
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

   
}
