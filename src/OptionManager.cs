/*
 * Settings panel that shows and changes the saved "MusicState". At 0 the toggle handle sits at
 * onPos with the "on" label highlighted and AudioManager's source enabled; 1 is the reverse. The
 * music buttons store the new state, update the visuals and call AudioManager.Open or Close. The
 * language button switches language and reloads its own label.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionManager : MonoBehaviour
{
    public Button btnOnMusic;
    //音乐开启
    public Button btnOffMusic;
    //音乐关闭
    public Button btnAl;
    //游戏介绍
    public GameObject btnObj;
    //按键位置
    public Text musicOffUi;
    //音乐开关的声音
    public Text musicOnUi;
    public Vector3 onPos;
    //按钮手柄位置
    public Vector3 offPos;

    //音效
    public AudioClip btnAud;
    public AudioClip backAud;

    public Button[] arrAllBtns;
    public Button[] arrBtnFanhui;

    //切换语言
    public Button swtichLg;
    public Text text;

    /// <summary>
    /// Each RGB component is divided by 255 into Unity's 0–1 range; colorAsh is a mid grey at about
    /// 0.5.
    /// </summary>
    Color colorYellow = new Color(219f / 255f, 230f / 255f, 174f / 255f);
    Color colorAsh = new Color(127f / 255f, 127f / 255f, 127f / 255f);

    void Start()
    {

        BtnInit();
    }
    void Update()
    {

    }
    void BtnInit()
    {
        btnOnMusic.onClick.AddListener(BtnOnMusicEvent);
        btnOffMusic.onClick.AddListener(BtnOffMusicEvent);
        swtichLg.onClick.AddListener(SwtichLanguage);
        btnAl.onClick.AddListener(BtnAlEvent);
        // GetInt returns 0 when the key is missing, so a first run shows the "on" state, matching
        // the 0 that AudioManager stores.
        int index = PlayerPrefs.GetInt("MusicState");
        switch (index)
        {
            case 0:
                CloseMusic();
                break;
            case 1:
                OpenMusic();
                break;
        }

        SetBtnAudioClip();
    }

    void SwtichLanguage()
    {
        MultiLanguageManager.GetInstance().SequentialSwitching();
        // The label's GameObject name is the lookup key, so renaming that object changes which
        // text it receives.
        text.text = MultiLanguageManager.GetInstance().GetTextContent(text.gameObject.name);
    }

    void BtnAlEvent()
    {
    }
    /// <summary>
    /// The "on" button stores 0 and enables audio. The "off" button below stores 1 and disables it,
    /// matching how AudioManager reads the key at start.
    /// </summary>
    void BtnOnMusicEvent()
    {
        CloseMusic();
        PlayerPrefs.SetInt("MusicState", 0);

        AudioManager.Instance.Open();
    }

    void BtnOffMusicEvent()
    {
        OpenMusic();
        PlayerPrefs.SetInt("MusicState", 1);

        AudioManager.Instance.Close();
    }
    void CloseMusic()
    {
        btnObj.transform.localPosition = onPos;
        musicOnUi.color = colorYellow;
        musicOffUi.color = colorAsh;
    }
    void OpenMusic()
    {
        btnObj.transform.localPosition = offPos;
        musicOffUi.color = colorYellow;
        musicOnUi.color = colorAsh;
    }

    void SetBtnAudioClip()
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.setBtnEffect.SetBtnAudioClip(arrAllBtns, btnAud);
            AudioManager.Instance.setBtnEffect.SetBtnAudioClip(arrBtnFanhui, backAud);
        }
    }
}
