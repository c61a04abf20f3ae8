/*
 * Between Start and OnDestroy, handles the server's "leave_notice" messages: when the parsed state
 * field equals "roleLeave" it calls NewGameManger.instance.DropLineEvent, and exceptions inside
 * the try are swallowed.
 */
using UnityEngine;

/// <summary>
/// 时刻监听其他玩家掉线
/// </summary>
public class MonitorTheDrop : MonoBehaviour, IRecieveFromServer {
    // Use this for initialization
    void Start () {
        NetManager.instance.RegisterFromServer(this, "leave_notice");
    }

    void OnDestroy()
    {
        NetManager.instance.DeleteFromServer(this, "leave_notice");
    }

    public void OnRecieve(string funcbody)
    {
        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(funcbody);
        try
        {
            if (jd["state"].ToString() == "roleLeave")
            {
                NewGameManger.instance.DropLineEvent();
            }
        }
        catch  {
        }
    }

}
