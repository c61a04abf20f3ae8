/*
 * Runs the registration panel as a two-step flow. The user first requests an SMS code for a valid
 * phone number. RegisterEvent then validates phone, password and code, stores phone and password,
 * hides the panels and asks the manager to verify the code. When verification succeeds,
 * RegisterEventSuccess sends the stored values through NetLogin.RegisterUser. The server reply on
 * "register_rsp_CN" reaches OnRecieve, which logs in directly on "ok" or re-shows the panel with
 * an error. The handler is registered in Start and removed in OnDestroy, so replies are received
 * only between those two calls.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class RegisterUIFunc : MonoBehaviour, IRecieveFromServer {

    public Button getCode_btn;
    public Button register_btn;
    public Button back_btn;

    public Button eye_btn;
    public Image eye_Img;
    /// <summary>
    /// Index 0 is shown while the password is visible and index 1 while it is masked, so at least
    /// two sprites are needed.
    /// </summary>
    public Sprite[] eyeSprites;

    public InputField phoneInput;
    public InputField passwordInput;
    public InputField codeInput;


    public GameObject error_Obj;
    public Text errotTip_Text;

    private LoginManager m_loginManager;

    private bool isPhoneCorrect;
    private bool isPasswordCorrect;
    private bool isCodeCorrect;

    private string m_error_Text = string.Empty;

    /// <summary>
    /// Set when the code is submitted and read later by RegisterEventSuccess, after the
    /// asynchronous SMS check.
    /// </summary>
    private string phone = string.Empty;
    private string password = string.Empty;

    public void InitSelf(LoginManager t_loginManager) {
        m_loginManager = t_loginManager;

        getCode_btn.onClick.AddListener(GetCodeEvent);
        register_btn.onClick.AddListener(RegisterEvent);
        back_btn.onClick.AddListener(BaceToLoginEvent);

        phoneInput.onValueChanged.AddListener(PhoneInputChanged);
        codeInput.onValueChanged.AddListener(RegisterCodeInputChanged);

        eye_btn.onClick.AddListener(SwitchPasswordType);
    }

    void SwitchPasswordType() {
        if (passwordInput.contentType == InputField.ContentType.Password) {
            passwordInput.contentType = InputField.ContentType.Standard;
            eye_Img.sprite = eyeSprites[0];
        } else {
            passwordInput.contentType = InputField.ContentType.Password;
            eye_Img.sprite = eyeSprites[1];
        }
        // The field is emptied and then refilled so it redraws with the new content type.
        // Assigning the same string directly would not trigger a refresh.
        string text = passwordInput.text;
        passwordInput.text = string.Empty;
        passwordInput.text = text;
    }

    void Start() {
        //手机注册成功回应
        NetManager.instance.RegisterFromServer(this, "register_rsp_CN");
    }

    void OnDestroy() {
        NetManager.instance.UnRegisterFromServer(this, "register_rsp_CN");
    }

    public void PhoneInputEnd(string arg) {
        if (phoneInput.text.Length != 11) {
            isPhoneCorrect = false;
            PhoneError_Event("手机号码无效");
        } else {
            isPhoneCorrect = true;
        }
    }

    public void PhoneInputChanged(string arg) {
        isPhoneCorrect = false;
        m_error_Text = string.Empty;
        ControlShowObj(error_Obj, false);
    }

    public void PasswordInputEnd(string arg) {
        if (passwordInput.text.Length < 6 || passwordInput.text.Length > 16) {
            isPasswordCorrect = false;
            PasswordError_Event("密码6-16位");
        } else {
            isPasswordCorrect = true;
        }
    }

    public void PasswordInputChanged(string arg) {
        isPasswordCorrect = false;
        m_error_Text = string.Empty;
        ControlShowObj(error_Obj, false);
    }

    public void RegisterCodeInputEnd(string arg) {
        // The code must be exactly 6 characters; no character check is made.
        if (codeInput.text.Length != 6) {
            isCodeCorrect = false;
            CodeError_Event("验证码需6位");
        } else {
            isCodeCorrect = true;
        }
    }

    public void RegisterCodeInputChanged(string arg) {
        isCodeCorrect = false;
        m_error_Text = string.Empty;
        ControlShowObj(error_Obj, false);
    }

    private void GetCodeEvent() {
        // A code is requested only if an earlier phone check already passed. Otherwise the check
        // runs again and the tip is shown instead of sending.
        if (isPhoneCorrect) {
            string phone = phoneInput.text;
            m_loginManager.GetRegisterCode(phone);
            // getCode_btn must carry a ButtonUnable component, which is notified after the request
            // is sent.
            getCode_btn.GetComponent<ButtonUnable>().OnClick();
        } else {
            m_error_Text = string.Empty;
            PhoneInputEnd(null);
            ShowErrorTip();
        }
    }

    private void RegisterEvent() {
        m_error_Text = string.Empty;

        PhoneInputEnd(null);
        PasswordInputEnd(null);
        RegisterCodeInputEnd(null);

        if (isCodeCorrect && isPhoneCorrect && isPasswordCorrect) {
            // Phone and password are stored in fields rather than locals, because
            // RegisterEventSuccess needs them once verification returns.
            phone = phoneInput.text;
            password = passwordInput.text;
            string code = codeInput.text;
            // The panels stay hidden while the SMS check is pending. The fail handler brings this
            // panel back.
            m_loginManager.HideAllUI();
            m_loginManager.VerifyRegisterCode(phone,code);
        } else {
            ShowErrorTip();
        }
    }

    public void RegisterEventSuccess() {
        //请求服务器注册
        m_loginManager.HideAllUI();
        NetLogin.instance.RegisterUser(phone, password);
    }
    /// <summary>
    /// RegisterEvent cleared m_error_Text and every check passed, so the tip shows only the
    /// code-error message.
    /// </summary>
    public void RegisterEventFail() {
        m_loginManager.ShowRegister_UI();
        CodeError_Event("验证码错误");
        ShowErrorTip();
    }

    private void BaceToLoginEvent() {
        m_loginManager.ShowLoginUI();
    }

    private void ControlShowObj(GameObject targetObj, bool state) {
        if (targetObj != null) {
            targetObj.SetActive(state);
        }
    }
    #region 接收服务器的注册回应
    //接收服务器的注册回应
    public void OnRecieve(string fd) {
        // Any exception, such as malformed JSON or a missing "err" or "failType" key (LitJson's
        // indexer throws on missing keys), lands in the catch block. That block logs the exception
        // and re-shows the panel with a data-error tip.
        try {
            JsonData receiveJsonData = JsonMapper.ToObject(fd);
            if (receiveJsonData["err"].ToString() == "ok") {
                //直接登录
                string loginPhone = phoneInput.text;
                // The login uses the current field contents, not the stored phone and password
                // fields.
                string loginPassword = passwordInput.text;
                m_loginManager.login_Phone(loginPhone, loginPassword);

            } else {
                //显示注册界面
                m_loginManager.ShowRegister_UI();
                //显示错误提示
                string failType = receiveJsonData["failType"].ToString();

                // Only failType "1" is shown inline as an existing user. Every other value,
                // including "-9", gives the connection-failed tip.
                if (failType == "1") {
                    //用户已存在
                    m_error_Text = string.Empty;
                    PhoneError_Event("用户已存在");
                    ShowErrorTip();
                } else if (failType == "-9") {
                    TipError_Event("连接失败，请检查网络设置或稍后重试。");
                } else {
                    TipError_Event("连接失败，请检查网络设置或稍后重试。");
                }
            }
        } catch (System.Exception ex) {
            Debug.LogError(ex);
            //显示注册界面
            m_loginManager.ShowRegister_UI();
            TipError_Event("数据异常");
        }
    }
    #endregion

    public void PhoneError_Event(string errorText) {
        if (m_error_Text == string.Empty) {
            m_error_Text = errorText;
        } else {
            m_error_Text += ("," + errorText);
        }
    }

    public void PasswordError_Event(string errorText) {
        if (m_error_Text == string.Empty) {
            m_error_Text = errorText;
        } else {
            m_error_Text += ("," + errorText);
        }
    }

    /// <summary>
    /// All three *Error_Event methods share the same comma-joined accumulation.
    /// </summary>
    public void CodeError_Event(string errorText) {
        if (m_error_Text == string.Empty) {
            m_error_Text = errorText;
        } else {
            m_error_Text += ("," + errorText);
        }
    }

    public void TipError_Event(string errorText) {
        m_loginManager.TipError_Event(errorText);
    }

    public void ShowErrorTip() {
        // If nothing was collected, the generic invalid-input message is used.
        if (m_error_Text == string.Empty) {
            m_error_Text = "输入数据有误";
        }

        errotTip_Text.text = m_error_Text;
        ControlShowObj(error_Obj, true);
    }


}
