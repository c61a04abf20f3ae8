/*
 * Carries one online match's room details, both players' game data and portrait sets, and the map
 * sprite. The roleA/roleB and redA/blueB pairs share one type.
 */
using UnityEngine;

public class OnlineGameData{
    //玩家在房间赢得最大金币
    public int maxGold;
    //UserId
    public int roleId;
    //云端给随机数已显示双重宝箱弹框
    public int random_number = 0;

    public string msg;
    //房间Id
    public int roomId;
    //房间类型 枚举
    public string roomType;
    //房间类型Id 读取goldExchange表
    public int roomTypeId;
    public UserGameData roleA;
    public UserGameData roleB;
    public UserGameData redA;
    public UserGameData blueB;
    public RoleImageData redRole;
    public RoleImageData blueRole;
    public Sprite gameMap;
}
