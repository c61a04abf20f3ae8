/*
 * Handles the main login panel. InitSelf wires the four buttons, and edits to either field clear
 * that field's validity flag and hide the inline error. A phone-login click re-runs both field
 * checks, which collect messages in m_error_Text joined by commas. It then either hands the
 * credentials to LoginManager.login_Phone or shows the collected message. Server failures return
 * through ShowLoginError: credential failures go to the inline error, and other failures go to the
 * manager's one-second tip.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginUIFunc : MonoBehaviour {

    public Button guestLogin_btn;
    public Button phoneLogin_btn;
    public Button register_btn;
    public Button forgetPas_btn;

    public InputField phoneInput;
    public InputField passwordInput;

    public GameObject error_Obj;
    public Text errotTip_Text;

    private LoginManager m_loginManager;

    /// <summary>
    /// These flags are set true only by the *InputEnd checks and reset to false on every edit.
    /// </summary>
    private bool isPhoneCorrect;
    private bool isPasswordCorrect;

    /// <summary>
    /// Collects validation messages. An empty string means nothing has been reported yet.
    /// </summary>
    private string m_error_Text = string.Empty;

    public void InitSelf(LoginManager t_loginManager) {
        m_loginManager = t_loginManager;

        guestLogin_btn.onClick.AddListener(GuestLoginEvent);
        phoneLogin_btn.onClick.AddListener(PhoneLoginEvent);
        register_btn.onClick.AddListener(RegisterEvent);
        forgetPas_btn.onClick.AddListener(ForgetPasEvent);

        phoneInput.onValueChanged.AddListener(PhoneInputChanged);
        passwordInput.onValueChanged.AddListener(PasswordInputChanged);
    }

    public void PhoneInputEnd(string arg) {
        // Only the length is checked, and the argument is ignored, which is why callers pass null.
        // For example, a 10-character entry fails and an 11-character one passes.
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
        // Lengths from 6 to 16 inclusive pass, so 5 and 17 fail.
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

    private void GuestLoginEvent() {
        m_loginManager.login_Guest();
    }

    private void PhoneLoginEvent() {
        // The text is cleared first so messages from an earlier click are not repeated. Both
        // checks always run, so an invalid phone and a short password produce two messages joined
        // by a comma.
        m_error_Text = string.Empty;

        PhoneInputEnd(null);
        PasswordInputEnd(null);

        if (isPhoneCorrect && isPasswordCorrect) {
            string loginPhone = phoneInput.text;
            string loginPassword = passwordInput.text;
            m_loginManager.login_Phone(loginPhone, loginPassword);
        } else {
            //显示错误
            ShowErrorTip();
        }
    }

    private void RegisterEvent() {
        m_loginManager.ShowRegister_UI();
    }

    private void ForgetPasEvent() {
        m_loginManager.ShowResetPas_UI();
    }

    private void ControlShowObj(GameObject targetObj, bool state) {
        if (targetObj != null) {
            targetObj.SetActive(state);
        }
    }

    //登录失败，控制显示错误
    public void ShowLoginError(string type) {
        //"0":未注册的用户
        //"1":用户密码错误
        if (type == "1") {
            m_error_Text = string.Empty;
            PasswordError_Event("密码错误");
            ShowErrorTip();
        } else if (type == "0") {
            m_error_Text = string.Empty;
            PhoneError_Event("未注册的用户");
            ShowErrorTip();
        } else if (type == "-8") {
            TipError_Event("连接失败，请检查网络设置或稍后重试。");
        } else if (type == "-9") {
            TipError_Event("连接失败，请检查网络设置或稍后重试。");
        } else {
            TipError_Event("数据异常，请稍后重试。");
        }
    }


    /// <summary>
    /// PhoneError_Event and PasswordError_Event are identical: the first message is stored as-is
    /// and later ones are appended after a comma.
    /// </summary>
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

    public void TipError_Event(string errorText) {
        m_loginManager.TipError_Event(errorText);
    }

    public void ShowErrorTip() {
        // If nothing was collected, a generic invalid-input message is shown instead of an empty
        // box.
        if (m_error_Text == string.Empty) {
            m_error_Text = "输入数据有误";
        }

        errotTip_Text.text = m_error_Text;
        ControlShowObj(error_Obj, true);
    }
	
}
