using UnityEngine;


#region --> 游戏状态总线

public enum RoundState
{
    ROUND_START,        //回合开始
    ROUND_SPAWN,        //小兵产生
    ROUND_CANNON_FORWARD,  //大炮前进
    ROUND_CANNON_LAUNCH,    //发射
    ROUND_TIME_OUT,     //超时
    ROUND_WAIT,         //等待开始
    ROUND_END,          //回合结束
    ROUND_ERROR,        //错误
}

public enum CampRoundId { CAMP_WAIT, CAMP_RED, CAMP_BLUE }      //0- common 1-red 2-blue

public enum GameStateId { GAME_START, GAME_ING, GAME_END }

public delegate void CheckTimeoutHandler();  //时间超时处理
public delegate void CheckFirstGetHandler();  //第XX个兵触发处理

#endregion


/// <summary>
/// 性格类型
/// </summary>
public enum Character
{
    Natural,//傲娇型
    Yandere,//病娇
    Tsundere,//傲慢娇羞
    Scheming,//腹黑
    Reticence,//沉默寡言
    Sister,//禁欲
}

/// <summary>
/// 游戏模式
/// </summary>
public enum GameMode
{
    Single,//单人
    Double,//双人
    Debug,//调试
}

/// <summary>
/// 雇佣兵阵营
/// </summary>
public enum MxCamp
{
    CAMP_NULL,
    CAMP_BLUE,
    CAMP_RED
}

/// <summary>
/// 排行榜类型
/// </summary>
public enum enuRanklist
{
    None,
    leagueGoldPerWeek,
    nationalGoldPerWeek,
    goldPerWeek,
    endlessWeek
}

//受伤
public interface IDamageHandler
{
    void OnDamage(int atk);
}

//网络同步
public interface INetSyncHandler
{
    void OnSync(string state, TransferMessage im);
}

//回合结束
public interface IOverRound
{
    void OnOverRound();
}

//道具
public interface IPropHandler
{
    void OnProp(GameObject obj);
}

//接收服务器消息
public interface IRecieveFromServer
{
    void OnRecieve(string funcbody);
}

//角色表情
public interface Role
{
    void Normal();
    void Happy();
    void Weep();
    void Tsundere();
}

#region --> 数据表

public enum GoldSite
{
    Zreo = 500,
    One = 1000,
    Two = 5000,
    Three = 25000,
    Four = 100000,
    Five = 500000,
    Six = 1000000,
    Seven = 2500000,
    Eight = 5000000
}
public enum NoviceGuidanceLevel
{
    ONE=1,
    TWO,
    THREE,
    FOUR,
    FIVE
}
public enum Computer
{

    Computer_null,//无ai
    Computer_idiot,//弱智
    Computer_clever,//智障
    Computer_powerful,//智商中
    Network = Computer_null,//网络对手
       
}
#endregion
