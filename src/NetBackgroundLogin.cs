/*
 * Reacts to the app being paused and resumed. Pausing stamps endTime. Resuming stamps startTime
 * and compares the gap in whole seconds: over 60 s, and only while NetLogin reports a login, it
 * loads Menu and runs ResetConnet; otherwise it sends a heartbeat and resets the heartbeat timer.
 * Log has an empty body, so its messages go nowhere.
 */
using UnityEngine;
using System.Collections;

public class NetBackgroundLogin : MonoBehaviour {
    private System.DateTime endTime;
    private System.DateTime startTime;
    private bool isFirst = true;
    void Start () {
        endTime = System.DateTime.Now;
        startTime = System.DateTime.Now;
    }
    public void Log(string logtest)
    {
    }
    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            Log("屏幕得到焦点");
        }
        else
        {
            Log("屏幕失去焦点");
        }
    }
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Log("游戏暂停");
            endTime = System.DateTime.Now;
        }
        else
        {
            Log("游戏开始");
            // On the first resume both stamps are set to now, so the gap is 0 and a heartbeat is
            // sent.
            if (isFirst)
            {
                endTime = System.DateTime.Now;
                startTime = System.DateTime.Now;
                isFirst = false;
            }
            startTime = System.DateTime.Now;
            // Example: a 75 s pause triggers the reconnect, while a pause of exactly 60 s still
            // counts as short.
            long time = (long)(startTime - endTime).TotalSeconds;
            //超过60秒重新登录
            if (time > 60)
            {
                //只有在已经登录后才会执行重新登录 未登录则跳过
                if ( NetLogin.instance != null &&
                    NetLogin.instance.isLogin)
                {
                    Log("重新登录");
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
                    StartCoroutine(ResetConnet());
                }
            }
            else
            {
                LitJson.JsonData jd = new LitJson.JsonData();
                NetManager.instance.SocketSend("heart_beat", jd);
                NetManager.instance.ResetHeartBeatTime();
            }
        }
    }

    /// <summary>
    /// 重新建立连接
    /// </summary>
    /// <returns></returns>
    IEnumerator ResetConnet()
    {
        //发送断开连接请求
        LitJson.JsonData jd = new LitJson.JsonData();
        NetManager.instance.SocketSend("logout", jd);
        // Logout is sent first and the socket reinitialised; the login and heartbeat reset follow
        // after a 1 s wait, and only if ifIsInit reports success.
        yield return StartCoroutine(NetManager.instance.InitSocket());
        if (NetManager.instance.ifIsInit())
        {
            yield return new WaitForSeconds(1);
            NetLogin.instance.DefaultLogin();
            NetManager.instance.ResetHeartBeatTime();
        }
    }
}
