/*
 * Holds the player's profile, currencies, owned ball and role flags, match ids, record stats and
 * ranking-reward state as static fields that any script can read or write without an instance.
 */
using UnityEngine;

/// <summary>
/// Static fields keep their values for the whole run and across scene loads; nothing here resets
/// them.
/// </summary>
public static class PlayerData
{
    public static string roleId = string.Empty;

    public static string roomSvrId = string.Empty;

    public static string nickyName = "Guest";

    public static string roomId = string.Empty;

    public static int gem = 9;

    public static int diamond;

    public static int gold;

    public static bool ball1;

    public static bool ball2;

    public static bool ball3;

    public static bool ball4;

    public static bool ball5;

    public static bool ball6;

    public static bool ball7;

    public static bool ball8;

    public static bool role1;

    public static bool role2;

    public static bool role3;

    public static bool role4;

    public static bool role5;

    public static bool role6;

    public static int sex;

    public static string redId = string.Empty;

    public static string blueId = string.Empty;

    public static int battleCount;

    public static int maxScore;

    public static int winCount;

    public static int maxRound;

    /// <summary>
    /// Weekly gold is stored as text with a default of "0", unlike the numeric counters here.
    /// </summary>
    public static string goldPerWeek = "0";

    public static Sprite icon;

    public static Sprite aIcon;

    public static Sprite bIcon;

    public static int fisrtHand;

    public static bool todayBenefit;

    /// <summary>
    /// 今天有没有分享过
    /// </summary>
    public static bool todayShare;

    public static bool showRankReward;

    public static int rankRewardMoney;

    public static int lastRankNum;

    public static bool firstLogin;
}
