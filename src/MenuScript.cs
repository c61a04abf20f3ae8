/*
 * Drives the main menu scene: on Start it registers for the server's "role_rsp" reply, asks for
 * the role data, wires button listeners and sounds, and picks the mode-select panel or the game
 * panel from GlobleData.netMode. Player figures come from GlobleData.userData. ShowUserData draws
 * them at start and again whenever OnRecieve gets a successful role reply. The avatar is
 * downloaded once per session into a jpg under persistentDataPath and read back from that file
 * afterwards. Update watches GlobleData for offline mode and for the online reward timer running
 * out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using System.IO;

public class MenuScript : MonoBehaviour,IRecieveFromServer {

    /// <summary>
    /// Set by the first MenuScript to run Start; a later instance leaves it pointing at the first
    /// one.
    /// </summary>
    public static MenuScript instance;
    public ParticleSystem pt;   //复制按钮跳动的粒子效果
    public ParticleSystem pts;  //在线礼物特效
    public Image exp;
    public Text dia;
    public Text gold;
    public Text nicky;
    public Text lv;
    public Image touxiang;
    /// <summary>
    /// Full path of the cached avatar file, filled in by LoadIDPhoto before either avatar coroutine
    /// reads it.
    /// </summary>
    string touxiangSavePath;

    [Header("开锁等级")]
    public int[] arrUnlockValues;   //解锁等级

    public Transform tfMatchPool;  //匹配池
    List<Transform> listMatchPoolItem = new List<Transform>();  //随机的子物体
    public List<bool> listMatchPoolBool = new List<bool>();  //随机的子物体是否可选 

    public GameObject selectPanel;   //模式选择界面
    public GameObject gamePanel;    // gameMenu界面

    public AudioClip aud;

    int formerGold;     //上一次显示的金币
    int formerDia;      //上一次显示的钻石


    public GameObject objDailyAward;

    public Animator offLineModeAnim;
    public Button btnEndless;

    public GameObject promptUi;
    public Text txfacebookBindDiamond;
    /// <summary>
    /// Latches once offline mode has been applied in Update, so the button is disabled and the
    /// animation started only once.
    /// </summary>
    bool isOffLine;
    public Button understand;
    public Button onceMore;
    public Button bindFacebook;
    public Button closeFacebook;
    public Animator promAnim;
    public Button btnMydata;
    public Button btnAddDiamonds;
    public Button btnAddGold;
    public GameObject addDiamondsUi;
    public GameObject addGoldUi;
    public Button btnFriend;
    public Animator friendAnim;
    public Button btnBottle;
    public GameObject objYiling;
    public GameObject objMiniXiaoyouxi;
    public Image ID_Photo;
    public Text spinsCount;
    public Button btnAnnouncement;
    public GameObject objAnnouncement;

    string isBinded = "isBinded";
    string touxiangImageUrl = "http://www.qqkubao.com/uploadfile/2014/10/1/20141011172924612.jpg";


    private void Awake()
    {
    }

    private void OnEnable()
    {
    }

    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        // Registration comes before the request so the "role_rsp" reply has a handler when it
        // arrives; OnDestroy removes the registration.
        NetManager.instance.RegisterFromServer(this, "role_rsp");
        SendUserData();
        InitBtn();
        // Runs on every Start, overwriting the stored values of these keys each time the menu
        // loads.
        BuyAll();
        // Sets normal game speed whatever time scale an earlier scene left behind.
        Time.timeScale = 1;

        // Started by name, so it can also be stopped by name; it starts the menu music after a 1.5
        // s delay.
        StartCoroutine("MenuStart");

        ShowUserData();
        JudgeFirst();
        ShowRankReward();
        ShowMiniGame();
        SetPingziEffect();
    }

    public void DailyAward()
    {
        // The daily award object is visible only while PlayerData.todayBenefit is true.
        if (PlayerData.todayBenefit)
        {
            objDailyAward.SetActive(true);
        }
        else
        {
            objDailyAward.SetActive(false);
        }
    }

    IEnumerator test()
    {
        yield return new WaitForSeconds(1.5f);
        string strData = "{\r\n                    \"orderId\":\"GPA.3323 - 2319 - 2516 - 88396\",\r\n                    \"packageName\":\"com.solvizo.DreamJump\",\r\n                    \"productId\":\"1\",\r\n                    \"purchaseTime\":1523448972187,\r\n                    \"purchaseState\":0,\r\n                    \"purchaseToken\":\"PURCHASE_TOKEN_PLACEHOLDER\"\r\n                    }";
        GoogleOrderData myData = new GoogleOrderData();
        try
        {
            // If mapping the JSON into GoogleOrderData throws, the catch sends the raw string
            // instead, without the roleId added.
            myData = JsonMapper.ToObject<GoogleOrderData>(strData);
            myData.roleId = GlobleData.userData.roleId;
            NetManager.instance.SocketSend("googleplay_pay", JsonMapper.ToJson(myData));
        }
        catch (System.Exception e)
        {
            print(e);
            NetManager.instance.SocketSend("googleplay_pay", strData);
        }
    }

    void SendUserData()
    {
        // Sends an empty object as the "role" request body; the reply comes back through
        // OnRecieve.
        Nullc lgData = new Nullc();
        NetManager.instance.SocketSend("role", JsonMapper.ToJson(lgData));
    }

    public void OnDestroy()
    {
        NetManager.instance.DeleteFromServer(this, "role_rsp");
    }

    public void OpenSelect()
    {
        // In offline mode the select panel is bypassed and the Network_menu scene is loaded
        // instead.
        if (GlobleData.isOffLineMode)
        {
            SceneManager.LoadScene("Network_menu");
            return;
        }
        selectPanel.SetActive(true);
        gamePanel.SetActive(false);
        GlobleData.netMode = 1;
    }

    public void CloseSelect()
    {
        // GlobleData.InitData runs before the panels swap, so returning to the game panel also
        // resets that shared data.
        GlobleData.InitData();
        selectPanel.SetActive(false);
        gamePanel.SetActive(true);
    }

    IEnumerator MenuStart()
    {
        yield return new WaitForSeconds(1.5f);
        try
        {
            // The empty catch keeps a missing or failing AudioManager from stopping the coroutine
            // with an error.
            AudioManager.Instance.MenuBGM();
        }
        catch { }
    }

    void BuyAll()
    {
        //全部解锁
        PlayerPrefs.SetInt("Gold", 0);
        PlayerPrefs.SetInt("C", 1);
        PlayerPrefs.SetInt("D", 1);
        PlayerPrefs.SetInt("E", 1);
        PlayerPrefs.SetInt("F", 1);
        PlayerPrefs.SetInt("ball0", 1);
        PlayerPrefs.SetInt("ball1", 1);
        PlayerPrefs.SetInt("ball2", 1);
        PlayerPrefs.SetInt("ball3", 1);
        PlayerPrefs.SetInt("ball4", 1);
        PlayerPrefs.SetInt("ball5", 1);
        PlayerPrefs.SetInt("ball6", 1);
        PlayerPrefs.SetInt("ball7", 1);
    }

    public void ShowUserData()
    {
        nicky.text = string.Empty + GlobleData.userData.nickyName;

        // Each counter animates over 1.5 s from the previously shown value to the current one. The
        // former values are then overwritten, so the next call counts up from here. For example,
        // gold animates from 200 to 350 now, and a later refresh starts from 350.
        StartCoroutine(SetNum.SetNumByAdding(GlobleData.userData.diamond, 1.5f, dia, string.Empty, GlobleData.userFormerDia));
        StartCoroutine(SetNum.SetNumByAdding(GlobleData.userData.gold, 1.5f, gold, string.Empty, GlobleData.userFormerGold));
        GlobleData.userFormerDia = GlobleData.userData.diamond;
        GlobleData.userFormerGold = GlobleData.userData.gold;

        lv.text = string.Empty + GlobleData.userData.level;
        LoadIDPhoto(GlobleData.userData.icon);
        // Both sides are cast to float so the fill is fractional: 30 exp of 120 gives 0.25 rather
        // than integer 0.
        exp.fillAmount = (float)GlobleData.userData.exp / (float)GlobleData.userData.level_exp;
    }

    private void Update()
    {
        if (GlobleData.isOffLineMode && !isOffLine)
        {
            btnEndless.enabled = false;
            offLineModeAnim.Play("off_line");
            isOffLine = true;
        }

        // Plays the particle effect again whenever it has stopped while the online reward timer is
        // at or below zero, so it keeps going until the timer is positive again.
        if (GlobleData.sys_onlineRewardTime <= 0 && !pt.isPlaying)
        {
            pt.Play();
        }
    }

    void JudgeFirst()
    {
        if (!PlayerPrefs.HasKey("FirstGame"))
        {
            PlayerPrefs.SetInt("FirstGame", 1);
        }

        // Mode 0 shows the game panel and mode 1 the select panel; any other value leaves both
        // panels as the scene set them.
        switch (GlobleData.netMode)
        {
            case 0:
                CloseSelect();
                break;
            case 1:             //联网模式
                OpenSelect();
                break;
        }


    }


    /// <summary>
    /// 按钮添加事件
    /// </summary>
    void InitBtn()
    {
        understand.onClick.AddListener(BtnUnderstandEvent);
        onceMore.onClick.AddListener(BtnOnceMoreEvent);
        btnMydata.onClick.AddListener(BtnMyDataEvent);
        btnAddDiamonds.onClick.AddListener(BtnAddDiamondsEvent);
        btnAddGold.onClick.AddListener(BtnAddGoldEvent);

        btnFriend.onClick.AddListener(BtnFriendEvent);
        btnBottle.onClick.AddListener(BtnBottleEvent);
        btnAnnouncement.onClick.AddListener(BtnAnnouncementEvent);

        // Closing the lottery panel clears PlayerData.firstLogin, so ShowMiniGame does not open it
        // again on a later Start.
        btnCjClose.onClick.AddListener(BtnShowFbBind);

        SetBtnAudioClip();
    }
    
    public void BtnShowFbBind()
    {
        PlayerData.firstLogin = false;
    }
    public void BtnAnnouncementEvent()
    {
        objAnnouncement.SetActive(true);
    }
    public void BtnBottleEvent()
    {
        objMiniXiaoyouxi.SetActive(true);
    }
    public void BtnFriendEvent()
    {
        friendAnim.Play("suo_donghua_001");
    }
    public void BtnMyDataEvent()
    {
        SceneManager.LoadScene("Network_ziji");
    }
    public void BtnAddDiamondsEvent()
    {
        notGold_UI.SetActive(true);
        notGold_UI.GetComponent<Animator>().Play("gold_is_not_enough");
    }
    public void BtnAddGoldEvent()
    {
        addGoldUi.SetActive(true);
    }

    void BtnUnderstandEvent()
    {
        promptUi.SetActive(false);
    }
    void BtnOnceMoreEvent()
    {
        if (promAnim != null)
        {
            // Restarts the hint animation only after the current state has run to its end; presses
            // during playback are ignored.
            if (promAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
                promAnim.Play("caozuotishi_donghua", 0, 0);
            }
        }

    }
    void BtnBindFacebookEvent()
    {
    }

    public void OnRecieve(string funcbody)
    {
        // Parsing sits outside the try, so malformed JSON throws out of this method. A missing
        // "err" key or a failing update is swallowed by the empty catch.
        JsonData jd = JsonMapper.ToObject(funcbody);
        try
        {
            if (jd["err"].ToString() == "ok")
            {
                GlobleData.UpdateUserData(GlobleData.GetUpdateUserData(funcbody));
                ShowUserData();
            }
            else
            {
                Debug.LogError("失败");
            }
        }
        catch { }
    }

    private void LoadIDPhoto(string url)
    {
        touxiangSavePath = Application.persistentDataPath + "/touxiang.jpg";
        // Downloads only on the first call of the session with a non-empty url, clearing the
        // GlobleData flag. Every later call reads the cached file, and with no file nothing is
        // loaded.
        if (GlobleData.ID_PhotoFirst && url != null && url != string.Empty)
        {
            GlobleData.ID_PhotoFirst = false;
            StartCoroutine("DownloadNetTouxiangImage", url);
        }
        else if (File.Exists(Application.persistentDataPath + "/touxiang.jpg"))
        {
            StartCoroutine("LoadLocalTouxiang");
        }
        else { Debug.Log("ID_Photo isn't exist"); }
    }

    IEnumerator DownloadNetTouxiangImage(string url)
    {
        WWW w = new WWW(url);
        yield return w;

        // The texture is sized from the downloaded one, filled, then re-encoded as JPG and written
        // to touxiangSavePath, where LoadLocalTouxiang and MyInfoUI read it later.
        Texture2D tex = new Texture2D(w.texture.width, w.texture.height);
        w.LoadImageIntoTexture(tex);
        ID_Photo.GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
        byte[] b = tex.EncodeToJPG();
        if (!Directory.Exists(Application.persistentDataPath))
        {
            Directory.CreateDirectory(Application.persistentDataPath);
        }
        File.WriteAllBytes(touxiangSavePath, b);
    }
    IEnumerator LoadLocalTouxiang()
    {
        // Reads the cached avatar through WWW with a file URL built from the path LoadIDPhoto
        // stored.
        WWW w = new WWW("file:///" + touxiangSavePath);
        yield return w;

        Texture2D tex = new Texture2D(w.texture.width, w.texture.height);
        w.LoadImageIntoTexture(tex);
        ID_Photo.GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);

    }
    public void SetChoujiangEnable()
    {
        // One spin is shown and the collect button enabled only while today's benefit is
        // available.
        if (PlayerData.todayBenefit)
        {
            spinsCount.text = "1";
            btnChoujiangCollect.interactable = true;
        }
        else
        {
            spinsCount.text = "0";
            btnChoujiangCollect.interactable = false;
        }

    }
    private void ShowRankReward()
    {
        if (PlayerData.showRankReward)
        {
            PlayerData.showRankReward = false;
            // The suffix is picked from the whole number as text: 1 gives 1st, 3 gives 3rd, 14
            // gives 14th.
            string str = PlayerData.lastRankNum.ToString();
            switch (str)
            {
                case "1":
                    str = str + "st";
                    break;
                case "2":
                    str = str + "nd";
                    break;
                case "3":
                    str = str + "rd";
                    break;
                default:
                    str = str + "th";
                    break;
            }
            txRankNum.text = str;
            objRankReward.SetActive(true);
            // The reward amount counts up from 0 over 0.4 s.
            StartCoroutine(SetNum.SetNumByAdding(PlayerData.rankRewardMoney, 0.4f, txRankReward, string.Empty, 0));
        }
    }

    public GameObject objRankReward;
    public Text txRankReward;
    public Text txRankNum;
    public Animator aniXiaoyouxi;

    void ShowMiniGame()
    {
        // The lottery wheel opens automatically only while PlayerData.firstLogin is still true.
        if (PlayerData.firstLogin)
        {
            aniXiaoyouxi.Play("UI_choujiang_zhuanpan");
            objMiniXiaoyouxi.SetActive(true);
        }
    }

    public Button btnCjClose;
    public Button btnChoujiangCollect;
    public AudioClip btnAud;
    public Button[] arrAllBtns;
    public Button[] arrBtnFanhui;
    public AudioClip btnFanhuiAud;
    
    void SetBtnAudioClip()
    {
        // Without an AudioManager the buttons get no click sounds assigned.
        if(AudioManager.Instance != null)
        {
            AudioManager.Instance.setBtnEffect.SetBtnAudioClip(arrAllBtns,btnAud);
            AudioManager.Instance.setBtnEffect.SetBtnAudioClip(arrBtnFanhui, btnFanhuiAud);
            AudioManager.Instance.setBtnEffect.SetBtnAudioClip(arrLeftRight, leftRightAud);
        }
    }

    public GameObject notGold_UI;
    public AudioClip leftRightAud;
    public Button[] arrLeftRight;
    void SetPingziEffect()
    {
        // Starts the online gift effect once at menu start if the reward timer is already at or
        // below zero; unlike pt, it is not checked again in Update.
        if(GlobleData.sys_onlineRewardTime <= 0)
        {
            pts.Play();
        }
    }
}
/// <summary>
/// An empty class that SendUserData serializes as the empty JSON body of the "role" request.
/// </summary>
public class Nullc
{
    public Nullc() { }
}
