/*
 * Runs the blue side's turn in a match against the computer. Entering hands control to the game
 * manager, and each frame drives the blue cannon while it is in OPERATION. When the shot ends, it
 * closes the blue round and switches to red; leaving resets the cannon to READLY and shows the
 * blue overlay.
 */
using Brinofen;
using UnityEngine;

public class ComputerBlueRound:State
{
    public CampRoundId id = CampRoundId.CAMP_BLUE;
    public void ComeEvent(State previousState)
    {
        NewGameManger.instance.ComputerBlueRound();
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
        NewGameManger.instance.bluecannon.state = CannonState.READLY;
        NewGameManger.instance.blueOcclusion.SetActive(true);
        NewGameManger.instance.ClearCombos();
    }

    public void OnFixedUpdate()
    {
        
    }

    public void OnLateUpdate()
    {
        
    }

    public void OnUpdate()
    {
        OperationCannon();
    }

    void OperationCannon()
    {
        switch (NewGameManger.instance.bluecannon.state)
        {
            case CannonState.OPERATION:
                NewGameManger.instance.bluecannon.Operation();
                break;
            case CannonState.END:
                // Moving to WAIT first keeps this END case from repeating on later frames.
                NewGameManger.instance.bluecannon.state = CannonState.WAIT;
                NewGameManger.instance.EndBlueRound();
                NewGameManger.instance.SwitchRedRound();
                break;
        }
    }
}
