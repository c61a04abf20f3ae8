/*
 * Drives the game-over screen. Start stores the singleton, shows the juhua indicator, registers
 * for "get_report_room_rsp" and asks for the room report. An "ok" reply becomes a GameSettlement,
 * which Over uses to play the win or loss animation, fill the labels and, for a winner, show the
 * benefit progress or prize panels. Gold is settled through endGold: ShowUserData sets it,
 * ReduceBlueSuccess (started by NetGameOverAnim.BlueWin) counts the label up and commits it, and
 * BtnOnceMoreEvent commits it if that never happened. OnDestroy sends "quit_room_req" and
 * unregisters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

//游戏结束的界面脚本
public class NetGameOver : MonoBehaviour, IRecieveFromServer
{

    /// <summary>
    /// Set in Start, not Awake, so it is null until this component has started;
    /// NetGameOverAnim.BlueWin reaches ReduceBlue through it.
    /// </summary>
    public static NetGameOver instance;
    //游戏结束界面动画
    public Animator gameOverAnim;
    //返回按钮
    public Button btnRtHome;
    //继续游戏按钮
    public Button btnOnceMore;
    public AudioClip btnReturnAud;
    public AudioClip btnNormalAud;
    //福利开关对象
    public GameObject benefit_Obj;
    public GameObject benefitProgress_Obj;
    /// <summary>
    /// True once ReduceBlueSuccess has written the final gold; until then BtnOnceMoreEvent writes
    /// endGold itself.
    /// </summary>
    private bool isPermit;
    /// <summary>
    /// Gold the player should hold after this match, as computed by ShowUserData or
    /// ReduceBlueSuccess.
    /// </summary>
    private int endGold;
    public Text reduceRedGold;
    public Text reduceBlueGold;
    public Text redName;
    public Text BlueName;
    public Text blueGold;
    public Text blueDiamonds;
    public Text blueRdGold;
    public Text blueExpText;
    /// <summary>
    /// Waiting indicator, shown in Start and hidden when Over runs.
    /// </summary>
    public GameObject juhua;

    public void PlaySound(AudioClip clip, float num = 1f)
    {
        // Without an AudioManager the sound is skipped rather than failing.
        if (AudioManager.Instance == null)
        {
            return;
        }
        AudioManager.Instance.PlayAudio(clip, num);
    }

    void Awake()
    {
    }
    // Use this for initialization
    void Start() {
        instance = this;

        juhua.SetActive(true);
        gameOverAnim.enabled = false;
        NetManager.instance.RegisterFromServer(this, "get_report_room_rsp");
        Match();
        btnRtHome.onClick.AddListener(BtnRtHomeEvent);
        btnOnceMore.onClick.AddListener(BtnOnceMoreEvent);
    }

    void OnDestroy()
    {
        // Leaving this screen for any reason tells the server the player quit the room, then drops
        // the handler.
        MatchExit();
        NetManager.instance.DeleteFromServer(this, "get_report_room_rsp");
    }

    #region 回到主界面
    /// <summary>
    /// 回到主界面
    /// </summary>
    public void BtnRtHomeEvent()
    {
        PlaySound(btnReturnAud);
        // Clears the match state before loading Menu; ComputerData and ShowUserData read
        // GlobleData.onlineGame and cannot run after this.
        GlobleData.computer = Computer.Computer_null;
        GlobleData.onlineGame = null;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
    }
    #endregion

    #region 继续游戏
    /// <summary>
    /// 继续游戏
    /// </summary>
    public void BtnOnceMoreEvent()
    {
        // If the count-up never finished, the precomputed result is applied so the gold check
        // below uses it.
        if (!isPermit)
        {
            GlobleData.userData.gold = endGold;
        }
        PlaySound(btnNormalAud);
        // With gold at least the cast siteNumber, both scene loads are requested in this one call,
        // Menu first and Network_connect second; otherwise only Menu is requested.
        if (GlobleData.userData.gold >= (int)GlobleData.siteNumber)
        {
            this.BtnRtHomeEvent();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Network_connect");
        }
        else
        {
			BtnRtHomeEvent();
        }
    }
    #endregion

    #region 离开游戏
    public void MatchExit()
    {

        GameExit gameEx = new GameExit();
        gameEx.roleId = GlobleData.userData.roleId;
        NetManager.instance.SocketSend("quit_room_req", LitJson.JsonMapper.ToJson(gameEx));

    }
    #endregion

    #region 胜利方失败方数据配置
    public GameSettlement ComputerData()
    {
        // Fixed local settlement values; the winner is chosen from GlobleData.winCamp, with Blue
        // meaning the local user beat redA.
        GameSettlement gs = new GameSettlement();
        gs.cost = 0;
        gs.loserExp = 40;
        gs.winerExp = 60;
        gs.rewards = 1000;
        gs.gold = 500;
        if (GlobleData.winCamp == Camp.Blue)
        {
            gs.winnerId = GlobleData.userData.roleId;
            gs.loserId = GlobleData.onlineGame.redA.roleId;
        }
        else
        {
            gs.winnerId = GlobleData.onlineGame.redA.roleId;
            gs.loserId = GlobleData.userData.roleId;
        }

        return gs;

    }
    #endregion

    #region 显示玩家赢了对方数据
    public void ShowUserData(GameSettlement gs)
    {

        // Both reduce labels show gs.gold. On a win with gold 2000 and rewards 1000, the label
        // shows "+1000" and endGold becomes 3000; a loss keeps endGold at 2000 and leaves
        // blueRdGold untouched.
        reduceRedGold.text = "" + gs.gold;
        reduceBlueGold.text = "" + gs.gold;
        redName.text = "" + GlobleData.onlineGame.redA.nickyname;
        BlueName.text = "" + GlobleData.onlineGame.blueB.nickyname;
        blueGold.text = "" + GlobleData.userData.gold;
        blueDiamonds.text = "" + GlobleData.userData.diamond;

        if (gs.winnerId == GlobleData.userData.roleId)
        {
            blueRdGold.text = "+" + gs.rewards;
            blueExpText.text = "" + gs.winerExp;
            endGold = GlobleData.userData.gold + gs.rewards;
        }
        else
        {
            blueExpText.text = "" + gs.loserExp;
            endGold = GlobleData.userData.gold;
        }
    }
    #endregion

    #region 玩家金钱速减
    /// <summary>
    /// 玩家赢
    /// </summary>
    public void ReduceBlue()
    {
        StartCoroutine(ReduceBlueSuccess());
    }

    /// <summary>
    /// 玩家胜利
    /// </summary>
    /// <returns></returns>
    IEnumerator ReduceBlueSuccess()
    {
        // Reads the reward back from blueRdGold, so ShowUserData must have run with a win;
        // int.Parse accepts the leading plus in "+1000".
        int reduceGold = GlobleData.userData.gold + int.Parse(blueRdGold.text);

        // The step uses integer division: maxGold 5000 gives 5000/500*10 = 100, so a count from
        // 2000 to 3000 shows 11 values, one per frame.
        int number = GlobleData.onlineGame.maxGold / 500 * 10;
        endGold = reduceGold;
        for (int i = GlobleData.userData.gold; i <= reduceGold; i += number)
        {

            blueGold.text = "" + i;

            yield return null;
        }

        // Committing the gold and setting isPermit keeps BtnOnceMoreEvent from overwriting it.
        blueRdGold.gameObject.SetActive(false);
        //数值修改
        GlobleData.userData.gold = reduceGold;
        isPermit = true;

        yield return null;
    }
    /// <summary>
    /// 玩家失败
    /// </summary>
    /// <returns></returns>
    IEnumerator ReduceBlueFail()
    {
        // Counts the label down by maxGold with the same step rule; only the label changes, not
        // GlobleData.userData.gold.
        int gold = int.Parse(blueGold.text);
        int reduceGold = gold - GlobleData.onlineGame.maxGold;
        int number = GlobleData.onlineGame.maxGold / 500 * 10;
        for (int i = gold; i >= reduceGold; i -= number)
        {

            blueGold.text = "" + i;

            yield return null;
        }

        blueRdGold.gameObject.SetActive(false);



        yield return null;
    }

    #endregion

    #region 游戏结束返回的数据
    /// <summary>
    /// 游戏结束返回的数据
    /// </summary>
    /// <param name="funcbody"></param>
    public void OnRecieve(string funcbody)
    {
        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(funcbody);
        try
        {
            // A "fail" or "faild" err sends the player home and logs msg, other err values do
            // nothing, and exceptions inside the try are swallowed.
            if (jd["err"].ToString() == "ok")
            {
                GameSettlement gs = GlobleData.GetGameSettlement(funcbody);
                // The server's win counts are copied before Over reads them for the progress
                // check.
                GlobleData.userData.winCountList = gs.winCountList;
                StartCoroutine(Over(gs));
            }
            else if (jd["err"].ToString() == "fail" || jd["err"].ToString() == "faild")
            {
                BtnRtHomeEvent();
                Debug.LogError("异常" + jd["msg"].ToString());
            }
        }
        catch {
        }
    }
    #endregion

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="gs"></param>
    /// <returns></returns>
    IEnumerator Over(GameSettlement gs)
    {

        juhua.SetActive(false);
        gameOverAnim.enabled = true;

        // The winner is the side whose gs.winnerId equals the local roleId; the loser only sees
        // the animation and the labels.
        if (gs.winnerId == GlobleData.userData.roleId)
        {
            gameOverAnim.Play("win_blue");
        }
        else
        {
            gameOverAnim.Play("win_red");
        }
        ShowUserData(gs);
        if (gs.winnerId == GlobleData.userData.roleId)
        {
            yield return new WaitForSeconds(3f);
            // roomTypeId − 1 indexes the per-room-type lists. Without the benefit flag, progress
            // shows for 1.5 s only if that room type needs wins and the player has fewer than
            // needed. With ifShowBenefit 1 it shows every time and is followed by the HeadPrize
            // panel.
            if (gs.ifShowBenefit != 1)
            {
                    if (GlobleData.userData.winNeedCountList[gs.roomTypeId - 1] > 0
                        && GlobleData.userData.winCountList[gs.roomTypeId - 1] < GlobleData.userData.winNeedCountList[gs.roomTypeId - 1])
                    {
                        SetBenefitProgress_ObjState(true, gs.roomTypeId - 1);
                        yield return new WaitForSeconds(1.5f);
                        SetBenefitProgress_ObjState(false, gs.roomTypeId - 1);
                    }
            }
            else
            {
                //弹出商城
                    SetBenefitProgress_ObjState(true, gs.roomTypeId - 1);
                    yield return new WaitForSeconds(1.5f);
                    SetBenefitProgress_ObjState(false, gs.roomTypeId - 1);
                    if (benefit_Obj != null)
                    {
                        benefit_Obj.GetComponent<HeadPrize>().OnShow(gs.roomTypeId - 1);
                        benefit_Obj.SetActive(true);
                    }
            }
            
            
        }


        yield return null;
    }

    private void SetBenefitProgress_ObjState(bool ifShow, int matchPoolNo)
    {
        if (benefitProgress_Obj != null)
        {
            // OnShow runs even when hiding, and a null object skips both steps.
            benefitProgress_Obj.GetComponent<HeadProgress>().OnShow(matchPoolNo);
            benefitProgress_Obj.SetActive(ifShow);
        }
    }

    /// <summary>
    /// 发送匹配请求
    /// </summary>
    private void Match()
    {
        // The reply to this room report request arrives in OnRecieve.
        GameOverSettlementMessage gs = new GameOverSettlementMessage();
        gs.roomId = GlobleData.onlineGame.roomId;
        NetManager.instance.SocketSend("get_report_room_req", LitJson.JsonMapper.ToJson(gs));
    }

    public int ReLoserId()
    {
        return 1;
    }
}
