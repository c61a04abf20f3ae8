/*
 * Runs the computer-controlled red turn. Once the red cannon is in OPERATION it asks the AI input
 * for one attack, and when the shot ends it closes the red round and hands over to blue. If red's
 * death mark has triggered, it instead waits two seconds and plays the end animation; isInput
 * limits each action to a single call per entry.
 */
using Brinofen;
using UnityEngine;

public class ComputerRedRound : State
{
    bool isInput;
    CampRoundId id = CampRoundId.CAMP_RED;
    /// <summary>
    /// Seconds left before the end animation plays once the death mark has triggered.
    /// </summary>
    float time = 2;
    public void ComeEvent(State previousState)
    {
        NewGameManger.instance.ComputerRedRound();
        isInput = false;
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
        NewGameManger.instance.redcannon.state = CannonState.READLY;
        NewGameManger.instance.redOcclusion.SetActive(true);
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
        // Once isInput is set, control falls to the else branch, so a finished shot can still end
        // the round.
        if (NewGameManger.instance.RedDeathMarkTrigger() && !isInput)
        {
            time -= Time.deltaTime;
            if (time < 0)
            {
                isInput = true;
                NewGameManger.instance.RedEndAnim();
            }
        }
        else
        {
            OperationCannon();
        }
        
    }

    void OperationCannon()
    {
        switch (NewGameManger.instance.redcannon.state)
        {
            case CannonState.OPERATION:

                if (isInput)
                {
                    return;
                }
               
                // isInput stops the attack from being requested again on later OPERATION frames.
                NewGameManger.instance.computerInput.ComputerAttack();
                isInput = true;
                break;
            case CannonState.END:
                NewGameManger.instance.redcannon.state = CannonState.WAIT;
                NewGameManger.instance.EndRedRound();
                NewGameManger.instance.SwitchBlueRound();
                break;
        }
    }
}
