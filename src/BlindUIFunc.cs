/*
 * Drives the panel where a guest binds the account to a phone number, a password and a
 * text-message code. Each field is checked only by length in its End method, which sets a flag
 * that any edit clears; failures append to one comma-joined error string that only ShowErrorTip
 * displays. Code requests and checks go through LoginManager, BlindEventSuccess and BlindEventFail
 * take the check's outcome, and OnRecieve handles the blind_rsp_CN reply by logging in or
 * reopening the panel with an error.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class BlindUIFunc : MonoBehaviour, IRecieveFromServer
{
    public Button getCode_btn;
    public Button blind_btn;
    public Button back_btn;
    public Button eye_btn;
    public Image eye_Img;
    public Sprite[] eyeSprites;
    public InputField phoneInput;
    public InputField passwordInput;
    public InputField codeInput;
    public GameObject error_Obj;
    public Text errotTip_Text;
    LoginManager m_loginManager;
    /// <summary>
    /// Set true only by the matching End method and reset by any edit, so each value must be
    /// rechecked after a change.
    /// </summary>
    bool isPhoneCorrect;
    bool isPasswordCorrect;
    bool isCodeCorrect;
    //一次显示的错误信息
    string m_error_Text = string.Empty;
    //要绑定到的号码
    string phone = string.Empty;
    //要绑定到的密码
    string password = string.Empty;

    /// <summary>
    /// Stores the manager and hooks buttons and input changes; listeners are only added, so each
    /// call adds another set.
    /// </summary>
    public void InitSelf(LoginManager t_loginManager)
    {
        this.m_loginManager = t_loginManager;
        getCode_btn.onClick.AddListener(delegate
        {
            this.GetCodeEvent();
        });
        blind_btn.onClick.AddListener(delegate
        {
            this.BlindEvent();
        });
        back_btn.onClick.AddListener(delegate
        {
            this.BackGuestLoginEvent();
        });
        // The new value is ignored; each edit just clears that field's flag and hides the error
        // box.
        phoneInput.onValueChanged.AddListener(delegate {
            this.PhoneInputChanged(null);
        });
        passwordInput.onValueChanged.AddListener(delegate {
            this.PasswordInputChanged(null);
        });
        codeInput.onValueChanged.AddListener(delegate {
            this.BlindCodeInputChanged(null);
        });
        eye_btn.onClick.AddListener(delegate
        {
            this.SwitchPasswordType();
        });
    }

    /// <summary>
    /// Sprite 0 shows while the text is visible, sprite 1 while masked.
    /// </summary>
    private void SwitchPasswordType()
    {
        if (passwordInput.contentType == InputField.ContentType.Password)
        {
            passwordInput.contentType = InputField.ContentType.Standard;
            eye_Img.sprite = eyeSprites[0];
        }
        else
        {
            passwordInput.contentType = InputField.ContentType.Password;
            eye_Img.sprite = eyeSprites[1];
        }
        // Setting the text to empty and back makes the field redraw with the new content type;
        // assigning the unchanged string alone would not.
        string t_s=passwordInput.text;
        passwordInput.text = string.Empty;
        passwordInput.text = t_s;
    }

    void Start()
    {
        // Receives blind_rsp_CN replies; OnDestroy removes the registration so a destroyed panel
        // gets no more.
        NetManager.instance.RegisterFromServer(this, "blind_rsp_CN");
    }

    void OnDestroy()
    {
        NetManager.instance.UnRegisterFromServer(this, "blind_rsp_CN");
    }

    /// <summary>
    /// Checks only that there are 11 characters, not that they are digits; a failure appends its
    /// message without showing it.
    /// </summary>
    public void PhoneInputEnd(string arg)
    {
        if (phoneInput.text.Length != 11)
        {
            isPhoneCorrect = false;
            PhoneError_Event("手机号码无效");
        }
        else
        {
            isPhoneCorrect = true;
        }
    }

    public void PhoneInputChanged(string arg)
    {
        isPhoneCorrect = false;
        m_error_Text = string.Empty;
        ControlShowObj(error_Obj, false);
    }

    /// <summary>
    /// Accepts 6 to 16 characters inclusive: 5 fails, 6 and 16 pass, 17 fails.
    /// </summary>
    public void PasswordInputEnd(string arg)
    {
        if (passwordInput.text.Length < 6 || passwordInput.text.Length > 16)
        {
            isPasswordCorrect = false;
            PasswordError_Event("密码6-16位");
        }
        else
        {
            isPasswordCorrect = true;
        }
    }

    public void PasswordInputChanged(string arg)
    {
        isPasswordCorrect = false;
        m_error_Text = string.Empty;
        ControlShowObj(error_Obj, false);
    }

    public void BlindCodeInputEnd(string arg)
    {
        if (codeInput.text.Length != 6)
        {
            isCodeCorrect = false;
            CodeError_Event("验证码需6位");
        }
        else
        {
            isCodeCorrect = true;
        }
    }

    public void BlindCodeInputChanged(string arg)
    {
        isCodeCorrect = false;
        m_error_Text = string.Empty;
        ControlShowObj(error_Obj, false);
    }

    /// <summary>
    /// Without a checked phone, only the phone check runs, and its error alone is shown.
    /// </summary>
    private void GetCodeEvent()
    {
        if (isPhoneCorrect)
        {
            string t_phone = phoneInput.text;
            m_loginManager.GetRegisterCode(t_phone);
            getCode_btn.GetComponent<ButtonUnable>().OnClick();
        }
        else
        {
            this.m_error_Text = string.Empty;
            this.PhoneInputEnd(null);
            this.ShowErrorTip();
        }
    }

    private void BlindEvent()
    {
        // Clearing first makes the tip list only this attempt's failures; e.g. a 10-digit phone
        // and a 4-character code give two messages joined by a comma.
        this.m_error_Text = string.Empty;
        this.PhoneInputEnd(null);
        this.PasswordInputEnd(null);
        this.BlindCodeInputEnd(null);
        if (isCodeCorrect && isPhoneCorrect && isPasswordCorrect)
        {
            // Saved because BlindEventSuccess binds with these values after the code check, not
            // with the current inputs.
            phone = phoneInput.text;
            password = passwordInput.text;
            string t_code = codeInput.text;
            m_loginManager.HideAllUI();
            m_loginManager.VerifyBlindCode(phone, t_code);
        }
        else
        {
            ShowErrorTip();
        }
    }

    public void BlindEventSuccess() {
        m_loginManager.HideAllUI();
        NetLogin.instance.BlindUser(phone, password);
    }

    /// <summary>
    /// Reopens the panel and shows the wrong-code message.
    /// </summary>
    public void BlindEventFail()
    {
        m_loginManager.ShowBlind_UI();
        CodeError_Event("验证码错误");
        ShowErrorTip();
    }

    private void BackGuestLoginEvent()
    {
        m_loginManager.HideAllUI();
        this.m_loginManager.DefaultLogin();
    }

    void ControlShowObj(GameObject targetObj, bool state)
    {
        if (targetObj != null)
        {
            targetObj.SetActive(state);
        }
    }

    

    /// <summary>
    /// An err of ok logs in with the phone and password; otherwise failType picks the message, and
    /// bad JSON or a missing key reaches the catch.
    /// </summary>
    public void OnRecieve(string fd)
    {
        try
        {
            LitJson.JsonData msg = LitJson.JsonMapper.ToObject(fd);
            if (msg["err"].ToString() == "ok")
            {
                // Reads the current inputs, not the values saved in BlindEvent.
                string t_phone = phoneInput.text;
                string t_password = passwordInput.text;
                m_loginManager.login_Phone(t_phone,t_password);
            }
            else
            {
                m_loginManager.ShowBlind_UI();
                // Types 0, -1 and -2 show panel messages for an already bound account, a missing
                // account and a registered number; -9 and any other value raise the manager's
                // connection tip.
                string err_type = msg["failType"].ToString();
                if (err_type == "0")
                {
                    // Clearing first lets the server's message replace any earlier input errors.
                    this.m_error_Text=string.Empty;
                    this.PhoneError_Event("该账号已被绑定");
                    this.ShowErrorTip();
                }
                else if (err_type == "-1")
                {
                    this.m_error_Text = string.Empty;
                    this.PhoneError_Event("账号不存在");
                    this.ShowErrorTip();
                }
                else if (err_type == "-2")
                {
                    this.m_error_Text = string.Empty;
                    this.PhoneError_Event("号码已被注册");
                    this.ShowErrorTip();
                }
                else if (err_type == "-9")
                {
                    this.TipError_Event("连接失败，请检查网络设置或稍后重试");
                }
                else
                {
                    this.TipError_Event("连接失败，请检查网络设置或稍后重试");
                }
            }

        }
        catch (Exception e)
        {
            Debug.LogError(e);
            m_loginManager.ShowBlind_UI();
            this.TipError_Event("数据异常，请稍后重试。");
        }
    }
    /// <summary>
    /// 输入错误调用
    /// </summary>
    public void PhoneError_Event(string errorText)
    {
        // All three error methods share this rule: the first message is stored and later ones are
        // appended after a comma.
        if (m_error_Text == string.Empty)
        {
            m_error_Text = errorText;
        }
        else
        {
            m_error_Text = m_error_Text + "," + errorText;
        }
    }

    public void PasswordError_Event(string errorText)
    {
        if (m_error_Text == string.Empty)
        {
            m_error_Text = errorText;
        }
        else
        {
            m_error_Text = m_error_Text + "," + errorText;
        }
    }

    public void CodeError_Event(string errorText)
    {
        if (m_error_Text == string.Empty)
        {
            m_error_Text = errorText;
        }
        else
        {
            m_error_Text = m_error_Text + "," + errorText;
        }
    }

    public void TipError_Event(string errorText)
    {
        m_loginManager.TipError_Event(errorText);
    }

    /// <summary>
    /// Falls back to a generic input-error message when nothing was recorded.
    /// </summary>
    public void ShowErrorTip()
    {
        if (m_error_Text == string.Empty)
        {
            m_error_Text = "输入数据有误";
        }
        errotTip_Text.text = m_error_Text;
        ControlShowObj(error_Obj, true);
    }
}
