/*
 * Opening state for computer matches: constructing it initialises soldiers and attributes through
 * the game manager, entering it plays the start animation, and it does no per-frame work.
 */
using Brinofen;
using UnityEngine;

public class ComputerGameStart : State
{
    /// <summary>
    /// Not initialised, so GetCurrentStateId returns the enum's default value.
    /// </summary>
    GameStateId id;
    public ComputerGameStart()
    {
        NewGameManger.instance.SoldierInit();
        NewGameManger.instance.ReplaceAttribute();
    }

    public void ComeEvent(State previousState)
    {
        NewGameManger.instance.PlayGameStartAnimtion();
    }

    public int GetCurrentStateId()
    {
        return (int)id;
    }

    public void Init()
    {
       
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
