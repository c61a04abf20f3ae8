using UnityEngine;

public class GameSettlement{
    //房间Id
    public int roomId;
    //赢家userId
    public int winnerId;
    //输家userId
    public int loserId;
    //赢输金币
    public int gold;
    //关卡奖励
    public int rewards;
    //赢输经验值
    public int winerExp;
    public int loserExp;
    //手续费
    public double cost;
    public int roomTypeId;
    //是否显示首冲福利领取界面 1表示充值并首冲获得金币 2表示领取过返回时游戏界面也得到福利，不显示   
    //读取 diamondExchange表
    public int ifShowBenefit;
    //胜利次数列表
    public int[] winCountList;
}
