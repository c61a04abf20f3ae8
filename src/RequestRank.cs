using UnityEngine;
using LitJson;
/// <summary>
/// ranklist请求
/// </summary>
public class RequestRank : MonoBehaviour, IRecieveFromServer
{
    RankUI ri;

    // Use this for initialization
    void Start()
    {
        ri = GetComponent<RankUI>();
        NetManager.instance.RegisterFromServer(this, "rank_rsp");
    }


    /// <summary>
    /// 请求排行榜信息
    /// </summary>
    public void Request()
    {
        	NetManager.instance.SocketSend("rank", (string)null);        
    }


    /// <summary>
    /// 接收排行榜信息
    /// </summary>
    /// <param name="funcbody"></param>
    public void OnRecieve(string funcbody)
    {
    }
}
