/*
 * Fills the player profile screen from GlobleData.userData. It shortens weekly winnings and turns
 * the win rate into a percentage. It then shows the avatar the menu cached at
 * persistentDataPath/touxiang.jpg and attaches click sounds through AudioManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
public class MyInfoUI : MonoBehaviour
{
    public Image face;
    public Text nickyName;
    public Text level;
    public Text perWeek;
    public Text totalTimes;
    public Text winRate;
    public Text maxScore;
    public Text maxRound;

    public Image ID_Photo;

    public AudioClip audBtnNormal;
    public Button[] arrBtnsNormal;

    //返回按钮
    public AudioClip fanhuiAud;
    public Button[] arrBtnFanfui;

    void Start()
    {
        
        SetMyInfo();
        LoadIDPhoto();
        SetBtnAudioClip();
    }

    //设置用户信息
    public void SetMyInfo()
    {
        string strPer = string.Empty;
        // Values strictly between the thresholds get one truncated decimal and a suffix. For
        // example, 1234 gives 1.234, then (int)12.34 = 12, so "1.2k". The exact values 1000,
        // 1000000 and 1000000000 fall through to the plain number.
        long tp = GlobleData.userData.weekly_win_G;
        float temp = 0;
        if(tp > 1000 && tp < 1000000)
        {
            temp = tp / 1000f;
            temp = (int)(temp * 10) / 10f;
            strPer = temp + "k";
        }
        else if(tp > 1000000 && tp < 1000000000)
        {
            temp = tp / 1000000f;
            temp = (int)(temp * 10) / 10f;
            strPer = temp + "m";
        }
        else if(tp > 1000000000)
        {
            temp = tp / 1000000000f;
            temp = (int)(temp * 10) / 10f;
            strPer = temp + "g";
        }
        else
        {
            strPer = tp + string.Empty;
        }
        nickyName.text = string.Empty + GlobleData.userData.nickyName;
        level.text = string.Empty + GlobleData.userData.level;
        perWeek.text = strPer ;
        totalTimes.text = string.Empty + GlobleData.userData.total_win;
        // The rate is a fraction turned into a percent with one truncated decimal. For example,
        // 0.4567 times 1000 is 456.7, truncated to 456; divided by 10 that gives "45.6%".
        winRate.text = string.Empty + ((int)(GlobleData.userData.total_win_rate * 10 * 100)) / 10f + "%";
        maxScore.text = string.Empty + GlobleData.userData.high_score;
        maxRound.text = string.Empty + GlobleData.userData.high_round;
    }

    /// <summary>
    /// 加载头像图片
    /// </summary>
    private void LoadIDPhoto()
    {
        // With no cached file the avatar image keeps whatever sprite it already has.
        if (File.Exists(Application.persistentDataPath + "/touxiang.jpg"))
        {
            StartCoroutine("LoadLocalTouxiang");
        }
        else
        {
            Debug.Log("ID_Photo isn't exist");
        }
    }
    IEnumerator LoadLocalTouxiang()
    {
        WWW w = new WWW("file:///" + Application.persistentDataPath + "/touxiang.jpg");
        yield return w;

        Texture2D tex = new Texture2D(w.texture.width, w.texture.height);
        w.LoadImageIntoTexture(tex);
        ID_Photo.GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);

    }

    /// <summary>
    /// 设置正常按钮音效
    /// </summary>
    void SetBtnAudioClip()
    {
        if(AudioManager.Instance != null)
        {
            AudioManager.Instance.setBtnEffect.SetBtnAudioClip(arrBtnsNormal, audBtnNormal);
            AudioManager.Instance.setBtnEffect.SetBtnAudioClip(arrBtnFanfui, fanhuiAud);
        }
    }
}
