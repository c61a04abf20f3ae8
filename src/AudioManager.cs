/*
 * Plays one-shot sound effects and looping background music through this object's AudioSource, as
 * a static Instance that survives scene loads when DontDestroyOnLoad is set. PlayAudio records
 * each clip name in a queue that DeStrQueue empties on a repeating timer, so a clip requested
 * again before the next emptying is skipped. Each BGM method passes its clip and volume to
 * ChangeBGMIE, which restarts playback only when the clip name changes. The saved "MusicState"
 * enables or disables the separately assigned audioSource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 播放音效控制
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour {
    /// <summary>
    /// The first instance to wake sets this; any later copy destroys its own GameObject.
    /// </summary>
    public static AudioManager Instance = null;

    //  延期播放延时时间  3 关闭阵亡视频，bgmsingle的速度过快问题解决
    [Range(0,0.1f)]
    public float audioPlayerDelay=0;
    public float speed;

    private Vector3 listenerPosition;
    private AudioSource aud;

    //当前播放背景音频
    private AudioClip nowAudio;
    //声音效果
    public SetBtnSoundEffect setBtnEffect;

    [Header("菜单界面的BGM")]
    public AudioClip menu;
    [Range(0f, 1f)]
    public float m_value;

    [Header("选人界面的BGM")]
    public AudioClip select;
    [Range(0f, 1f)]
    public float l_value;

    [Header("商店界面的BGM")]
    public AudioClip store;
    [Range(0f, 1f)]
    public float s_value;

    [Header("游戏界面的BGM(双人)")]
    public AudioClip main;
    [Range(0f, 1f)]
    public float a_value;

    [Header("游戏界面的BGM(单人)")]
    public AudioClip mainS;
    [Range(0f, 1f)]
    public float as_value;

    [Header("游戏结束的BGM(双人)")]
    public AudioClip over;
    [Range(0f, 1f)]
    public float o_value;

    [Header("游戏结束的BGM(单人)")]
    public AudioClip overS;
    [Range(0f, 1f)]
    public float os_value;

    public AudioSource audioSource;

    public bool DontDestroyOnLoad = true;//DontDestroyOnLoad实现场景切换时背景音乐不会被摧毁的功能。但是当重新进这个场景时会生成一个新的背景音乐。
    public bool DontCreateNewWhenBackToThisScene = true;//即使回到这个场景也不生成背景音乐

    /// <summary>
    /// Names of clips played since the last DeStrQueue run. It serves only as a duplicate filter
    /// and never drives playback.
    /// </summary>
    Queue<string> audName = new Queue<string>();
    AudioManager()
    {

    }
    void Awake()
    {

        if (Instance == null)
        {
            Instance = this;
            if (DontDestroyOnLoad)
            {
                Object.DontDestroyOnLoad(this);
            }
        }
        else
        {
            Destroy(gameObject);
        }
        listenerPosition = Camera.main.transform.position;
        aud = GetComponent<AudioSource>();
        setBtnEffect = new SetBtnSoundEffect();
    }
    void Start()
    {
        InitAudioState();
        AudioListener.pause = false;
        aud.volume = m_value;
        //延期播放Audio
        InvokeRepeating("DeStrQueue", 0, Mathf.Max(audioPlayerDelay, Time.fixedDeltaTime));
    }

    /// <summary>
    /// Start calls this repeatedly every max(audioPlayerDelay, fixedDeltaTime) seconds. With a
    /// delay of 0 and the default 0.02 s fixed step, the queue empties every 0.02 s, which lifts
    /// the duplicate block for all clips at once.
    /// </summary>
    void DeStrQueue()
    {
        while (audName.Count > 0)
        {
            audName.Dequeue();
        }
    }

    /// <summary>
    /// A clip whose name is already queued returns without playing, so two different clips that
    /// share a name also block each other until the next clear. Exceptions thrown by PlayOneShot
    /// are swallowed.
    /// </summary>
    public void PlayAudio(AudioClip aud, float value = 1f)
    {
        //当正在播放相同的音效时不再播放
        if (audName.Contains(aud.name))
        {
            return;
        }
        audName.Enqueue(aud.name);
        try
        {
            this.aud.PlayOneShot(aud, value);
        }
        catch
        {

        }
    }
    public void MenuBGM()
    {
        StartCoroutine(ChangeBGMIE(menu, m_value));
    }
    public void StoreBGM()
    {
        StartCoroutine(ChangeBGMIE(store, s_value));
    }
    public void SelectBGM()
    {
        StartCoroutine(ChangeBGMIE(select, l_value));
    }
    public void MainBGM()
    {
        StartCoroutine(ChangeBGMIE(main, a_value));
    }
    public void MainSingleBGM()
    {
        StartCoroutine(ChangeBGMIE(mainS, as_value));
    }
    public void OverBGM()
    {
        StartCoroutine(ChangeBGMIE(over, o_value));
    }

    public void OverSingleBGM()
    {
        StartCoroutine(ChangeBGMIE(overS, os_value));
    }
    /// <summary>
    /// Waits one frame, then swaps clip and volume only when nothing has played yet or the clip
    /// name differs. Asking for the current clip again leaves both playback and volume untouched.
    /// </summary>
    IEnumerator ChangeBGMIE(AudioClip clip, float value)
    {
        yield return null;
        if (nowAudio == null ||nowAudio.name!=clip.name)
        {
            nowAudio = clip;
            aud.Stop();
            aud.clip = clip;
            aud.volume = value;
            aud.Play();
        }
    }
    /// <summary>
    /// Toggles the global listener pause, which mutes or resumes all audio regardless of
    /// MusicState.
    /// </summary>
    public void ClickMusic()
    {
        AudioListener.pause = !AudioListener.pause;
    }


    /// <summary>
    /// A missing key is written as 0 without touching audioSource. A saved 0 enables the source, 1
    /// disables it, and any other value changes nothing.
    /// </summary>
    void InitAudioState()
    {
        if (!PlayerPrefs.HasKey("MusicState"))
        {
            PlayerPrefs.SetInt("MusicState", 0);
        }
        else
        {
            switch (PlayerPrefs.GetInt("MusicState"))
            {
                case 0:
                    Open();
                    break;
                case 1:
                    Close();
                    break;
            }
        }
    }
    public void Open()
    {
        audioSource.enabled = true;
    }
    public void Close()
    {
        audioSource.enabled = false;
    }

}
