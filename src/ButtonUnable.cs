// 倒计时作用方法
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns a button into a 30-second resend countdown. OnClick disables the button and restarts the
/// timer, and Update counts down, showing the whole seconds left. When the count ends, Update
/// re-enables the button and restores its label.
/// </summary>
public class ButtonUnable : MonoBehaviour
{
    private Button m_Button;
    public Text m_Button_Text;
    private float clickTime = 30;					//总共时间
    private float clickCurrentTime = 30;			//当前时间
    private bool ifCanClick = true;					//是否可以点击

    void Start()
    {
        m_Button = gameObject.GetComponent<Button>();
    }
    void Update()
    {
        if (ifCanClick == false)
        {
            if (clickCurrentTime > 0)
            {
                clickCurrentTime -= Time.deltaTime;
                // The cast truncates, so 29.7 seconds left shows as "29s" and the final second
                // shows "0s".
                m_Button_Text.text = (int)(clickCurrentTime) + "s";
            }
            else
            {
                ifCanClick = true;
                if (m_Button != null)
                {
                    m_Button.interactable = true;
                    m_Button_Text.text = "获取验证码";
                }
            }
        }
    }
    public void OnClick()
    {
        // m_Button is only set in Start, so without a Button component a click does nothing and
        // the countdown never begins.
        if (m_Button != null)
        {
            ifCanClick = false;
            m_Button.interactable = false;
            m_Button_Text.text = "30s";
            clickCurrentTime = clickTime;
        }
    }

}
