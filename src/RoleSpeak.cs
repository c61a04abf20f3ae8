/*
 * Holds four localised speech lines for one character and shows them in a bubble. Init chooses the
 * character's text keys from the Character value and loads all four lines through
 * MultiLanguageManager. Happy, Normal, Tsundere and Weep then place the matching line in content
 * and fire the talk animation. The strings stay null until Init has run, and RoleManager.Start
 * calls Init before its first Normal call.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoleSpeak : MonoBehaviour {

    public Text content;
    public Animator ani;

    /// <summary>
    /// One line per mood, filled only by Init. A Character value with no matching case leaves them
    /// as they were.
    /// </summary>
    private string noremalContent;
    private string happyContent;
    private string weepContent;
    private string tsundereContent;

    /// <param name="chart">人物类型</param>
    public void Init(Character chart)
    {
        // Every case loads the same four moods with a key prefix for that character, so adding a
        // character means adding one case with four keys.
        switch (chart)
        {
            case Character.Tsundere:
                noremalContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_victoriaNormal");
                tsundereContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_victoriaTsundere");
                weepContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_victoriaWeep");
                happyContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_victoriaHappy");
                break;
            case Character.Natural:
                noremalContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_merryNormal");
                tsundereContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_merryTsundere");
                weepContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_merryWeep");
                happyContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_merryHappy");
                break;
            case Character.Yandere:
                noremalContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_isabellaNormal");
                tsundereContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_isabellaTsundere");
                weepContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_isabellaWeep");
                happyContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_isabellaHappy");
                break;
            case Character.Scheming:
                noremalContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_arisaNormal");
                tsundereContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_arisaTsundere");
                weepContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_arisaWeep");
                happyContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_arisaHappy");
                break;
            case Character.Reticence:
                noremalContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_sylphynNormal");
                tsundereContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_sylphynTsundere");
                weepContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_sylphynWeep");
                happyContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_sylphynHappy");
                break;
            case Character.Sister:
                noremalContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_natalyaNormal");
                tsundereContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_natalyaTsundere");
                weepContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_natalyaWeep");
                happyContent = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_natalyaHappy");
                break;
        }
    }

    /// <summary>
    /// 得分
    /// </summary>
    public void Happy()
    {
        // Shows the line used when the side scores.
        content.text = happyContent;
        PlayAnim();
    }

    public void Normal()
    {
        // Shows the resting line, which RoleManager also uses to return from the combo mood.
        content.text = noremalContent;
        PlayAnim();
    }

    /// <summary>
    /// 连击
    /// </summary>
    public void Tsundere()
    {
        // Shows the line used for a combo.
        content.text = tsundereContent;
        PlayAnim();
    }

    /// <summary>
    /// 危险
    /// </summary>
    public void Weep()
    {
        // Shows the line used when the side is in danger.
        content.text = weepContent;
        PlayAnim();
    }
    /// <summary>
    /// 播放动画
    /// </summary>
    public void PlayAnim()
    {
        // Fires the "OnTalk" trigger on ani. Each mood method calls it after setting the text, so
        // the bubble animates with the new line.
        ani.SetTrigger("OnTalk");
    }
}
