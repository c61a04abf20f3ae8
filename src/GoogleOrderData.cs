using UnityEngine;

public class GoogleOrderData{
	/// <summary>
	/// 订单 Id
	/// </summary>
	public string orderId;
	/// <summary>
	/// 应用包名
	/// </summary>
	public string packageName;
	/// <summary>
	/// 商品 Id
	/// </summary>
	public string productId;
	///<summary>
	///订单支付时间
	///</summary>
	public long purchaseTime;
	/// <summary>
	/// 订单支付状态
	/// 0 表示已支付，1 表示已撤销
	/// </summary>
	public int purchaseState;
	/// <summary>
	/// 用于发起支付请求的令牌
	/// </summary>
	public string purchaseToken;

	public int roleId;
}
