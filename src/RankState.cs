/*
 * Holds the request and display state of one leaderboard: its UI anchors, the received rows, and
 * the counters that decide when to resend the "rank" request or report a timeout. Both checks add
 * Time.deltaTime, so they are meant to run once per frame. They read flags such as blFirstGet and
 * blFinished that this class never sets itself. RankSelfData separately keeps the player's own
 * place on four boards.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class RankState
{
    public string name;
    public bool blFinished;                     //是否完成web请求
    public bool blDrawFinished;                 //是否绘制完成
    public GameObject objDrawPosition_Pic;      //没玩家UI预设体绘制位置
    public GameObject objDrawPosition;          //玩家UI预设体绘制位置
    public enuRanklist rankState;               //排行榜类型
    public GameObject objLoading;               //转圈图
    public GameObject objImgReconnect;          //重连图

    public List<RankingListData> listData = new List<RankingListData>();    //data中的list

    public int curResendNum;                    //当前请求次数
    public int targetPackNum = 1;               //第几个界面请求
    public bool blResendFail;                   //确定断开重连

    public int resendLimit = 3;                 //重连次数
    public bool blFirstSend;                    //是否第一次发送
    public bool blFirstGet;                     //是否第一次返回
    public float checkFirstGetCalLimit = 2;     //检测第一次返回时间限制
    public float checkFirstGetCalNum = 0;       //检测第一次返回累计

    public bool blCheckReciveTimeout = false;   //检测排行榜是否超时
    public float checkTimeoutCalNum = 0;        //检测排行榜累计
    public float checkTimeoutCalLimit = 10;     //检测排行榜超时时间限制

    /// <summary>
    /// 构造:
    /// 界面数据,绘制位置,排行榜类型,加载状态
    /// </summary>
    /// <param name="strName"></param>
    /// <param name="drawPosition_Pic"></param>
    /// <param name="drawPosition"></param>
    /// <param name="rankState"></param>
    /// <param name="loading"></param>
    public RankState(string strName, GameObject drawPosition_Pic, GameObject drawPosition, enuRanklist rankState, GameObject loading,GameObject imgReconnect)
    {
        this.name = strName;
        this.objDrawPosition_Pic = drawPosition_Pic;
        this.objDrawPosition = drawPosition;
        this.rankState = rankState;
        this.objLoading = loading;
        this.objImgReconnect = imgReconnect;
    }

    /// <summary>
    /// 检测校验是否第一次到
    /// </summary>
    public void CheckFirstGetDetail()
    {
        // With the default limits and no first reply, the request is resent at about 2, 4 and 6
        // seconds. Once curResendNum reaches 3, the next call sets blResendFail. Because this test
        // comes first, the state then stays failed.
        if (curResendNum == resendLimit)
        {
            blResendFail = true;
        }
        else if (!blFirstGet && checkFirstGetCalNum < checkFirstGetCalLimit && !blResendFail)
        {
            checkFirstGetCalNum += Time.deltaTime;
        }
        else if (!blFirstGet && checkFirstGetCalNum >= checkFirstGetCalLimit && !blResendFail)
        {
            checkFirstGetCalNum = 0;
            curResendNum++;
            //重新发送请求
            RankingWoldMessage lgData = new RankingWoldMessage();
            // The board type is sent as the enum member's name.
            lgData.rankType = rankState.ToString();
            NetManager.instance.SocketSend("rank", JsonMapper.ToJson(lgData));
        }
    }

    //检测超时
    public void CheckTimeout()
    {
        // The timer keeps counting past the limit; blCheckReciveTimeout is only set here and is
        // never cleared by this class.
        checkTimeoutCalNum += Time.deltaTime;
        if (checkTimeoutCalNum >= checkTimeoutCalLimit && !blFinished)
        {
            blCheckReciveTimeout = true;
        }
    }
}
//这个类是存储玩家自身的排行榜数据的 如果是0 表示无上榜
public class RankSelfData
{
    public int rankNum_Rk_Lg;//关卡挑战赛 rk:表示挑战赛 lg:表示关卡 
    public int rankNum_Rk_Nt;//关卡挑战赛
    public int rankNum_Rk_Gb;//关卡挑战赛
    public int rankNum_Ed_Gb;//无尽挑战赛 ： ed 表示无尽 Gb 表示周赛
}
