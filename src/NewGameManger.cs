using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Brinofen;
using LitJson;

/// <summary>
/// Implements IRecieveFromServer so that Awake can register this component for "battle_rsp" and
/// receive those messages in OnRecieve.
/// </summary>
public class NewGameManger : MonoBehaviour,IRecieveFromServer
{
    /// <summary>
    /// Parameterless callback type used for deferred work: CountDownEvent runs it after a delay,
    /// EndEvent runs it before the game-over scene loads, and the spawn handler calls it once props
    /// are placed.
    /// </summary>
    public delegate void Event();

    /// <summary>
    /// Set in Awake only while still null, so if a second manager wakes up, the first one stays the
    /// shared instance.
    /// </summary>
    public static NewGameManger instance = null;
    /// <summary>
    /// Starts at 1, is written into every outgoing message as roundState, and scales soldier hit
    /// points in Spawn and GetSoldierHp.
    /// </summary>
    public int currentRoundNumber = 1;//当前大回合值

    [Header("------------------------------界面数值------------------------------")]
    public Text redRoundText;
    public Text blueRoundText;
    /// <summary>
    /// Receives 0.5 at each side's round end in computer mode, so currentRoundNumber goes up once
    /// both sides have finished a round.
    /// </summary>
    private float roundCount;//回合数值计数器
    public ComputerAlInput computerInput;  //电脑的控制器

    [Header("------------------------------回合计时，combos相关------------------------------")]
    //红方连击
    public int redCombosNumber;//红方连击数
    public GameObject redCombosObj;//红方连击显示
    public Animator redAnim;
    public Text redText;
    //蓝方的连击
    public int blueCombosNumber;//蓝方连击数
    public GameObject blueCombosObj;//蓝方连击显示
    public Animator blueAnim;
    public Text blueText;
    [Header("combos等待时间")]
    [Range(0, 10)]
    public float combosTime;
    public float combosShowTime = 2;
    public GameObject redCbNbObj;
    public GameObject blueCbNbObj;
    /// <summary>
    /// Scale applied to the combo number objects on every hit.
    /// </summary>
    private Vector3 nbV = new Vector3(1.6f, 1.6f, 1.6f);
    public GameObject hurryObj;
    public Animator redClock;
    public Animator blueClock;

    [Header("------------------------------按钮------------------------------")]
    public Button btnReturnHome;
    public Button btnYes;
    public Button btnNo;
    public Button btnDone;
    public GameObject backObject;
    public GameObject dropLine;
    [Header("------------------------------音效------------------------------")]
    public AudioClip backAud;
    public AudioClip winAud;
    public AudioClip koAud;
    public AudioClip brokeAud;
    public AudioClip paodanfasheAud;
    public AudioClip jiguangAud;
    public AudioClip huoqudaojuAud;
    public AudioClip speekAud;
    public AudioClip btnReturnAud;
    public AudioClip btnNormalAud;
    public EventManager insideMsg;

    public GameObject dropObj;
    /// <summary>
    /// oldAction and appearNumber are used by NetSendCurrentState to notice the same action being
    /// sent twice in a row.
    /// </summary>
    private string oldAction = string.Empty;
    private int appearNumber = 0;

    [Header("------------------------------流程状态相关------------------------------")]
    public Animator redStarAnim;
    public Animator blueStarAnim;
    public Animator roundStarAnim;
    public GameObject juhua;

    public GameObject redBaozha;
    public GameObject blueBaozha;
    public GameObject redEndConfirm;
    public GameObject blueEndConfirm;

    public GameObject redEventEffect;
    public GameObject blueEventEffect;

    public GameObject blueEndObj;
    public GameObject redEndObj;

    public Animator blueEndAnim;
    public Animator redEndAnim;

    /// <summary>
    /// Match phase machine; its state id is read to pick message routing and the gameState field of
    /// outgoing messages.
    /// </summary>
    private GameStateMachine machine;
    /// <summary>
    /// Turn machine; id 1 maps to the red role, 2 to the blue role and 0 to "wait" in
    /// NetSendCurrentState.
    /// </summary>
    private GameStateMachine machineRound;
    /// <summary>
    /// These flags make RedWinKoShow and BlueWinKoShow run at most once each, even when a win is
    /// reported more than once.
    /// </summary>
    private bool hasShowRedWin;
    private bool hasShowBlueWin;
    #region 死亡标记器

    /// <summary>
    /// Counters checked first by RedDeathMarkTrigger and BlueDeathMarkTrigger; any value above zero
    /// counts as triggered without scanning soldier positions.
    /// </summary>
    private int redDeathMarkNumber = 0;//红方死亡标记器
    private int blueDeathMarkNumber = 0;//蓝方死亡标记器

    #endregion 

    [Header("------------------------------角色相关------------------------------")]
    public RoleManager blueRole;
    public RoleManager redRole;

    #region--
    [Header("------------------------------小兵方块相关------------------------------")]
    public Transform armory;//军火库
    public Transform army;//军队
    public AudioClip aud;
    public AudioClip normalAud;
    public AudioClip manxueAud;
    public SpawnPool spawnPool;//对象池
    /// <summary>
    /// Filled by PosInit with the 49 grid cells from -3 to 3; GetVacancy subtracts soldier
    /// positions from a copy of it.
    /// </summary>
    private List<Vector2> mapPoints; //地图上所有的点
    private List<Vector2> usePoints; //哪些点已经被放入小兵了
    /// <summary>
    /// One spawn cell per column on the row just outside the grid: y = -4 for blue and y = 4 for
    /// red, list index i matching column x = i - 3.
    /// </summary>
    private List<Vector2> blueSpwanPoints;//蓝方出兵的位置
    private List<Vector2> redSpwanPoints;//红方出兵的位置
    public List<Soldier> redSoldier;
    public List<Soldier> blueSoldier;
    /// <summary>
    /// Records of every soldier and prop this side spawned during the current turn; NetSendSpwanMsg
    /// sends it and BlueRoundEvent clears it, and while it is null nothing is recorded.
    /// </summary>
    public List<GameObj> spawnData;
    /// <summary>
    /// Running soldier number; Spawn increments it before each new soldier, and the spawn handler
    /// overwrites it with the peer's currentNumber so both sides keep assigning matching numbers.
    /// </summary>
    public int numbers = 0;
    /// <summary>
    /// Despawned objects waiting to go back to the pool; SoldierRecovery empties it.
    /// </summary>
    public List<GameObject> dieSoldier;
    #endregion 

    #region

    [Header("------------------------------炮。子弹相关------------------------------")]
    public RedCannon redcannon;  //大炮
    public BlueCannon bluecannon; //蓝方炮台
    public Text redBulletText;  //红色炮弹显示
    public Text blueBulletText;  //炮弹显示
    /// <summary>
    /// Bullet counters; ReplaceAttribute seeds them from cannonCount, and the Add methods raise
    /// them by one.
    /// </summary>
    private int redBulletNumber;  //红色炮弹数量
    private int blueBulletNumber;  //蓝方炮弹数量
    #endregion

    #region

    [Header("------------------------------地图控制相关------------------------------")]
    public GameObject blueBase;//蓝方基地
    public GameObject redBase;//红方基地
    public GameObject redOcclusion;//红方 被遮挡标志
    public GameObject blueOcclusion;//蓝方 被遮挡标志

    #endregion

    #region
    [Header("------------------------------游戏数值相关------------------------------")]
    [Header("初始附加回合数")]
    public int extraRound;//初始附加回合数

    [Header("生成一个方块的概率")]
    [Range(0f, 1f)]
    public float singleProbability;

    [Header("生成二个方块的概率")]
    [Range(0f, 1f)]
    public float doubleProbability;

    [Header("生成三个方块的概率")]
    [Range(0f, 1f)]
    public float tribleProbability;

    [Header("生成四个方块的概率")]
    [Range(0f, 1f)]
    public float quadraProbability;

    /// <summary>
    /// Cumulative thresholds for the hit-point multiplier in GetSoldierHp; a roll past their sum
    /// uses the 1x value.
    /// </summary>
    [Header("血量为一倍的概率")]
    [Range(0f, 1f)]
    public float singlePowerProbability;

    [Header("血量为二倍的概率")]
    [Range(0f, 1f)]
    public float doublePowerProbability;

    [Header("血量为三倍的概率")]
    [Range(0f, 1f)]
    public float triblePowerProbability;

    [Header("血量为四倍的概率")]
    [Range(0f, 1f)]
    public float quadraPowerProbability;

    [Header("每回合血量上限的倍率")]
    public int maxPowerOfRound;
    [Header("临时球（单回合出现概率）")]
    [Range(0,1)]
    public float tempBulletProbability;
    [Header("加一球（单回合出现概率）")]
    [Range(0, 1)]
    public float addBulletProbability;
    [Header("横激光（单回合出现概率）")]
    public List<float> razer0Probability;
    [Header("竖激光（单回合出现概率）")]
    public List<float> razer1Probability;
    [Header("十字激光（单回合出现概率）")]
    public List<float> tenProbability;
    [Header("九宫格激光（单回合出现概率）")]
    public List<float> nineProbability;
    [Header("随机轰炸（单回合出现概率）")]
    public List<float> randomProbability;
    [Header("分裂球（单回合出现概率）")]
    public List<float> divisionProbability;
    [Header("弹簧（单回合出现概率）")]
    [Range(0, 1)]
    public float springProbability;
    [Header("金币（单人模式）（单回合出现概率）")]
    [Range(0, 1)]
    public float goldProbability;
    [Header("单球可弹射次数(红)")]
    public int red_Times;
    [Header("单球可弹射次数(蓝)")]
    public int blue_Times;
    #endregion
    /// <summary>
    /// Prop objects currently on the field, filled by SpwanAddProp and the spawn handler and
    /// emptied by ClearProp.
    /// </summary>
    public List<GameObject> propList = new List<GameObject>(); 
    /// <summary>
    /// Soldier numbers in random order, built by RandomSoldier, sent in the spawn message, replaced
    /// by the peer's list on receipt and cleared by ClearProp.
    /// </summary>
    public List<int> randomList = new List<int>();
    /// <summary>
    /// Applies both sides' online loadout: the bracket sprite is named cannonId followed by "1",
    /// the barrel sprite is cannonId alone and the bullet sprite is ballId. It then copies ballHp
    /// into the bounce limits and cannonCount into the bullet counters before refreshing both
    /// labels. GlobleData.onlineGame must already be set.
    /// </summary>
    public void ReplaceAttribute()
    {
        bluecannon.bracket.sprite = GlobleData.LoadSprite(GetGameData().blueB.cannonId + "1");
        redcannon.bracket.sprite = GlobleData.LoadSprite(GetGameData().redA.cannonId + "1");

        bluecannon.cannon.GetComponent<SpriteRenderer>().sprite = GlobleData.LoadSprite(GetGameData().blueB.cannonId+"");
        redcannon.cannon.GetComponent<SpriteRenderer>().sprite = GlobleData.LoadSprite(GetGameData().redA.cannonId + "");

        bluecannon.bulletSprite = GlobleData.LoadSprite(GetGameData().blueB.ballId + "");
        redcannon.bulletSprite = GlobleData.LoadSprite(GetGameData().redA.ballId + "");

        blue_Times = GetGameData().blueB.ballHp;
        red_Times = GetGameData().redA.ballHp;

        redBulletNumber = GetGameData().redA.cannonCount;
        blueBulletNumber = GetGameData().blueB.cannonCount;

        ShowRedBulletNumber();
        ShowBlueBulletNumber();

    }
    
    public void SetRoundNumber(int number)
    {
        currentRoundNumber = number; 
    }
    public void ShowRoundNumber()
    {
        // Both labels show the same shared round number, converted to text by concatenating it
        // onto an empty string.
        redRoundText.text= string.Empty+currentRoundNumber;
        blueRoundText.text= string.Empty + currentRoundNumber;
    }
    //回合数统计  +0.5 两次生成到1时得自加
    public void RoundStatistics()
    {
        // In online mode this returns without counting, so there currentRoundNumber changes only
        // through SetRoundNumber.
        if (GlobleData.computer == Computer.Computer_null)
            return;
        // Example: blue ends at 0.5, red ends at 1.0, the counter resets to 0 and the round goes
        // from 1 to 2.
        roundCount += 0.5f;
        if (roundCount >= 1)
        {
            roundCount = 0;
            currentRoundNumber++;
        }
    }




    //连击添加
    public void RedAddCombos()
    {
        // The check runs before the increment, so the banner first appears on the sixth
        // consecutive hit: the count is 5 at the check and is displayed as 6 straight after.
        if (redCombosObj.activeSelf == false && redCombosNumber>4)
        {   
            redText.text = string.Empty + redCombosNumber;
            redCombosObj.SetActive(true);
            redAnim.Play("ziti_donghua_hong");
        }
        // Also checked before the increment, so Tsundere runs on the 21st hit of a streak and not
        // again until the count is reset.
        if (redCombosNumber == 20)
            redRole.Tsundere();
        // Every hit restarts the display window, whether or not the banner was just shown.
        combosShowTime = combosTime;
        redCombosNumber++;
        redText.text = string.Empty + redCombosNumber;
        // Resets the number object to the enlarged 1.6 scale on each hit.
        redCbNbObj.transform.localScale = nbV;
    }

    //蓝方连击添加
    public void BlueAddCombos()
    {
        // Blue mirror of RedAddCombos: the banner appears on the sixth hit and Tsundere runs on
        // the 21st.
        if (blueCombosObj.activeSelf == false && blueCombosNumber>4)
        {
            
            blueText.text = string.Empty + blueCombosNumber;
            blueCombosObj.SetActive(true);
            blueAnim.Play("ziti_donghua_lan");
        }
        if (blueCombosNumber == 20)
            blueRole.Tsundere();
        combosShowTime = combosTime;
        blueCombosNumber++;
        blueText.text = string.Empty + blueCombosNumber;
        blueCbNbObj.transform.localScale = nbV;

    }

    //清理连击
    public void ClearCombos()
    {
        // Only the counters are reset; the banner objects keep their visibility, and the next hit
        // counts up from 0 again.
        redCombosNumber = 0;
        blueCombosNumber = 0;
    }

    //播放声效
    public void PlaySound(AudioClip clip,float num=1)
    {
        // Without an AudioManager the call does nothing; num is passed on unchanged to PlayAudio.
        if(AudioManager.Instance==null)
        {
            return;
        }
        AudioManager.Instance.PlayAudio(clip, num);
    }
    

    /// <summary>
    /// The order of steps here matters: LoadGameData writes the role images into
    /// GlobleData.onlineGame and OnLineDataHandler sets extraRound before Init switches to the
    /// first state. GlobleData.onlineGame must therefore exist before this scene wakes.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
            instance = this;

        if(NetManager.instance!= null)
        {
            // Without a NetManager, as when no network object is in the scene, no server messages
            // arrive, and SendMsg will also drop outgoing ones.
            NetManager.instance.RegisterFromServer(this, "battle_rsp");
        }

        MsgManagerInit();
        //读取关于玩家的游戏数据
        LoadGameData();
        //联网游戏的数据处理
        OnLineDataHandler();
        Init();

    }

    // Use this for initialization
    void Start()
    {
        // Button listeners are attached in Start, after every Awake has run.
        BtnInit();

    }

    // Update is called once per frame
    void Update()
    {
        // machine stays null when GlobleData.computer is neither of the two values Init handles,
        // and then all three update hooks do nothing.
        if (machine != null)
            machine.OnUpdate();
    }

    void FixedUpdate()
    {
        if (machine != null)
            machine.OnFixedUpdate();
    }

    void LateUpdate()
    {
        if (machine != null)
            machine.OnLateUpdate();
    }

    void OnDestroy()
    {
        // Unregisters the same "battle_rsp" name used in Awake so the destroyed manager stops
        // receiving messages.
        if (NetManager.instance != null)
        {
            NetManager.instance.DeleteFromServer(this, "battle_rsp");
        }
    }
    #region 事件
    public void MsgManagerInit()
    {
        insideMsg = EventManager.GetInstance();
    }
    public void CloseDrop()
    {
        // Hides the repeated-action warning that NetSendCurrentState shows.
        if (dropObj.activeSelf)
            dropObj.SetActive(false);
    }
    /// <summary>
    /// Routes a server JSON message to EventManager listeners. Any parse or cast failure is caught
    /// and logged, and the message is then dropped.
    /// </summary>
    public void OnRecieve(string fb)
    {
        try
        {
            JsonData jd = JsonMapper.ToObject(fb);
            // For "game", the target event depends on the current phase: ready (0) dispatches
            // "ready" and game (1) dispatches "game", while in end (2) nothing is dispatched. For
            // "end", the message goes to "game".
            if (((IDictionary)jd).Contains("nextGameState"))
            {
                switch((string)jd["nextGameState"])
                {
                    case "game":
                        switch(machine.GetCurrentState().GetCurrentStateId())
                        {
                            case 0:
                                insideMsg.DispachEvent("ready", fb);
                                break;
                            case 1:
                                insideMsg.DispachEvent("game", fb);
                                break;
                        }
                        break;
                    case "end":
                        insideMsg.DispachEvent("game", fb);
                        break;
                }
            }
            else if ((((IDictionary)jd).Contains("gameState")) && ((string)jd["gameState"] == "game"))
            {
                // Messages without nextGameState are delivered only in the game state, under the
                // event named by roleState, so each role's listeners are registered under that
                // role name.
                insideMsg.DispachEvent((string)jd["roleState"], fb);



            }
        }
        catch (Exception ex)
        {
            Debug.LogError("有错误：" + ex);
        }

    }
    /// <summary>
    /// Wraps a locally sent message as a RecordMsg and dispatches it under the role name, so local
    /// actions reach the same listeners as server messages for that role.
    /// </summary>
    public void Record(string role,string name,string data)
    {
        RecordMsg msg = new RecordMsg();
        msg.recordName = name;
        msg.data = data;
        insideMsg.DispachEvent(role, JsonMapper.ToJson(msg));
    }
    /// <summary>
    /// fd is parsed as EndMsg only to check it; if parsing throws, the error is logged and no
    /// sysEnd is sent. Otherwise a "sysEnd" message for the blue role and the current round is sent
    /// and recorded.
    /// </summary>
    public void BlueRoundHandlerMsg(string fd)
    {
        try
        {
            EndMsg doc = JsonMapper.ToObject<EndMsg>(fd);
            GameMsg conf = new GameMsg();
            conf.gameState = "game";
            conf.roundState = currentRoundNumber;
            conf.roleState = GetGameData().blueB.role;
            conf.action = "sysEnd";
            string str = JsonMapper.ToJson(conf);
            SendMsg("battle_req", str);
            Record(GetGameData().blueB.role, "sys", str);

        }
        catch (Exception ex)
        {
            Debug.LogError("解析错误，错误信息：" + ex);
            
        }
    }
    /// <summary>
    /// Converts the opponent's aim into this client's view. x and y of the end point are kept, 180
    /// is added to z, and the direction is negated on every axis, so (0.2, 1, 0) becomes (-0.2, -1,
    /// 0). Only the "aim" state is acted on.
    /// </summary>
    public void RedRoundCannonHandler(string fd)
    {
        try
        {
            CannonPos cp = JsonMapper.ToObject<CannonPos>(fd);
            Vector3 pst = new Vector3((float)cp.ex, (float)cp.ey, (float)cp.ez + 180);
            Vector3 dir = new Vector3(-(float)cp.dx, -(float)cp.dy, -(float)cp.dz);
            switch (cp.state)
            {
                case "aim":
                    redcannon.SetClickPos(pst, dir);
                    break;
            }
        }
        catch(Exception ex)
        {
            Debug.LogError("错误:"+ex);
        }
    }
    #region 网络发送   
    /// <summary>
    /// Sending the same action twice in a row raises appearNumber to 1, which shows dropObj unless
    /// the drop-line, back or hurry panel is already up. A third identical send does not show it
    /// again, and a different action resets the count. Example: A, A shows it; A, B, A does not.
    /// </summary>
    public void NetSendCurrentState(string action)
    {
        //分析当前信息是否存在刷屏现象
        if(oldAction.Equals(action))
        {
            appearNumber++;
            if(appearNumber==1)
            {
                if (!dropLine.activeSelf && !backObject.activeSelf && !hurryObj.activeSelf)
                {
                    dropObj.SetActive(true);
                }
            }
            
        }
        else
        {
            if (appearNumber != 0)
            {
                appearNumber = 0;
            }
            
        }
        oldAction = action;
        GameMsg objGameMsg = new GameMsg();
        // An id outside 0-2 leaves gameState unset in the message.
        switch (machine.GetCurrentState().GetCurrentStateId())
        {
            case 0:
                objGameMsg.gameState = "ready";
                break;
            case 1:
                objGameMsg.gameState = "game";
                break;
            case 2:
                objGameMsg.gameState = "end";
                break;
        }
        // The wait state (0) sends "wait" as the role; the other two ids send the configured role
        // names.
        switch (machineRound.GetCurrentState().GetCurrentStateId())
        {
            case 2:
                objGameMsg.roleState = GetGameData().blueB.role;
                break;
            case 1:
                objGameMsg.roleState = GetGameData().redA.role;
                break;
            case 0:
                objGameMsg.roleState = "wait";
                break;
        }

        objGameMsg.roundState = currentRoundNumber;
        objGameMsg.action = action;
        // Unlike the other senders, this one uses "get_gamedata_req" rather than "battle_req".
        SendMsg("get_gamedata_req", JsonMapper.ToJson(objGameMsg));
    }
    public void NetSendStartMsg()
    {
        GameMsg gm = new GameMsg();
        gm.gameState = "ready";
        gm.action = "ready";
        SendMsg("battle_req", JsonMapper.ToJson(gm));       
    }
    /// <summary>
    /// 发送生成小兵道具的信息
    /// </summary>
    public void NetSendSpwanMsg(string roleState)
    {
        // Sends this side's spawn records together with the soldier counter and randomList, so the
        // peer's RedRoundSpwanHandler can rebuild the same soldiers and continue numbering from
        // the same value. The JSON string is built before BlueRoundEvent clears spawnData.
        SpawnData sdGm = new SpawnData();
        sdGm.gameState = "game";
        sdGm.roundState = currentRoundNumber;
        sdGm.roleState = roleState;
        sdGm.action = "spawn";
        sdGm.data = spawnData;
        sdGm.currentNumber = numbers;
        sdGm.randomNumber = randomList;
        string str = JsonMapper.ToJson(sdGm);
        SendMsg("battle_req", str);
        Record(roleState, "spawn", str);
    }

    public void NetSendEndMsg(string roleState)
    {
        // The soldier snapshot comes from GetSoldierData, which may ErrorDie soldiers that are off
        // the board or share a number as a side effect of building this message.
        EndMsg sdGm = new EndMsg();
        sdGm.gameState = "game";
        sdGm.roundState = currentRoundNumber;
        sdGm.roleState = roleState;
        sdGm.action = "end";
        sdGm.data = GetSoldierData();
        string str = JsonMapper.ToJson(sdGm); 
        SendMsg("battle_req", str);
        Record(roleState, "end", str);
    }
    /// <summary>
    /// Runs only in online mode. The role is taken from the turn machine, and in the wait state (0)
    /// roleState is left unset. bulletNumber carries blueBulletNumber.
    /// </summary>
    public void NetSendCannonData(string action,string state,Vector3 pst,Vector3 dir,Vector3 cannonPos)
    {
        if (GlobleData.computer != Computer.Computer_null)
            return;
        CannonData cd = new CannonData();
        cd.action = action;
        cd.state = state;
        
        cd.bulletNumber = blueBulletNumber;
        switch (machineRound.currentState.GetCurrentStateId())
        {
            case 2:
                cd.roleState = GetGameData().blueB.role;
                break;
            case 1:
                cd.roleState = GetGameData().redA.role;
                break;
        }
        cd.roundState = currentRoundNumber;
        cd.gameState = "game";
        CannonPos cp = new CannonPos();
        cp.state = state;
        cp.ex = pst.x;
        cp.ey = pst.y;
        cp.ez = pst.z;
        cp.dx = dir.x;
        cp.dy = dir.y;
        cp.dz = dir.z;
        cp.px = cannonPos.x;
        cp.py = cannonPos.y;
        cp.pz = cannonPos.z;
        cd.data = cp;
        string str = JsonMapper.ToJson(cd);
        SendMsg("battle_req", str);
        Record(cd.roleState, state, str);
    }
    #endregion
    #region 结算信息询问
    public void QuestSettlement(int winnerId,int loserId,Event et)
    {
        // Reports the result with "report_req" and then runs et through EndEvent, which leads to
        // the game-over scene. NetManager.instance must exist here, since this path does not go
        // through SendMsg.
        GameOverMessage objGoMessage = new GameOverMessage();
        objGoMessage.winner_Id = winnerId;
        objGoMessage.loser_Id = loserId;
        if (GlobleData.computer == Computer.Computer_null)
        {
            objGoMessage.roomType = "1V1";
        }
        else
        {
            // In single-player mode the computer side's id is replaced by -1. Example: a local
            // roleId of 7 winning against id 3 reports winner 7 and loser -1.
            objGoMessage.roomType = "Single";
            //纠正  野指针  单人模式下被此出野指针
            if (objGoMessage.winner_Id == GlobleData.userData.roleId)
                objGoMessage.loser_Id = -1;
            if (objGoMessage.loser_Id == GlobleData.userData.roleId)
                objGoMessage.winner_Id = -1;
        }
        NetManager.instance.SocketSend("report_req", JsonMapper.ToJson(objGoMessage));
        StartCoroutine(EndEvent(et));
    }
    #endregion
    public void SendMsg(string name,string msg)
    {
        // Without a NetManager, messages are dropped silently, which is how the computer mode runs
        // without a server.
        if (NetManager.instance != null)
            NetManager.instance.SocketSend(name,msg);
    }
    #endregion
    #region 游戏阶段
    #region 
    /// <summary>
    /// Only Computer_null (online) and Computer_idiot get state machines; any other value leaves
    /// machine and machineRound null.
    /// </summary>
    public void Init()
    {
        switch (GlobleData.computer)
        {
            case Computer.Computer_null:
                GamePlayerInit();
                break;
            case Computer.Computer_idiot:
                ComputerInit();
                break;
        }

    }
    /// <summary>
    /// Computer mode registers computer-specific phase states and only two round states, with no
    /// wait state.
    /// </summary>
    public void ComputerInit()
    {
        machine = new GameStateMachine();
        machine.Register(new ComputerGameStart());
        machine.Register(new ComputerGameIng());
        machine.Register(new ComputerGameEnd());
        machineRound = new GameStateMachine();
        machineRound.Register(new ComputerBlueRound());
        machineRound.Register(new ComputerRedRound());
        StartGame();
    }
    #region
    /// <summary>
    /// Online mode registers the three phase states plus blue, red and wait round states, then
    /// enters the ready phase.
    /// </summary>
    public void GamePlayerInit()
    {
        machine = new GameStateMachine();
        machine.Register(new GameStart());
        machine.Register(new GameIng());
        machine.Register(new GameEnd());
        machineRound = new GameStateMachine();
        machineRound.Register(new BlueRound());
        machineRound.Register(new RedRound());
        machineRound.Register(new WaitRound());
        StartGame();
    }
    #endregion
    public bool JudgeGameIng()
    {
        // True only in phase id 1, the game phase.
        if(machine.GetCurrentState().GetCurrentStateId()==1)
        {
            return true;
        }
        return false;
    }
    public GameStateMachine GetRoundMachine()
    {
        return machineRound;
    }
    public int GetGameState()
    {
        // Reads the currentState field directly rather than GetCurrentState().
        return machine.currentState.GetCurrentStateId();
    }
    public void StartGame()
    {
        // StartGame, RunGame and EndGame switch the phase machine to ids 0, 1 and 2.
        machine.SwitchState(0);
        

    }

    public void RunGame()
    {
        machine.SwitchState(1);
    }

    public void EndGame()
    {
        machine.SwitchState(2);
    }
    public void SwitchBlueRound()
    {
        // Turn switches are ignored once the match is in the end phase. SwitchWaitRound has no
        // such check, so DropLineEvent can still park the turn.
        if (machine.GetCurrentState().GetCurrentStateId() == 2)
            return;
        machineRound.SwitchState(2);
    }
    public void SwitchRedRound()
    {
        if (machine.GetCurrentState().GetCurrentStateId() == 2)
            return;
        machineRound.SwitchState(1);
    }
    public void SwitchWaitRound()
    {
        machineRound.SwitchState(0);
    }


    public void PlayGameStartAnimtion()
    {
        // Plays the opening animations on both sides' star animators.
        redStarAnim.Play("RedBgDown");
        blueStarAnim.Play("BlueBgDown");
    }
    #endregion 
    #region 
    //红神胜利
    public void RedWinKoShow()
    {
        // Red has won: the role reactions, win sound and blue base effect play at once, and
        // QuestSettlement reports red as winner and blue as loser.
        if (hasShowRedWin)
            return;
        hasShowRedWin = true;
        redRole.Happy();
        blueRole.Weep();
        PlaySound(winAud);
        blueBaozha.SetActive(true);
        blueStarAnim.Play("new_BLUE_HQ_boom_001");
        // This callback runs one second later via EndEvent. It iterates a copy of blueSoldier, so
        // the loop is unaffected if Die removes the soldier from that list.
        QuestSettlement(GetGameData().redA.roleId, GetGameData().blueB.roleId,()=>{
            PlaySound(koAud);
            InstantiationPrefab("KO_red_win", Vector3.zero, Quaternion.identity);
            List<Soldier> sList = new List<Soldier>(blueSoldier);
            for (int i = 0; i < sList.Count; i++)
                sList[i].Die();
        } );
        
    }

    //蓝神胜利
    public void BlueWinKoShow()
    {
        // Blue mirror of RedWinKoShow: reports blue as winner and kills every red soldier in the
        // delayed callback.
        if (hasShowBlueWin)
            return;
        hasShowBlueWin = true;
        blueRole.Happy();
        redRole.Weep();
        PlaySound(winAud);
        redBaozha.SetActive(true);
        redStarAnim.Play("new_RED_HQ_boom_001");
        QuestSettlement(GetGameData().blueB.roleId, GetGameData().redA.roleId, () => {
            PlaySound(koAud);
            InstantiationPrefab("KO blue_win",Vector3.zero, Quaternion.identity);
            List<Soldier> sList = new List<Soldier>(redSoldier);
            for (int i = 0; i < sList.Count; i++)
                sList[i].Die();
        });
        
    }
    #endregion
    #region
    //  矫正
    public void Correcting(string fd)
    {
        // Starts SysEvent, which brings the local board in line with a server snapshot.
        StartCoroutine(SysEvent(fd));
    }
    /// <summary>
    /// 矫正事件
    /// </summary>
    IEnumerator SysEvent(string fd)
    {
        // Shows juhua during the sync. Soldier numbers must be unique across both lists, because
        // Dictionary.Add throws on a duplicate and that would stop the coroutine before sysEnd is
        // sent.
        juhua.SetActive(true);
        EndMsg dt = JsonMapper.ToObject<EndMsg>(fd);
        Dictionary<int, Soldier> data = new Dictionary<int, Soldier>();
        for(int i=0;i< blueSoldier.Count;i++)
        {
            data.Add(blueSoldier[i].GetNumber(), blueSoldier[i]);
        }
        for (int i = 0; i < redSoldier.Count; i++)
        {
            data.Add(redSoldier[i].GetNumber(), redSoldier[i]);
        }
        List<int> numberlist = new List<int>(data.Keys);
        List<SoldierData> realData = new List<SoldierData>();
        // Server records matching a local soldier reset its hp and maxHp and take it out of the
        // map; unmatched records are kept for rebuilding. Example: local soldiers 1, 2, 3 and
        // server records 2, 4 mean 2 is reset, 1 and 3 die below, and 4 is rebuilt by Modify.
        for(int i=0;i<dt.data.Count;i++)
        {

            SoldierData sd = dt.data[i];
            if(data.ContainsKey(sd.number))
            {
                Soldier sl = data[sd.number];
                sl.Reset(sd.hp, sd.maxHp);
                data.Remove(sd.number);
                continue;
            }
            realData.Add(sd);
        }
        if(data.Count>0)
        {
            // Local soldiers the server did not list are killed, iterating a copy of the remaining
            // values.
            List<Soldier> dlist = new List<Soldier>(data.Values);
            foreach(Soldier sl in dlist)
            {
                sl.Die();
            }
        }
            
        if(realData.Count>0)
        {
            Modify(realData);
        }
        // After a one-second pause, this client confirms with "sysEnd" under the red role and
        // hides juhua.
        yield return new WaitForSeconds(1f);
        GameMsg conf = new GameMsg();
        conf.gameState = "game";
        conf.roundState = currentRoundNumber;
        conf.roleState = GetGameData().redA.role;
        conf.action = "sysEnd";
        SendMsg("battle_req", JsonMapper.ToJson(conf));
        juhua.SetActive(false);  
    }

    /// <summary>
    /// 重建小兵
    /// </summary>
    public void Modify(List<SoldierData> data)
    {
        // Record id 1 is rebuilt as a red soldier and id 2 as a blue one; any other id is skipped.
        // All three coordinates are negated, so (2, -3, 0) becomes (-2, 3, 0).
        for(int i=0;i<data.Count;i++)
        {
            SoldierData sl = data[i];
            switch(sl.id)
            {
                case 1:
                    redSoldier.Add(NetSpawnSoldier(sl.number,MxCamp.CAMP_RED,sl.hp,sl.maxHp, new Vector3(-sl.x, -sl.y, -sl.z),GetGameData().redRole,"RedBulletCollider"));
                    break;
                
                case 2:
                    blueSoldier.Add(NetSpawnSoldier(sl.number, MxCamp.CAMP_BLUE, sl.hp, sl.maxHp, new Vector3(-sl.x, -sl.y, -sl.z),GetGameData().blueRole, "BlueBulletCollider"));
                    break;
            }
        }
        
    }
    #endregion
    #region
    //红方触发死亡点
    public bool RedDeathMarkTrigger()
    {
        // Red is marked if any red death mark is set or any red soldier stands exactly on y = -3,
        // the grid's last row on that side. The exact float comparison depends on soldiers resting
        // on whole coordinates.
        if(redDeathMarkNumber>0)
        {
            return true;
        }
        for (int i = 0; i < redSoldier.Count; i++)
        {
            if(redSoldier[i].GetPos().y==-3)
            {
                return true;
            }
        }
        return false;
    }

    //蓝方触发死亡点
    public bool BlueDeathMarkTrigger()
    {
        // Blue counterpart: triggered by a blue death mark or by a blue soldier exactly on y = 3.
        if (blueDeathMarkNumber > 0)
        {
            return true;
        }
        for (int i = 0; i < blueSoldier.Count; i++)
        {
            if (blueSoldier[i].GetPos().y == 3)
            {
                return true;
            }
        }
        return false;
    }

    //触发红方死亡点
    public void RedAddDeathMark()
    {
        // Add and Remove calls must be paired. The counters are not clamped, so an extra Remove
        // leaves a negative value and the check falls through to the position scan.
        redDeathMarkNumber++;
    }

    //remove 红方死亡点
    public void RedRemoveDeathMark()
    {
        redDeathMarkNumber--;
    }

    //触发蓝方死亡点
    public void BlueAddDeathMark()
    {
        blueDeathMarkNumber++;
    }

    public void BlueRemoveDeathMark()
    {
        blueDeathMarkNumber--;
    }
    #endregion

    #region 回合结束事件
    //蓝色方结束回合 --------------等待
    public void BlueWaitEndAnim()
    {
        // Shows blue's end-confirm prompt and tells the peer with a "forward"/"endAnim" cannon
        // message; the zero vectors carry no aim.
        blueEndConfirm.SetActive(true);
        NetSendCannonData("forward", "endAnim", Vector3.zero, Vector3.zero,Vector3.zero);
    }
    //蓝方结束回合 ---------------
    public void BlueEndAnim()
    {
        StartCoroutine(BlueEndAnimEvent());
    }
    /// <summary>
    /// Blue end sequence: the hurry prompt is hidden, then 0.5 s later the clock resets and the
    /// peer gets "launch"/"endAnim". After another 0.5 s the role's end animation plays, chosen by
    /// the converted role name, and props are cleared. Two seconds later every blue soldier,
    /// iterated over a copy, moves forward.
    /// </summary>
    IEnumerator BlueEndAnimEvent()
    {
        if (hurryObj.activeSelf)
            hurryObj.SetActive(false);
        blueEventEffect.SetActive(true);
        yield return new WaitForSeconds(0.5f);
            
        blueClock.Play("New State");
        blueEndConfirm.SetActive(false);

        NetSendCannonData("launch", "endAnim", Vector3.zero, Vector3.zero, Vector3.zero);


        yield return new WaitForSeconds(0.5f);


        blueEndObj.SetActive(true);
        blueEndAnim.Play("animation_endshow_" + GlobleData.ConversionName(GetGameData().blueRole.name));

        ClearProp();
        yield return new WaitForSeconds(2f);
        List<Soldier> lt = new List<Soldier>(blueSoldier);
        for (int i = 0; i < lt.Count; i++)
            lt[i].Forward();
    }
    //红方结束回合 ---- 等待
    public void RedWaitEndAnim()
    {
        // Red's prompt sends nothing to the network, unlike BlueWaitEndAnim.
        redEndConfirm.SetActive(true);

    }
    //红方结束回合 ---------------
    public void RedEndAnim()
    {
        StartCoroutine(RedEndAnimEvent());
    }

    /// <summary>
    /// Same timing as the blue sequence (0.5 s, 0.5 s, then 2 s before red soldiers move forward)
    /// but with no network message.
    /// </summary>
    IEnumerator RedEndAnimEvent()
    {
        while(true)
        {
            redEventEffect.SetActive(true);
            if (redEventEffect.activeSelf)
                break;
        }

        yield return new WaitForSeconds(0.5f);
        
        redClock.Play("New State");
        while (true)
        {
            redEndConfirm.SetActive(false);
            if (!redEndConfirm.activeSelf)
                break;
        }
        yield return new WaitForSeconds(0.5f);
        redEndObj.SetActive(true);
        redEndAnim.Play("animation_endshow_" + GlobleData.ConversionName(GetGameData().redRole.name));
        ClearProp();
        yield return new WaitForSeconds(2f);
        List<Soldier> lt = new List<Soldier>(redSoldier);
        for (int i = 0; i < lt.Count; i++)
            lt[i].Forward();
    }
    #endregion
    //用户点击
    public bool UserClik()
    {
        // True while the first touch has begun, moved or stayed still; false with no touches or
        // once it has ended or been cancelled. Mouse input is not read.
        if (Input.touchCount > 0)
        {
            Touch t = Input.touches[0];
            if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
            {
                return true;
            }
        }
        return false;
    }
    //蓝方小兵回合到
    public void BlueRoundStartEvent()
    {
        

        // If blue has a death mark, the turn waits for end confirmation; otherwise the blue cannon
        // is moved forward.
        if(BlueDeathMarkTrigger())
        {
            BlueWaitEndAnim();
        }
        else
        {
            bluecannon.Forward();
        }
        
    }

    public void BlueCheckSoldier()
    {
        // At blue's turn start each blue soldier runs CheckItself and each red soldier runs
        // ReplaceNorm; RedCheckSoldier does the reverse.
        for (int i = 0; i < blueSoldier.Count; i++)
        {
            blueSoldier[i].CheckItself();
        }
        for (int i = 0; i < redSoldier.Count; i++)
        {
            redSoldier[i].ReplaceNorm();
        }

    }

    //蓝方开始回合

    public void StartBlueRound()
    {
        // Refreshes the round labels, plays the blue turn banner and starts blue's clock before
        // the soldier checks.
        ShowRoundNumber();
        roundStarAnim.Play("BlueAnim");
        blueClock.Play("game_zhong");
        BlueCheckSoldier();
        

    }

    //蓝方回合时间结束
    public void BlueTimeOut()
    {
        // On timeout a marked blue side goes straight into its end sequence; otherwise the cannon
        // is stopped with no callback.
        if(BlueDeathMarkTrigger())
        {
            BlueEndAnim();
        }
        else
        {
            bluecannon.Stop(null);
        }
        
        
        if(GlobleData.computer == Computer.Computer_null)
        {
            // Online, the peer is told about the timeout with a "launch"/"timeOut" cannon message.
            NetSendCannonData("launch", "timeOut", Vector3.zero, Vector3.zero, Vector3.zero);
        }
        
    }

    //结束蓝方回合
    public void EndBlueRound()
    {
        // Resets blue's clock animation, adds half a round in computer mode and hides the hurry
        // prompt.
        blueClock.Play("New State");
        RoundStatistics();
        if(hurryObj.activeSelf)
        {
            hurryObj.SetActive(false);
        }
        
    }

    //蓝方计算
 
    public void BlueSettlement()
    {
        // The end snapshot is sent before EndBlueRound runs RoundStatistics, so its roundState is
        // the round that is closing.
        NetSendEndMsg(GetGameData().blueB.role);
        EndBlueRound();
    }





    public SoldierData AddSoldierData(Soldier a)
    {
        // A soldier outside -5..5 on x or y is removed with ErrorDie and gives no record.
        Vector3 stPos = a.GetPos();
        if (stPos.x < -5 || stPos.x > 5 || stPos.y < -5 || stPos.y > 5)
        {
            a.ErrorDie();
            return null;
        }
        SoldierData sd = new SoldierData();
        sd.id = (int)a.GetId();
        sd.number = a.GetNumber();
        // Coordinates are truncated toward zero by the int cast: 2.9 becomes 2 and -0.5 becomes 0.
        sd.x = (int)stPos.x;
        sd.y = (int)stPos.y;
        sd.z = (int)stPos.z;
        // hp and maxHp are filled in place through GetHp's ref parameters.
        a.GetHp(ref sd.hp, ref sd.maxHp);

        return sd;
    }

    //红方小兵回合到
    public void RedRoundStarEvent()
    {
        // In online mode this does nothing; red turns there are driven by the spawn and event
        // messages instead.
        if(GlobleData.computer == Computer.Computer_null)
        {
            return;
        }
        if (RedDeathMarkTrigger())
        {
            RedWaitEndAnim();
        }
        else
        {
            redcannon.Forward();
        }
    }
    //红方小兵回合到

    public void RedCheckSoldier()
    {
        for (int i = 0; i < redSoldier.Count; i++)
        {
            redSoldier[i].CheckItself();
        }
        for (int i = 0; i < blueSoldier.Count; i++)
        {
            blueSoldier[i].ReplaceNorm();
        }

    }
    //红方开始回合
    public void StartRedRound()
    {
        // Starts red's turn: banner and clock, blue base collider on, red base collider off, and
        // red's occlusion marker hidden.
        RedRoundPlayStartAnim();
        RedCollisionOpen();
        redOcclusion.SetActive(false);
    }

    public void RedRoundPlayStartAnim()
    {
        ShowRoundNumber();
        roundStarAnim.Play("RedAnim");
        redClock.Play("game_zhong");
        RedCheckSoldier();
    }

    //红方回合时间结束
    public void RedTimeOut()
    {
        
        // Only computer mode reacts here, with the same mark-or-stop choice as BlueTimeOut but
        // without a network message.
        if(GlobleData.computer!=Computer.Computer_null)
        {
            if (RedDeathMarkTrigger())
            {
                RedEndAnim();
            }
            else
            {
                redcannon.Stop(null);
            }
        }


    }
    //结束红方回合
    public void EndRedRound()
    {
        // Resets red's clock and adds half a round in computer mode.
        redClock.Play("New State");
        RoundStatistics();

    }

    //红方计算

    public void RedSettlement()
    {
        // As in BlueSettlement, the end message goes out before the round counter moves.
        NetSendEndMsg(GetGameData().redA.role);   
        EndRedRound();
    }

    public void CountDownEvent(Event et, float time)
    {
        StartCoroutine(CountDown(et, time));
    }

    IEnumerator CountDown(Event et, float time)
    {
        // Waits time seconds of scaled game time and then invokes et.
        yield return new WaitForSeconds(time);
        et();
    }
    IEnumerator EndEvent(Event et)
    {
        // One second before et runs, then two more before the game-over scene loads, giving the KO
        // effects time to show.
        yield return new WaitForSeconds(1);

        et();

        yield return new WaitForSeconds(2);
        SceneManager.LoadScene("Network_GameOver");
    }

    #region
    public void NetRedRoundSpwanHandler(string fd,Event et)
    {
        // Rebuilds the peer's spawn message locally. et runs only after the whole sequence,
        // roughly 0.6 s later.
        StartCoroutine(RedRoundSpwanHandler(fd, et));
    }
    IEnumerator RedRoundSpwanHandler(string fd,Event et)
    {
        // The peer's soldier counter and random order replace the local ones so numbering
        // continues in step.
        SpawnData dt = JsonMapper.ToObject<SpawnData>(fd);
        numbers = dt.currentNumber;
        randomList = dt.randomNumber;
        // Works on a copy so that soldier entries can be removed while dt.data is walked; whatever
        // remains in gol is treated as prop names.
        List<GameObj> gol = new List<GameObj>(dt.data);
        for (int i = 0; i < dt.data.Count; i++)
        {
            GameObj go = dt.data[i];
            if (go.name.Equals("Soldier"))
            {
                // Peer soldiers become blue soldiers here. x and y are negated and z is kept,
                // unlike Modify, which negates all three.
                blueSoldier.Add(NetSpawnSoldier(go.number,MxCamp.CAMP_BLUE,go.hp,go.maxHp,new Vector3(-(float)go.x,-(float)go.y,(float)go.z),GetGameData().blueRole,"BlueBulletCollider"));
                gol.Remove(go);
            }

        }
        // Moves every blue soldier forward, including the new ones, then after 0.5 s returns dead
        // objects to the pool and starts red's turn.
        List<Soldier> lt = new List<Soldier>(blueSoldier);
        for (int i = 0; i < lt.Count; i++)
            lt[i].Forward();
        yield return new WaitForSeconds(0.5f);
        SoldierRecovery();
        StartRedRound();
        for (int i = 0; i < gol.Count; i++)
        {
            GameObj go = gol[i];
            // Each remaining entry is spawned by its name at the mirrored position and tracked in
            // propList so that ClearProp can remove it.
            propList.Add(InstantiationPrefab(go.name,new Vector3(-(float)go.x,-(float)go.y,(float)go.z),Quaternion.identity));
        }
        yield return new WaitForSeconds(0.1f);   
        et();
    }
    #endregion
    public void DropLineEvent()
    {
        // Does nothing once the match is over. Otherwise it hides the back, hurry and repeat
        // prompts, parks the turn in wait, ends the match and shows the drop-line panel.
        if(machine.GetCurrentState().GetCurrentStateId() == 2)
        {
            return;
        }
        if (backObject.activeSelf)
            backObject.SetActive(false);
        if (hurryObj.activeSelf)
            hurryObj.SetActive(false);
        CloseDrop();
        SwitchWaitRound();
        EndGame();
        dropLine.SetActive(true);
    }
    #region Btn
    //初始化按钮监听事件
    void BtnInit()
    {
        // btnYes goes back to the menu, btnNo only plays a sound, and btnDone closes the drop-line
        // panel and awards blue the win.
        btnReturnHome.onClick.AddListener(BtnReturnHomeEvent);
        btnYes.onClick.AddListener(BtnYesEvent);
        btnNo.onClick.AddListener(NoEvent);
        btnDone.onClick.AddListener(BtnDoneEvent);
    }

    void NoEvent()
    {
        PlaySound(btnNormalAud);
    }
    void BtnReturnHomeEvent()
    {
        // Ignored while the drop-line panel is up; otherwise the hurry and repeat prompts are
        // hidden before the back dialog opens.
        if (dropLine.activeSelf)
            return;
        if (hurryObj.activeSelf)
            hurryObj.SetActive(false);
        if (dropObj.activeSelf)
            dropObj.SetActive(false);
        backObject.SetActive(true);
        PlaySound(btnReturnAud);
    }

    void BtnYesEvent()
    {
        PlaySound(btnNormalAud);
        backObject.SetActive(false);
        BackToMenu();
    }

    void BtnDoneEvent()
    {
        PlaySound(btnNormalAud);
        // After a disconnect this ends the match and runs the blue win sequence on this client,
        // which also sends the settlement report.
        dropLine.SetActive(false);
        EndGame();
        BlueWinKoShow();
    }
    void BackToMenu()
    {
        // Plays the back sound unless music is switched off, then clears the global mode and
        // online game data; GetGameData returns null from here on.
        if (!GlobleData.isCloseMusic)
            AudioSource.PlayClipAtPoint(backAud, Camera.main.transform.position, 0.3f);
        GlobleData.computer = Computer.Computer_null;
        GlobleData.onlineGame = null;
        StartCoroutine(DelayBackToMenu());
    }
    IEnumerator DelayBackToMenu()
    {
        //退出，发送信息，清除记录
        GameExit objg = new GameExit();
        // Tells the server this role has quit the room, then loads the menu 0.2 s later.
        // NetManager.instance must exist.
        objg.roleId = GlobleData.userData.roleId;
        NetManager.instance.SocketSend("quit_room_req", JsonMapper.ToJson(objg));

        yield return new WaitForSeconds(0.2f);


        SceneManager.LoadScene("Menu");
    }
    #endregion
    #endregion


    #region  
    // 将列表进行从大到小的排序
    public List<int> QueueList(List<int> list)
    {
        // Bubble sort that sorts the list in place into descending order and returns that same
        // list. Each pass carries the largest remaining value forward to position i, so [3, 9, 5]
        // becomes [9, 5, 3].
        for (int i = 0; i < list.Count - 1; i++)
        {
            // 从后向前两两比较相邻元素的值
            for (int j = list.Count - 1; j > i; j--)
            {
                if (list[j] > list[j - 1])
                {
                    //交换x和y的值
                    list[j] = list[j] + list[j - 1];
                    list[j - 1] = list[j] - list[j - 1];
                    list[j] = list[j] - list[j - 1];
                }
            }
        }
        return list;
    }
    #region

    /// <summary>
    /// 小兵初始化
    /// </summary>
    public void SoldierInit()
    {
        // Gets the pool and creates the soldier lists before the grid and spawn points are built.
        SoldierPoolInit();
        PosInit();
    }

    public List<SoldierData> GetSoldierData()
    {
        // Blue soldiers are read before red ones. When two soldiers share a number, the first is
        // kept and the later one is removed with ErrorDie; off-board soldiers are dropped by
        // AddSoldierData.
        Dictionary<int, SoldierData> dt = new  Dictionary<int, SoldierData>();
        for(int i=0;i< blueSoldier.Count;i++)
        {
            SoldierData obj = AddSoldierData(blueSoldier[i]);
            if (obj != null)
            {
                if(!dt.ContainsKey(obj.number))
                {
                    dt.Add(obj.number, obj);
                    
                }
                else
                {
                    blueSoldier[i].ErrorDie();
                }
                    
            }
                
        }
        for (int i=0;i<redSoldier.Count;i++)
        {
            SoldierData obj = AddSoldierData(redSoldier[i]);
            if (obj != null)
            {
                if(!dt.ContainsKey(obj.number))
                {
                    dt.Add(obj.number, obj);
                    
                }
                else
                {
                    redSoldier[i].ErrorDie();
                }
                   
            }
                
        }
        //排序
        List<int> np = new List<int>(dt.Keys);
        // Records are returned in descending soldier number order, so numbers 4, 7, 2 come out as
        // 7, 4, 2.
        List<int> num = QueueList(np);
        List<SoldierData> lt = new List<SoldierData>();
        for (int i = 0; i < num.Count; i++)
            lt.Add(dt[num[i]]);
        return lt;
    }    
    /// <summary>
    /// 联网模式生产小兵方法
    /// </summary>
    public Soldier NetSpawnSoldier(int number,MxCamp id,int hp,int maxHp,Vector3 pos,RoleImageData roleImageData,string layer)
    {
        // Builds a soldier at the given position from received data without touching numbers or
        // spawnData, so rebuilt soldiers are not sent again.
        GameObject sd = SpawnSoldierPrfab(pos);
        Brinofen.SmallSoldier obj = sd.GetComponent<Brinofen.SmallSoldier>();
        obj.SetSetting(id,number,maxHp,hp, roleImageData.putong,roleImageData.shouji,roleImageData.soldierNmBg,roleImageData.soldierMaxBg, layer);
        sd.transform.SetParent(army);
        obj.CheckItself();
        return obj;

    }
    /// <summary>
    /// Online blue turn: the red side spawns and the turn starts, then the spawn records are sent
    /// to the peer.
    /// </summary>
    public void BlueRound()
    {
        StartCoroutine(BlueRoundEvent());
    }
    public void ComputerBlueRound()
    {
        StartCoroutine(BlueRoundProphaseWork());
    }
    public void ComputerRedRound()
    {
        StartCoroutine(RedRoundProhaseWorlk());
    }
    /// <summary>
    /// At the start of red's turn the blue side gets new soldiers on its spawn row, every blue
    /// soldier moves forward, and after one second dead objects are recycled, red's turn starts and
    /// props are placed.
    /// </summary>
    IEnumerator RedRoundProhaseWorlk()
    {
        RedCollisionOpen();
        List<Soldier> sl = Spawn(MxCamp.CAMP_BLUE,GetGameData().blueRole,blueSpwanPoints, "BlueBulletCollider");
        for (int i = 0; i < sl.Count; i++)
            blueSoldier.Add(sl[i]);
        List<Soldier> lt = new List<Soldier>(blueSoldier);
        for (int i = 0; i < lt.Count; i++)
            lt[i].Forward();
        yield return new WaitForSeconds(1f);
        SoldierRecovery();
        StartRedRound();
        OnlineModelSpwanProp();
        redOcclusion.SetActive(false);
    }
    /// <summary>
    /// Mirror for blue's turn: red spawns on its row, red soldiers move forward, and after one
    /// second blue's turn starts and props are placed.
    /// </summary>
    IEnumerator BlueRoundProphaseWork()
    {
        BlueCollisionOpen();
        List<Soldier> sl = Spawn(MxCamp.CAMP_RED,GetGameData().redRole,redSpwanPoints, "RedBulletCollider");
        for (int i = 0; i < sl.Count; i++)
        {
            redSoldier.Add(sl[i]);
        }
        List<Soldier> lt = new List<Soldier>(redSoldier);
        for (int i = 0; i < lt.Count; i++)
            lt[i].Forward();
        yield return new WaitForSeconds(1f);
        SoldierRecovery();
        StartBlueRound();
        OnlineModelSpwanProp();
        blueOcclusion.SetActive(false);
    }
    IEnumerator BlueRoundEvent()
    {
       // The spawn message is sent only after the prophase coroutine finishes, so it holds both
       // the soldiers and the props recorded in spawnData; the list is cleared afterwards for the
       // next turn.
       yield return StartCoroutine(BlueRoundProphaseWork());
        NetSendSpwanMsg(GetGameData().blueB.role);
        spawnData.Clear();
        yield return null;
    }
    public List<Vector3> GetAllSoldierPos()
    {
        // Red positions are listed before blue ones; GetAllSoldier uses the same order for the
        // soldiers themselves.
        List<Vector3> data = new List<Vector3>();
        for (int i = 0; i < redSoldier.Count; i++)
            data.Add(redSoldier[i].GetPos());
        for (int i = 0; i < blueSoldier.Count; i++)
            data.Add(blueSoldier[i].GetPos());
        return data;
    }

    public List<Soldier> GetAllSoldier()
    {
        List<Soldier> data = new List<Soldier>();
        for (int i = 0; i < redSoldier.Count; i++)
            data.Add(redSoldier[i]);
        for (int i = 0; i < blueSoldier.Count; i++)
            data.Add(blueSoldier[i]);
        return data;
    }



    public List<Vector2> GetVacancy()
    {
        // Free cells are the grid cells minus soldier positions. The Vector2 match is exact, and
        // List.Remove drops only the first equal entry.
        List<Vector3> soldiers = GetAllSoldierPos();
        List<Vector2> points = new List<Vector2>(mapPoints);
        for(int i=0;i<soldiers.Count;i++)
        {
            Vector3 pos = soldiers[i];
            points.Remove(new Vector2(pos.x, pos.y));

        }
        return points;
    }

    public void SoldierPoolInit()
    {
        //获取对象池方块池
        spawnPool = PathologicalGames.PoolManager.Pools["GameObj"];
        //初始化红方列表
        redSoldier = new List<Soldier>();
        //初始化蓝方列表
        blueSoldier = new List<Soldier>();

       
    }
    //联网模式下的数据初始化
    public void OnLineDataHandler()
    {
        // Online mode reads the starting extra rounds from the global data, overriding the
        // inspector value.
        extraRound = GlobleData.GetPoolInitRound();
    }

    /// <summary>
    /// 方块位置初始化
    /// </summary>
    public void PosInit()
    {
        //初始化地图上可用的点
        mapPoints = new List<Vector2>();

        //已经被使用的点
        usePoints = new List<Vector2>();

        //初始化出兵位置点列表
        blueSpwanPoints = new List<Vector2>();

        //初始化出兵位置点列表
        redSpwanPoints = new List<Vector2>();

        //计算一共有那些点可以出兵生兵
        for (int i = -3; i < 4; i++)
        {
            // Builds the 7x7 playing grid of 49 cells, with x and y each from -3 to 3.
            for (int j = -3; j < 4; j++)
            {
                mapPoints.Add(new Vector2(i, j));
            }
            // Each column also gets one spawn cell per side, giving 7 each, so spawn index i sits
            // at x = i - 3.
            blueSpwanPoints.Add(new Vector2(i, -4));
            redSpwanPoints.Add(new Vector2(i, 4));
        }
        // A fresh list of pending dead objects is created with the grid.
        dieSoldier = new List<GameObject>();

    }
    public void SoldierRecovery()
    {
        // Despawns from a copy so that entries can be removed while iterating, and repeats until
        // the list stays empty in case entries were added during despawning.
        while (true)
        {
            List<GameObject> dlist = new List<GameObject>(dieSoldier);
            for (int i = 0; i < dlist.Count; i++)
            {
                GameObject go = dlist[i];
                RecoveryPrefab(go.transform);
                dieSoldier.Remove(go);
            }
            if (dieSoldier.Count == 0)
                break;
        }

    }
    public void RedSoldierRecovery(Soldier soldier,GameObject obj)
    {
        // The object is queued only while the soldier is still listed, so a second call for the
        // same soldier does not queue it twice.
        if(redSoldier.Contains(soldier))
        {
            redSoldier.Remove(soldier);
            dieSoldier.Add(obj);
        }
    }
    public void BlueSoldierRecovery(Soldier soldier, GameObject obj)
    {
        if (blueSoldier.Contains(soldier))
        {
            blueSoldier.Remove(soldier);
            dieSoldier.Add(obj);
        }
    }
    //单人死亡禁区功能
    public List<int> JudgeBluePressure()
    {
        // Returns the x column of every blue soldier on the y = 3 row.
        List<int> vList = new List<int>();
        for(int i=0;i< blueSoldier.Count;i++)
        {
            if(blueSoldier[i].GetPos().y==3)
            {
                vList.Add((int)blueSoldier[i].GetPos().x);
            }
        }
        return vList;
    }

    #region
    //生成小兵
    public List<Soldier> Spawn(MxCamp troopNumber,RoleImageData data, List<Vector2> SpwanPoints,string layer)
    {
        try
        {
            //获取小兵数量
            int spwanNumber = GetSoldierNumber();
            List<int> rlist = new List<int>();

            // In computer mode on GoldSite.Zreo, red spawns avoid the columns where blue soldiers
            // sit on y = 3 whenever possible.
            if (GlobleData.siteNumber == GoldSite.Zreo && GlobleData.computer != Computer.Computer_null && troopNumber == MxCamp.CAMP_RED)
            {
                List<int> vList = JudgeBluePressure();
                if(vList.Count>0)
                {
                    List<int> nList = new List<int>();
                    // Example: blue on y = 3 at x = 0 and x = 2 leaves columns -3, -2, -1, 1, 3,
                    // which map to spawn indices 0, 1, 2, 4, 6.
                    for(int i=-3;i<4;i++)
                    {
                        if(!vList.Contains(i))
                        {
                            nList.Add(i);
                        }
                    }
                    List<int> nsList = new List<int>();
                    for(int i=0;i<SpwanPoints.Count;i++)
                    {
                        if(nList.Contains((int)SpwanPoints[i].x))
                        {
                            
                            nsList.Add(i);
                        }
                    }
                    // With enough free columns, distinct indices are drawn from them; otherwise
                    // every free column is used and the rest are drawn from the blocked columns.
                    if(nsList.Count>=spwanNumber)
                    {
                        List<int> random = GetRandomValue(0, nsList.Count, spwanNumber);
                        
                        for(int i=0;i<random.Count;i++)
                        {
                            rlist.Add(nsList[random[i]]);
                        }
                    }
                    else
                    {
                        rlist = nsList;
                        List<int> random = GetRandomValue(0, vList.Count, spwanNumber - nsList.Count);
                        for(int i=0;i< random.Count;i++)
                        {
                            // Each blocked column is turned back into its spawn index by matching
                            // x.
                            rlist.Add(SpwanPoints.FindIndex(p => (int)p.x == vList[random[i]]));
                        }

                    }
                }
                else
                {
                    rlist = GetRandomValue(0, SpwanPoints.Count, spwanNumber);
                }
            }
            else
            {
                // In every other case, distinct random spawn indices are drawn from the full row.
                rlist = GetRandomValue(0, SpwanPoints.Count, spwanNumber);
            }
            List<Soldier> ld = new List<Soldier>();
            for (int i = 0; i < rlist.Count; i++)
            {

                #region
                // Incremented before use, so a counter of 0 gives the first soldier number 1.
                numbers++;
                int hp = 0;
                int maxHp = 0;
                if(GlobleData.siteNumber == GoldSite.Zreo && troopNumber == MxCamp.CAMP_RED)
                {
                    // GetSoldierHp(...) / 2 is integer division before Ceil, so a value of 5 gives
                    // 2 and hp becomes 3. maxHp halves the round total: round 3, extra 2 and power
                    // 4 give ceil(2.5 × 4) = 10.
                    hp = (int)Mathf.Ceil(GetSoldierHp(troopNumber) / 2) + 1;
                    maxHp = (int)Mathf.Ceil((currentRoundNumber+extraRound) / 2f * maxPowerOfRound);
                }
                else
                {
                    hp = GetSoldierHp(troopNumber);
                    // Example: round 2, extra 1 and power 4 give maxHp 12, while hp is the round
                    // total times the rolled multiplier.
                    maxHp = (currentRoundNumber + extraRound) * maxPowerOfRound;
                }
                Vector3 pst = SpwanPoints[rlist[i]];
                GameObject obj = SpawnSoldierPrfab(pst);
                Brinofen.SmallSoldier component = obj.GetComponent<Brinofen.SmallSoldier>();
                component.SetSetting(troopNumber, numbers, maxHp, hp, data.putong, data.shouji,data.soldierNmBg, data.soldierMaxBg, layer);
                obj.transform.SetParent(army);

                ld.Add(component);
                component.CheckItself();
                //如果是本地的话，进入判断
                if (spawnData != null)
                {


                    // The soldier is recorded with its number, hit points and spawn position so
                    // the peer can rebuild it.
                    GameObj go = new GameObj();
                    go.number = numbers;
                    go.hp = hp;
                    go.maxHp = maxHp;
                    go.name = "Soldier";
                    go.x = pst.x;
                    go.y = pst.y;
                    go.z = pst.z;



                    spawnData.Add(go);
                }
                #endregion
            }
            return ld;
        }
        catch (Exception ex)
        {

            // A failure is logged and null is returned, so callers receive no list at all.
            Debug.LogError("生产小兵错误：" + ex);
            return null;
        }
    }

    /// <summary>
    /// 获得几个不重复的随机值
    /// </summary>
    /// <param name="min">最小值</param>
    /// <param name="max">最大值</param>
    /// <param name="number">需求值个数</param>
    List<int> GetRandomValue(int min, int max, int number)
    {
        // Collects distinct integers in [min, max) by rejecting repeats. number must not exceed
        // max - min, or the loop cannot finish. Example: (0, 7, 3) can return [4, 0, 6].
        List<int> vList = new List<int>();

        while (vList.Count < number)
        {
            int index = UnityEngine.Random.Range(min, max);

            if (vList.Contains(index))
            {
                continue;
            }

            vList.Add(index);

        }
        return vList;
    }
    #endregion
    //获得小兵的血量
    public int GetSoldierHp(MxCamp troopNumber)
    {
        int hp = 0;
        // Rolls 0-99 against cumulative thresholds and multiplies the base of round plus
        // extraRound by 1 to 4.
        int index = UnityEngine.Random.Range(0, 100);
        //机器人模式专有血量
        float sp = 0;
        float dp = 0;
        float tp = 0;
        float qp = 0;
        if(GlobleData.siteNumber == GoldSite.Zreo && troopNumber == MxCamp.CAMP_RED)
        {
            // In this red branch only sp is non-zero, so every later threshold equals sp × 100 and
            // any roll yields the base value.
            sp = (singlePowerProbability + triblePowerProbability + doublePowerProbability);
            dp = 0;
            tp = 0;
            qp = 0;
        }
        else
        {
            sp = singlePowerProbability;
            dp = doublePowerProbability;
            tp = triblePowerProbability;
            qp = quadraPowerProbability;
        }
        

        // Example: probabilities 0.5, 0.3, 0.1, 0.1 and base 4; a roll of 62 fails < 50, passes <
        // 80 and returns 8.
        if (index < sp * 100)
        {
            hp = (currentRoundNumber+extraRound);
        }
        else if (index < ((sp+dp) * 100))
        {
            hp = (currentRoundNumber + extraRound) * 2;
        }
        else if (index < ((sp+dp+tp) * 100))
        {
            hp = (currentRoundNumber + extraRound) * 3;
        }
        else if (index < ((sp + dp + tp+qp) * 100))
        {
            hp = (currentRoundNumber + extraRound) * 4;
        }
        else
        {
            hp = (currentRoundNumber + extraRound);
        }
        return hp;
    }
    public int GetSoldierNumber()
    {
        int number = 0;
        int index = UnityEngine.Random.Range(0, 100);
        // Example: probabilities 0.4, 0.3, 0.2, 0.1 give thresholds 40, 70, 90 and 100, so a roll
        // of 85 spawns 3.
        if (index < (singleProbability * 100))
        {
            number = 1;
        }
        else if (index < ((singleProbability + doubleProbability) * 100))
        {
            number = 2;
        }
        else if (index < ((singleProbability + doubleProbability + tribleProbability) * 100))
        {
            number = 3;
        }
        else if (index < ((singleProbability + doubleProbability + tribleProbability + quadraProbability) * 100))
        {
            number = 4;
        }
        else
        {
            number = 1;
        }
        return number;

    }

    //生成小兵预制体
    public GameObject SpawnSoldierPrfab(Vector3 pos)
    {
        // Soldiers are spawned from the pool entry named "Solder".
        return InstantiationPrefab("Solder", pos, Quaternion.identity);
    }
    //生成丰收道具
    public GameObject SpawnFocusingPrfab(Vector3 pos)
    {
        // istrigger is shared with SpawnBlastPrfab, so only one of the two effects can spawn
        // within 3 seconds; a blocked call returns null. The effect goes back to the pool after
        // 0.5 s.
        if (istrigger)
            return null;
        istrigger = true;
        CountDownEvent(
            () =>
            {
                istrigger = false;
            }, 3);
        GameObject obj = InstantiationPrefab("shengfu_texie_002", pos, Quaternion.identity);
        RecoveryPrefab(obj.transform, 0.5f);
        return obj;
    }
    /// <summary>
    /// Cleared 3 seconds after being set, through CountDownEvent.
    /// </summary>
    private bool istrigger = false;
    //生成爆炸道具
    public GameObject SpawnBlastPrfab(Vector3 pos)
    {
        if (istrigger)
            return null;
        istrigger = true;
        CountDownEvent(
            () =>
            {
                istrigger = false;
            }, 3);
        GameObject obj = InstantiationPrefab("zongbu_baozha", pos, Quaternion.identity);
        RecoveryPrefab(obj.transform, 1f);
        return obj;
    }

    //生成子弹预制体
    public GameObject SpawnBullet(Vector3 pos)
    {

        // Bullets are parented under armory, while soldiers go under army.
        return InstantiationPrefab("Bullet", pos, Quaternion.identity, armory);
    }

    public void RecoveryPrefab(Transform obj)
    {
        // The timed overload lets the pool despawn the object after a delay, as the effect
        // spawners use.
        spawnPool.Despawn(obj);
    }

    public void RecoveryPrefab(Transform obj, float time)
    {
        spawnPool.Despawn(obj, time);
    }

    public GameObject InstantiationPrefab(string name, Transform parent)
    {
        // These overloads are the only spawn paths in this class; each returns the spawned
        // object's GameObject.
        return spawnPool.Spawn(name, parent).gameObject;
    }

    public GameObject InstantiationPrefab(string name)
    {
        return spawnPool.Spawn(name).gameObject;
    }

    public GameObject InstantiationPrefab(string name, Vector3 pos, Quaternion quaternion)
    {
        return spawnPool.Spawn(name, pos, quaternion).gameObject;
    }

    public GameObject InstantiationPrefab(string name, Vector3 pos, Quaternion quaternion, Transform parent)
    {
        return spawnPool.Spawn(name, pos, quaternion, parent).gameObject;
    }

    public GameObject SpawnAddBulletPrfab(string name,Vector3 pos)
    {
        return InstantiationPrefab(name, pos, Quaternion.identity);
    }

    public int GetRedBulletNumber()
    {
        return redBulletNumber;
    }
    public int GetBlueBulletNumber()
    {
        return blueBulletNumber;
    }

    public void SetRedBulletNumber(int number)
    {
        // Unlike the Add methods, this setter refreshes the label at once.
        redBulletNumber = number;
        redBulletText.text = "x"+redBulletNumber;
    }

    public void AddRedBulletNumber()
    {
        // Shows a +1 effect at a fixed position, returns it to the pool after 0.5 s and raises the
        // counter without updating the label; ShowRedBulletNumber does that.
        GameObject obj= InstantiationPrefab("PF_paodan_+1_hong", new Vector2(3.1f, 4.7f), Quaternion.identity);
        RecoveryPrefab(obj.transform,0.5f);
        redBulletNumber++;
    }
    public void AddBlueBulletNumber()
    {
        GameObject obj = InstantiationPrefab("PF_paodan_+1_lan", new Vector2(2.4f, -4.6f), Quaternion.identity);
        RecoveryPrefab(obj.transform,0.5f);
        blueBulletNumber++;
    }

    public void ShowRedBulletNumber()
    {
        redBulletText.text = "x" + redBulletNumber;
    }

    public void ShowBlueBulletNumber()
    {
        blueBulletText.text = "x" + blueBulletNumber;

    }
    public void RandomSoldier(List<Soldier> s)
    {
        // Draws from a shrinking copy so each soldier number is appended exactly once, giving a
        // random permutation: numbers 5, 8, 9 might be added as 8, 5, 9. randomList is not cleared
        // here.
        List<Soldier> ls = new List<Soldier>(s);
        for(int i=0;i<s.Count;i++)
        {
            int number= UnityEngine.Random.Range(0,ls.Count);
            Soldier l = ls[number];
            randomList.Add(l.GetNumber());
            ls.Remove(l);
            
        }
    }
    public void OnlineModelSpwanProp()
    {
        // Up to three props are tried per turn in a fixed order, each with its own probability.
        // Each placed prop removes its cell from lv, so no two props share a cell.
        List<Vector2> lv = GetVacancy();
        int cdt = GlobleData.ObjTagat();
        int number = 0;
        if(number<3)
            SpwanAddProp("BulletProp", addBulletProbability, lv, ref number);
        if(cdt<tenProbability.Count&&number < 3)
            SpwanAddProp("TenLaserProp", tenProbability[cdt], lv, ref number);
        if (cdt < randomProbability.Count && number < 3)
            SpwanAddProp("RandomHurtProp", randomProbability[cdt], lv, ref number);
        if (cdt < nineProbability.Count && number < 3)
            SpwanAddProp("NineLaserProp", nineProbability[cdt], lv, ref number);
        if (cdt < divisionProbability.Count && number < 3)
            SpwanAddProp("DivisionProp", divisionProbability[cdt], lv, ref number);
        if (cdt < razer1Probability.Count && number < 3)
            SpwanAddProp("Vertical_Laser", razer1Probability[cdt], lv, ref number);
        if (cdt < razer0Probability.Count && number < 3)
            SpwanAddProp("Horizontal_Laser", razer0Probability[cdt], lv, ref number);
        
        // During blue's turn red's soldier order is shuffled; during red's turn blue's is shuffled
        // only in computer mode.
        switch (machineRound.GetCurrentState().GetCurrentStateId())
        {
            case 2:
                RandomSoldier(redSoldier);
                break;
            case 1:
                if (GlobleData.computer != Computer.Computer_null)
                    RandomSoldier(blueSoldier);
                break;
        }
    }
    /// <summary>
    /// 清理道具
    /// </summary>
    public void ClearProp()
    {
        try
        {
            // Despawns from a copy of propList so entries can be removed while iterating, then
            // clears randomList. Errors are logged instead of being thrown.
            List<GameObject> ls = new List<GameObject>(propList);
            for (int i = 0; i < ls.Count; i++)
            {
                GameObject obj = ls[i];
                RecoveryPrefab(obj.transform);
                propList.Remove(obj);
            }
            randomList.Clear();
        }
    catch(Exception ex)
        {
            Debug.LogError("清理道具有错误"+ex);
        }
        
    }
    private List<Vector2> SpawnProp()
    {
        List<Vector2> ld = new List<Vector2>();
        for (int i = 0; i < mapPoints.Count; i++)
        {
            // Keeps the grid cells where a 0.5 × 0.5 box overlaps no 2D collider.
            Collider2D[] cs = Physics2D.OverlapBoxAll(mapPoints[i], new Vector2(0.5f, 0.5f), 0);
            if (cs.Length == 0)
            {
                ld.Add(mapPoints[i]);
            }
        }
        return ld;
    }
    private void SpwanAddProp(string name,float spwanProbability,List<Vector2> propPoint,ref int number)
    {
        // An empty cell list skips the roll altogether.
        if(propPoint.Count<=0)
        {
            return;
        }
        int spwanindex = UnityEngine.Random.Range(0, 100);

        // Rolls 0-99: a probability of 0.25 places the prop on rolls 0-24. On success a random
        // free cell is taken, the prop is tracked and counted, and it is recorded for the peer at
        // z = 0.
        if (spwanindex < spwanProbability * 100)
        {
            int index = UnityEngine.Random.Range(0, propPoint.Count);
            Vector3 pos = propPoint[index];
            propPoint.Remove(pos);
            propList.Add(InstantiationPrefab(name,pos,Quaternion.identity));
            number++;
            if (spawnData != null)
            {


                GameObj go = new GameObj();
                go.name = name;
                go.x = pos.x;
                go.y = pos.y;
                go.z = 0;
                spawnData.Add(go);
            }
        }
    }
    #endregion
    #endregion
    #region 游戏使用的碰撞体开关
    //红方攻击模式
    public void RedCollisionOpen()
    {
        // Red's attack mode: only the blue base collider is active; BlueCollisionOpen does the
        // reverse.
        blueBase.GetComponent<BoxCollider2D>().enabled = true;
        redBase.GetComponent<BoxCollider2D>().enabled = false;
    }

    public void BlueCollisionOpen()
    {
        blueBase.GetComponent<BoxCollider2D>().enabled = false;
        redBase.GetComponent<BoxCollider2D>().enabled = true;
    }
    #endregion
   

    public OnlineGameData GetGameData()
    {
        // Every role, id and loadout lookup reads the global online game data, which is null after
        // BackToMenu.
        return GlobleData.onlineGame;
    }
    public void LoadGameData()
    {
        // Fills each camp's character images, soldier sprites and both soldier backgrounds, then
        // stores them as redRole and blueRole on the online game data for spawning and the end
        // animations.
        RoleImageData red = new RoleImageData();
        GlobleData.GetCharacter(Camp.Red, ref red.name, ref red.normal, ref red.combo, ref red.dangerous, ref red.success);
        
        GlobleData.GetXiaobing(Camp.Red, ref red.putong, ref red.shouji);
        red.soldierNmBg = GlobleData.LoadSprite("bg_red_pt");
        red.soldierMaxBg = GlobleData.LoadSprite("bg_red_max");
        RoleImageData blue = new RoleImageData();
        GlobleData.GetCharacter(Camp.Blue, ref blue.name, ref blue.normal, ref blue.combo, ref blue.dangerous, ref blue.success);

        GlobleData.GetXiaobing(Camp.Blue, ref blue.putong, ref blue.shouji);
        blue.soldierNmBg = GlobleData.LoadSprite("bg_blue_pt");
        blue.soldierMaxBg = GlobleData.LoadSprite("bg_blue_max");
        GlobleData.onlineGame.redRole = red;
        GlobleData.onlineGame.blueRole = blue;

    }



}
