/*
 * Sets up the end-screen portraits for both camps. On Start, DataHandler fetches each camp's name
 * and four sprites from GlobleData.GetCharacter, appends them in the order normal, combo,
 * dangerous, success, and shows index 0. RedWin and BlueWin give the winner its index-3 sprite and
 * the loser its index-2 sprite; BlueWin also starts the gold count-up through
 * NetGameOver.instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//结束界面动画
public class NetGameOverAnim : MonoBehaviour
{

    //红队图片
    public Image redImage;
    //蓝队图片
    public Image blueImage;
    //红队名字
    public Text redRoleName;
    //蓝队名字
    public Text blueRoleName;
    //红队表情
    public List<Sprite> redExpression = new List<Sprite>();
    //蓝队表情
    public List<Sprite> blueExpression = new List<Sprite>();


    public void Start()
    {
        DataHandler();
    }

    /// <summary>
    /// 数据处理
    /// </summary>
    public void DataHandler()
    {
        string blueCharacterName = string.Empty;
        Sprite blueNormal = null;
        Sprite blueCombo = null;
        Sprite blueDangerous = null;
        Sprite blueSuccess = null;
        GlobleData.GetCharacter(Camp.Blue, ref blueCharacterName, ref blueNormal, ref blueCombo, ref blueDangerous, ref blueSuccess);
        // Indexes 0–3 assume these lists are empty before the four appends; any sprites set in the
        // Inspector would shift them.
        blueExpression.Add(blueNormal);
        blueExpression.Add(blueCombo);
        blueExpression.Add(blueDangerous);
        blueExpression.Add(blueSuccess);
        string redCharacterName = string.Empty;
        Sprite redNormal = null;
        Sprite redCombo = null;
        Sprite redDangerous = null;
        Sprite redSuccess = null;
        GlobleData.GetCharacter(Camp.Red, ref redCharacterName, ref redNormal, ref redCombo, ref redDangerous, ref redSuccess);
        redExpression.Add(redNormal);
        redExpression.Add(redCombo);
        redExpression.Add(redDangerous);
        redExpression.Add(redSuccess);
        blueRoleName.text = blueCharacterName;
        redRoleName.text = redCharacterName;
        //默认显示图片
        redImage.sprite = redExpression[0];
        blueImage.sprite = blueExpression[0];
    }

    /// <summary>
    /// 红色获胜
    /// </summary>
    public void RedWin()
    {
        redImage.sprite = redExpression[3];
        blueImage.sprite = blueExpression[2];
    }

    /// <summary>
    /// 蓝队获胜
    /// </summary>
    public void BlueWin()
    {
        blueImage.sprite = blueExpression[3];
        redImage.sprite = redExpression[2];
        // Needs NetGameOver to have run Start, since instance is assigned there.
        NetGameOver.instance.ReduceBlue();
    }

   
}
