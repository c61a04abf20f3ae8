using UnityEngine;

public class UserGameData{
    //玩家昵称
    public string nickyname;
    //角色名称
    public string role;
    //角色Id
    public int roleId;
    //性别
    public int sex;
    //玩家拥有炮台Id
    public int cannonId;
    //炮弹数量
    public int cannonCount;
    //玩家拥有球的血量
    public int ballHp;
    //玩家拥有球的Id
    public int ballId;
    //用户头像
    public string icon;
    public string roleName;
}
