/*
 * Keeps four static ranking lists shared process-wide, each starting empty: win streak, stage,
 * coin earning and endless. Also defines the shapes of a ranking response and its rows.
 */
using UnityEngine;
using System.Collections.Generic;

public static class RanklistData  {
    //连胜排行
    public static List<RankingListData> listGlobalData_Rk_Lg = new List<RankingListData>();
    //闯关排行
    public static List<RankingListData> listGlobalData_Rk_Nt = new List<RankingListData>();
    //赚币排行
    public static List<RankingListData> listGlobalData_Rk_Gb = new List<RankingListData>();
    //无尽排行
    public static List<RankingListData> listGlobalData_Ed_Gb = new List<RankingListData>();
}

/// <summary>
/// Response wrapper: a rank type string, the requesting roleId, packNum, No and the array of rows.
/// </summary>
public class RankingListWorldData{
    public int roleId;
    public string rankType;
    public int packNum;
    public int No;
    public RankingListData[] rankList;
}
public class RankingListData {
    //用户Id
    public int roleId;
    //昵称
    public string nickyName;
    //昨日赚币数
    public int goldPerWeek;
    //等级
    public int level;
    //头像
    public string icon;
    public int maxScore;
    public int maxRound;
}



/// <summary>
/// Endless-mode counterpart, holding RankingListData_Endless rows instead.
/// </summary>
public class RankingListWorldData_Endless{
    public int roleId;
    public string rankType;
    public RankingListData_Endless[] rankList;
}
public class RankingListData_Endless {
    public int level;
    public int roleId;
    public string nickyName;
    public int maxScore;
    public int maxRound;
    public string icon;

}
