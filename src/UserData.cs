using UnityEngine;

public class UserData{
    public bool todayBenefit = false;//今日是否领取救济金
    //是否显示排名奖励
    public bool showRankReward = false;
    //昵称
    public string nickyName = string.Empty;
    //UserId
    public int roleId = -1;
    //钻石
    public int diamond = -1;
    // 金币
    public int gold = -1;
    // 等级
    public int level = -1;
    //当前经验值
    public int level_exp = -1;
    //升级经验值
    public int exp = -1;
    //总局数
    public int total_play = -1;
    //总胜利局数
    public int total_win = -1;
    //连胜最高局数
    public int high_score = -1;
    //闯关最高局数
    public int high_round = -1;
    //头像解锁列表
    public int[] avatars = new int[] { };
    //炮弹解锁列表
    public int[] balls = new int[] { };
    //炮台解锁列表
    public int[] cannons = new int[] { };
    //周胜
    public int weekly_win_G = -1;
    //周局数
    public int weekly_play = -1;
    //本周胜率
    public double weekly_win_rate = -1;
    //总胜率
    public double total_win_rate = -1;
    // 头像地址
    public string icon = string.Empty;

    //排名昨日奖励 => 根据当前排名记录发奖
    public int rankRewardMoney = -1;
    //最近一次排名
    public int lastRankNum = -1;
    //在线领奖剩余秒数
    public float onlineRewardTime = -1;
    //要显示的荣誉进度
    public int[] winCountList = new int[] { };
    //要显示的荣誉进度对应总数
    public int[] winNeedCountList = new int[] { };
}
