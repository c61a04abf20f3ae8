/*
 * Fetches the player's profile: Request sends an empty JSON body on the "role" channel, and
 * OnRecieve, on an "ok" reply, copies the fields into the static PlayerData and then asks MyInfoUI
 * on the same object to refresh.
 */
using UnityEngine;
using LitJson;

public class RequestInfo : MonoBehaviour, IRecieveFromServer
{


    // Use this for initialization
    void Start()
    {
    }


    /// <summary>
    /// 请求个人信息 第一次启动
    /// </summary>
    public void Request()
    {
        JsonData jd = new JsonData();
        NetManager.instance.SocketSend("role",jd);
    }


    /// <summary>
    /// 发送请求信息
    /// </summary>
    /// <param name="funcbody"></param>
    public void OnRecieve(string funcbody)
    {
        JsonData jd = new JsonData();
        jd = JsonMapper.ToObject(funcbody);

        if (jd["err"].ToString() == "ok")
        {
            // A non-integer value makes int.Parse throw, leaving the fields set before it changed
            // and skipping SetMyInfo.
            PlayerData.gold = int.Parse(jd["gold"].ToString());
            PlayerData.roleId = jd["roleId"].ToString();
            PlayerData.sex = int.Parse(jd["sex"].ToString());
            PlayerData.battleCount = int.Parse(jd["battleCount"].ToString());
            PlayerData.maxScore = int.Parse(jd["maxScore"].ToString());
            PlayerData.roomSvrId = jd["roomSvrId"].ToString();
            PlayerData.winCount = int.Parse(jd["winCount"].ToString());
            PlayerData.nickyName = jd["nickyName"].ToString();
            PlayerData.roomId = jd["roomId"].ToString();
            PlayerData.maxRound = int.Parse(jd["maxRound"].ToString());
            PlayerData.gem = int.Parse(jd["gem"].ToString());
            // goldPerWeek is kept as JSON text via ToJson, not parsed to a number.
            PlayerData.goldPerWeek= jd["goldPerWeek"].ToJson();
        
            GetComponent<MyInfoUI>().SetMyInfo();
        }
        else
        {

        }
    }
}
