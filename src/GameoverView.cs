/*
 * On Start, reports the finished match to the server: when blue won it sends this player's roleId
 * as winner, otherwise as loser.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class GameoverView : MonoBehaviour
{
    public GameoverView() { }
    void Start()
    {

        if (GlobleData.winCamp == Camp.Blue)
        {
            JsonData jd = new JsonData();
            // int.Parse throws if PlayerData.roleId is not a plain integer.
            jd["winner"] = int.Parse(PlayerData.roleId);
            NetManager.instance.SocketSend("report", jd);
        }
        else
        {
            JsonData jd = new JsonData();
            jd["loser"] = int.Parse(PlayerData.roleId);
            NetManager.instance.SocketSend("report", jd);
        }

    }


}
