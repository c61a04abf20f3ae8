/*
 * Drives the startup login screen. Start shows the connecting panel, logs out any session still
 * marked logged in and runs InitConnet, which opens the socket, waits two seconds and then replays
 * the credentials saved in PlayerPrefs through DefaultLogin. loginGame stores credentials in
 * shared fields that TouristsLanding sends. The server reply arrives in OnRecieve, which fills
 * GlobleData and PlayerData and leads through SuccessEvent to EnterOnLine. The next scene starts
 * loading early but is held until isReady is set by a tap or by offline entry. Failures go to the
 * LoginManager given through SetMLoginManager, which must be set before any failure path runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using UnityEngine.UI;

public class App : MonoBehaviour
{
    public float netWaitTime;
    public GameObject conneting;
    public GameObject conneSuccess;
    public GameObject connetFail;
    public GameObject btnTap;
    public GameObject tipGameObject;
    public Text tipText;
    public Text tipTypeText;
    public GameObject tip_Update_Button;
    public GameObject setUserName_UI;

    private LoginManager m_LoginManager;
    public void SetMLoginManager(LoginManager t_LoginManager)
    {
        m_LoginManager = t_LoginManager;
    }

    /// <summary>
    /// Credentials that TouristsLanding sends. loginGame and registerGame overwrite them, and
    /// DelayReConnet sends whatever they hold, which is the guest defaults if nothing was stored
    /// yet.
    /// </summary>
    string plat = "guest";
    string phone = "guest";
    string password = "guest";
    /// <summary>
    /// Checked after DefaultLogin has shown the saved account for two seconds, so calling
    /// SetIsContinueLogin(false) within that window stops the automatic login.
    /// </summary>
    bool isContinueLogin = true;

    public Button reConnet;
    public Button offLine;

    public Animator aniTap;
    AnimatorStateInfo aniInfo;

    public AudioClip audBtnNormal;

    public Button[] arrBtnsNormal;

    /// <summary>
    /// Set only when OnRecieve gets an ok reply. The 15-second checks in DelayReConnet and
    /// TouristsLanding read it to decide whether to report a failure.
    /// </summary>
    bool isConnet = false;
    //加载结束
    bool isReady = false;
    //过了开始界面
    bool ifloginTimeOut = false;
    void Awake()
    {

    }

    void Start()
    {
        // WaitForSeconds runs on scaled time, so a timeScale of 0 left by an earlier scene would
        // stall every delay in these coroutines.
        Time.timeScale = 1;
        reConnet.onClick.AddListener(ReConnet);
        offLine.onClick.AddListener(EnterOffLine);
        // Gives the name-entry panel a reference back to this object.
        setUserName_UI.GetComponent<UserSetNameFunc>().InitSelf(this);
        ShowConnetUI();
        NetLogin.Init();
        NetLogin.instance.SetMyApp(this);
        // A session still marked logged in is closed first, so the login sent later starts fresh.
        if (NetLogin.instance.isLogin)
        {
            JsonData jd = new JsonData();
            NetManager.instance.SocketSend("logout", jd);
        }
        StartCoroutine("InitConnet");

        SetBtnAudioClip();
    }

    /// <summary>
    /// Stores the credentials before starting the coroutine because TouristsLanding reads the
    /// fields, not parameters.
    /// </summary>
    public void loginGame(string plat = "guest", string phone = "", string password = "")
    {
        this.plat = plat;
        this.phone = phone;
        this.password = password;
        StartCoroutine("TouristsLanding");
    }
    public void registerGame(string plat = "guest", string phone = "", string password = "")
    {
        this.plat = plat;
        this.phone = phone;
        this.password = password;
        StartCoroutine("UserRegister");
    }

    IEnumerator DelayOnLine()
    {
        yield return StartCoroutine(NetManager.instance.InitSocket());
        EnterOnLine();
    }
    /// <summary>
    /// Handles the login reply JSON. When err is "ok", it copies profile values, records gold and
    /// diamond as baselines and saves credentials by blindPhone (0 guest, 1 phone, any other value
    /// saves nothing). Any other err passes failType to LoginFail. A missing key or an unparsable
    /// number throws and is reported as "-9", the same code InitConnet uses when there is no
    /// network.
    /// </summary>
    public void OnRecieve(string fd)
    {
        try
        {
            // Cleared first so that the pending 15-second check in TouristsLanding stays silent
            // once any reply, success or failure, has arrived.
            ifloginTimeOut = false;
            JsonData jd = JsonMapper.ToObject(fd);
            if (jd["err"].ToString() == "ok")
            {
                NetManager.instance.ifShouldSendHeart = true;
                NetLogin.instance.isLogin = true;
                WWWCharacter.instance.StartUpdate();
                GlobleData.UpdateUserData(GlobleData.GetUpdateUserData(fd));
                GlobleData.userFormerGold = GlobleData.userData.gold;
                GlobleData.userFormerDia = GlobleData.userData.diamond;
                GlobleData.sys_onlineRewardTime = GlobleData.userData.onlineRewardTime;
                PlayerData.todayBenefit = GlobleData.userData.todayBenefit;
                PlayerData.showRankReward = GlobleData.userData.showRankReward;
                PlayerData.rankRewardMoney = GlobleData.userData.rankRewardMoney;
                PlayerData.lastRankNum = GlobleData.userData.lastRankNum;
                PlayerData.firstLogin = bool.Parse(jd["firstLogin"].ToString());
                PlayerData.todayShare = bool.Parse(jd["todayShare"].ToString());
                PlayerData.roleId = jd["roleId"].ToString();
                PlayerData.diamond = int.Parse(jd["diamond"].ToString());
                PlayerData.gold = int.Parse(jd["gold"].ToString());
                if (int.Parse(jd["blindPhone"].ToString()) == 0)
                {
                    NetLogin.instance.SaveGuestLoginData();
                }
                else if (int.Parse(jd["blindPhone"].ToString()) == 1)
                {
                    NetLogin.instance.SavePhoneLoginData();
                }
                // isConnet is set before SuccessEvent starts, so the 15-second reconnect check
                // sees the success.
                ShowSuccessUI();
                isConnet = true;
                loginSuccess();
            }
            else
            {
                string str = jd["failType"].ToString();
                LoginFail(str);
            }
        }
        catch (System.Exception er)
        {
            print(er);
            LoginFail("-9");
        }
    }
    public void loginSuccess()
    {
        StartCoroutine(SuccessEvent());
    }

    public void LoginFail(string failType)
    {
        m_LoginManager.LoginFail(failType); ;
    }
    /// <summary>
    /// This overload takes no type and reopens the login UI. DefaultLogin uses it when no usable
    /// saved credentials exist.
    /// </summary>
    public void LoginFail()
    {
        m_LoginManager.ShowLoginUI();
    }
    /// <summary>
    /// Keeps the success panel up for one second. An empty nickname opens the name-entry panel
    /// instead of entering the game. Otherwise the tap button appears and EnterOnLine starts
    /// loading a scene that waits for that tap.
    /// </summary>
    IEnumerator SuccessEvent()
    {
        yield return new WaitForSeconds(1);
        if (GlobleData.userData.nickyName.Length <= 0)
        {
            setUserName_UI.SetActive(true);
        }
        else
        {
            conneSuccess.SetActive(false);
            btnTap.gameObject.SetActive(true);
            EnterOnLine();
        }
    }
    void Update()
    {
        // While the button is held and isReady is still false, each frame replays the animation
        // and schedules SetIsReadyTrue again. The flag becomes true 0.2 s after the first press,
        // which lets DelayLoadScene activate the scene.
        if (btnTap.activeSelf && Input.GetMouseButton(0) && !isReady)
        {
            aniTap.Play("in_game_001");
            Invoke("SetIsReadyTrue", 0.2f);
        }
    }
    void SetIsReadyTrue()
    {
        isReady = true;
    }
    void ReConnet()
    {

        StartCoroutine("DelayReConnet");
    }
    /// <summary>
    /// One second after showing the connecting panel, it checks reachability, reopens the socket
    /// and retries the login with the stored fields. Whichever branch runs, it then waits 15
    /// seconds and shows the fail panel if no ok reply has set isConnet.
    /// </summary>
    IEnumerator DelayReConnet()
    {
        ShowConnetUI();
        yield return new WaitForSeconds(1);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ShowFailUI();
        }
        else
        {
            yield return StartCoroutine(NetManager.instance.InitSocket());
            if (NetManager.instance.ifIsInit())
            {
                tipText.text = NetManager.instance.GetTipText();
                tipTypeText.text = NetManager.instance.GetTipTypeText();
                StartCoroutine(TouristsLanding());
            }
            else
            {
                conneting.SetActive(false);
            }
        }
        //游客登陆，防止卡死
        yield return new WaitForSeconds(15);
        if (!isConnet)
        {
            ShowFailUI();
        }
    }

    /// <summary>
    /// Without reachability it reports "-9" at once. Otherwise it opens the socket and waits two
    /// more seconds. A ready socket moves on to DefaultLogin. A failed one shows the tip panel when
    /// NetManager supplies tip text, or reports "-9" when it does not.
    /// </summary>
    IEnumerator InitConnet()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            LoginFail("-9");
        }
        else
        {
            yield return StartCoroutine(NetManager.instance.InitSocket());
            yield return new WaitForSeconds(2);
            if (NetManager.instance.ifIsInit())
            {
                StartCoroutine(DefaultLogin());
            }
            else
            {

                //网络错误
                conneting.SetActive(false);
                if (NetManager.instance.GetTipText() != null && NetManager.instance.GetTipText() != string.Empty)
                {
                    tipGameObject.SetActive(true);
                    tipText.text = NetManager.instance.GetTipText();
                    tipTypeText.text = NetManager.instance.GetTipTypeText();
                    //在更新的时候不存在点击空白出继续按钮
                    if (NetManager.instance.GetTipTypeText() == "战场升级中")
                    {
                        // The continue button is hidden only when the tip type equals that one
                        // fixed label; every other tip type shows it.
                        tip_Update_Button.SetActive(false);
                    }
                    else
                    {
                        tip_Update_Button.SetActive(true);
                    }
                }
                else
                {
                    LoginFail("-9");
                }
            }
        }
    }

    public void SetIsContinueLogin(bool state)
    {
        isContinueLogin = state;
    }
    /// <summary>
    /// Replays the account saved under the "plat" key. A phone account needs both phone and
    /// password to be non-empty. A guest account needs only the phone, so an empty guest password
    /// still logs in. Any other or missing plat, or missing data, opens the login UI. The account
    /// is shown for two seconds first, leaving time to cancel.
    /// </summary>
    IEnumerator DefaultLogin()
    {
        string plat = PlayerPrefs.GetString("plat", string.Empty);
        yield return null;
        if (plat == "phone")
        {
            string phone = PlayerPrefs.GetString("phone_phone", string.Empty);
            string password = PlayerPrefs.GetString("phone_password", string.Empty);
            if (phone.Length > 0 && password.Length > 0)
            {
                m_LoginManager.ShowPhoneLogin(phone);

                yield return new WaitForSeconds(2);
                m_LoginManager.HideLoginUI();
                if (isContinueLogin)
                {
                    loginGame(plat, phone, password);
                }

            }
            else
            {
                LoginFail();
            }
        }
        else if (plat == "guest")
        {
            string phone = PlayerPrefs.GetString("guest_phone", string.Empty);
            string password = PlayerPrefs.GetString("guest_password", string.Empty);
            if (phone.Length > 0)
            {
                m_LoginManager.ShowGuestLogin();
                yield return new WaitForSeconds(2);
                m_LoginManager.HideLoginUI();
                if (isContinueLogin)
                {
                    loginGame(plat, phone, password);
                }

            }
            else
            {
                LoginFail();
            }
        }
        else
        {
            LoginFail();
        }
    }

    public void SetifloginTimeOut(bool state)
    {
        ifloginTimeOut = state;
    }

    /// <summary>
    /// Closes any live session, opens the socket only if it is not already initialised, then sends
    /// the login with the stored fields. After 15 seconds it reports "-8" only when no ok reply
    /// arrived and SetifloginTimeOut has set the flag true. OnRecieve clears that flag, which
    /// suppresses the report.
    /// </summary>
    public IEnumerator TouristsLanding()
    {
        if (NetLogin.instance.isLogin)
        {
            NetLogin.instance.SendLogout();
        }
        if (NetManager.instance.ifIsInit())
        {

        }
        else
        {
            yield return StartCoroutine(NetManager.instance.InitSocket());
        }

        NetLogin.instance.SendLogin(plat, phone, password);

        yield return new WaitForSeconds(15);
        if (!isConnet && ifloginTimeOut)
        {
            LoginFail("-8");
        }
    }

    void OnDestroy()
    {
    }
    /// <summary>
    /// Players without the "NewMan" PlayerPrefs key go to the guide level; everyone else goes to
    /// Menu.
    /// </summary>
    void EnterOnLine()
    {
        GlobleData.isOffLineMode = false;
        if (!PlayerPrefs.HasKey("NewMan"))
        {
            StartCoroutine(DelayLoadScene("new_guide_level"));

        }
        else
        {
            StartCoroutine(DelayLoadScene("Menu"));
        }
    }
    /// <summary>
    /// Sets isReady itself, so Menu activates as soon as it has loaded, with no tap needed.
    /// </summary>
    void EnterOffLine()
    {
        UnShowUI();
        GlobleData.isOffLineMode = true;
        isReady = true;
        StartCoroutine(DelayLoadScene("Menu"));
    }

    /// <summary>
    /// Each Show method leaves exactly one of the three status panels active; this one hides all
    /// three.
    /// </summary>
    void UnShowUI()
    {
        conneting.SetActive(false);
        conneSuccess.SetActive(false);
        connetFail.SetActive(false);
    }
    void ShowConnetUI()
    {
        conneSuccess.SetActive(false);
        connetFail.SetActive(false);
        conneting.SetActive(true);
    }
    void ShowFailUI()
    {
        conneting.SetActive(false);
        conneSuccess.SetActive(false);
        connetFail.SetActive(true);
    }
    void ShowSuccessUI()
    {
        conneting.SetActive(false);
        conneSuccess.SetActive(true);
        connetFail.SetActive(false);
    }
    /// <summary>
    /// With allowSceneActivation false the load runs in the background, but Unity holds activation,
    /// with progress stopping at 0.9, until isReady turns true. isReady is polled every 0.1
    /// seconds.
    /// </summary>
    IEnumerator DelayLoadScene(string name)
    {
        AsyncOperation operate = SceneManager.LoadSceneAsync(name);
        operate.allowSceneActivation = false;
        while (true)
        {
            if (isReady)
                break;
            yield return new WaitForSeconds(0.1f);
        }
        operate.allowSceneActivation = true;
        yield return null;
    }
    /// <summary>
    /// Opens a fixed external page in the system browser.
    /// </summary>
    public void OnclickUpdateVersion()
    {
        Application.OpenURL("https://www.taptap.com/app/135742");
    }

    /// <summary>
    /// Button sounds are wired only when an AudioManager instance exists.
    /// </summary>
    void SetBtnAudioClip()
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.setBtnEffect.SetBtnAudioClip(arrBtnsNormal, audBtnNormal);
        }
    }
}
