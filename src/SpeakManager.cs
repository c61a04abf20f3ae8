/*
 * Shows the speech bubbles of one soldier, chosen by camp and character, and plays its talk
 * animation and sounds. When enabled, it subscribes to SpeakController's mood delegates for its
 * camp only if its character matches the one GlobleData holds for that camp, and then shows the
 * normal bubble. Bubbles are hidden by shifting them 100 units to the right of the normal bubble's
 * starting position, not by deactivating them.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 游戏内红蓝兵说话管理器
/// </summary>
public class SpeakManager : MonoBehaviour
{
    [Header("这个对话属于的性格")]
    public Character character;
    [Header("阵营")]
    public Camp camp;
  

    public AudioClip aud;
    public AudioClip audD;
    private Animator ani;

    public RectTransform normal;        
    public RectTransform combo;         
    public RectTransform success;       
    public RectTransform dangerous; 

    private bool b;
    private Vector3 initVec =new Vector3();
    enum State { none, normal, combo, success, dagerous }
    private State state;

    private int timer;

	void OnEnable () {
        ani = GetComponent<Animator>();
        // The shared visible position is read from the normal bubble on each enable, so that
        // bubble must be at its visible spot at that moment; the other three bubbles are shown at
        // the same place.
        initVec = normal.localPosition;
        SetAllFalse();
        // A manager whose character does not match still shows its normal bubble, but never
        // receives mood updates.
        if (camp == Camp.Blue&&character==GlobleData.blueCharacter)
        {
            SpeakController.instance.NormalBlue += OnNormal;
            SpeakController.instance.ComboBlue += OnCombo;
            SpeakController.instance.DangerousBlue += OnDangerous;
            SpeakController.instance.SuccessBlue += OnSuccess;
        }
        else if(camp == Camp.Red && character == GlobleData.redCharacter)
        {
            SpeakController.instance.NormalRed += OnNormal;
            SpeakController.instance.ComboRed += OnCombo;
            SpeakController.instance.DangerousRed += OnDangerous;
            SpeakController.instance.SuccessRed += OnSuccess;
        }
        OnNormal();
    }

    public void OnNormal()
    {
        state = State.normal;
        SetAllFalse();
        Show(normal);
        ani.SetTrigger("OnTalk");
    }
    public void OnCombo()
    {
        state = State.combo;
        SetAllFalse();
        Show(combo);
        try {
            // Audio failures are swallowed so that the bubble and the animation still update.
            AudioManager.Instance.PlayAudio(aud,1);
        }catch { }
        
        ani.SetTrigger("OnTalk");
    }
    public void OnDangerous()
    {
        state = State.dagerous;
        SetAllFalse();
        Show(dangerous);
        // Dangerous plays audD if it is assigned, otherwise aud, and plays nothing if neither is
        // set.
        if (audD)
        {
            try
            {
                AudioManager.Instance.PlayAudio(audD, 1);
            }
            catch { }
        }
        else if (aud)
        {
            try
            {
                AudioManager.Instance.PlayAudio(aud, 1);
            }
            catch { }
        }
        ani.SetTrigger("OnTalk");
    }
    public void OnSuccess()
    {
        state = State.success;
        SetAllFalse();
        Show(success);
        ani.SetTrigger("OnTalk");
    }

    void SetAllFalse()
    {
        // For example, if the normal bubble starts at (20, 5, 3), every bubble moves to (120, 5,
        // 0); z is always forced to 0.
        normal.localPosition = new Vector3(initVec.x + 100, initVec.y, 0);
        combo.localPosition = new Vector3(initVec.x + 100, initVec.y, 0);
        success.localPosition = new Vector3(initVec.x + 100, initVec.y, 0);
        dangerous.localPosition = new Vector3(initVec.x + 100, initVec.y, 0);
    }
    void Show(RectTransform obj)
    {
        obj.localPosition = initVec;
    }
}
