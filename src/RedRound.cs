/*
 * Replays the red side's networked turn from messages the server relays. OnEvent files each
 * incoming step (spawn, forward, launch, end, sys) into currentOperationData, keyed by action.
 * OnUpdate walks the round through start, spawn, forward, launch and end, and acts on a step only
 * once it has arrived. The record list holds the step indexes already done, so each step runs once
 * per round even though OnUpdate runs every frame. While a step is missing, Monitor periodically
 * re-sends the current state, and finished rounds are archived in allOperationData so QueryEvent
 * can answer replay queries.
 */
using System.Collections.Generic;
using Brinofen;
using UnityEngine;
using LitJson;
using System;
public class RedRound : State, IRecieveFromServer, IEventHandler
{
    public string currentAction;
    /// <summary>
    /// Countdown in seconds used by Monitor; it is reset to initTime whenever a step is performed
    /// or a resend goes out.
    /// </summary>
    float time;
    /// <summary>
    /// Resend interval in seconds: 3 on entering the round, raised to 5 once the forward step runs,
    /// and back to 3 after the launch step.
    /// </summary>
    float initTime;
    /// <summary>
    /// Id under which the round state machine keys this state; GetCurrentStateId returns it as an
    /// int.
    /// </summary>
    CampRoundId id = CampRoundId.CAMP_RED;
    /// <summary>
    /// 记录下标
    /// </summary>
    List<int> record = new List<int>();
    /// <summary>
    /// Starts at ROUND_WAIT until ComeEvent sets ROUND_START; the spawn, stop and launch callbacks
    /// also move it forward, on a later frame.
    /// </summary>
    public RoundState state = RoundState.ROUND_WAIT;
    //所有回合的数据
    public Dictionary<int, Dictionary<string, string>> allOperationData = new Dictionary<int, Dictionary<string, string>>();
    //当前回合的数据
    public Dictionary<string, string> currentOperationData = new Dictionary<string, string>();

    /// <summary>
    /// Entering the round sets a 3 second resend interval and starts the replay at ROUND_START.
    /// </summary>
    public void ComeEvent(State previousState)
    {
        initTime = 3;
        state = RoundState.ROUND_START;
    }

    public int GetCurrentStateId()
    {
        return (int)id;
    }

    /// <summary>
    /// The state machine calls this before ComeEvent, so the listeners are in place and the
    /// per-round data is empty before the first OnUpdate.
    /// </summary>
    public void Init()
    {
        if (NetManager.instance != null)
        {
            // Cannon messages from NetManager go to OnRecieve; the null check lets the round run
            // without a network manager.
            NetManager.instance.RegisterFromServer(this, "transfer_cannon");
        }
        // Round-step messages for the red player's role arrive through OnEvent.
        NewGameManger.instance.insideMsg.AddEventListener(NewGameManger.instance.GetGameData().redA.role, this);
        // Clearing record and currentOperationData starts a fresh round; allOperationData is kept
        // so earlier rounds can still be queried.
        record.Clear();
        currentOperationData.Clear();
    }

    /// <summary>
    /// Undoes Init's subscriptions and returns the red cannon to READLY with its overlay shown,
    /// ready for the next red turn.
    /// </summary>
    public void LeaveEvent(State nextState)
    {
        currentAction = string.Empty;
        NewGameManger.instance.insideMsg.RemoveEventListener(NewGameManger.instance.GetGameData().redA.role);
        NewGameManger.instance.redcannon.state = Brinofen.CannonState.READLY;
        NewGameManger.instance.redOcclusion.SetActive(true);
        if (NetManager.instance != null)
        {
            NetManager.instance.DeleteFromServer(this, "transfer_cannon");
        }
        NewGameManger.instance.CloseDrop();
        NewGameManger.instance.ClearCombos();
    }
    public void OnFixedUpdate()
    {
    }

    public void OnLateUpdate()
    {
    }

    /// <summary>
    /// Forwards raw transfer_cannon payloads to the game manager unchanged.
    /// </summary>
    public void OnRecieve(string funcbody)
    {
        NewGameManger.instance.RedRoundCannonHandler(funcbody);
    }


    /// <summary>
    /// 接收服务器消息
    /// </summary>
    public void OnEvent(string type, object data)
    {
        // A message with a recordName field is stored under that name, and a query is answered at
        // once. Anything else is stored under its action field. A parse failure, including a
        // missing key, is logged with the raw payload, and the message is dropped.
        try
        {
            JsonData jd = JsonMapper.ToObject(data.ToString());
            if (jd.ContainsKey("recordName"))
            {
                RecordEvent(jd["recordName"].ToString(), data.ToString());
                return;
            }
            // Parsing roundState also rejects, through the catch, any message whose round number
            // is not an integer before its action is read.
            int roundNumber = int.Parse(jd["roundState"].ToString());
            string action = jd["action"].ToString();
            if (action == "query")
            {
                QueryEvent(jd);
                return;
            }
            RecordEvent(action, data.ToString());
        }
        catch (Exception e)
        {
            Debug.LogError("红方回合解析错误：" + e + "||||" + data.ToString());
        }

    }

    public void OnEvent()
    {
    }

    /// <summary>
    /// Runs every frame. It first advances the cannon, aiming while in OPERATION and turning a
    /// finished shot into ROUND_END, then runs at most the action of the current step.
    /// </summary>
    public void OnUpdate()
    {
        switch (NewGameManger.instance.redcannon.state)
        {
            case CannonState.OPERATION:
                NewGameManger.instance.redcannon.NetAim();
                break;
            // Moving the cannon to WAIT makes this END case run only once per shot.
            case CannonState.END:
                state = RoundState.ROUND_END;
                NewGameManger.instance.redcannon.state = CannonState.WAIT;
                break;
        }
        switch (state)
        {
            case RoundState.ROUND_START:
                // Index 0 marks the start as done. The first frame only arms the resend timer, so
                // the spawn check happens one frame later.
                if (!record.Contains(0))
                {
                    record.Add(0);
                    time = initTime;
                    NewGameManger.instance.CloseDrop();
                }
                else
                {
                    // Until a spawn step arrives, Monitor re-sends switch every initTime seconds.
                    if (JudgeHaveTask("spawn"))
                    {
                        state = RoundState.ROUND_SPAWN;
                    }
                    else
                    {
                        Monitor("switch");
                    }
                }
                break;

            case RoundState.ROUND_SPAWN:
                // Index 1 is added as soon as the spawn is handed off, so the spawn runs once. The
                // state only moves to CANNON_FORWARD when the spawn callback fires.
                if (!record.Contains(1))
                {
                    if (JudgeHaveTask("spawn"))
                    {
                        NewGameManger.instance.NetRedRoundSpwanHandler(currentOperationData["spawn"], delegate
                        {
                            time = initTime;
                            NewGameManger.instance.CloseDrop();
                            state = RoundState.ROUND_CANNON_FORWARD;
                        });
                        record.Add(1);
                    }

                }

                break;
            case RoundState.ROUND_CANNON_FORWARD:
                if (!record.Contains(2))
                {
                    if (JudgeHaveTask("forward"))
                    {
                        // CannonHandler returns null on bad JSON. Index 2 is then not recorded,
                        // and the payload is dropped, so Monitor asks for the step again.
                        CannonPos cnp = CannonHandler(currentOperationData["forward"]);
                        if (cnp != null)
                        {
                            switch (cnp.state)
                            {
                                case "normal":
                                    // The stored position is negated on all three axes; for
                                    // example px 1, py 2, pz -3 becomes (-1, -2, 3).
                                    Vector3 pos = new Vector3(-(float)cnp.px, -(float)cnp.py, -(float)cnp.pz);
                                    NewGameManger.instance.redcannon.cnPos = pos;
                                    NewGameManger.instance.redcannon.Forward();
                                    state = RoundState.ROUND_CANNON_LAUNCH;
                                    break;

                                // An endAnim step skips aiming and waits for the end animation,
                                // but still moves on to the launch step.
                                case "endAnim":
                                    NewGameManger.instance.RedWaitEndAnim();
                                    state = RoundState.ROUND_CANNON_LAUNCH;
                                    break;
                                default:
                                    break;
                            }
                            record.Add(2);
                            // After the forward step, the resend interval becomes 5 seconds while
                            // waiting for the launch step.
                            initTime = 5;
                            time = initTime;
                            NewGameManger.instance.CloseDrop();
                        }
                        else
                        {
                            currentOperationData.Remove("forward");
                        }

                    }
                    else
                    {
                        // While the forward step is missing, Monitor reports spawn, the last step
                        // handled; the launch case likewise reports forward.
                        Monitor("spawn");
                    }
                }
                break;
            case RoundState.ROUND_CANNON_LAUNCH:
                if (!record.Contains(3))
                {
                    if (JudgeHaveTask("launch"))
                    {
                        CannonPos cnp = CannonHandler(currentOperationData["launch"]);
                        if (cnp != null)
                        {
                            switch (cnp.state)
                            {
                                // On timeOut, if red's death mark has triggered, the end animation
                                // plays and the round parks in ROUND_WAIT. Otherwise the cannon is
                                // stopped, and the round ends only when Stop's callback runs.
                                case "timeOut":
                                    if (NewGameManger.instance.RedDeathMarkTrigger())
                                    {

                                        NewGameManger.instance.RedEndAnim();
                                        state = RoundState.ROUND_WAIT;
                                    }
                                    else
                                    {
                                        NewGameManger.instance.redcannon.Stop(delegate
                                        {
                                            state = RoundState.ROUND_END;
                                        });
                                    }
									break;

                                case "normal":
                                    // The aim point keeps x and y and adds 180 to z, while the
                                    // direction is negated on every axis; for example ez 10 gives
                                    // 190 and dx 0.5 gives -0.5.
                                    Vector3 ep = new Vector3((float)cnp.ex, (float)cnp.ey, 180 + (float)cnp.ez);
                                    Vector3 dir = new Vector3(-(float)cnp.dx, -(float)cnp.dy, -(float)cnp.dz);
                                    NewGameManger.instance.redcannon.SetClickPos(ep, dir);
                                    // ROUND_END is set only when the launch callback fires. Until
                                    // then the round sits in CANNON_LAUNCH with index 3 recorded
                                    // and does nothing.
                                    NewGameManger.instance.redcannon.NetLaunch(delegate
                                    {
                                        state = RoundState.ROUND_END;
                                    });
                                    break;

                                // endAnim leaves the round in ROUND_WAIT, where OnUpdate runs no
                                // step.
                                case "endAnim":
                                    NewGameManger.instance.RedEndAnim();
                                    state = RoundState.ROUND_WAIT;
                                    break;

                                default:
                                    break;
                            }
                            record.Add(3);
                            // The interval drops back to 3 seconds for the end and correction
                            // steps.
                            initTime = 3;
                            time = initTime;
                            NewGameManger.instance.CloseDrop();
                        }
                        else
                        {
                            currentOperationData.Remove("launch");
                        }
                    }
                    else
                    {
                        Monitor("forward");
                    }
                }
                break;
            case RoundState.ROUND_TIME_OUT:
                break;
            case RoundState.ROUND_WAIT:

                break;
            case RoundState.ROUND_END:
                // Settlement runs once, marked by index 6. After that, Monitor reports end on each
                // interval.
                if (!record.Contains(6))
                {
                    NewGameManger.instance.RedSettlement();
                    record.Add(6);
                }
                else
                {
                    Monitor("end");
                }

                // Checked on every frame in ROUND_END: a sys message switches to ROUND_ERROR,
                // where the correction runs once, marked by index 7.
                if (JudgeHaveTask("sys") && !record.Contains(7))
                {
                    time = initTime;
                    NewGameManger.instance.CloseDrop();
                    state = RoundState.ROUND_ERROR;
                }
                break;
            case RoundState.ROUND_ERROR:
                if (JudgeHaveTask("sys") && !record.Contains(7))
                {
                    // Correcting receives the raw sys payload. On later frames Monitor reports sys
                    // on each interval.
                    NewGameManger.instance.Correcting(currentOperationData["sys"]);
                    record.Add(7);
                }
                else
                {
                    Monitor("sys");
                }
                break;
        }
    }

    /// <summary>
    /// Counts time down by the frame time. When it reaches zero, it sends the given action as the
    /// current state and rearms; with initTime 3 at 60 fps, a resend goes out about every 180
    /// frames.
    /// </summary>
    public void Monitor(string action)
    {
        time -= Time.deltaTime;
        if (time <= 0)
        {
            NewGameManger.instance.NetSendCurrentState(action);
            time = initTime;
        }
    }

    void OperationCannon()
    {
        switch (NewGameManger.instance.redcannon.state)
        {
            case CannonState.OPERATION:
                NewGameManger.instance.redcannon.Operation();
                break;
            case CannonState.END:
                NewGameManger.instance.redcannon.state = CannonState.READLY;
                NewGameManger.instance.EndRedRound();
                break;
        }
    }

    /// <summary>
    /// 判断是否存在任务
    /// </summary>
    public bool JudgeHaveTask(string taskName)
    {
        // A step counts as present as soon as any message for that action has been stored,
        // whatever its content.
        if (currentOperationData.ContainsKey(taskName))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 炮的数据处理
    /// </summary>
    public CannonPos CannonHandler(string fd)
    {
        // Deserializes a stored step into CannonData, updates red's bullet count from it as a side
        // effect, and returns its cannon position. Any parse error is logged and gives null.
        try
        {
            CannonData cad = JsonMapper.ToObject<CannonData>(fd);
            NewGameManger.instance.SetRedBulletNumber(cad.bulletNumber);
            return cad.data;
        }
        catch (Exception e)
        {
            Debug.LogError("炮的数据解析错误：" + e);
            return null;
        }
    }

    void RecordEvent(string action, string data)
    {
        // end is stored once per round. The first time it arrives, the whole current round is
        // copied into allOperationData under the current round number, and repeats are ignored
        // without a log.
        if (action == "end")
        {
            if (!currentOperationData.ContainsKey(action))
            {
                currentOperationData.Add(action, data);
                if (!allOperationData.ContainsKey(NewGameManger.instance.currentRoundNumber))
                {
                    // A copy is taken because Init clears currentOperationData at the start of the
                    // next round.
                    Dictionary<string, string> roundData = new Dictionary<string, string>(currentOperationData);
                    allOperationData.Add(NewGameManger.instance.currentRoundNumber, roundData);
                }
            }
            return;
        }
        // For other actions the first payload received is kept; later duplicates are only logged.
        if (!currentOperationData.ContainsKey(action))
        {
            currentOperationData.Add(action, data);
        }
        else
        {
            Debug.LogError("已存在此任务" + data);
        }
    }

    /// <summary>
    /// 查询任务
    /// </summary>
    void QueryEvent(JsonData jd)
    {
        // Answers a replay request by resending the stored payload for query_action. For the
        // current round it reads currentOperationData, and for any other round it reads that
        // round's archived copy. Nothing is sent if the current round lacks the action or the
        // round was never archived.
        int roundNumber = int.Parse(jd["roundState"].ToString());
        string action = jd["query_action"].ToString();
        if (roundNumber == NewGameManger.instance.currentRoundNumber)
        {
            if (currentOperationData.ContainsKey(action))
            {
                NewGameManger.instance.SendMsg("battle_req", currentOperationData[action]);
            }
        }
        else
        {
            if (allOperationData.ContainsKey(roundNumber))
            {
                NewGameManger.instance.SendMsg("battle_req", allOperationData[roundNumber][action]);
            }
        }
    }

    public delegate void Event();
}
