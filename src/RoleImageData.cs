/*
 * Groups a character's name with its sprites for each state, the victory display and the soldier
 * summon panel backgrounds.
 */
using UnityEngine;

public class RoleImageData{
    public string name;
    //成功胜利
    public Sprite putong;
    public Sprite shouji;
    //执行命令时切换
    public Sprite normal;
    public Sprite combo;
    public Sprite dangerous;
    //赢得比赛时播放成功胜利图
    public Sprite success;
    //兵召唤面板背景image
    public Sprite soldierNmBg;
    //兵召唤上限时的背景image
    public Sprite soldierMaxBg;
}
