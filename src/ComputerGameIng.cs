/*
 * In-progress state for computer matches. Init fetches the round state machine, and entry switches
 * to the first round according to GlobleData.firstCamp. Every Update, FixedUpdate and LateUpdate
 * is then forwarded to that machine, which runs the blue and red round states.
 */
using Brinofen;
using UnityEngine;

public class ComputerGameIng:State
{
    GameStateMachine machine;
    GameStateId id = GameStateId.GAME_ING;
    public ComputerGameIng()
    {
        
    }
    public void Init()
    {
        machine = NewGameManger.instance.GetRoundMachine();
    }

    public void ComeEvent(State previousState)
    {
        switch (GlobleData.firstCamp)
        {
            case Camp.Blue:
                machine.SwitchState((int)CampRoundId.CAMP_BLUE);
                break;
            case Camp.Red:
                machine.SwitchState((int)CampRoundId.CAMP_RED);
                break;
        }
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
        // machine stays null until Init runs; these checks skip any frame callback that comes
        // before that.
        if (machine != null)
        {
            machine.OnFixedUpdate();
        }
    }

    public void OnLateUpdate()
    {
        if (machine != null)
        {
            machine.OnLateUpdate();
        }
    }

    public void OnUpdate()
    {
        if (machine != null)
        {
            machine.OnUpdate();
        }
    }

   
}
