/*
 * Networked in-progress state. Building it resets the spawn list, and Init takes the round state
 * machine, to which every frame callback is forwarded. While active it listens for game messages,
 * which set the next round number and switch to the red or blue round whose player's role matches.
 * Leaving switches the rounds to the wait state and drops the listener.
 */
using System.Collections.Generic;
using LitJson;
using Brinofen;
using UnityEngine;
using System;
//游戏中状态机
public class GameIng : State, IEventHandler
{
	GameStateMachine machine;
	GameStateId id = GameStateId.GAME_ING;
	public GameIng() {
		// Constructing the state replaces the manager's spawnData with an empty list.
		NewGameManger.instance.spawnData = new List<GameObj> ();
	}
	public void Init()
	{
        machine = NewGameManger.instance.GetRoundMachine();
    }

    public void ComeEvent(State previousState)
    {
        NewGameManger.instance.insideMsg.AddEventListener("game", this);
    }

    public int GetCurrentStateId() 
	{
		return (int)id;
	}

    public void LeaveEvent(State nextState)
    {
        NewGameManger.instance.SwitchWaitRound();
        NewGameManger.instance.insideMsg.RemoveEventListener("game");
    }

    public void OnFixedUpdate()
    {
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
        // machine stays null until Init runs, so frames before that are skipped.
        if (machine != null)
        {
            machine.OnUpdate();
        }
    }
    //统筹谁先手 并赋值
    public void OnEvent(string type, object data)
    {
        // A message whose role matches neither player still updates the round number but switches
        // no round; parse errors are logged and the message is dropped.
        try
        {
            JsonData jd = JsonMapper.ToObject(data.ToString());
            NewGameManger.instance.SetRoundNumber(int.Parse(jd["nextRoundState"].ToString()));
            if (jd["nextRoleState"].ToString() == NewGameManger.instance.GetGameData().redA.role)
            {
                NewGameManger.instance.SwitchRedRound();
            }
            else if (jd["nextRoleState"].ToString() == NewGameManger.instance.GetGameData().blueB.role)
            {
                NewGameManger.instance.SwitchBlueRound();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Game状态解析错误：" + e);
        }
    }

    public void OnEvent()
    {
    }
}
