/*
 * Drives sign-in for the game client. It builds login, registration, binding, password-reset,
 * name-list and logout requests as JSON, hands them to NetManager.SocketSend, and keeps the last
 * credentials in PlayerPrefs. Init must run after NetManager.instance exists, because it registers
 * the single instance for "login_rsp" replies and hides the waiting object it finds by tag. When
 * an App has been given through SetMyApp, replies go to that App. Otherwise OnRecieve parses the
 * reply itself, fills GlobleData and PlayerData, and saves the guest or phone pair, which
 * DefaultLogin later replays.
 */
using UnityEngine;
using LitJson;

public class NetLogin : IRecieveFromServer
{
    public static NetLogin instance = null;

    /// <summary>
    /// Only the first call creates the instance, looks up the waiting object and registers for
    /// replies; every later call does nothing.
    /// </summary>
    public static void Init()
    {
        if (instance == null)
        {
            NetLogin nl = new NetLogin();
            instance = nl;
            // FindGameObjectWithTag returns null when no active object carries the tag, so each
            // later use of waitForLogin checks for null.
            waitForLogin = GameObject.FindGameObjectWithTag("waitForLoading");
            if (waitForLogin != null)
            {
                waitForLogin.SetActive(false);
                waitForLogin.transform.localScale = new Vector3(1, 1, 1);

            }
            // Replies named "login_rsp" reach OnRecieve through NetManager's delivery queue, which
            // is drained on the main thread.
            NetManager.instance.RegisterFromServer(nl, "login_rsp");
        }
    }

    public void SetMyApp(App m_App)
    {
        this.m_App = m_App;
    }

    /// <summary>
    /// These hold the credentials of the latest request. A successful reply then decides whether
    /// the guest pair or the phone pair is written to PlayerPrefs.
    /// </summary>
    private string guest_phone = string.Empty;
    private string guest_password = string.Empty;

    private string phone_phone = string.Empty;
    private string phone_password = string.Empty;

    /// <summary>
    /// This is set by a successful login reply and cleared by NetManager before it signs in again.
    /// While it is false, the next successful reply copies the current gold and diamond into the
    /// former values.
    /// </summary>
    public bool isLogin = false;

    private App m_App;

    public static GameObject waitForLogin;
    
    /// <summary>
    /// Also sets "plat", the key DefaultLogin reads to choose how to sign in again.
    /// </summary>
    public void SaveGuestLoginData()
    {
        PlayerPrefs.SetString("guest_phone", guest_phone);
        PlayerPrefs.SetString("guest_password", guest_password);
        PlayerPrefs.SetString("plat", "guest");
    }

    public void SavePhoneLoginData()
    {
        PlayerPrefs.SetString("phone_phone", phone_phone);
        PlayerPrefs.SetString("phone_password", phone_password);
        PlayerPrefs.SetString("plat", "phone");
    }


    /// <summary>
    /// Besides the guest pair, this clears "openid", so the next GuestLogin generates a new guest
    /// id.
    /// </summary>
    public void ClearGuestLoginData()
    {
        PlayerPrefs.SetString("guest_phone", string.Empty);
        PlayerPrefs.SetString("openid", string.Empty);
        PlayerPrefs.SetString("guest_password", string.Empty);
        PlayerPrefs.SetString("plat", string.Empty);
    }

    /// <summary>
    /// The guest id is left in place; only the phone pair and the saved platform are cleared.
    /// </summary>
    public void ClearPhoneLoginData()
    {
        PlayerPrefs.SetString("phone_phone", string.Empty);
        PlayerPrefs.SetString("phone_password", string.Empty);
        PlayerPrefs.SetString("plat", string.Empty);
    }

    /// <summary>
    /// Dispatches on plat. "phone" and "guest" send a request; any other value fails at once, with
    /// code "-9" to the App or, without an App, by loading the Network_menu scene.
    /// </summary>
    public void SendLogin(string plat = "guest", string phone = "", string password = "")
    {
        if (plat == "phone")
        {
            PhoneLogin(phone, password);
        }else if(plat == "guest")
        {
            GuestLogin();
        }else
        {
            if (m_App != null)
            {
				m_App.LoginFail("-9");
			}else
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene("Network_menu");
			}
        }
    }

    public void GuestLogin()
    {
        // Heartbeats pause while the request is pending; a successful reply in OnRecieve turns
        // them back on.
        NetManager.instance.ifShouldSendHeart = false;
        JsonData jd = new JsonData();
        // The guest id serves as openid; it is created once and then reused from PlayerPrefs.
        jd["openid"] = GetGuestId();
        jd["token"] = GetToken();
        jd["plat"] = "guest";
        // SocketSend returns without sending when NetManager is not initialised or the device has
        // no network.
        NetManager.instance.SocketSend("login_CN", jd);
        // The pair is recorded after sending, but it reaches PlayerPrefs only if the reply reports
        // blindPhone 0.
        guest_phone = GetGuestId();
        guest_password = string.Empty;
        // Without an App, the waiting object stays shown until OnRecieve hides it; with an App,
        // the App is told to start its login timeout.
        if (m_App == null)
        {
            if (waitForLogin != null)
            {
                waitForLogin.SetActive(true);
            }
        }
        else
        {
            m_App.SetifloginTimeOut(true);
        }
    }


    /// <summary>
    /// Same flow as GuestLogin, except the phone number is the openid and the password is sent.
    /// </summary>
    public void PhoneLogin(string phone = "", string password = "")
    {
        NetManager.instance.ifShouldSendHeart = false;
        JsonData jd = new JsonData();
        jd["openid"] = phone;
        jd["token"] = GetToken();
        jd["password"] = password;
        jd["plat"] = "phone";
        NetManager.instance.SocketSend("login_CN", jd);
        phone_phone = phone; 
        phone_password = password;
        if (m_App == null)
        {
            if (waitForLogin != null)
            {
                waitForLogin.SetActive(true);
            }
        }
        else
        {
            m_App.SetifloginTimeOut(true);
        }
    }

    /// <summary>
    /// Sends a phone registration; unlike the login calls, it records no credentials and shows no
    /// waiting object.
    /// </summary>
    public void RegisterUser(string phone = "", string password = "")
    {
        NetManager.instance.ifShouldSendHeart = false;
        JsonData jd = new JsonData();
        jd["openid"] = phone;
        jd["token"] = GetToken();
        jd["password"] = password;
        jd["plat"] = "phone";
        NetManager.instance.SocketSend("register_CN", jd);
    }

    /// <summary>
    /// The saved guest id goes out as m_openid and the given phone as n_openid, so m_openid is
    /// empty unless a guest reply with blindPhone 0 was saved earlier.
    /// </summary>
    public void BlindUser(string n_phone = "", string password = "")
    {
        NetManager.instance.ifShouldSendHeart = false;
        string m_phone = PlayerPrefs.GetString("guest_phone", string.Empty);
        JsonData jd = new JsonData();
        jd["m_openid"] = m_phone;
        jd["n_openid"] = n_phone;
        jd["token"] = GetToken();
        jd["password"] = password;
        jd["plat"] = "phone";
        NetManager.instance.SocketSend("blind_CN", jd);
    }

    public void GetRandomNameList()
    {
        JsonData jd = new JsonData();
        NetManager.instance.SocketSend("getName_CN", jd);
    }

    public void ResetPasswordUser(string phone = "", string password = "")
    {
        NetManager.instance.ifShouldSendHeart = false;
        JsonData jd = new JsonData();
        jd["openid"] = phone;
        jd["token"] = GetToken();
        jd["password"] = password;
        jd["plat"] = "phone";
        NetManager.instance.SocketSend("resetPas_CN", jd);
    }

    public void SendLogout()
    {
        JsonData jd = new JsonData();
        NetManager.instance.SocketSend("logout", jd);
    }

    /// <summary>
    /// With an App, the raw reply is passed on untouched. Otherwise any missing key or unparsable
    /// value throws, and the catch only logs it, so every step after the failing one is skipped.
    /// </summary>
    public void OnRecieve(string fd)
    {
        if (m_App != null)
        {
            m_App.OnRecieve(fd);

        }else
        {
            try
            {
                JsonData returnData = JsonMapper.ToObject(fd);
                // The waiting object is hidden for any parsable reply, whether it succeeded or
                // not.
                if (waitForLogin != null)
                {
                    waitForLogin.SetActive(false);
                }
                // Only an "ok" reply changes state; any other err leaves heartbeats switched off.
                if (returnData["err"].ToString() == "ok")
                {

                    NetManager.instance.ifShouldSendHeart = true;
                    GlobleData.UpdateUserData(GlobleData.GetUpdateUserData(fd));

                    if (!isLogin)
                    {
                        GlobleData.userFormerGold = GlobleData.userData.gold;
                        GlobleData.userFormerDia = GlobleData.userData.diamond;
                    }
                    GlobleData.sys_onlineRewardTime = GlobleData.userData.onlineRewardTime;
                    PlayerData.todayBenefit = GlobleData.userData.todayBenefit;

                    PlayerData.showRankReward = GlobleData.userData.showRankReward;
                    PlayerData.rankRewardMoney = GlobleData.userData.rankRewardMoney;
                    PlayerData.lastRankNum = GlobleData.userData.lastRankNum;

                    // These values come straight from the reply, not from GlobleData.
                    PlayerData.firstLogin = bool.Parse(returnData["firstLogin"].ToString());
                    PlayerData.todayShare = bool.Parse(returnData["todayShare"].ToString());
                    PlayerData.roleId = returnData["roleId"].ToString();
                    PlayerData.diamond = int.Parse(returnData["diamond"].ToString());
                    PlayerData.gold = int.Parse(returnData["gold"].ToString());

                    isLogin = true;

                    // blindPhone 0 saves the guest pair and 1 saves the phone pair; any other
                    // value saves neither.
                    if (int.Parse(returnData["blindPhone"].ToString()) == 0)
                    {
                        instance.SaveGuestLoginData();
                    }
                    else if (int.Parse(returnData["blindPhone"].ToString()) == 1)
                    {
                        instance.SavePhoneLoginData();
                    }
                }

            }catch(System.Exception e)
            {
				UnityEngine.Debug.LogError(e);
            }
        }
        
    }

    /// <summary>
    /// Replays the saved platform. A phone login needs both the saved phone and password to be
    /// non-empty, a guest login always sends, and an empty or other "plat" sends nothing.
    /// </summary>
    public void DefaultLogin()
    {
        string plat = PlayerPrefs.GetString("plat", string.Empty);

        if (plat == "phone")
        {
            string phone = PlayerPrefs.GetString("phone_phone", string.Empty);
            string password = PlayerPrefs.GetString("phone_password", string.Empty);

            if (phone.Length > 0 && password.Length > 0)
            {
                PhoneLogin(phone, password);
            }
        }else if (plat == "guest")
        {
            GuestLogin();
        }
    }

    /// <summary>
    /// On first use the guest id becomes the first 16 characters of a new GUID string, stored under
    /// "openid".
    /// </summary>
    private string GetGuestId()
    {
        if (PlayerPrefs.GetString("openid") == string.Empty)
        {
            PlayerPrefs.SetString("openid", System.Guid.NewGuid().ToString().Substring(0,16)); //UUID
        }

        return PlayerPrefs.GetString("openid");
    }
    /// <summary>
    /// Returns the saved "token", or an empty string when none is saved.
    /// </summary>
    private string GetToken()
    {
        if (PlayerPrefs.GetString("token", string.Empty) == string.Empty)
        {
            PlayerPrefs.SetString("token", string.Empty);
        }

        return PlayerPrefs.GetString("token");
    }
    /// <summary>
    /// Returns the saved platform, storing "guest" first when none is saved.
    /// </summary>
    private string GetPlat()
    {
        if (PlayerPrefs.GetString("plat", string.Empty) == string.Empty)
        {
            PlayerPrefs.SetString("plat", "guest");
        }

        return PlayerPrefs.GetString("plat");
    }

}
