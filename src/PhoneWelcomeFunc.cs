/*
 * Controls the welcome-back panel for a remembered phone account. Its switch button returns to the
 * main login panel, clears the continue-login flag through the manager and hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhoneWelcomeFunc : MonoBehaviour {

    public Button switch_btn;
    public Text phoneName_Text;

    private LoginManager m_loginManager;

	
    public void InitSelf(LoginManager t_loginManager) {
        m_loginManager = t_loginManager;
        switch_btn.onClick.AddListener(SwitchAEvent);
    }

	void SwitchAEvent () {
        m_loginManager.ShowLoginUI();
        m_loginManager.CDefaultLoginState(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by LoginManager.ShowPhoneLogin before the panel is shown.
    /// </summary>
    public void UpdatePhoneName(string phone) {
        phoneName_Text.text = phone;
    }
}
