/*
 * Drives a ranking screen with four boards: league, national, global weekly gold and endless. Each
 * board is fed by paged "rank" socket responses. Awake subscribes to "rank_rsp". Start requests
 * the global board, and each tab button requests its own board once. Every request hooks that
 * board's RankState checks onto two events that Update fires each frame. Each response is parsed,
 * routed to its board and appended packet by packet until every packet has arrived, which marks
 * the board finished. Update then handles timeouts, draws each finished board once and refreshes
 * the player's own rank panel for the open tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using System;
using System.IO;

/// <summary>
/// 排行榜功能
/// </summary>
public class NewRank : MonoBehaviour,IRecieveFromServer
{
    #region VariableDeclaration
    #region Global

    /// <summary>
    /// Log buffer; SetLog appends each new entry after a newline.
    /// </summary>
    string strLog = "Rank开始Same";
    #endregion

    #region Rank_Rk_Gb
    int temp = 1;
    bool tagTemp = true;
    #endregion

    #region Various DataType State
    List<RankingListData> listData_Rk_Lg = new List<RankingListData>();
    List<RankingListData> listData_Rk_Nt = new List<RankingListData>();
    List<RankingListData> listData_Rk_Gb = new List<RankingListData>();
    List<RankingListData> listData_Ed_Gb = new List<RankingListData>();

    /// <summary>
    /// One RankState per board, built in Start. It holds that board's received rows, packet
    /// counter, progress flags and UI objects, and is the unit passed to every send, draw, timeout
    /// and reset step.
    /// </summary>
    RankState Rank_Rk_Lg;
    RankState Rank_Rk_Nt;
    RankState Rank_Rk_Gb;
    RankState Rank_Ed_Gb;

    /// <summary>
    /// blRankings and blEndless say which mode tab is open; every tab handler sets them opposite to
    /// each other, and BtnGlobalEvent branches on them.
    /// </summary>
    bool blRankings = true;

    /// <summary>
    /// Together with blLeague and blNational, marks which scope is open; DrawAll uses these flags
    /// to decide whether a board that just finished should refresh the self panel.
    /// </summary>
    bool blGlobal = true;

    bool blSendRankings = true;

    bool blSendLeague = true;

    bool blSendNational = true;

    bool blSendEndless = true;

    enuRanklist curRankState = enuRanklist.goldPerWeek;

    /// <summary>
    /// Holds the current player's 1-based rank on each board, written by GetSelfRankMsg while rows
    /// are drawn and read back by GetRankNum.
    /// </summary>
    RankSelfData sd;
    #endregion

    #region RankPic参考物体
    /// <summary>
    /// Picture roots per board, handed to the RankState constructors in Start.
    /// </summary>
    public GameObject objRank_Rk_LgPic;
    public GameObject objRank_Rk_NtPic;
    public GameObject objRank_Rk_GbPic;
    public GameObject objRank_Ed_GbPic;
    #endregion

    #region RankItem参考物体
    /// <summary>
    /// Item containers per board, also passed to the RankState constructors.
    /// </summary>
    public GameObject objRank_Rk_LgItems;
    public GameObject objRank_Rk_NtItems;
    public GameObject objRank_Rk_GbItems;
    public GameObject objRank_Ed_GbItems;
    #endregion

    #region 排行榜实例化预制体
    /// <summary>
    /// Row prefab; DrawItem creates one copy per ranking entry and finds its children by name
    /// ("1th_pic", "2th_pic", "3th_pic", "TH", "gold_pic", "crash_pionts", "lv_num", "ID_TXT",
    /// "touxiang"), so those names must exist in it.
    /// </summary>
    public GameObject prfRankItem;
    #endregion

    #region 切换按钮显示
    public Button btnRankings;
    public Button btnLeague;
    public Button btnNational;
    public Button btnGlobal;
    public Button btnEndless;
    #endregion



    #region NEWRank参考系
    bool blLeague;
    bool blNational;
    bool blEndless;

    List<bool> listBlButton;
    List<GameObject> listPositionPic;
    public Animator btnAnim;

    /// <summary>
    /// 帮助按钮GUI
    /// </summary>
    public GameObject objHelp;
    /// <summary>
    /// 从按钮获取第几个排行榜的状态枚举
    /// </summary>
    enuRanklist tagEnumRk;

    /// <summary>
    /// 自身排行榜数据实例化预制件
    /// </summary>
    public GameObject objPrefSelf;

    /// <summary>
    /// 第一名参考
    /// </summary>
    public GameObject objFirsht;
    /// <summary>
    /// 第二名参考
    /// </summary>
    public GameObject objSecond;
    /// <summary>
    /// 第三名参考
    /// </summary>
    public GameObject objThird;
    /// <summary>
    /// 第四名及以后参考
    /// </summary>
    public GameObject objFourthAndHigher;

    /// <summary>
    /// Self-panel gold display; its first child holds the Text that SetSelfRankMsg fills with the
    /// abbreviated weekly gold.
    /// </summary>
    public Transform tfSelfGold;

    /// <summary>
    /// Self-panel score Text, shown instead of the gold display on the endless tab.
    /// </summary>
    public Transform tfSelfCrashPoints;
    /// <summary>
    /// 自身等级数量
    /// </summary>
    public Text txSelfLvNum;
    /// <summary>
    /// 自身ID
    /// </summary>
    public Text txID;
    /// <summary>
    /// ID头像
    /// </summary>
    public Image ImgIDPhoto;

    /// <summary>
    /// Loading indicators per board, passed into the RankState constructors.
    /// </summary>
    public GameObject objRk_Lg_loading;
    public GameObject objRk_Nt_loading;
    public GameObject objRk_Gb_loading;
    public GameObject objEd_Gb_loading;
    /// <summary>
    /// 重连按钮
    /// </summary>
    public GameObject objRk_Lg_ImgReconnect;
    /// <summary>
    /// Reconnect images per board, also passed to RankState.
    /// </summary>
    public GameObject objRk_Nt_ImgReconnect;
    public GameObject objRk_Gb_ImgReconnect;
    public GameObject objEd_Gb_ImgReconnect;

    /// <summary>
    /// 第一次进入
    /// </summary>
    bool firstIn = true;

    #endregion
    #endregion

    /// <summary>
    /// Per-frame checks for every board with a request in flight. ButtonSend, TestSend and
    /// BtnResetRecheckDetail add a board's CheckFirstGetDetail and CheckTimeout. WriteRkList
    /// removes the first-get check on the first packet, and SolveTimeouDetail removes both once the
    /// board finishes or times out. Removing a handler that is not attached is a no-op in C#.
    /// </summary>
    public event CheckFirstGetHandler checkFirstGetEvent;
    public event CheckTimeoutHandler checkTimeoutEvent;

    private void Awake()
    {
        // Registered in Awake so the handler is in place before Start sends the first request.
        NetManager.instance.RegisterFromServer(this, "rank_rsp");
    }

    void Start()
    {
        Rank_Rk_Lg = new RankState("Rank_Rk_Lg", objRank_Rk_LgPic, objRank_Rk_LgItems, enuRanklist.leagueGoldPerWeek, objRk_Lg_loading, objRk_Lg_ImgReconnect);
        Rank_Rk_Nt = new RankState("Rank_Rk_Nt", objRank_Rk_NtPic, objRank_Rk_NtItems, enuRanklist.nationalGoldPerWeek, objRk_Nt_loading, objRk_Nt_ImgReconnect);
        Rank_Rk_Gb = new RankState("Rank_Rk_Gb", objRank_Rk_GbPic, objRank_Rk_GbItems, enuRanklist.goldPerWeek, objRk_Gb_loading, objRk_Gb_ImgReconnect);
        Rank_Ed_Gb = new RankState("Rank_Ed_Gb", objRank_Ed_GbPic, objRank_Ed_GbItems, enuRanklist.endlessWeek, objEd_Gb_loading, objEd_Gb_ImgReconnect);

        sd = new RankSelfData();

        Init();
        TestSend();

    }

    /// <summary>
    /// Order each frame: settle finished or timed-out boards, run the attached checks, then draw
    /// anything newly finished.
    /// </summary>
    void Update()
    {
        SolveTimeout();
        if (checkFirstGetEvent != null)
        {
            checkFirstGetEvent();
        }
        if (checkTimeoutEvent != null)
        {
            checkTimeoutEvent();
        }
        DrawAll();
    }

    private void OnDestroy()
    {
        // Unregisters so NetManager stops routing "rank_rsp" bodies to a destroyed component.
        NetManager.instance.DeleteFromServer(this, "rank_rsp");
    }
    #region Event
    private void OnGUI()
    {
        GUIStyle redText = new GUIStyle();
        redText.normal.background = null;    //设置背景填充  
        redText.normal.textColor = new Color(1, 0, 0);   //设置字体颜色  
        redText.fontSize = 10;       //字体大小  
    }
    /// <summary>
    /// 发送测试报文
    /// </summary>
    void TestSend()
    {
        // Requests the global weekly gold board at startup, so it is already loading before any
        // tab is clicked.
        RankingWoldMessage m = new RankingWoldMessage();
        m.rankType = enuRanklist.goldPerWeek.ToString();
        NetManager.instance.SocketSend("rank", JsonMapper.ToJson(m));
        checkFirstGetEvent += Rank_Rk_Gb.CheckFirstGetDetail;
        checkTimeoutEvent += Rank_Rk_Gb.CheckTimeout;
        // blFirstSend is left false, so the first ButtonSend on this board still sends a request
        // and attaches the checks once more.
        Rank_Rk_Gb.blFirstSend = false;
    }

    void Init()
    {
        btnRankings.onClick.AddListener(BtnRankingsEvent);
        btnLeague.onClick.AddListener(BtnLeagueEvent);
        btnNational.onClick.AddListener(BtnNationalEvent);
        btnGlobal.onClick.AddListener(BtnGlobalEvent);
        btnEndless.onClick.AddListener(BtnEndlessEvent);
    }
    /// <summary>
    /// 按钮：积分榜(当天))
    /// </summary>
    public void BtnRankingsEvent()
    {
        // Help is shown on the ranking tabs and hidden on the endless tab.
        objHelp.SetActive(true);

        btnAnim.Play("Rankings_Global");
        blRankings = true;
        blEndless = false;
        blLeague = false;
        blNational = false;
        blGlobal = true;

        // Swaps the endless picture for the global one; the league and national pictures are not
        // changed here.
        Rank_Ed_Gb.objDrawPosition_Pic.SetActive(false);
        Rank_Rk_Gb.objDrawPosition_Pic.SetActive(true);
        ButtonSend(Rank_Rk_Gb);
        SetSelfRankMsg(Rank_Rk_Gb);
        // SetSelfRankMsg returns early for an unfinished board without touching the score
        // displays, so the gold display is switched on here instead.
        if (!Rank_Rk_Gb.blFinished)
        {
            tfSelfCrashPoints.gameObject.SetActive(false);
            tfSelfGold.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 按钮：无尽模式(当天)
    /// </summary>
    public void BtnEndlessEvent()
    {
        objHelp.SetActive(false);
        btnAnim.Play("Endless-Global");
        Rank_Ed_Gb.objDrawPosition_Pic.SetActive(true);
        blRankings = false;
        blEndless = true;
        blLeague = false;
        blNational = false;
        blGlobal = true;

        ButtonSend(Rank_Ed_Gb);

        SetSelfRankMsg(Rank_Ed_Gb);
        // Same fallback as the ranking tab, but it shows the score display instead of gold while
        // the board is still loading.
        if (!Rank_Ed_Gb.blFinished)
        {
            tfSelfGold.gameObject.SetActive(false);
            tfSelfCrashPoints.gameObject.SetActive(true);
        }

    }
    /// <summary>
    /// 按钮：积分榜(联赛)
    /// </summary>
    public void BtnLeagueEvent()
    {
        objHelp.SetActive(true);
        btnAnim.Play("Rankings_league");
        blRankings = true;
        blEndless = false;
        blLeague = true;
        blNational = false;
        blGlobal = false;

        // Hides the other three board pictures before showing the league one.
        Rank_Ed_Gb.objDrawPosition_Pic.SetActive(false);
        Rank_Rk_Gb.objDrawPosition_Pic.SetActive(false);
        Rank_Rk_Nt.objDrawPosition_Pic.SetActive(false);
        Rank_Rk_Lg.objDrawPosition_Pic.SetActive(true);

        ButtonSend(Rank_Rk_Lg);
        SetSelfRankMsg(Rank_Rk_Lg);
    }
    /// <summary>
    /// 按钮：积分榜(国际赛)
    /// </summary>
    public void BtnNationalEvent()
    {
        objHelp.SetActive(true);
        btnAnim.Play("Rankings-national");
        blRankings = true;
        blEndless = false;
        blLeague = false;
        blNational = true;
        blGlobal = false;
        Rank_Ed_Gb.objDrawPosition_Pic.SetActive(false);
        Rank_Rk_Gb.objDrawPosition_Pic.SetActive(false);
        Rank_Rk_Nt.objDrawPosition_Pic.SetActive(true);

        ButtonSend(Rank_Rk_Nt);

        SetSelfRankMsg(Rank_Rk_Nt);
    }
    /// <summary>
    /// 按钮：总榜或周榜
    /// </summary>
    public void BtnGlobalEvent()
    {
        // Switches scope back to global within whichever mode is open; in endless mode no
        // animation or picture changes.
        blLeague = false;
        blNational = false;
        blGlobal = true;
        if (blRankings)
        {
            btnAnim.Play("Rankings_Global");
            ButtonSend(Rank_Rk_Gb);
            SetSelfRankMsg(Rank_Rk_Gb);
        }
        else if (blEndless)
        {
            ButtonSend(Rank_Ed_Gb);
            SetSelfRankMsg(Rank_Ed_Gb);
        }
    }
    #endregion

    #region Private Function

    /// <summary>
    /// 获得排行榜信息
    /// </summary>
    void GetAllRanklis(RankingListWorldData rkDate, enuRanklist dataType)
    {
        // None comes from an unrecognised rankType and is dropped with a log; every other type
        // goes to its own board.
        switch (dataType)
        {
            case enuRanklist.None:
                Debug.Log("dataType 为 None");
                break;
            case enuRanklist.leagueGoldPerWeek:
                WriteRkList(rkDate, dataType, Rank_Rk_Lg);
                break;
            case enuRanklist.nationalGoldPerWeek:
                WriteRkList(rkDate, dataType, Rank_Rk_Nt);
                break;
            case enuRanklist.goldPerWeek:
                WriteRkList(rkDate, dataType, Rank_Rk_Gb);
                break;
            case enuRanklist.endlessWeek:
                WriteRkList(rkDate, dataType, Rank_Ed_Gb);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 写入Rank状态类的数据列表
    /// </summary>
    /// <param name="rkData"></param>
    /// <param name="dataType"></param>
    /// <param name="state"></param>
    void WriteRkList(RankingListWorldData rkData, enuRanklist dataType, RankState state)
    {
        // The first packet of any number turns off this board's first-get check.
        if (!state.blFirstGet)
        {
            state.blFirstGet = true;
            checkFirstGetEvent -= state.CheckFirstGetDetail;
        }
        // Packets are taken strictly in order: only the packet whose No equals targetPackNum is
        // appended, starting from 1 after a reset. A repeat (smaller No) or a jump ahead (larger
        // No) is ignored, so a lost packet leaves the board unfinished.
        if (rkData.No <= state.targetPackNum)
        {
            if (rkData.No == state.targetPackNum)
            {
                for (int i = 0; i < rkData.rankList.Length; i++)
                {
                    state.listData.Add(rkData.rankList[i]);
                }
                state.targetPackNum++;
                // With packNum 3, packets 1, 2 and 3 move targetPackNum to 2, 3 and 4, and 4 > 3
                // ends the board. A board already flagged as timed out is not marked finished.
                if ((state.targetPackNum > rkData.packNum))
                {
                    if (!state.blCheckReciveTimeout)
                    {
                        SetFinished(state);
                    }

                }
            }
        }
    }
    /// <summary>
    /// 设定接收结束
    /// </summary>
    /// <param name="state"></param>
    void SetFinished(RankState state)
    {
        // DrawAll draws the board on the next frame, and SolveTimeouDetail detaches its checks.
        state.blFinished = true;
    }
    /// <summary>
    /// 发送补包请求
    /// </summary>
    IEnumerator ResendRequest(enuRanklist dataType, RankState state)
    {
        // Does nothing once the board is flagged as timed out. When curResendNum equals
        // resendLimit, it logs and stops. Below the limit, it counts the attempt first, waits two
        // seconds, then resends. A count above the limit matches neither branch.
        if (!state
            .blCheckReciveTimeout)
        {
            if (state.curResendNum == state.resendLimit)
            {
                Debug.Log(state.rankState + "的重发次数已达上限");
                yield break;
            }
            else if (state.curResendNum < state.resendLimit)
            {
                state.curResendNum++;
                yield return new WaitForSeconds(2);
                // Checked after the wait, so a None request still uses up one resend attempt.
                if (dataType == enuRanklist.None)
                {
                    Debug.Log("Resend fail ,sendState is None");
                    yield break;
                }
                RankingWoldMessage m = new RankingWoldMessage();
                m.rankType = dataType.ToString();
                NetManager.instance.SocketSend("rank", JsonMapper.ToJson(m));
            }
        }
    }

    IEnumerator SetRankPhoto(GameObject target, string url)
    {
        // A null or empty url leaves the image unchanged.
        if ((url != null) && (url != string.Empty))
        {
            WWW w = new WWW(url);
            yield return w;
            // The downloaded bytes are decoded into a new texture, which becomes a full-size
            // sprite with its pivot at the bottom-left corner.
            Texture2D tex = new Texture2D(w.texture.width, w.texture.height);
            w.LoadImageIntoTexture(tex);
            target.GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
            yield return null;
        }

    }
    #endregion

    #region IRecieve 接收报文函数
    /// <summary>
    /// Called by NetManager with each "rank_rsp" body.
    /// </summary>
    public void OnRecieve(string funcbody)
    {
        Analyze(funcbody);
    }
    #endregion

    ///  <summary>
    ///  检查接受消息类型
    ///  </summary>
    ///  <param name="funcbody"></param>
    void Analyze(string funcbody)
    {
        try
        {
            // Only bodies that parse as JSON with "err" equal to "ok" go on; parse errors and
            // other statuses are logged and dropped.
            JsonData message = JsonMapper.ToObject(funcbody);
            if (message["err"].ToString() != "ok")
            {
                Debug.Log("Rank jd analyze wrong");
                return;
            }
        }
        catch (Exception)
        {
            Debug.Log("Rank jd analyze wrong");
            return;
        }

        // The same body is parsed a second time, by GlobleData, into a typed RankingListWorldData.
        RankingListWorldData rkDate = GlobleData.GetRankingWorldData(funcbody);
        enuRanklist dataType = CheckRankRecieveType(rkDate);
        GetAllRanklis(rkDate, dataType);
    }

    /// <summary>
    /// 检查接收报文类型
    /// </summary>
    /// <param name="s">排名类型</param>
    /// <returns></returns>
    enuRanklist CheckRankRecieveType(RankingListWorldData s)
    {
        // The wire names match the enum member names, which are also what requests send through
        // ToString().
        switch (s.rankType)
        {
            case "leagueGoldPerWeek":
                return enuRanklist.leagueGoldPerWeek;
            case "nationalGoldPerWeek":
                return enuRanklist.nationalGoldPerWeek;
            case "goldPerWeek":
                return enuRanklist.goldPerWeek;
            case "endlessWeek":
                return enuRanklist.endlessWeek;
            default:
                return enuRanklist.None;
        }
    }
    #region Function

    #region For DrawItem
    /// <summary>
    /// Each board is drawn once: blDrawFinished blocks repeats until BtnResetRecheckDetail clears
    /// it, and a timed-out board is skipped. The self panel is refreshed only for the open board,
    /// because an earlier SetSelfRankMsg on the unfinished board showed no rank.
    /// </summary>
    void DrawAll()
    {
        if (Rank_Rk_Lg.blFinished && !Rank_Rk_Lg.blDrawFinished && !Rank_Rk_Lg.blCheckReciveTimeout)
        {
            DrawItem(Rank_Rk_Lg);
            Rank_Rk_Lg.objLoading.SetActive(false);
            Rank_Rk_Lg.blDrawFinished = true;
            if (blLeague)
            {

                SetSelfRankMsg(Rank_Rk_Lg);
            }
        }
        if (Rank_Rk_Nt.blFinished && !Rank_Rk_Nt.blDrawFinished && !Rank_Rk_Nt.blCheckReciveTimeout)
        {
            DrawItem(Rank_Rk_Nt);
            Rank_Rk_Nt.objLoading.SetActive(false);
            Rank_Rk_Nt.blDrawFinished = true;
            if (blNational)
            {

                SetSelfRankMsg(Rank_Rk_Nt);
            }
        }


        if (Rank_Rk_Gb.blFinished && !Rank_Rk_Gb.blDrawFinished && !Rank_Rk_Gb.blCheckReciveTimeout)
        {
            DrawItem(Rank_Rk_Gb);
            Rank_Rk_Gb.objLoading.SetActive(false);
            Rank_Rk_Gb.blDrawFinished = true;
            // The global gold board counts as open only in ranking mode with global scope, since
            // blGlobal is also true on the endless tab.
            if (blRankings && blGlobal)
            {
                SetSelfRankMsg(Rank_Rk_Gb);
            }
        }
        if (Rank_Ed_Gb.blFinished && !Rank_Ed_Gb.blDrawFinished && !Rank_Ed_Gb.blCheckReciveTimeout)
        {
            DrawItem(Rank_Ed_Gb);
            Rank_Ed_Gb.objLoading.SetActive(false);
            Rank_Ed_Gb.blDrawFinished = true;
            if (blEndless)
            {
                SetSelfRankMsg(Rank_Ed_Gb);
            }
        }
    }
    void DrawItem(RankState state)
    {
        //实例化排行榜数据
        for (int i = 0; i < state.listData.Count; i++)
        {
            // Rows are created first; the container is then resized and its children read back in
            // sibling order.
            Instantiate(prfRankItem, state.objDrawPosition.transform);
        }
        SetHeigh(state);
        //转化为Transform列表，用于赋值
        List<Transform> tfLstDrawPosition = new List<Transform>();
        // Every child of the container is walked, and child i is paired with listData[i], so the
        // container must hold only the rows created above.
        foreach (Transform item in state.objDrawPosition.transform)
        {
            tfLstDrawPosition.Add(item);
        }

        for (int i = 0; i < tfLstDrawPosition.Count; i++)
        {
            // Records the player's rank if row i is theirs, before the self panel reads it.
            GetSelfRankMsg(i, state);
            long spGold = 0;
            // Endless rows show maxScore; every other board shows weekly gold.
            if (state.name == "Rank_Ed_Gb")
            {
                spGold = state.listData[i].maxScore;
            }
            else
            {
                spGold = state.listData[i].goldPerWeek;
            }

            try
            {
                // The top three rows turn on a medal picture. From index 3 on, the row shows its
                // 1-based rank as text, so index 3 reads "4". A missing child here is logged
                // instead of stopping the draw.
                if (i == 0)
                {
                    tfLstDrawPosition[i].Find("1th_pic").gameObject.SetActive(true);
                }
                else if (i == 1)
                {
                    tfLstDrawPosition[i].Find("2th_pic").gameObject.SetActive(true);
                }
                else if (i == 2)
                {
                    tfLstDrawPosition[i].Find("3th_pic").gameObject.SetActive(true);
                }
                else if (i > 2)
                {
                    tfLstDrawPosition[i].Find("TH").gameObject.SetActive(true);
                    tfLstDrawPosition[i].Find("TH").GetComponent<Text>().text = (i + 1).ToString();
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            // Endless rows swap the gold picture for the raw score; other boards show gold
            // abbreviated by SetNumberName.
            if (state.name == "Rank_Ed_Gb")
            {
                tfLstDrawPosition[i].Find("gold_pic").transform.gameObject.SetActive(false);
                tfLstDrawPosition[i].Find("crash_pionts").transform.gameObject.SetActive(true);
                tfLstDrawPosition[i].Find("crash_pionts").transform.GetComponent<Text>().text = spGold.ToString();
                tfLstDrawPosition[i].Find("lv_num").GetComponent<Text>().text = string.Empty + state.listData[i].level;
                tfLstDrawPosition[i].Find("ID_TXT").GetComponent<Text>().text = string.Empty + state.listData[i].nickyName;
            }
            else
            {
                tfLstDrawPosition[i].Find("gold_pic").transform.GetChild(0).GetComponent<Text>().text = SetNumberName(spGold);
                tfLstDrawPosition[i].Find("lv_num").GetComponent<Text>().text = string.Empty + state.listData[i].level;
                tfLstDrawPosition[i].Find("ID_TXT").GetComponent<Text>().text = string.Empty + state.listData[i].nickyName;
            }

            // Avatars load asynchronously, one coroutine per row that has an icon url.
            if ((state.listData[i].icon != null) && (state.listData[i].icon != string.Empty))
            {
                StartCoroutine(SetRankPhoto(tfLstDrawPosition[i].Find("touxiang").
                    transform.GetChild(0).gameObject, state.listData[i].icon));
            }
        }
    }
    void SetHeigh(RankState state)
    {
        RectTransform rectTf = state.objDrawPosition.transform as RectTransform;
        // One extra 0.35 slot plus 0.03 is added: 10 entries give 0.35 × 11 + 0.03 = 3.88. Width
        // stays 3.24.
        rectTf.sizeDelta = new Vector2(3.24f, 0.35f * (state.listData.Count + 1) + 0.03f);
    }
    void LoadIDPhoto()
    {
        // The local avatar loads only if the file already exists; otherwise ImgIDPhoto keeps its
        // current sprite.
        if (File.Exists(Application.persistentDataPath + "/touxiang.jpg"))
        {
            // Started by method name, which Unity resolves by reflection.
            StartCoroutine("LoadLocalTouxiang");
        }
    }
    IEnumerator LoadLocalTouxiang()
    {
        WWW w = new WWW("file:///" + Application.persistentDataPath + "/touxiang.jpg");
        yield return w;
        Texture2D tex = new Texture2D(w.texture.width, w.texture.height);
        w.LoadImageIntoTexture(tex);
        ImgIDPhoto.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
    }
    #endregion

    #region For Self
    /// <summary>
    /// 获取自身排名数量
    /// </summary>
    /// <param name="rankNum"></param>
    void GetSelfRankMsg(int rankNum, RankState state)
    {
        // Compares the row's roleId with the logged-in user's. On a match it stores rankNum + 1,
        // so row 0 is rank 1. The board is chosen by its name string, which must match the names
        // given in Start.
        if (state.listData[rankNum].roleId == GlobleData.userData.roleId)
        {
            switch (state.name)
            {
                case "Rank_Rk_Lg":
                    sd.rankNum_Rk_Lg = rankNum + 1;
                    break;
                case "Rank_Rk_Nt":
                    sd.rankNum_Rk_Nt = rankNum + 1;
                    break;
                case "Rank_Rk_Gb":
                    sd.rankNum_Rk_Gb = rankNum + 1;
                    break;
                case "Rank_Ed_Gb":
                    sd.rankNum_Ed_Gb = rankNum + 1;
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 设置自身排行榜数据
    /// </summary>
    void SetSelfRankMsg(RankState state)
    {
        // All four markers are cleared first, so an unfinished board shows no rank and leaves the
        // rest of the panel as it was.
        objFirsht.SetActive(false);
        objSecond.SetActive(false);
        objThird.SetActive(false);
        objFourthAndHigher.SetActive(false);
        if (!state.blFinished)
        {
            return;
        }
        else
        {
            // A rank of 0 shows "None", 1 to 3 show the medal markers, and anything higher shows
            // the number. Level, nickname and score come from GlobleData.userData, not from the
            // board rows.
            int rankNum = GetRankNum(state);
            if (rankNum == 0)
            {
                objFourthAndHigher.SetActive(true);
                objFourthAndHigher.GetComponent<Text>().text = "None";
            }
            else if (rankNum == 1)
            {
                objFirsht.SetActive(true);
            }
            else if (rankNum == 2)
            {
                objSecond.SetActive(true);
            }
            else if (rankNum == 3)
            {
                objThird.SetActive(true);
            }
            else if (rankNum > 3)
            {
                objFourthAndHigher.SetActive(true);
                objFourthAndHigher.GetComponent<Text>().text = rankNum.ToString();
            }
        }

        txSelfLvNum.text = GlobleData.userData.level.ToString();
        txID.text = GlobleData.userData.nickyName;
        // Follows the open mode flag rather than the board passed in, so the stat shown matches
        // the current tab.
        if (blEndless)
        {
            tfSelfGold.gameObject.SetActive(false);
            tfSelfCrashPoints.gameObject.SetActive(true);
            tfSelfCrashPoints.GetComponent<Text>().text = GlobleData.userData.high_score.ToString();
        }
        else
        {
            tfSelfCrashPoints.gameObject.SetActive(false);
            tfSelfGold.gameObject.SetActive(true);
            tfSelfGold.GetChild(0).GetComponent<Text>().text = SetNumberName(GlobleData.userData.weekly_win_G);
        }

        // The local avatar is loaded only on the first call that gets past the finished check.
        if (firstIn)
        {
            firstIn = false;
            LoadIDPhoto();
        }
    }

    /// <summary>
    /// Abbreviates with K, M or G and truncates to one decimal instead of rounding. For 1,234,567:
    /// / 1,000,000 = 1.234567, × 10 = 12.3, cast to 12, / 10 = 1.2, giving "1.2M". 1999 gives
    /// "1.9K" and 1000 gives "1K". Values below 1000, negatives included, are printed unchanged.
    /// </summary>
    string SetNumberName(long goldPerWeek)
    {
        string result = string.Empty;
        float realNum = 0;
        if (goldPerWeek >= 1000 && goldPerWeek < 1000000)
        {
            realNum = goldPerWeek / 1000.0f;
            realNum = ((int)(realNum * 10)) / 10.0f;
            result = realNum + "K";
        }
        else if (goldPerWeek >= 1000000 && goldPerWeek < 1000000000)
        {
            realNum = goldPerWeek / 1000000.0f;
            realNum = ((int)(realNum * 10)) / 10.0f;
            result = realNum + "M";
        }
        else if (goldPerWeek >= 1000000000)
        {
            realNum = goldPerWeek / 1000000000.0f;
            realNum = ((int)(realNum * 10)) / 10.0f;
            result = realNum + "G";
        }
        else
        {
            result = goldPerWeek + string.Empty;
        }
        return result;
    }

    /// <summary>
    /// Returns the rank stored in sd for the board's type, or 0 for None.
    /// </summary>
    int GetRankNum(RankState state)
    {
        switch (state.rankState)
        {
            case enuRanklist.None:
                return 0;
            case enuRanklist.leagueGoldPerWeek:
                return sd.rankNum_Rk_Lg;
            case enuRanklist.nationalGoldPerWeek:
                return sd.rankNum_Rk_Nt;
            case enuRanklist.goldPerWeek:
                return sd.rankNum_Rk_Gb;
            case enuRanklist.endlessWeek:
                return sd.rankNum_Ed_Gb;
            default:
                return 0;
        }
    }

    #endregion

    #region ButtonSendFirstMessage
    /// <summary>
    /// Only the first call per board sends; later tab clicks reuse data already loading or loaded,
    /// so a board is fetched again only through BtnResetRecheckDetail.
    /// </summary>
    void ButtonSend(RankState state)
    {
        if (!state.blFirstSend)
        {
            state.blFirstSend = true;
            RankingWoldMessage m = new RankingWoldMessage();
            m.rankType = state.rankState.ToString();
            NetManager.instance.SocketSend("rank", JsonMapper.ToJson(m));
            checkFirstGetEvent += state.CheckFirstGetDetail;
            checkTimeoutEvent += state.CheckTimeout;
        }
    }
    #endregion

    #region For Log
    /// <summary>
    /// Entries pile up in strLog, one per line.
    /// </summary>
    void SetLog(string str)
    {
        strLog = strLog + "\n" + str;
    }
    #endregion

    #region Solve Timeout
    /// <summary>
    /// 解决超时问题的函数
    /// </summary>
    void SolveTimeout()
    {
        // Runs all four boards every frame, before the checks and the draw.
        SolveTimeouDetail(Rank_Rk_Lg);
        SolveTimeouDetail(Rank_Rk_Nt);
        SolveTimeouDetail(Rank_Rk_Gb);
        SolveTimeouDetail(Rank_Ed_Gb);
    }
    /// <summary>
    /// 细分Update应该处理的
    /// </summary>
    void SolveTimeouDetail( RankState state)
    {
        // A finished board only loses its checks here; drawing is left to DrawAll.
        if (state.blFinished)
        {
            checkFirstGetEvent -= state.CheckFirstGetDetail;
            checkTimeoutEvent -= state.CheckTimeout;
        }
        else if (state.blResendFail && !state.blCheckReciveTimeout)
        {
            // A failed resend first raises the timeout flag; the reconnect UI appears on the next
            // frame through the branch below.
            state.blCheckReciveTimeout = true;
        }
        else if (state.blCheckReciveTimeout && !state.blDrawFinished)
        {
            // Runs once per timeout: setting blDrawFinished stops both this branch and DrawAll
            // from acting on the board again.
            checkFirstGetEvent -= state.CheckFirstGetDetail;
            checkTimeoutEvent -= state.CheckTimeout;
            state.objLoading.SetActive(false);
            state.objImgReconnect.SetActive(true);
            state.blDrawFinished = true;
        }
    }
    #endregion

    #region 点击重新获取精确排行榜数据
    /// <summary>
    /// 重新获得排行榜数据
    /// </summary>
    /// <param name="strRank_Type"></param>
    public void BtnResetRecheckEvent(string strRank_Type)
    {
        // Takes a board name as given in Start; an unknown name does nothing.
        switch (strRank_Type)
        {
            case "Rank_Rk_Lg":
                BtnResetRecheckDetail(Rank_Rk_Lg);
                break;
            case "Rank_Rk_Nt":
                BtnResetRecheckDetail(Rank_Rk_Nt);
                break;
            case "Rank_Rk_Gb":
                BtnResetRecheckDetail(Rank_Rk_Gb);
                break;
            case "Rank_Ed_Gb":
                BtnResetRecheckDetail(Rank_Ed_Gb);
                break;
            default:
                break;
        }
    }
    void BtnResetRecheckDetail(RankState state)
    {
        // Every flag and counter returns to its starting value and targetPackNum goes back to 1,
        // so WriteRkList expects packet 1 again; the old rows are cleared before the new request
        // is sent.
        state.blFinished = false;
        state.blResendFail = false;
        state.blCheckReciveTimeout = false;
        state.blFirstGet = false;
        state.blDrawFinished = false;
        state.checkFirstGetCalNum = 0.0f;
        state.curResendNum = 0;
        state.checkTimeoutCalNum = 0.0f;
        state.targetPackNum = 1;
        state.listData.Clear();
        RankingWoldMessage m = new RankingWoldMessage();
        m.rankType = state.rankState.ToString();
        NetManager.instance.SocketSend("rank", JsonMapper.ToJson(m));
        // The checks are reattached, but blFirstSend stays set, so ButtonSend will not send again
        // for this board.
        checkFirstGetEvent += state.CheckFirstGetDetail;
        checkTimeoutEvent += state.CheckTimeout;
        state.objLoading.SetActive(true);
        state.objImgReconnect.SetActive(false);
    }
    #endregion
}
#endregion

#region Delegate
#endregion
