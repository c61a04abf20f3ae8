using System.Collections.Generic;

#region 传输数据信息
public class TransferMessage
{
    //消息名称
    public string msgName;
    /// <summary>
    /// 点击位置
    /// </summary>
    public double x;
    public double y;
    //方向向量
    public double dirx;
    public double diry;
    /// <summary>
    /// 出生点
    /// </summary>
    public int index;
    /// <summary>
    /// 阵营
    /// </summary>
    public int camp;
    /// <summary>
    /// 移动动画回合传输信息
    /// </summary>
    public int roun;
    /// <summary>
    /// 子弹属性
    /// </summary>
    public int bulletAttribute;
    /// <summary>
    /// 炮台属性
    /// </summary>
    public int cannonAttribute;
    /// <summary>
    /// 子弹产生坐标的list
    /// </summary>
    public List<SpawnMessage> prefabList = new List<SpawnMessage>();
    /// <summary>
    /// 子弹List
    /// </summary>
    public List<BulletMessage> ButtleMsgList = new List<BulletMessage>();

}
#endregion


#region 产生预制体
public class SpawnMessage
{
    /// <summary>
    /// 预制体名字xx_0;xx(1,2,3)_1
    /// </summary>
	public string prefabName;
    /// <summary>
    /// 坐标
    /// </summary>
    public int x;
    public int y;
    /// <summary>
    /// 血量
    /// </summary>
    public int hp;
    public int maxHp;
}
#endregion

#region 游戏胜利失败数据
public class GameOverMessage
{
    /// <summary>
    /// 胜利方id
    /// </summary>
    public int winner_Id;
    /// <summary>
    /// 失败方id
    /// </summary>
    public int loser_Id;
    /// <summary>
    /// 房间类型
    /// </summary>
    public string roomType;
}
#endregion

#region 发送游戏结束给服务器
/// <summary>
/// 发送游戏结束给服务器
/// </summary>
public class GameOverSettlementMessage
{
    /// <summary>
    /// 房间id
    /// </summary>
    public int roomId;
}
#endregion

#region 发送购物信息
public class ShoppingMessage
{
    
    public string type;
    
    public string buyType;
    
    public int goodId;
}

public class SetBallMessage
{
    public int id;
}
public class SetCannonMessage
{
    public int id;
}
#endregion
#region 关于排行榜
public class RankingWoldMessage
{
    /// <summary>
    /// 排行榜类型
    /// </summary>
    public string rankType;
}
#endregion

#region 退出游戏
/// <summary>
/// 退出游戏
/// </summary>
public class GameExit
{
    /// <summary>
    /// 玩家ID
    /// </summary>
    public int roleId;
}
#endregion
#region 炮弹消息
public class BulletMessage
{
    public string msgName;

    public double x;
    public double y;
    public double dirx;
    public double diry;
    public int index;
    public int camp;
}
#endregion

public class RecordMsg
{
    //回放数据
    public string recordName;
    public string data;
}

#region 移动动画特有返回消息类型

public class GameMsg
{
    //游戏状态 状态 5
    public string gameState;
    //动作类型 move 3
    public string action;
    //当前回合 1
    public int roundState;
    //当前玩家压枪状态 pushin/pull 8
    public string roleState;
    public string data;
}

//结束消息类型
public class EndMsg
{
    /// <summary>
    /// 游戏状态
    /// </summary>
    public string gameState;
    /// <summary>
    /// 动作类型
    /// </summary>
    public string action;
    /// <summary>
    /// 当前回合 10
    /// </summary>
    public int roundState;
    /// <summary>
    /// 角色当前状态
    /// </summary>
    public string roleState;
    public List<SoldierData> data;
}

/// <summary>
/// 生产单位消息类型 passive
/// </summary>
public class SpawnData
{
    /// <summary>
    /// 游戏当前状态
    /// </summary>
    public string gameState;
    /// <summary>
    /// 当前回合
    /// </summary>
    public int roundState;
    /// <summary>
    /// 当前角色状态
    /// </summary>
    public string roleState;
    /// <summary>
    /// 当前动作类型
    /// </summary>
    public string action;
    /// <summary>
    /// 当前生产单位数量
    /// </summary>
    public int currentNumber;
    /// <summary>
    /// 单位数据
    /// </summary>
    public List<GameObj> data;
    /// <summary>
    /// 随机数
    /// </summary>
    public List<int> randomNumber;
}

#region 单位数据消息
/// <summary>
/// 小兵数据类型
/// </summary>
public class SoldierData
{
   /// <summary>
   /// 头顶数值
   /// </summary>
    public int id;
    /// <summary>
    /// 编号
    /// </summary>
    public int number;
    public int hp;
    public int maxHp;
    public int x;
    public int y;
    public int z;
}
#endregion
#endregion

#region 炮弹消息类型
public class CannonData
{
    /// <summary>
    /// 当前游戏场景状态 paused 14
    /// </summary>
    public string gameState;
    /// <summary>
    /// 回合计数 timer 10
    /// </summary>
    public int roundState;
    /// <summary>
    /// 当前角色状态 hold_shell 13
    /// </summary>
    public string roleState;

    public string action;
    /// <summary>
    /// 当前游戏模式状态 当前游戏模式  shooting 13
    /// </summary>
    public string state;
    /// <summary>
    /// 当前射击状态情况  1 13
    /// </summary>
    public int bulletNumber;

    public CannonPos data;
}
#endregion

#region 创建小兵/小野怪
public class GameObj
{
    /// <summary>
    /// 对象名称 如Marine0
    /// </summary>
    public string name;
    /// <summary>
    /// 带蓝军还是红军前缀
    /// </summary>
    public int number;
    public int hp;
    public int maxHp;
    public double x;
    public double y;
    public double z;
}
#endregion

#region 炮台坐标
public class CannonPos
{
    public string state;
    public double dx;
    public double dy;
    public double dz;

    public double ex;
    public double ey;
    public double ez;

    public double px;
    public double py;
    public double pz;
}
#endregion
