/*
 * Drives a four-tab leaderboard screen: league, national and global weekly gold, plus global
 * endless score. It requests each list from the server, gathers its packets and fills a container
 * with rows. Tab buttons set mode flags, and SetCurRankState turns them into curRankState.
 * SendCurRankState sends a "rank" request only when nothing is in flight (tagEnumRk is None) and
 * that list was not requested yet. Replies accumulate per list until the last packet; then the
 * container is sized, the GetObj coroutine fills rows across frames, stores the player's own
 * position per list and clears tagEnumRk.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using LitJson;
using UnityEngine;

public class RankedWorld : MonoBehaviour,IRecieveFromServer {
    public Dictionary<string, GameObject> pt ;
    public Dictionary<string, GameObject> pt_Rk_Lg; //金币排行对象
    public Dictionary<string, GameObject> pt_Rk_Nt; //国家金币排行
    public Dictionary<string, GameObject> pt_Rk_Gb; //全球金币排行
    public Dictionary<string, GameObject> pt_Ed_Gb; //无尽关数全球排行
    List<GameObject> o;
    /// <summary>
    /// Row objects of each container, taken from the matching pt_ dictionary's Values by
    /// SetPtAndObj; GetObj walks them in this order and pairs the i-th row with the i-th ranking
    /// entry.
    /// </summary>
    List<GameObject> o_Rk_Lg;
    List<GameObject> o_Rk_Nt;
    List<GameObject> o_Rk_Gb;
    List<GameObject> o_Ed_Gb;
    public Dictionary<string, Dictionary<string, GameObject>> son_Rk_Lg; //金币排行列表子项
    public Dictionary<string, Dictionary<string, GameObject>> son_Rk_Nt; //金币排行列表子项
    public Dictionary<string, Dictionary<string, GameObject>> son_Rk_Gb; //金币排行列表子项
    public Dictionary<string, Dictionary<string, GameObject>> son_Ed_Gb; //金币排行列表子项
     
    public RectTransform rectTf_Rk_lg;
    public RectTransform rectTf_Rk_Nt;
    public RectTransform rectTf_Rk_Gb;
    public RectTransform rectTf_Ed_Gb;

    public GameObject objRank_Rk_LgPic;//这里的对象用于判断读取的哪个物体
    public GameObject objRank_Rk_NtPic;
    public GameObject objRank_Rk_GbPic;
    public GameObject objRank_Ed_GbPic;
    public GameObject objRank_Rk_LgItems;//这里的对象用于判断读取的哪个物体里的列表
    public GameObject objRank_Rk_NtItems;
    public GameObject objRank_Rk_GbItems;
    public GameObject objRank_Ed_GbItems;

    public GameObject prfRankItem;

    public Button btnRankings;
    public Button btnLeague;
    public Button btnNational;
    public Button btnGlobal;
    public Button btnEndless;
    /// <summary>
    /// Mode flags set by the tab handlers; SetCurRankState reads them, together with blRankings and
    /// blGlobal, to pick which list is current.
    /// </summary>
    private bool blLeague = false;
    private bool blNational = false;
    private bool blEndless = false;
    private List<bool> listBlButton;
    private List<GameObject> listPositionPic;

    public Animator btnAnim;
    public GameObject objHelp;

    string strLog="Rank开始Same";//测试Bug的变量
    int temp = 1;//测试用的 次数

    /// <summary>
    /// Rebuilt by each GetObj run: one entry per row object, keyed by row name, mapping that row's
    /// child names (badges, texts, avatar) to the children.
    /// </summary>
    public Dictionary<string, Dictionary<string, GameObject>> son = new Dictionary<string, Dictionary<string, GameObject>>();

    //每种排行榜接收到的数据
    List<RankingListData> listData_Rk_Lg = new List<RankingListData>();
    List<RankingListData> listData_Rk_Nt = new List<RankingListData>();
    List<RankingListData> listData_Rk_Gb = new List<RankingListData>();
    List<RankingListData> listData_Ed_Gb = new List<RankingListData>();

    /// <summary>
    /// List whose request is in flight, None when idle. SendCurRankState sets it on send, incoming
    /// packets are filed under it, and GetObj or ResetSend sets it back to None, so at most one
    /// list is requested at a time.
    /// </summary>
    private enuRanklist tagEnumRk;



    //发送在ui信息的变量
    public GameObject objPrefSelf;
    public GameObject objFirsht;
    public GameObject objSecond;
    public GameObject objThird;
    public GameObject objFourthAndHigher;
    public Transform tfSelfGold;
    public Transform tfSelfCrashPoints;
    public Text txSelfLvNum;
    public Text txID;
    public Image ImgIDPhoto;
    /// <summary>
    /// Player's 1-based position in the list being shown; 0 means not found, which SetSelfRankMsg
    /// shows as "None" and then resets to.
    /// </summary>
    private int rankNum;
    //每种排行榜中自己的排名，切回已加载的排行榜时显示
    private Dictionary<enuRanklist, int> selfRankNums = new Dictionary<enuRanklist, int>();

    /// <summary>
    /// 用于判断应该播放哪个动画
    /// 1排行榜，世界，联赛
    /// 2排行榜， 世界国家
    /// 3 排行榜，世界， 无尽
    /// </summary>
    //动画播放的条件
    private bool blRankings = true;
    private bool blGlobal = true;

    //发送的请求条件
    private bool blSendRankings=true;
    /// <summary>
    /// One-shot send permissions per list, together with blSendRankings: SendCheck consumes them,
    /// so each list is requested once, and only ResetSend gives one back after a failed reply.
    /// </summary>
    private bool blSendLeague=true;
    private bool blSendNational=true;
    private bool blSendEndless=true;
    
    //条件发送条件
    private enuRanklist curRankState=enuRanklist.goldPerWeek;
    #region  按键事件

    /// <summary>
    /// Lets SetSelfRankMsg load the player's local avatar only on its first call.
    /// </summary>
    private bool firstIn = true;

    void Awake()
    { }

    // Use this for initialization
    void Start()
    {
    }


    void OnDestroy()
    {
      
    }

    int curPackNum;
    float curTime;
    float tag_time = 1f;
    
    //用于记录GUI上的文字
    void OnGUI()
    {
        GUIStyle redText = new GUIStyle();
        redText.normal.background = null;
        redText.normal.textColor = Color.red;
        redText.fontSize = 10;
    }
    //计算时间
    void CalculateTime()
    {
        // Once more than tag_time seconds accumulate the timer drops to 0 instead of subtracting,
        // so the overshoot is lost; e.g. 0.98 + 0.05 = 1.03 resets to 0.
        curTime += Time.deltaTime;
        if (curTime > tag_time)
        {
            curTime = 0;
        }
    }
    /// <summary>
    /// Counts completed lists: GetAllRanklis adds 1 each time a final packet arrives.
    /// </summary>
    int lastPackCount=1;
    //判断是否发送排行榜请求
    void CheckFirstSend()
    {
        // Calls SendCurRankState directly, skipping JudgeSend's same-list check; since
        // curRankState starts as goldPerWeek, JudgeSend(goldPerWeek) alone would return without
        // sending the first global request.
        SendCurRankState();
    }
    void SetLog(string str) {
        // Each call appends a new line to the accumulated debug text.
        strLog = strLog + "\n"+ str;
    }

    #region//事件按钮相关

    /// <summary>
    /// 监听mim事件
    /// </summary>
    void Init()
	{
        //Ranklist四个按钮事件监听
        btnRankings.onClick.AddListener(BtnRankingsEvent);
        btnLeague.onClick.AddListener(BtnLeagueEvent);
        btnNational.onClick.AddListener(BtnNationalEvent);
        btnGlobal.onClick.AddListener(BtnGlobalEvent);
        btnEndless.onClick.AddListener(BtnEndlessEvent);
    }
    //测试方法
    void ShowState()
    {
        Debug.Log(curRankState); 
    }
    public void BtnRankingsEvent()
    {
        objHelp.SetActive(true);
        btnAnim.Play("Rankings_Global");

        // The flags must be set before JudgeSend, because SendCurRankState derives curRankState
        // from them; the enum argument is only compared with the previously selected list.
        blRankings = true;
        blEndless = false;
        blLeague = false;
        blNational = false;
        blGlobal = true;
        JudgeSend(enuRanklist.goldPerWeek);
    }

    public void BtnEndlessEvent()
    {
        // Endless mode hides the help panel that the gold tabs show.
        objHelp.SetActive(false);
        btnAnim.Play("Endless-Global");

        // blRankings false with blEndless and blGlobal true makes SetCurRankState pick
        // endlessWeek.
        blRankings = false;
        blEndless = true;
        blLeague = false;
        blNational = false;
        blGlobal = true;
        JudgeSend(enuRanklist.endlessWeek);
    }

    public void BtnLeagueEvent()
    {
        objHelp.SetActive(true);
        btnAnim.Play("Rankings_league");

        // blLeague is checked first in SetCurRankState, so this resolves to leagueGoldPerWeek.
        blRankings = true;
        blEndless = false;
        blLeague = true;
        blNational = false;
        blGlobal = false;
        JudgeSend(enuRanklist.leagueGoldPerWeek);
    }

    public void BtnNationalEvent()
    {
        objHelp.SetActive(true);
        btnAnim.Play("Rankings-national");

        // blLeague must be cleared here, otherwise the league check in SetCurRankState would win
        // over national.
        blRankings = true;
        blEndless = false;
        blLeague = false;
        blNational = true;
        blGlobal = false;
        JudgeSend(enuRanklist.nationalGoldPerWeek);
    }

    public void BtnGlobalEvent()
    {
        // Keeps the current mode (blRankings or blEndless) and only switches scope to global; the
        // animation plays only in gold mode, and with neither mode flag set nothing is sent.
        blLeague = false;
        blNational = false;
        blGlobal = true;
        if (blRankings)
        {
            btnAnim.Play("Rankings_Global");
            JudgeSend(enuRanklist.goldPerWeek);
        }else if (blEndless)
        {
            JudgeSend(enuRanklist.endlessWeek);
        }
    }
    #endregion


    /// <summary>
    /// 选择哪个排行榜存放的类型是lv还是goldPerWeek
    /// </summary>
    /// <returns></returns>
    public GameObject ChooseRankPosition(enuRanklist eRk)
    {
        // Maps a list type to its row container; None or any other value gives null.
        switch (eRk)
        {
            case enuRanklist.leagueGoldPerWeek:
                return objRank_Rk_LgItems;
            case enuRanklist.nationalGoldPerWeek:
                return objRank_Rk_NtItems;
            case enuRanklist.goldPerWeek:
                return objRank_Rk_GbItems;
            case enuRanklist.endlessWeek:
                return objRank_Ed_GbItems;
            default:
                return null;
        }
    }
    /// <summary>
    /// 判断是否发送
    /// </summary>
    /// <param name="enuRk"></param>
    private void JudgeSend(enuRanklist enuRk)
    {
        // Same list as the one already selected: nothing to resend or redraw.
        if (curRankState == enuRk)
        {
            return;
        }
        else
        {
            // SendCurRankState updates curRankState first, so the lookup below uses the new list;
            // TryGetValue leaves rankNum 0 for a list not filled yet, and SetSelfRankMsg then
            // shows "None".
            SendCurRankState();
            selfRankNums.TryGetValue(curRankState, out rankNum);
            SetSelfRankMsg();
        }
    }

    /// <summary>
    /// 转换Number名字 用于返回金币数量
    /// </summary>
    /// <returns></returns>
    private string SetNumberName(long goldPerWeek)
    {
        string strNum=string.Empty;
        float tmp = 0.0f;
        if (goldPerWeek >= 1000 && goldPerWeek < 1000000)
        {
            tmp = goldPerWeek / 1000.0f;
            // Truncates to one decimal instead of rounding: 1,999 gives 1.999, times 10 is 19.99,
            // cast to 19, so "1.9K"; 2,500,000 gives "2.5M", and 1,000 prints as "1K" because the
            // float 1.0 has no decimal part.
            tmp = ((int)(tmp * 10)) / 10.0f;
            strNum = tmp + "K";
        }
        else if (goldPerWeek >= 1000000 && goldPerWeek < 1000000000)
        {
            tmp = goldPerWeek / 1000000.0f;
            tmp = ((int)(tmp * 10)) / 10.0f;
            strNum = tmp + "M";
        }
        else if (goldPerWeek >= 1000000000)
        {
            tmp = goldPerWeek / 1000000000.0f;
            tmp = ((int)(tmp * 10)) / 10.0f;
            strNum = tmp + "G";
        }
        else
        {
            // Below 1,000, negatives included, the plain number is returned.
            strNum = goldPerWeek + "";
        }
        return strNum;
    }

    /// <summary>
    /// 发送最新的ranklist状态
    /// </summary>
    private void SendCurRankState()
    {
        // The list is recomputed from the mode flags before anything else; None means no valid
        // flag combination and only logs.
        SetCurRankState();
        if (curRankState==enuRanklist.None)
        {
            Debug.Log("当前Ranklist状态为None"); 
        }else{

            //设置一些图片的的显示隐藏
            if (curRankState == enuRanklist.endlessWeek)
            {
                // Each branch shows its own list's picture and hides those of lists after it in
                // the order league, national, global, endless; pictures of earlier lists are left
                // as they are, e.g. endless only turns its own on.
                objRank_Ed_GbPic.SetActive(true);
            }else if (curRankState == enuRanklist.goldPerWeek)
            {
                objRank_Ed_GbPic.SetActive(false);
                objRank_Rk_GbPic.SetActive(true);
            }
            else if (curRankState == enuRanklist.nationalGoldPerWeek)
            {
                objRank_Rk_NtPic.SetActive(true);
                objRank_Ed_GbPic.SetActive(false);
                objRank_Rk_GbPic.SetActive(false);
            }
            else if (curRankState == enuRanklist.leagueGoldPerWeek)
            {
                objRank_Rk_LgPic.SetActive(true);
                objRank_Ed_GbPic.SetActive(false);
                objRank_Rk_GbPic.SetActive(false);
                objRank_Rk_NtPic.SetActive(false);
            }
            //发送请求
            if (tagEnumRk==enuRanklist.None&& SendCheck())
            {
                // The && short-circuits, so while a request is in flight SendCheck is not called
                // and the newly selected list keeps its send permission; tagEnumRk is set here so
                // the replies are filed under this list.
                tagEnumRk = curRankState;
                RankingWoldMessage rm = new RankingWoldMessage();
                // rankType carries the enum name, e.g. "goldPerWeek", serialized with JsonMapper
                // and sent on the "rank" channel.
                rm.rankType = curRankState.ToString();
                NetManager.instance.SocketSend("rank",JsonMapper.ToJson(rm));
                Debug.Log("现在发送请求，当前状态为 " + tagEnumRk);
            }
        }
    }

    private bool SendCheck()
    {
        // Returns true at most once per list, clearing the permission on that first true, so later
        // switches back reuse the rows already built; None and other values give false.
        switch (curRankState)
        {
            case enuRanklist.None:
                break;
            case enuRanklist.leagueGoldPerWeek:
                if (blSendLeague)
                {
                    blSendLeague = false;
                    return true;
                }
                else
                {
                    return false;
                }
            case enuRanklist.nationalGoldPerWeek:
                if (blSendNational)
                {
                    blSendNational = false;
                    return true;
                }
                else
                {
                    return false;
                }
            case enuRanklist.goldPerWeek:
                if (blSendRankings)
                {
                    blSendRankings = false;
                    return true;
                }
                else
                {
                    return false;
                }
            case enuRanklist.endlessWeek:
                if (blSendEndless)
                {
                    blSendEndless = false;
                    return true;
                }
                else
                {
                    return false;
                }
            default:
                break;
        }
        return false;
    }
    //请求失败：丢弃已收到的包，恢复该排行榜的发送条件，切回时重新请求
    private void ResetSend()
    {
        // Only the list that was in flight regains its send permission; with None no flag changes.
        switch (tagEnumRk)
        {
            case enuRanklist.leagueGoldPerWeek:
                blSendLeague = true;
                break;
            case enuRanklist.nationalGoldPerWeek:
                blSendNational = true;
                break;
            case enuRanklist.goldPerWeek:
                blSendRankings = true;
                break;
            case enuRanklist.endlessWeek:
                blSendEndless = true;
                break;
        }
        // GetList must run before tagEnumRk becomes None below, otherwise it would return null and
        // the partial packets would stay in the list.
        if (GetList() != null)
        {
            GetList().Clear();
        }
        tagEnumRk = enuRanklist.None;
    }
    //设置当前的排行榜
    private void SetCurRankState()
    {
        // Checked in the order league, national, global, endless and the first matching pair wins:
        // blRankings with blGlobal gives goldPerWeek, blEndless with blGlobal gives endlessWeek,
        // anything else gives None.
        if (blRankings && blLeague)
        {
            curRankState = enuRanklist.leagueGoldPerWeek;
        }
        else if (blRankings && blNational)
        {
            curRankState = enuRanklist.nationalGoldPerWeek;
        }
        else if (blRankings && blGlobal)
        {
            curRankState = enuRanklist.goldPerWeek;
        }
        else if (blEndless && blGlobal)
        {
            curRankState = enuRanklist.endlessWeek;
        }
        else
        {
            curRankState = enuRanklist.None;
            Debug.Log("set none");
        }
    }
    #endregion
    #region 接收server端发送的信息

    public void OnRecieve(string funcbody)
    {
        // Entry point of the server interface; every reply goes straight to AnalyzeAndShow.
        AnalyzeAndShow(funcbody);
    }
    /// <summary>
    /// 解析字符串 并且 显示解析出来的字符串
    /// </summary>
    /// <param name="funcbody"></param>
    public void AnalyzeAndShow(string funcbody)
    {
        Debug.Log("paihang "+funcbody);
        Debug.Log("temp" + temp+" listData_Rk_Gb.Count是 "+ listData_Rk_Gb.Count+" 现在状态是"+tagEnumRk);
        temp++;
        try
        {
            JsonData jd = JsonMapper.ToObject(funcbody);

            // Any err other than "ok" drops the partial list and re-arms its request through
            // ResetSend.
            if(jd["err"].ToString() == "ok")
            {
                SetLog("Rankings s 前"); 
                 // The same text is parsed again into typed world data, which carries rankList and
                 // the packet numbers No and packNum.
                 RankingListWorldData rkDate= GlobleData.GetRankingWorldData(funcbody);//将接收的信息转换为全球数据
                //选择需要赋值的对象
                GameObject temp= ChooseRankPosition(tagEnumRk);


                //数据分多个字符串包发送 一次将每一个字符串包存放在不同的list中，直到最后一个包发过来停止
                if (GetAllRanklis(rkDate, rkDate.rankList))
                {
                    // itemNum is the total across all packets of this list, not just the current
                    // packet.
                    var itemNum = GetList().Count;//确定障物数量
                    var list = GetList();
                    //抽取对象
                    GetSub(itemNum,tagEnumRk);
                    //根据物体数量设置容器的大小
                    SetHeigh(itemNum,tagEnumRk);
                    //将列表中数据存放到数组中
                    var tmpArr = new RankingListData[itemNum];
                    // The entries are copied into an array because ClearAllLisrContent empties the
                    // list right after, while the GetObj coroutine keeps reading the data over
                    // later frames.
                    for (int i = 0; i < itemNum; i++)
                    {
                        tmpArr[i] = list[i];
                    }
                    //赋值
                    SetAssignment(tmpArr, temp,tagEnumRk);
                    //清除数据
                    ClearAllLisrContent();
                }
            }
            else
            {
                    Debug.Log("排行榜的jd解析错误");
                    ResetSend();
            }
        }catch(System.Exception e)
        {
                // Any exception during parsing or display setup also re-arms the request, so
                // switching back to this list asks the server again.
                Debug.LogError("RankedWorld解析失败 " + e);
                ResetSend();
        }
    }
    //清空字符串
    private void ClearAllLisrContent()
    {
        // New List copies go to RanklistData's static lists, so the Clear calls below do not empty
        // those as well.
        RanklistData.listGlobalData_Rk_Lg = new List<RankingListData>(listData_Rk_Lg);
        RanklistData.listGlobalData_Rk_Nt = new List<RankingListData>(listData_Rk_Nt);
        RanklistData.listGlobalData_Rk_Gb = new List<RankingListData>(listData_Rk_Gb);
        RanklistData.listGlobalData_Ed_Gb = new List<RankingListData>(listData_Ed_Gb);
        listData_Rk_Lg.Clear();
        listData_Rk_Nt.Clear();
        listData_Rk_Gb.Clear();
        listData_Ed_Gb.Clear();
    }

    /// <summary>
    /// 获取所有的对象ListData用于显示
    /// </summary>
    /// <param name="rkDate">返回的根据curRankState 会形成不同的结构string</param>
    /// <param name="arrList"></param>
    /// <returns></returns>
    bool GetAllRanklis(RankingListWorldData rkDate, RankingListData[] arrList)
    {
        // Appends this packet's entries to the list of the in-flight type; with None nothing is
        // stored, but the packet numbers are still checked.
        switch (tagEnumRk)
        {
            case enuRanklist.None:
                break;
            case enuRanklist.leagueGoldPerWeek:
                WriteRkList(listData_Rk_Lg, arrList);
                break;
            case enuRanklist.nationalGoldPerWeek:
                WriteRkList(listData_Rk_Nt, arrList);
                break;
            case enuRanklist.goldPerWeek:
                WriteRkList(listData_Rk_Gb, arrList);
                break;
            case enuRanklist.endlessWeek:
                WriteRkList(listData_Ed_Gb, arrList);
                break;
            default:
                break;
        }

        // Example: with packNum 3, packets with other numbers only accumulate, and the packet
        // whose No equals 3 returns true so the whole list is drawn.
        if (rkDate.No == rkDate.packNum)//如果包序号和所有包的数量相同 则跳出 同时返回true来执行所有list的数据
        {
            lastPackCount++;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 根据类
    /// </summary>
    /// <returns></returns>
    List<RankingListData> GetList()
    {
        // Returns the accumulation list for tagEnumRk, or null when nothing is in flight.
        switch (tagEnumRk)
        {
            case enuRanklist.None:
                break;
            case enuRanklist.leagueGoldPerWeek:
                return listData_Rk_Lg;
            case enuRanklist.nationalGoldPerWeek:
                return listData_Rk_Nt;
            case enuRanklist.goldPerWeek:
                return listData_Rk_Gb;
            case enuRanklist.endlessWeek:
                return listData_Ed_Gb;
        }
        return null;
    }
    void WriteRkList(List<RankingListData> list, RankingListData[] arrList)
    {
        // Entries are appended in arrival order, so row order follows the order packets arrive in.
        for (int i = 0; i < arrList.Length; i++)
        {
            list.Add(arrList[i]);
        }
    }

    /// <summary>
    /// 抽取对象
    /// </summary>
    /// <param name="itemNum"></param>
    /// <param name="enuRk"></param>
    public void GetSub(int itemNum,enuRanklist enuRk)
    {
        GameObject objTemp = ChooseRankPosition(enuRk);

        // Grows the container to at least itemNum rows and never removes any: 5 children and 8
        // entries create 3 rows, while 8 children and 5 entries create none and GetObj skips rows
        // 5 to 7.
        var childNum = objTemp.transform.childCount;
        //取出的物体数量大于自己本来的物体数量则复制出新的物体
        if (itemNum >= childNum)
        {
            for (int i = 0; i < itemNum- childNum;i++)
            {
                // Each clone is parented immediately, so SetPtAndObj below already sees it among
                // the children.
                Instantiate(prfRankItem, objTemp.transform);
            }
        }
        SetPtAndObj(objTemp.transform, enuRk);
    }
    /// <summary>
    /// 设置容器容量大小
    /// </summary>
    /// <param name="itemNum"></param>
    /// <param name="enuRk"></param>
    void SetHeigh(int itemNum,enuRanklist enuRk)
    {
        // Height is 0.35 per entry plus one extra row plus 0.03, width stays 3.24; e.g. 10 entries
        // give 0.35 * 11 + 0.03 = 3.88.
        switch (enuRk)
        {
            case enuRanklist.None:
                break;
            case enuRanklist.leagueGoldPerWeek:
                rectTf_Rk_lg.sizeDelta = new Vector2(3.24f, (0.35f * (itemNum + 1))+0.03f);
                break;
            case enuRanklist.nationalGoldPerWeek:
                rectTf_Rk_Nt.sizeDelta = new Vector2(3.24f, (0.35f * (itemNum + 1))+0.03f);
                break;
            case enuRanklist.goldPerWeek:
                rectTf_Rk_Gb.sizeDelta = new Vector2(3.24f, (0.35f * (itemNum + 1))+0.03f);
                break;
            case enuRanklist.endlessWeek:
                rectTf_Ed_Gb.sizeDelta = new Vector2(3.24f, (0.35f * (itemNum + 1))+0.03f);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// 设置排行榜物体
    /// </summary>
    /// <param name="objTemp">排行榜物体</param>
    /// <param name="enuRk">排行榜类型</param>
    void SetPtAndObj(Transform objTemp, enuRanklist enuRk)
    {
        // Stores the row dictionary and its row list for the given type; GetPositionObj later
        // picks that list by tagEnumRk, so both must name the same list.
        switch (enuRk)
        {
            case enuRanklist.None:
                SetLog("当前排行榜状态为None");
                break;
            case enuRanklist.leagueGoldPerWeek:
                pt_Rk_Lg = GetSubobject(objTemp , enuRk);
                o_Rk_Lg = new List<GameObject>(pt_Rk_Lg.Values);//将物体取值并转换成列表，用于赋值
                break;
            case enuRanklist.nationalGoldPerWeek:
                pt_Rk_Nt = GetSubobject(objTemp, enuRk);
                o_Rk_Nt = new List<GameObject>(pt_Rk_Nt.Values);//将物体取值并转换成列表，用于赋值
                break;
            case enuRanklist.goldPerWeek:
                pt_Rk_Gb = GetSubobject(objTemp, enuRk);
                o_Rk_Gb = new List<GameObject>(pt_Rk_Gb.Values);//将物体取值并转换成列表，用于赋值
                break;
            case enuRanklist.endlessWeek:
                pt_Ed_Gb = GetSubobject(objTemp,enuRk);
                o_Ed_Gb = new List<GameObject>(pt_Ed_Gb.Values);//将物体取值并转换成列表，用于赋值
                break;
            default:
                break;
        }
    }

    /// <summary>
    ///  根据类型获取哪个容器物体
    /// </summary>
    /// <returns></returns>
    List<GameObject> GetPositionObj()
    {
        // Returns the row list SetPtAndObj built for the in-flight type, or null for None.
        switch (tagEnumRk)
        {
            case enuRanklist.None:
                break;
            case enuRanklist.leagueGoldPerWeek:
                return o_Rk_Lg;
            case enuRanklist.nationalGoldPerWeek:
                return o_Rk_Nt;
            case enuRanklist.goldPerWeek:
                return o_Rk_Gb;
            case enuRanklist.endlessWeek:
                return o_Ed_Gb;
        }
        return null;
    }
    /// <summary>
    /// 获取子内容
    /// </summary>
    /// <param name="transform"></param>
    /// <returns></returns>
    public Dictionary<string, GameObject> GetSubobject(Transform transform,enuRanklist enuRk)
    {
        // Keys are child names and Dictionary.Add throws on a duplicate, so direct children of the
        // four position containers are first renamed competition_PF0, competition_PF1 and so on by
        // index; children of other transforms, such as a row's badges and texts, keep their names.
        Dictionary<string, GameObject> dic = new Dictionary<string, GameObject>();
        Transform content = transform;
        var temp = 0;
        foreach (Transform t in content)
        {
            if(transform.name=="position_Rk_Lg"|| transform.name == "position_Rk_Nt"|| transform.name == "position_Rk_Gb" || transform.name =="position_Ed_Gb")
            {
                t.gameObject.name= "competition_PF" + temp.ToString();
            }
            dic.Add(t.gameObject.name, t.gameObject);
            temp++;
        }
        return dic;
    }

    /// <summary>
    /// 用物体赋值
    /// </summary>
    /// <param name="data">接收数据包</param>
    /// <param name="rkPosition">容器对象</param>
    public void SetAssignment(RankingListData[] data, GameObject rkPosition,enuRanklist enuRk)//将整个rk排行榜作为参数传进来
    {
        ObjHandler(data, rkPosition, enuRk);
    }
    /// <summary>
    /// 处理物体变化
    /// </summary>
    /// <param name="data"></param>
    /// <param name="rkPosition"></param>
    public void ObjHandler(RankingListData[] data, GameObject rkPosition, enuRanklist enuRk)
    {
        StartCoroutine(GetObj(data, rkPosition, enuRk));
    }
    /// <summary>
    /// 获取物体 并进行赋值
    /// </summary>
    /// <param name="data"></param>
    /// <param name="rkPosition"></param>
    /// <returns></returns>
    IEnumerator GetObj(RankingListData[] data, GameObject rkPosition, enuRanklist enuRk)
    {
        // One row's child dictionary is built per frame; the row list comes from GetPositionObj,
        // read once when the loop starts.
        son = new Dictionary<string, Dictionary<string, GameObject>>();//这里的数量是多少怎么判断？ = 物体数量
        foreach (GameObject t in GetPositionObj())
        {
            son.Add(t.name, GetSubobject(t.transform, enuRk));
            yield return null;
        }


        // Row i receives data[i]; rows beyond the data length are skipped.
        var list = new List<Dictionary<string, GameObject>>(son.Values);
        for (int i = 0; i < list.Count; i++)
        {
            if (i >= data.Length)//防止报错情况
            {
                continue;
            }
            // Every displayed entry is checked against the player's roleId; the last match sets
            // rankNum.
            GetSelfRankMsg(data[i], i);
            long goldPerWeek=data[i].goldPerWeek;
            // The endless container sits under position_pic_Ed_Gb, and for it the shown value is
            // maxScore instead of goldPerWeek.
            if(rkPosition.transform.parent.name=="position_pic_Ed_Gb")
            {
                goldPerWeek = data[i].maxScore;
            }
            else
            {
                goldPerWeek = data[i].goldPerWeek;
            }

            try
            {   
                // Indices 0, 1 and 2 show the first, second and third badges; from index 3 the TH
                // text shows the 1-based rank, e.g. i = 3 shows "4". A missing child name throws
                // KeyNotFoundException, which is logged so the row's other fields are still
                // filled.
                if (i == 0)
                {
                    list[i]["1th_pic"].SetActive(true);
                }
                else if (i == 1)
                {
                    list[i]["2th_pic"].SetActive(true);
                }
                else if (i == 2)
                {
                    list[i]["3th_pic"].SetActive(true);
                }
                else if (i > 2)
                {
                    list[i]["TH"].SetActive(true);
                    list[i]["TH"].GetComponent<Text>().text =( i+1).ToString();
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }

            // Endless rows hide the gold picture and show the score as a plain number; gold rows
            // show the abbreviated value from SetNumberName on gold_pic's first child.
            if (rkPosition.transform.parent.name== "position_pic_Ed_Gb")
            {
                        list[i]["gold_pic"].transform.gameObject.SetActive(false);
                        list[i]["crash_pionts"].transform.gameObject.SetActive(true);
                        list[i]["crash_pionts"].transform.GetComponent<Text>().text = goldPerWeek.ToString();
                        list[i]["lv_num"].GetComponent<Text>().text = "" + data[i].level;
                        list[i]["ID_TXT"].GetComponent<Text>().text = "" + data[i].nickyName;

            }
            else
            {
                list[i]["gold_pic"].transform.GetChild(0).GetComponent<Text>().text = SetNumberName(goldPerWeek);
                list[i]["lv_num"].GetComponent<Text>().text ="" + data[i].level;
                list[i]["ID_TXT"].GetComponent<Text>().text = "" + data[i].nickyName;
            }

            //设置头像
            if (data[i].icon != null && data[i].icon != string.Empty)
            {
                // Each avatar loads in its own coroutine, so rows appear before their pictures;
                // entries with a null or empty icon keep the picture the row already had.
                StartCoroutine(SetRankPhoto(list[i]["touxiang"].transform.GetChild(0).gameObject, data[i].icon));
            }
        }
                // Stores the player's position for this list so JudgeSend can show it again on
                // return, then clears tagEnumRk, which only now lets SendCurRankState send the
                // next request.
                selfRankNums[tagEnumRk] = rankNum;
                SetSelfRankMsg();
                tagEnumRk = enuRanklist.None;//将tagEnumRk恢复成空

        yield return null;
    }


    /// <summary>
    /// 设置头像
    /// </summary>
    IEnumerator SetRankPhoto(GameObject target, string url)
    {
        // Downloads the image with WWW, copies it into a texture of the downloaded size and sets
        // it as the sprite with a bottom-left pivot.
        if (url != null && url != string.Empty)
        {
            WWW www = new WWW(url);
            yield return www;

            Texture2D tex;
            tex = new Texture2D(www.texture.width, www.texture.height);

            www.LoadImageIntoTexture(tex);
            target.GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);

            yield return null;

        }
    }

    /// <summary>
    /// 解析Json字符串并输出Ok
    /// </summary>
    /// <param name="funcbody"></param>
    void AnalyzeJson(string funcbody)
    {
        // Logging variant of the reply check: when the JSON or the typed data is null it resends
        // the request for curRankState without touching the send flags; otherwise it logs the list
        // size and clears tagEnumRk.
        SetLog("开始解析json");
        var jd = JsonMapper.ToObject(funcbody);

        if (jd == null)
        {
            SetLog("JD is Null 重发" + temp + "次");
            
            temp++;
            RankingWoldMessage rm = new RankingWoldMessage();
            rm.rankType = curRankState.ToString();
            NetManager.instance.SocketSend("rank", JsonMapper.ToJson(rm));
            return;
        }
        else
        {
            SetLog("jd err is "+jd["err"].ToString());
        }
        // Both branches use the same parser and differ only in their log prefix.
        if (tagEnumRk == enuRanklist.endlessWeek)
        {
            var s = GlobleData.GetRankingWorldData(funcbody);
            if (s == null)
            {
                SetLog("ED s is Null");
                RankingWoldMessage rm = new RankingWoldMessage();
                rm.rankType = curRankState.ToString();
                NetManager.instance.SocketSend("rank", JsonMapper.ToJson(rm));
                return;
            }
            else
            {
                SetLog("ED s is " + s.rankList.Length);
            }
        }
        else
        {
            var s = GlobleData.GetRankingWorldData(funcbody);
            if (s == null)
            {
                SetLog("RK s is Null");
                RankingWoldMessage rm = new RankingWoldMessage();
                rm.rankType = curRankState.ToString();
                NetManager.instance.SocketSend("rank", JsonMapper.ToJson(rm));
                return;
            }
            else
            {
                SetLog("RK s is " + s.rankList.Length);
            }
        }
        SetLog("结束解析json");
        tagEnumRk = enuRanklist.None;//将tagEnumRk恢复成空
    }
    /// <summary>
    /// 解析json 其中endless的列表数据格式为
    /// {"err":"ok","self":8686,"endless":true,"rankList":[{"roleId":8686,"nickyName":"player_a1","sex":1,"maxScore":25,"spriteName":"headicon_3"}]}
    /// 排行榜的为
    /// {"err":"ok","self":2473,"type":"goldPerWeek","rankList":[{"roleId":10018,"nickyName":"player_b2","sex":1,"black_list":[2612,3566,5338,10025,0],"lv":2,"goldPerWeek":330,"maxScore":50,"spriteName":"headicon_4","winRate":"0.25"}]}
    /// </summary>
    /// <param name="funcbody"></param>
    void AnalyzeJsonDiffierent(string funcbody)
    {
        // Only logs and never resends; endless replies go through GetRankingWorldData_Endless,
        // matching the two formats described above.
        SetLog("开始解析json");
        var jd = JsonMapper.ToObject(funcbody);

        if (jd == null)
        {
            SetLog("JD is Null");
        }
        else
        {
            SetLog("jd err is " + jd["err"].ToString());
        }

        if (tagEnumRk == enuRanklist.endlessWeek)
        {
            var s = GlobleData.GetRankingWorldData_Endless(funcbody);
            if (s == null)
            {
                SetLog("Di ED s is Null");
            }
            else
            {
                SetLog("Di ED s is " + s.rankList.Length);
            }
        }
        else
        {
            var s = GlobleData.GetRankingWorldData(funcbody);
            if (s == null)
            {
                SetLog("Di RK s is Null");
            }
            else
            {
                SetLog("Di RK s is " + s.rankList.Length);
            }
        }
        
        SetLog("结束解析json");
        tagEnumRk = enuRanklist.None;//将tagEnumRk恢复成空
    }

    /// <summary>
    /// 设置个人的排行信息 顺序从低到高
    /// </summary>
    /// <param name="rld">排行榜物体</param>
    /// <param name="rankNum">排行榜物体下标号</param>
    void GetSelfRankMsg(RankingListData rld,int rankNum)
    {
        // Converts the 0-based index to a 1-based position, so index 0 becomes 1.
        if (rld.roleId == GlobleData.userData.roleId)
        {
            this.rankNum = rankNum + 1;
        }
    }
    /// <summary>
    /// 显示个人的排行信息
    /// </summary>
    void SetSelfRankMsg()
    {
        // All four rank displays are hidden first, so exactly one ends up visible.
        objFirsht.SetActive(false);
        objSecond.SetActive(false);
        objThird.SetActive(false);
        objFourthAndHigher.SetActive(false);
        

        // 0 means the player was not found in the list or the list is not loaded yet.
        if (rankNum==0)
        {
            objFourthAndHigher.SetActive(true);
            objFourthAndHigher.GetComponent<Text>().text = "None";
        }
        else if (rankNum==1)
        {
            objFirsht.SetActive(true);
        }
        else if (rankNum==2)
        {
            objSecond.SetActive(true);
        }
        else if (rankNum==3)
        {
            objThird.SetActive(true);
        }
        else if (rankNum>3)
        {
            objFourthAndHigher.SetActive(true);
            objFourthAndHigher.GetComponent<Text>().text = rankNum.ToString();
        }

        txSelfLvNum.text = GlobleData.userData.level.ToString();
        txID.text = GlobleData.userData.nickyName;

        // blEndless chooses between the saved high_score and the abbreviated gold amount.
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
            tfSelfGold.GetChild(0).GetComponent<Text>().text = SetNumberName(GlobleData.userData.gold);
        }

        // The local avatar is loaded once; later calls keep the sprite already set.
        if (firstIn)
        {
            firstIn = false;
            LoadIDPhoto();
        }

        rankNum = 0;//排行榜的位置恢复成0，否则会让 播放的排行榜的时候 影响‘我’在排行榜的排行

        

    }
    /// <summary>
    /// 加载我的头像
    /// </summary>
    void LoadIDPhoto()
    {
        // Starts the coroutine by name only when touxiang.jpg exists in persistentDataPath, so a
        // missing file leaves the current sprite.
        if (File.Exists(Application.persistentDataPath + "/touxiang.jpg"))
            StartCoroutine("LoadLocalTouxiang");
    }
    IEnumerator LoadLocalTouxiang()
    {
        WWW www = new WWW("file:///" + Application.persistentDataPath + "/touxiang.jpg");
        yield return www;

        Texture2D tex;
        tex = new Texture2D(www.texture.width, www.texture.height);

        www.LoadImageIntoTexture(tex);
        ImgIDPhoto.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
    }
    #endregion
}
