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
        string spriteNameb = string.Empty;
        Sprite blueHeadb = null;
        Sprite bluewinb = null;
        Sprite bluelossb = null;
        Sprite blueCryb = null;
        GlobleData.GetCharacter(Camp.Blue, ref spriteNameb, ref blueHeadb, ref bluewinb, ref bluelossb, ref blueCryb);
        blueExpression.Add(blueHeadb);
        blueExpression.Add(bluewinb);
        blueExpression.Add(bluelossb);
        blueExpression.Add(blueCryb);
        string spriteNamer = string.Empty;
        Sprite redHeadb = null;
        Sprite redwinb = null;
        Sprite redlossb = null;
        Sprite redCryb = null;
        GlobleData.GetCharacter(Camp.Red, ref spriteNamer, ref redHeadb, ref redwinb, ref redlossb, ref redCryb);
        redExpression.Add(redHeadb);
        redExpression.Add(redwinb);
        redExpression.Add(redlossb);
        redExpression.Add(redCryb);
        blueRoleName.text = spriteNameb;
        redRoleName.text = spriteNamer;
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
        NetGameOver.instance.ReduceBlue();
    }

   
}
