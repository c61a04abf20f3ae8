/*
 * Sets up a ranking screen whose only wired tab is VSTotal. Start hooks the tab and prompt
 * buttons, opens the VSTotal view and, when an AudioManager exists, assigns click sounds to the
 * normal and back button groups. Match sends a "rank" request for the given ranking type.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;

public class RankUI : MonoBehaviour {
    public Button VSTotalButton;

    public GameObject VSTotal;

    public Button btnPrompt;

    public GameObject promptUi;

    public RankedWorld rw;

    public AudioClip audBtnNormal;
    public Button[] arrBtnsNormal;
    public AudioClip fanhuiAud;
    public Button[] arrBtnFanhui;
    enuRanklist enRk = enuRanklist.goldPerWeek;
    // Use this for initialization
    void Start () {
        VSTotalButton.onClick.AddListener(ShowVSTotal);
        btnPrompt.onClick.AddListener(BtnPromptEvent);
        ShowVSTotal();
        SetBtnAudioClip();
    }
    public void Match(enuRanklist enumRk)
    {
        RankingWoldMessage m = new RankingWoldMessage();
        m.rankType = enumRk.ToString();
        NetManager.instance.SocketSend("rank", JsonMapper.ToJson(m));
    }

    /// <summary>
    /// Tabs are white when selected and grey (0.5) otherwise; UnShowAll hides and greys before a
    /// view is shown.
    /// </summary>
    void ShowVSTotal()
    {
        UnShowAll();
        VSTotal.SetActive(true);
        VSTotalButton.GetComponent<Image>().color = Color.white;
    }

    void ShowVSFriend()
    {
        UnShowAll();
    }

    void ShowSingleTotal()
    {
        UnShowAll();
    }

    void ShowSingleFriend()
    {
        UnShowAll();
    }

    void UnShowAll()
    {
        VSTotal.SetActive(false);
        VSTotalButton.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1);
    }
    void BtnPromptEvent()
    {
        promptUi.SetActive(true);
    }
    /// <summary>
    /// Recolours direct children only; each child needs an Image, or the colour assignment fails on
    /// a null component.
    /// </summary>
    void BtnColor(Transform whiteObj, Transform ashObj)
    {
        foreach (Transform item in whiteObj)
        {
            item.gameObject.GetComponent<Image>().color = Color.white;
        }
        foreach (Transform item in ashObj)
        {
            item.gameObject.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1);
        }
    }
    private void OnDestroy()
    {
    }
    void SetBtnAudioClip()
    {
        // Skipped when no AudioManager instance exists, which leaves the buttons without these
        // clips.
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.setBtnEffect.SetBtnAudioClip(arrBtnsNormal, audBtnNormal);
            AudioManager.Instance.setBtnEffect.SetBtnAudioClip(arrBtnFanhui, fanhuiAud);
        }

    }
}
