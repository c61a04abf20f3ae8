/*
 * Idle round state used between turns: Init plays the same named animation state on both side
 * clocks, and nothing runs on entry, exit or any frame.
 */
using Brinofen;
using UnityEngine;

public class WaitRound : State 
{
    /// <summary>
    /// Has no initializer, so it holds the enum's default value until it is assigned.
    /// </summary>
    public CampRoundId id;
    public void ComeEvent(State previousState)
    {
        
    }

    public int GetCurrentStateId()
    {
		return (int)id;
    }

    public void Init()
    {
		NewGameManger.instance.blueClock.Play ("New State");
		NewGameManger.instance.redClock.Play ("New State");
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
