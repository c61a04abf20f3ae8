/*
 * Guest welcome panel whose two buttons open either the login UI or the phone-binding UI. Both
 * paths turn off the default-login state with CDefaultLoginState(false) and hide this panel;
 * InitSelf must run first to supply the manager and hook the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GuestWelcomeFunc : MonoBehaviour
{
    public Button switch_btn;
    public Button blind_btn;
    LoginManager m_loginManager;
    

    public  void InitSelf(LoginManager t_loginManager)
    {
        m_loginManager = t_loginManager;
        switch_btn.onClick.AddListener(delegate
        {
            this.SwitchAEvent();
        });
        blind_btn.onClick.AddListener(delegate
        {
            this.BlindEvent();
        });
    }

    private void SwitchAEvent()
    {
        this.m_loginManager.ShowLoginUI();
        this.m_loginManager.CDefaultLoginState(false);
        this.gameObject.SetActive(false);
    }

    private void BlindEvent()
    {
        this.m_loginManager.ShowBlind_UI();
        this.m_loginManager.CDefaultLoginState(false);
        this.gameObject.SetActive(false);
    }
}
