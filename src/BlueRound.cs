/*
 * Runs the blue camp's turn as a State that also receives blue-player messages. ComeEvent sets the
 * resend interval, registers the class as the listener for the blue player's role on insideMsg,
 * and opens the round. From then on, OnEvent parses each JSON message: records move the round
 * state forward, and system or query messages are answered. OnUpdate drives the blue cannon each
 * frame, and in the end or error state it resends the state to the server every initTime seconds.
 * LeaveEvent undoes the setup, but the per-round history in allOperationData is kept, so later
 * queries about earlier rounds can still be answered.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;
using Brinofen;

public class BlueRound : State, IEventHandler
{
    /// <summary>
    /// Countdown in seconds used by Monitor. It is reset to initTime when an "end" or "sys" record
    /// arrives and after each resend.
    /// </summary>
    private float time;
    /// <summary>
    /// Resend interval, set to 3 in ComeEvent. Until ComeEvent runs it is 0, so Monitor would send
    /// on every frame.
    /// </summary>
    private float initTime;
    public CampRoundId id = CampRoundId.CAMP_BLUE;
    /// <summary>
    /// Round number mapped to a copy of that round's records. The copy is taken when the round's
    /// "end" record arrives, and an existing round entry is never overwritten here.
    /// </summary>
    public Dictionary<int, Dictionary<string, string>> allOperationData = new Dictionary<int, Dictionary<string, string>>();
    /// <summary>
    /// Record name mapped to its data string for the round in progress. Only the first record of
    /// each name is kept, and the dictionary is emptied in LeaveEvent.
    /// </summary>
    public Dictionary<string, string> currentOperationData = new Dictionary<string, string>();
    public RoundState state = RoundState.ROUND_WAIT;
    /// <summary>
    /// The listener is keyed by the blue player's role, so only messages for that role reach
    /// OnEvent while this state is active.
    /// </summary>
    public void ComeEvent(State previousState)
    {
        initTime = 3;

        NewGameManger.instance.insideMsg.AddEventListener(NewGameManger.instance.GetGameData().blueB.role, this);
        //开启回合接收消息

        state = RoundState.ROUND_START;
        NewGameManger.instance.BlueRound();
    }

    public int GetCurrentStateId()
    {
        return (int)id;
    }

    public void Init()
    {

    }

    /// <summary>
    /// Puts everything ComeEvent set up back to rest. State returns to ROUND_WAIT, which stops
    /// Monitor, and the cannon returns to READLY. The listener is removed so blue messages stop
    /// arriving between turns.
    /// </summary>
    public void LeaveEvent(State nextState)
    {
        //清空数据
        currentOperationData.Clear();
        state = RoundState.ROUND_WAIT;
        NewGameManger.instance.blueOcclusion.SetActive(true);

        NewGameManger.instance.bluecannon.state = CannonState.READLY;
        NewGameManger.instance.insideMsg.RemoveEventListener(NewGameManger.instance.GetGameData().blueB.role);
        //关闭当前所有提醒警告信息
        NewGameManger.instance.CloseDrop();
        //清除前方的警告
        NewGameManger.instance.ClearCombos();
    }

    /// <summary>
    /// 事件解析
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    public void OnEvent(string type, object data)
    {
        // Any failure, such as invalid JSON, a missing key or an int.Parse error in a query, is
        // caught and logged, and the round state is left unchanged.
        try
        {
            //录入当前操作数据如果报错则蓝方状态解析错误：
            JsonData jd = JsonMapper.ToObject(data.ToString());
            //记录操作指令事件
            if (((IDictionary)jd).Contains("recordName"))
            {
                // The record is stored before the switch, so a recordName the switch does not know
                // is still kept, and state stays as it was.
                RecordEvent(jd);
                switch (jd["recordName"].ToString())
                {
                    case "spawn":
                        state = RoundState.ROUND_SPAWN;
                        break;
                    case "forward":
                        state = RoundState.ROUND_CANNON_FORWARD;
                        break;
                    case "launch":
                        state = RoundState.ROUND_CANNON_LAUNCH;
                        break;
                    case "end":
                        NewGameManger.instance.CloseDrop();
                        // Resetting the countdown here delays the first resend by a full interval.
                        // With initTime 3, the first "end" resend happens about 3 seconds after
                        // the record arrives.
                        time = initTime;
                        state = RoundState.ROUND_END;
                        break;
                    // A "sys" record puts the round into ROUND_ERROR, and StateEvent then resends
                    // "sys" through Monitor until the state changes.
                    case "sys":
                        NewGameManger.instance.CloseDrop();
                        time = initTime;
                        state = RoundState.ROUND_ERROR;
                        break;
                }
            }
            else
            {
                //系统行为事件
                switch (jd["action"].ToString())
                {
                    // A message without recordName must carry an "action" key; otherwise it falls
                    // into the catch block.
                    case "sys":
                        //当对方离线的时候弹窗提示
                        NewGameManger.instance.BlueRoundHandlerMsg(data.ToString());
                        break;
                    case "query":
                        // The query reads "roundState" as the round number and "query_action" as
                        // the record name. The current round is answered from
                        // currentOperationData, and earlier rounds from allOperationData. If
                        // nothing is stored, no reply is sent.
                        QueryEvent(jd);
                        //接受查询消息并返回结果
                        break;

                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("蓝方回合状态解析错误：" + e);
        }
    }
    public void OnFixedUpdate()
    {

    }

    public void OnLateUpdate()
    {

    }

    /// <summary>
    /// The cannon is handled before the round state, so a settlement started this frame runs before
    /// any resend.
    /// </summary>
    public void OnUpdate()
    {
        OperationCannon();
        StateEvent();
    }


    /// <summary>
    /// 状态检测事件
    /// </summary>
    private void StateEvent()
    {
        // Only ROUND_END and ROUND_ERROR do work. The other states just wait for the next message.
        switch (state)
        {
            case RoundState.ROUND_START:
                //等待接收指令

                break;
            case RoundState.ROUND_SPAWN:
                break;
            case RoundState.ROUND_CANNON_FORWARD:
                //炮台操作完毕
                break;
            case RoundState.ROUND_CANNON_LAUNCH:
                //小兵行为完毕
                break;
            case RoundState.ROUND_TIME_OUT:
                //超时
                break;
            case RoundState.ROUND_END:
                Monitor("end");
                //继续发送，直到收到方法才跳出监听
                break;
            case RoundState.ROUND_ERROR:
                //发生错误
                Monitor("sys");

                break;
        }
    }
    /// <summary>
    /// 监听方法
    /// 当数据发生错误的时候
    /// </summary>
    public void Monitor(string action)
    {
        // Resends happen on a fixed interval. With initTime 3 and 60 frames per second, time goes
        // from 3 to 0 or below after about 180 frames; the state is then sent and the countdown
        // restarts. This repeats for as long as the state stays ROUND_END or ROUND_ERROR.
        time -= Time.deltaTime;
        if (time <= 0)
        {
            //发送消息
            NewGameManger.instance.NetSendCurrentState(action);
            //重置状态
            time = initTime;
        }
    }

    /// <summary>
    /// Expects both "recordName" and "data" keys. If "data" is missing, the call throws before
    /// anything is stored.
    /// </summary>
    private void RecordEvent(JsonData jd)
    {
        string operationName = jd["recordName"].ToString();
        string operationInfo = jd["data"].ToString();
        //如果是结束消息就存储当前回合的全部指令
        if (operationName == "end")
        {
            if (!currentOperationData.ContainsKey(operationName))
            {
                // Example: round 5 records "spawn", then "forward", then "end". Here
                // allOperationData[5] receives a copy of all three entries. A copy is needed
                // because LeaveEvent clears currentOperationData.
                currentOperationData.Add(operationName, operationInfo);
                //是否包含对应当前回合编号的字典集合数据
                if (!allOperationData.ContainsKey(NewGameManger.instance.currentRoundNumber))
                {
                    //存储当前指令对象
                    Dictionary<string, string> roundData = new Dictionary<string, string>(currentOperationData);
                    allOperationData.Add(NewGameManger.instance.currentRoundNumber, roundData);
                }
            }
        }
        else
        {
            if (!currentOperationData.ContainsKey(operationName))
            {
                currentOperationData.Add(operationName, operationInfo);
            }
        }
    }

    //查询事件
    private void QueryEvent(JsonData jd)
    {
        //消息中查询回合状态
        int queryRound = int.Parse(jd["roundState"].ToString());
        //查询请求动作
        string queryName = jd["query_action"].ToString();

        //如果是当前回合，则向服务端返回服务端中缺失的指令数据
        if (queryRound == NewGameManger.instance.currentRoundNumber)
        {
            //查询当前指令中是否缺失此指令数据
            if (currentOperationData.ContainsKey(queryName))
            {
                //返回数据
                NewGameManger.instance.SendMsg("battle_req", currentOperationData[queryName]);
            }
        }
        else if (allOperationData.ContainsKey(queryRound))
        {
            //查询该回合指令数据
            Dictionary<string, string> d = allOperationData[queryRound];
            //测试该回合指令数据中是否包含本次请求的数据
            if (d.ContainsKey(queryName))
            {
                //返回数据
                NewGameManger.instance.SendMsg("battle_req", d[queryName]);
            }
        }
    }


    /// <summary>
    /// 执行蓝方炮台状态
    /// </summary>
    private void OperationCannon()
    {
        // In OPERATION, Operation is called on every frame. END is handled once: after settlement
        // the cannon goes to WAIT, so BlueSettlement does not run again on the next frame.
        switch (NewGameManger.instance.bluecannon.state)
        {
            case CannonState.OPERATION:
                //如果蓝方炮台操作OK
                NewGameManger.instance.bluecannon.Operation();
                break;
            case CannonState.END:
                //进行当前回合的结算
                NewGameManger.instance.BlueSettlement();
                NewGameManger.instance.bluecannon.state = CannonState.WAIT;
                break;
        }
    }

    public void OnEvent()
    {
    }
}
