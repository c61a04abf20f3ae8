/*
 * Coordinates the login screens: the login, register, reset-password and bind panels, plus the
 * guest and phone welcome-back panels. Awake looks up each panel's component and passes this
 * manager to it through InitSelf, then hands itself to App and My_SMS. Panels call back here to
 * switch the visible panel, to request or verify SMS codes through m_SMS, and to start a login
 * through m_App. SMS outcomes come back through the Verify*Success and Verify*Fail methods, which
 * forward them to the matching panel. Errors that are not tied to one field appear in a shared tip
 * that stays visible for one second.
 */
using UnityEngine;
using System.Collections;

public class LoginManager : MonoBehaviour {

    public GameObject login_UI;
    public GameObject Register_UI;
    public GameObject ResetPas_UI;
    public GameObject Blind_UI;

    public GameObject welcomeBack_guest_UI;
    public GameObject welcomeBack_phone_UI;

    public GameObject tipError;
    public UnityEngine.UI.Text tipError_Text;

    /// <summary>
    /// Filled in Awake from the panel GameObjects. Each GameObject must carry the matching
    /// component, or the InitSelf calls below throw.
    /// </summary>
    private LoginUIFunc m_LoginUIFunc;
    private RegisterUIFunc m_RegisterUIFunc;
    private ResetPasUIFunc m_ResetPasUIFunc;
    private BlindUIFunc m_BlindUIFunc;

    private GuestWelcomeFunc m_GuestWelcomeFunc;
    private PhoneWelcomeFunc m_PhoneWelcomeFunc;

    /// <summary>
    /// Assigned in the inspector; Awake gives it a back reference through SetLoginManager.
    /// </summary>
    public My_SMS m_SMS;

    public App m_App;

    /// <summary>
    /// Every panel gets its manager reference and button listeners here, in Awake, before any user
    /// input can reach it.
    /// </summary>
    void Awake () {

        m_LoginUIFunc = login_UI.GetComponent<LoginUIFunc>();
        m_RegisterUIFunc = Register_UI.GetComponent<RegisterUIFunc>();
        m_ResetPasUIFunc = ResetPas_UI.GetComponent<ResetPasUIFunc>();
        m_BlindUIFunc = Blind_UI.GetComponent<BlindUIFunc>();

        m_GuestWelcomeFunc = welcomeBack_guest_UI.GetComponent<GuestWelcomeFunc>();
        m_PhoneWelcomeFunc = welcomeBack_phone_UI.GetComponent<PhoneWelcomeFunc>();

        m_LoginUIFunc.InitSelf(this);
        m_RegisterUIFunc.InitSelf(this);
        m_ResetPasUIFunc.InitSelf(this);
        m_BlindUIFunc.InitSelf(this);

        m_GuestWelcomeFunc.InitSelf(this);
        m_PhoneWelcomeFunc.InitSelf(this);

        m_App.SetMLoginManager(this);
        m_SMS.SetLoginManager(this);
    }



    void Update () {
	
	}

    public void DefaultLogin() {
        // The coroutine is started by name on App, so App must declare an IEnumerator method
        // called DefaultLogin, and it runs under App's lifetime rather than this one's.
        m_App.StartCoroutine("DefaultLogin");
    }

    /// <summary> 验证码控制事件 </summary>
    public void GetRegisterCode(string phone) {
        // Only forwards the request. The Get*Code and Verify*Code pairs below differ only in which
        // My_SMS method they call.
        m_SMS.GetRegisterCodeSMS(phone);
    }

    public void VerifyRegisterCode(string phone, string code) {
        m_SMS.CommitRegisterCode(phone, code);
    }

    public void GetResetPasCode(string phone) {
        m_SMS.GetResetPasCodeSMS(phone);
    }

    public void VerifyResetPasCode(string phone, string code) {
        m_SMS.CommitResetPasCode(phone, code);
    }

    public void GetBlindCode(string phone) {
        m_SMS.GetBlindCodeSMS(phone);
    }

    public void VerifyBlindCode(string phone, string code) {
        m_SMS.CommitBlindCode(phone, code);
    }

    /// <summary>
    /// Routes the SMS check outcome to the register panel. On success it sends the registration; on
    /// failure it re-shows the panel with a code error.
    /// </summary>
    public void VerifyRegisterSuccess() {
        m_RegisterUIFunc.RegisterEventSuccess();
    }
    public void VerifyRegisterFail() {
        m_RegisterUIFunc.RegisterEventFail();
    }

    public void VerifyResetPasSuccess() {
        m_ResetPasUIFunc.ResetPasEventSuccess();
    }
    public void VerifyResetPasFail() {
        m_ResetPasUIFunc.ResetPasEventFail();
    }

    public void VerifyBlindSuccess() {
        m_BlindUIFunc.BlindEventSuccess();
    }
    public void VerifyBlindFail() {
        m_BlindUIFunc.BlindEventFail();
    }

    #region ----------UI控制事件集合
    /// <summary>
    /// Affects only the four main panels, leaving the welcome-back panels as they are. Callers use
    /// it while a request is outstanding.
    /// </summary>
    public void HideAllUI() {
        ControlShowObj(login_UI, false);
        ControlShowObj(Register_UI, false);
        ControlShowObj(ResetPas_UI, false);
        ControlShowObj(Blind_UI, false);
    }
    /// <summary>
    /// Each Show method turns on exactly one of the four main panels and turns off the other three.
    /// </summary>
    public void ShowLoginUI() {
        ControlShowObj(login_UI, true);
        ControlShowObj(Register_UI, false);
        ControlShowObj(ResetPas_UI, false);
        ControlShowObj(Blind_UI, false);
    }
    public void ShowRegister_UI() {
        ControlShowObj(login_UI, false);
        ControlShowObj(Register_UI, true);
        ControlShowObj(ResetPas_UI, false);
        ControlShowObj(Blind_UI, false);
    }
    public void ShowResetPas_UI() {
        ControlShowObj(login_UI, false);
        ControlShowObj(Register_UI, false);
        ControlShowObj(ResetPas_UI, true);
        ControlShowObj(Blind_UI, false);
    }
    public void ShowBlind_UI() {
        ControlShowObj(login_UI, false);
        ControlShowObj(Register_UI, false);
        ControlShowObj(ResetPas_UI, false);
        ControlShowObj(Blind_UI, true);
    }
    #endregion

    public void ShowGuestLogin() {
        // App is flagged with SetIsContinueLogin(true) before the guest welcome panel is shown and
        // the phone one hidden.
        m_App.SetIsContinueLogin(true);
        ControlShowObj(welcomeBack_guest_UI, true);
        ControlShowObj(welcomeBack_phone_UI, false);
    }

    public void ShowPhoneLogin(string phone) {
        m_App.SetIsContinueLogin(true);
        // The phone number is written into the welcome panel before the panel is activated.
        m_PhoneWelcomeFunc.UpdatePhoneName(phone);
        ControlShowObj(welcomeBack_guest_UI, false);
        ControlShowObj(welcomeBack_phone_UI, true);
    }

    public void HideLoginUI() {
        ControlShowObj(welcomeBack_guest_UI, false);
        ControlShowObj(welcomeBack_phone_UI, false);
    }

    public void login_Guest() {
        // Persists "guest" under the PlayerPrefs key "plat". The phone login path below writes
        // nothing there.
        PlayerPrefs.SetString("plat", "guest");
        HideAllUI();
        m_App.loginGame("guest", string.Empty, string.Empty);
    }

    public void login_Phone(string phone, string password) {
        HideAllUI();
        m_App.loginGame("phone", phone, password);
    }

    public void CDefaultLoginState(bool state) {
        m_App.SetIsContinueLogin(state);
    }

    /// <summary>
    /// A null target is skipped, so unassigned optional objects are ignored rather than throwing.
    /// </summary>
    private void ControlShowObj(GameObject targetObj, bool state) {
        if (targetObj != null) {
            targetObj.SetActive(state);
        }
    }

    public void TipError_Event(string error_Text) {
        // The text is set before the coroutine starts. If a second call comes within a second, it
        // changes the text, and each coroutine still hides the tip one second after its own start.
        tipError_Text.text = error_Text;
        StartCoroutine(ShowTipError());
    }

    private IEnumerator ShowTipError() {
        // Waits one frame before activating the tip object.
        yield return null;
        ControlShowObj(tipError, true);
        yield return new WaitForSeconds(1.0f);
        ControlShowObj(tipError, false);
    }

    /// <summary>
    /// The panel is shown first because login_Phone hid all panels before the request.
    /// </summary>
    public void LoginFail(string failType) {
        //保证登录界面的存在
        ShowLoginUI();
        //登录失败提示错误
        m_LoginUIFunc.ShowLoginError(failType);
    }


}
