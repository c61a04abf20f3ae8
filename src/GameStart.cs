/*
 * Networked opening state. Init sends the start message, entry subscribes to ready messages, and
 * OnUpdate re-sends ready as the current state every five seconds. The ready reply sets the round
 * number, plays the start animation and switches to the side whose role it names.
 */
using LitJson;
using Brinofen;
using UnityEngine;
using System;
//游戏开始状态
public class GameStart : State, IEventHandler {
	GameStateId id;
	/// <summary>
	/// Resend countdown in seconds; it is reset to 5 after each send.
	/// </summary>
	float time = 5;
	public GameStart() {
		NewGameManger.instance.SoldierInit ();
        NewGameManger.instance.ReplaceAttribute();
	}

    public void ComeEvent(State previousState)
    {
        NewGameManger.instance.insideMsg.AddEventListener("ready", this);
    }

    public int GetCurrentStateId()
    {
        return (int)id;
    }

    public void Init()
    {
        NewGameManger.instance.NetSendStartMsg ();
    }

    public void LeaveEvent(State nextState)
    {
        NewGameManger.instance.insideMsg.RemoveEventListener("ready");
    }

    public void OnEvent()
    {
    }

    public void OnEvent(string type, object data)
    {
        // A malformed reply is logged and ignored, and the timer keeps requesting another.
        try
        {
            JsonData jd = JsonMapper.ToObject(data.ToString());
            NewGameManger.instance.SetRoundNumber(int.Parse(jd["nextRoundState"].ToString()));
            NewGameManger.instance.PlayGameStartAnimtion();
            // A role that matches neither player leaves the state unchanged, so the resends
            // continue.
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
            Debug.LogError("Ready状态解析错误：" + e);
        }
    }

    public void OnFixedUpdate()
    {
        
    }

    public void OnLateUpdate()
    {
        
    }

    public void OnUpdate()
    {
        time -= Time.deltaTime;
        if (time <= 0)
        {
            NewGameManger.instance.NetSendCurrentState("ready");
            time = 5;
        }

    }
}
