/*
 * Runs a mini-game panel with a daily prize wheel and an online reward chest. Start wires the
 * buttons and registers for "benefit_rsp". The wheel's collect button sends "benefit_req", and
 * OnRecieve takes the reply's prize slot and gold total and starts LuckDraw. LuckDraw slows the
 * wheel onto that slot and, 0.6 s after it stops, shows the coin popup through SetChoujiangGetNum.
 * OnEnable picks the chest's countdown or collect view from GlobleData.sys_onlineRewardTime, and
 * collecting the chest sends "online_reward_req" and locks the close and prize buttons for 1.5 s
 * while the opening animation plays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 小游戏
/// </summary>
public class MiniGameManager : MonoBehaviour ,IRecieveFromServer{
    private string strTemp;
    /// <summary>
    /// Shared by the whole panel: OnEnable and the two tab buttons play view states on it, and
    /// chest collection plays the chest-open state.
    /// </summary>
    public Animator btn;
    //=======抽奖==========
    /// <summary>
    /// 抽奖按钮
    /// </summary>
    public Button  btnSpin;
    //每日转盘按钮
    public GameObject ObjSpin;
    //收取抽奖按钮
    public Button btnSpinCollect;
    //旋转的物体
    public GameObject objRotarion;
    //抽奖转到的 字符
    public Text spinNumber;
    //显示抽奖次数
    public Text spinsCount;
    //关闭按钮
    public Button btnClose;
    //需要剩余的抽奖个数
    public int choujiangNum;
    //显示钱的数量
    public Text txGold;
    /// <summary>
    /// Gold total from the last successful spin reply, kept as text; OnRecieve sets it together
    /// with GlobleData.userData.gold.
    /// </summary>
    private string strTxGold;
    //获取金币obj
    public GameObject    objGetJinbi;
    public Text txGetjinbiNum;
    public GameObject  objChoujiangTip;
    private string strGetJinbiNum;
    //转盘声音
    public AudioClip audSpinning;
    public AudioClip audSpinStop;
    public GameObject  objSpinBlackFront;
    //机率中 抽得635机率需要播放两次旋转声音所次设定遍历 
    public int spinAudTimes;
    //========================================
    /// <summary>
    /// 小游戏
    /// </summary>
    //改变显示转盘转动速度使用
    [Header("转盘旋转速度(现用)")]
    [Range(-1000, 1000)]
    public float totationSpeed;
    //-----新版-----
    public float slowDownAngleRateTemp;
    public float slowDownSpeedRateTemp;
    public int slowDownLimit;
    //每日转盘关闭类
    public GameObject objSpin;
    //-----奖励宝箱-------
    //领取按钮
    public Button btnPrizeCollect;
    //奖励按钮
    public Button btnPrize;
    //宝箱
    public GameObject  ObjPrize;
    public GameObject   ObjOpenCase;
    public GameObject  ObjCloseCase;
    //领取奖励的时间条
    public GameObject objTime;
    //时间
    public Text timePrize; 
    //mingameeffect
    public GameObject objMiniGameEffect;
    //领取显示
    public GameObject objPrizeTip;
    //泡泡
    public ParticleSystem pt;
    //点击提示
    public GameObject objTapToOpen;

    //私有属性
    private bool tagSetRotate = true;
    [Header("新版测试用目标数值")]
    [Range(1, 6)]
    public int targetNum = 1;
    [Header ("转盘转的时间")]
    public float timeLimit = 3;
    public int quan = 10;
    [Header("旧版测试用转盘目标值")]
    public int spinTestNum = 1;

	// Use this for initialization
	void OnEnable () {
        // Runs on every activation, so the chest view is refreshed from the current countdown each
        // time the panel opens, not only at startup.
        btn.Play("UI_choujiang_baoxiang");
        //更新时间和宝箱的UI
        SetTimeUIandBaoxiangUI();
    }

    void Start () {
        // Listeners are added here rather than in OnEnable, so toggling the panel does not add
        // them again.
        Init();
        if (NetManager.instance != null)
        {
            // Without a NetManager no spin reply is handled, so the wheel never turns through the
            // server path.
            NetManager.instance.RegisterFromServer(this, "benefit_rsp");
        }
    }
    void OnDestroy()
    {
        if (NetManager.instance != null)
        {
            NetManager.instance.DeleteFromServer(this, "benefit_rsp");
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        //每日转盘按钮
        btnSpin.onClick.AddListener(BtnSpinEvent);
        btnPrize.onClick.AddListener(BtnPrizeEvent);
        btnSpinCollect.onClick.AddListener(BtnSpinCollectEvent);
        btnPrizeCollect.onClick.AddListener(BtnPrizeCollectEvent);
            //显示抽奖是否可用
        SetChoujiangNum();
    }
    /// <summary>
    /// 点击转盘按钮
    /// 转向转动
    /// </summary>
    void BtnSpinEvent()
    {
        btn.Play("UI_choujiang_baoxiang");
    }

    //点击抽奖领取转盘
    void BtnSpinCollectEvent()
    {
        SpinUse();
    }
    /// <summary>
    ///使用抽奖领取器
    /// </summary>
    void SpinUse()
    {
        // A request needs both the daily flag and a non-zero count on the label, which this class
        // only ever sets to "1" or "0". Zeroing the label right after sending blocks a second
        // request before the reply arrives.
        if (PlayerData.todayBenefit && int.Parse(spinsCount.text) > 0)
        {
            //向服务器发送请求转盘
            NetManager.instance.SocketSend("benefit_req", "{}");
            //转盘点击领取后隐藏领取按钮
            spinsCount.text = "0";
            objChoujiangTip.SetActive(false);
        }
    }

    /// <summary>
    /// Runs the wheel locally with spinTestNum and no server request; the sound counter is reset so
    /// the spin sound plays again.
    /// </summary>
    void TestSpin()
    {
        spinAudTimes = 0;
        choujiangNum = spinTestNum;
        StartCoroutine(LuckDraw());
    }


    #region 抽奖相关
    /// <summary>
    /// 设置抽奖是否可用
    /// </summary>
    public void SetChoujiangNum()
    {
        // With the daily spin available the count reads 1, the tip is shown and objSpinBlackFront
        // is hidden; otherwise the reverse.
        if (PlayerData.todayBenefit)
        {
            spinsCount.text = "1";
            objChoujiangTip.SetActive(true);
            objSpinBlackFront.SetActive(false);
        }
        else
        {
            spinsCount.text = "0";
            objChoujiangTip.SetActive(false);
            objSpinBlackFront.SetActive(true);
        }
    }
    /// <summary>
    /// 抽奖
    /// </summary>
    /// <returns></returns>
    IEnumerator LuckDraw()
    {
         // The close and spin buttons stay disabled, and the close button greyed, until the wheel
         // stops; the lines after the loop undo all three.
         btnClose.enabled = false;
        btnSpin.enabled = false;
        btnClose.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
        if (choujiangNum != 0)
        {

            // Each slot spans 60 degrees. For choujiangNum 3, maxAngle is 180 and the target is a
            // random angle from 140 to 160 minus 30, so 110 to 130; the wheel is then reset to
            // angle 0 before turning.
            Debug.Log(choujiangNum);
            //计算最大角度
            float maxAngle = choujiangNum * 60;
            //设定出现计算
            float targetNumber = UnityEngine.Random.Range(maxAngle - 40, maxAngle - 20)-30;
            //处理为负数情况
            if (targetNumber < 0)
            {
                // Slot 1 gives 20 to 40 minus 30, so −10 to 10, and negative results wrap to 350
                // to 360 to match the 0–360 range of eulerAngles.
                targetNumber += 360;
            }
            //选定转速
            float speed = totationSpeed;
            //归原位置
            objRotarion.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            //定义声音数据
            if (choujiangNum == 4 || choujiangNum == 5)
            {
                // Slots 4 and 5 use the shorter sound loop, 6 plays instead of 7.
                PlaySpinAudioForFourAndFive();
            }
            else
            {
                PlaySpinAudio();
            }

            while (true)
            {
                //旋转
                objRotarion.transform.Rotate(Vector3.back * Time.deltaTime * speed);

                // Example from speed 1000: 100 frames at −6 bring it to 400, then 100 frames at −2
                // bring it to 200, where it stays until the z angle is within 10 degrees of the
                // target.
                if (speed <= 400)
                {
                    //当和目标值相差小于10度时停止
                    if (Mathf.Abs(Mathf.Abs(objRotarion.transform.eulerAngles.z) - targetNumber) < 10)
                    {
                        speed = 0;
                        break;
                    }
                    //转速不低于200
                    if (speed > 200)
                        speed-=2;
                }
                else
                {
                    speed -= 6;
                }
                yield return null;
            }

        }

        else
        {
            // A zero slot skips the spin but still falls through to the unlock, stop sound and
            // popup below, which then count up 0 coins.
            yield return choujiangNum;
        }
		btnClose.enabled = true;
		btnSpin.enabled = true;
        btnClose.GetComponent<Image>().color = Color.white;
        // The empty catch swallows any failure of the audio call, so the coin popup still starts.
        try
        {
            AudioManager.Instance.PlayAudio(audSpinStop);
        }
        catch
        {
            
        }
        //获取金币显示
        StartCoroutine(ShowGetJinbiByAdd(choujiangNum));
        yield return null;
    }
    /// <summary>
    /// 轮盘转动结束 显示抽奖的金币
    /// </summary>
    public void ShowGetJinbi()
    {
        objGetJinbi.SetActive(true);
    }

    /// <summary>
    /// 协程添加数字
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    IEnumerator ShowGetJinbiByAdd(int num)
    {
        yield return new WaitForSeconds(0.6f);
        objGetJinbi.SetActive(true);
        SetChoujiangGetNum(num);
    }

    /// <summary>
    /// 接收服务器传来数据
    /// </summary>
    /// <param name="funcbody"></param>
    public void OnRecieve(string funcbody)
    {
        try
        {
            // Null or empty bodies are ignored; any exception from parsing or starting the spin is
            // logged by its message only.
            if (funcbody != null && funcbody != string.Empty)
            {
                ChoujiangJson cj = LitJson.JsonMapper.ToObject<ChoujiangJson>(funcbody);
                // On "ok" the daily flag is cleared and the new total goes into
                // GlobleData.userData.gold before the spin, so the count-up at the end of LuckDraw
                // runs toward it; any other err value is only logged.
                if (cj.err == "ok")
                {
                    //设置为已领取
                    PlayerData.todayBenefit = false;
                    choujiangNum = cj.benefitNum;
                    strTxGold = cj.gold.ToString();
                    GlobleData.userData.gold = cj.gold;
                    
                    StartCoroutine(LuckDraw());
                }
                else
                {
                    Debug.Log("benefit_rsp is "+funcbody);
                }
            }

        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }

    }

    /// <summary>
    /// 设置抽奖得到的金币
    /// </summary>
    /// <param name="num"></param>
    private void SetChoujiangGetNum(int num)
    {
        // Slot 4, for example, gives 3000; values outside 1–6 give 0. This table must stay in step
        // with SetGetChoujiangJinbiNum.
        int temp = 0;
        switch (num)
        {
            case 1:
                temp = 50;
                break;
            case 2:
                temp = 500;
                break;
            case 3:
                temp = 1000;
                break;
            case 4:
                temp = 3000;
                break;
            case 5:
                temp = 10000;
                break;
            case 6:
                temp = 20000;
                break;
            default:
                break;
        }
        // Two SetNum.SetNumByAdding coroutines run together: one for the won amount on
        // txGetjinbiNum with 0.4f, and one for the stored gold total on the menu's gold label with
        // 1.5f and GlobleData.userFormerGold.
        StartCoroutine(SetNum.SetNumByAdding(temp, 0.4f, txGetjinbiNum, string.Empty));
        StartCoroutine(SetNum.SetNumByAdding(GlobleData.userData.gold, 1.5f, MenuScript.instance.gold , string.Empty , GlobleData.userFormerGold));
        //设置背景转盘
        objSpinBlackFront.SetActive(true);
        // Clearing the slot makes a LuckDraw started again without a new reply skip the spin.
        choujiangNum = 0;
    }
    /// <summary>
    /// 根据转盘得到数字设置领取的金币numtext
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public string  SetGetChoujiangJinbiNum(int num)
    {
        // Text form of the same table: slot 5 gives "X10000", and any other slot gives an empty
        // string.
        string strTemp=string.Empty;
        switch (num)
        {
            case 1:
                strTemp = "X50";
                break;
            case 2:
                strTemp = "X500";
                break;
            case 3:
                strTemp = "X1000";
                break;
            case 4:
                strTemp = "X3000";
                break;
            case 5:
                strTemp = "X10000";
                break;
            case 6:
                strTemp = "X20000";
                break;
            default:
                break;
        }
        return strTemp;
    }


    #endregion


    #region 关闭转盘

    #endregion

    #region 领取奖励礼物
    /// <summary>
    /// 点击奖励礼物
    /// 播放动画
    /// </summary>
    void BtnPrizeEvent()
    {
        btn.Play("UI_choujiang_zhuanpan");
    }


    /// <summary>
    /// 点击领取奖励
    /// </summary>
    void BtnPrizeCollectEvent()
    {
        BtnPrizeUse();
    }

    /// <summary>
    /// 点击领取奖励
    /// </summary>
    void BtnPrizeUse()
    {
        // The request body is an empty JsonData. The UI is locked before any reply arrives: the
        // buttons are disabled and greyed, the bubbles stopped, the tip, collect button and tap
        // hint hidden, and the open animation started.
        LitJson.JsonData jd = new LitJson.JsonData();
        NetManager.instance.SocketSend("online_reward_req", jd);
        btnClose.enabled = false;
        btnPrize.enabled = false;
        btnClose.GetComponent<Image>().color = new Color(0.5f , 0.5f , 0.5f , 1f);
        pt.Stop();
		objPrizeTip.SetActive(false);
		//宝箱动态
		btn.Play("Treasure_box_open_001");
        btnPrizeCollect.gameObject.SetActive(false);
        objTapToOpen.SetActive(false);
        // Invoke finds the method by its name after 1.5 s, so renaming ShowPrizeCloseBtn stops the
        // unlock.
        Invoke("ShowPrizeCloseBtn", 1.5f);
    }
    /// <summary>
    /// 点击领取奖励
    /// </summary>
    void BtnPrizeCollectTestEvent()
    {
        // The same sequence as BtnPrizeUse without the server request.
        btnClose.enabled = false;
        btnPrize.enabled = false;
        btnClose.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
        pt.Stop();
        objPrizeTip.SetActive(false);
        //宝箱动态
        btn.Play("Treasure_box_open_001");
        btnPrizeCollect.gameObject.SetActive(false);
        objTapToOpen.SetActive(false);
        Invoke("ShowPrizeCloseBtn", 1.5f);
    }

    void ShowPrizeCloseBtn()
    {
        //显示关闭按钮
        btnClose.enabled = true;
        btnPrize.enabled = true;
        btnClose.GetComponent<Image>().color = Color.white;
    }
    #endregion

    /// <summary>
    /// 激活时间UI
    /// </summary>
    public void ShowPrizeTimeUI()
    {
        objTime.SetActive(true);
    }
    /// <summary>
    /// 时间显示
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowTime()
    {

        yield return null;
    }

    /// <summary>
    /// 更新领取宝箱UI
    /// </summary>
    void SetTimeUIandBaoxiangUI()
    {
        // A positive countdown shows the time bar and hides every collect cue, including the
        // bubble particles. Zero or below shows the collect cues and hides the bar, so the two
        // branches cover every value.
        if (GlobleData.sys_onlineRewardTime > 0)
        {
            objTime.SetActive(true);

            objPrizeTip.SetActive(false);
            objTapToOpen.SetActive(false);
            btnPrizeCollect.gameObject.SetActive(false);
            pt.Stop();
        }
        else if (GlobleData.sys_onlineRewardTime <= 0)
        {
            objTime.SetActive(false);

            objPrizeTip.SetActive(true);
            objTapToOpen.SetActive(true);
            btnPrizeCollect.gameObject.SetActive(true);
            pt.Play();
        }
    }

    /// <summary>
    /// 电脑模拟更新
    /// </summary>
    void SetTimeUIandBaoxiangUI_Test()
    {
            // Forces the collect view whatever the countdown is; the tap hint is turned off and
            // then on again, so it ends up shown.
            objTime.SetActive(false);

            objPrizeTip.SetActive(true);
        objTapToOpen.SetActive(false);
        btnPrizeCollect.gameObject.SetActive(true);
        objTapToOpen.SetActive(true);
        pt.Play();
       
    }

    /// <summary>
    /// 转盘声音
    /// </summary>
    void PlaySpinAudio()
    {
        // Reschedules itself through Invoke: counts 0–3 play 0.2 s apart and counts 4–6 play 0.4 s
        // apart. That gives 7 plays, at 0, 0.2, 0.4, 0.6, 0.8, 1.2 and 1.6 s, and the method stops
        // when the count reaches 7.
        if (spinAudTimes < 4)
        {
            try
            {
                AudioManager.Instance.PlayAudio(audSpinning , 0.7f);
            }
            catch
            {
            }
            spinAudTimes++;
            Invoke("PlaySpinAudio", 0.2f);
        }
        else if (spinAudTimes < 7)
        {
            try
            {
                AudioManager.Instance.PlayAudio(audSpinning, 0.7f);
            }
            catch
            {
            }
            spinAudTimes++;
            Invoke("PlaySpinAudio", 0.4f);
        }
       
    }

    /// <summary>
    /// 为了下635 需要播放4次
    /// </summary>
    void PlaySpinAudioForFourAndFive()
    {
        // Same pattern with a cap of 6, so plays fall at 0, 0.2, 0.4, 0.6, 0.8 and 1.2 s; Invoke
        // uses the method's name, so renaming it ends the loop after the first play.
        if (spinAudTimes < 4)
        {
            try
            {
                AudioManager.Instance.PlayAudio(audSpinning, 0.7f);
               
            }
            catch
            {
            }
            spinAudTimes++;
            Invoke("PlaySpinAudioForFourAndFive", 0.2f);
        }
        else if (spinAudTimes < 6)
        {
            try
            {
                AudioManager.Instance.PlayAudio(audSpinning, 0.7f);
            }
            catch
            {
            }
            spinAudTimes++;
            Invoke("PlaySpinAudioForFourAndFive", 0.4f);
        }

    }
}

/// <summary>
/// 抽奖协议
/// </summary>
public class ChoujiangJson
{
    /// <summary>
    /// 角色id
    /// </summary>
	public int roleId { get; set; }
    /// <summary>
    /// 金币
    /// </summary>
    public int gold { get; set; }

    /// <summary>
    /// 是否领取转盘
    /// </summary>
    public bool todayBenefit { get; set; }

    /// <summary>
    /// 领取转盘的值
    /// </summary>
    public int benefitNum { get; set; }

    /// <summary>
    /// 错误信息
    /// </summary>
	public string err { get; set; }

}
