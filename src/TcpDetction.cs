/*
 * Test client for NetManager: registers for six response names, connects, sends one rank request
 * and logs every response body it receives.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TcpDetction : MonoBehaviour, IRecieveFromServer
{
    void Start()
    {
        NetManager.instance.RegisterFromServer(this, "login_rsp");
        NetManager.instance.RegisterFromServer(this, "rolo_rsp");
        NetManager.instance.RegisterFromServer(this, "rank_rsp");
        NetManager.instance.RegisterFromServer(this, "match_rsp");
        NetManager.instance.RegisterFromServer(this, "enter_room_rsp");
        NetManager.instance.RegisterFromServer(this, "report_rsp");
        
        StartCoroutine(TCPTest());
    }

    void OnDestroy()
    {
        // Must name the same six responses as Start, pair for pair.
        NetManager.instance.DeleteFromServer(this, "login_rsp");
        NetManager.instance.DeleteFromServer(this, "rolo_rsp");
        NetManager.instance.DeleteFromServer(this, "rank_rsp");
        NetManager.instance.DeleteFromServer(this, "match_rsp");
        NetManager.instance.DeleteFromServer(this, "enter_room_rsp");
        NetManager.instance.DeleteFromServer(this, "report_rsp");
    }

    IEnumerator TCPTest()
    {
        // Nothing is sent until the InitSocket coroutine has finished; the rank request carries an
        // empty JsonData.
        yield return StartCoroutine(NetManager.instance.InitSocket());
        JsonData jd = new JsonData();

        NetManager.instance.SocketSend("rank", jd);
    }

    public void OnRecieve(string funcbody)
    {
        Debug.Log(funcbody);
    }

}
