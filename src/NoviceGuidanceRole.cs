/*
 * Drives the tutorial guide character. Start loads its localized name and shows the normal mood.
 * Each mood method swaps the head sprite, sets the speech text from a MultiLanguageManager key and
 * fires the animator's OnTalk trigger, so head, speak and ani must be assigned first.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoviceGuidanceRole : MonoBehaviour
{
    public Sprite success;
    public Sprite normal;
    public Sprite haipa;
    public Sprite deyi;
    /// <summary>
    /// Hides the name inherited from Unity's Object; it holds the localized display name, not the
    /// GameObject's name.
    /// </summary>
    private string name;

    public SpriteRenderer head;
    public Text speak;
    public Animator ani;
    public Text nameText;

    // Start is called before the first frame update
    void Start()
    {
        name = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_merryName");
        Normal();
        nameText.text = name;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Normal()
    {
        head.sprite = normal;
        speak.text = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_merryNormal");
        ani.SetTrigger("OnTalk");
    }
    public void Haipa()
    {
        head.sprite = haipa;
        speak.text= MultiLanguageManager.GetInstance().GetTextContent("tx_speak_merryWeep");
        ani.SetTrigger("OnTalk");
    }
    public void Deyi() {
        head.sprite = deyi;
        speak.text = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_merryTsundere");
        ani.SetTrigger("OnTalk");
    }
    public void Success()
    {
        head.sprite = success;
        speak.text = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_merryHappy");
        ani.SetTrigger("OnTalk");
    }


}
