/*
 * Sends nickname change requests as changeName_req with the new name under n_name and handles the
 * changeName_rsp reply. Init must supply the UserSetNameFunc before a reply arrives, since every
 * outcome is reported through it. On success the nickname is stored in GlobleData.userData; on
 * failure the naming panel is reactivated with a message.
 */
using UnityEngine;

public class ChangeName : MonoBehaviour, IRecieveFromServer
{
    UserSetNameFunc m_UserSetNameFunc;

    public void Init(UserSetNameFunc m_UserSetNameFunc)
    {
        this.m_UserSetNameFunc = m_UserSetNameFunc;
    }

    void Start()
    {
        NetManager.instance.RegisterFromServer(this, "changeName_rsp");
    }

    void OnDestroy()
    {
        NetManager.instance.UnRegisterFromServer(this, "changeName_rsp");
    }

    public void SendChangeName(string name)
    {
        LitJson.JsonData msg = new LitJson.JsonData();
        msg["n_name"] = (LitJson.JsonData)name;
        NetManager.instance.SocketSend("changeName_req", msg);
    }

    public void OnRecieve(string fd)
    {
        try
        {
            LitJson.JsonData msg = LitJson.JsonMapper.ToObject(fd);
            if (msg["err"].ToString() == "ok")
            {
                // Stores the name returned by the server, not the one sent.
                GlobleData.userData.nickyName = msg["nickyName"].ToString();
                m_UserSetNameFunc.changeNameSuccess();
            }
            else
            {
                string err_type = msg["failType"].ToString();
                if (err_type == "0")//name重复
                {
                    m_UserSetNameFunc.showNameError("用户名已被占用");
                    m_UserSetNameFunc.controlSelfActive(true);
                }
                else if (err_type == "-9")
                {
                    // A -9 and every other failure type show the same connection tip.
                    m_UserSetNameFunc.controlSelfActive(true);
                    m_UserSetNameFunc.TipError_Event("连接失败，请检查网络设置或稍后重试。");
                }
                else
                {
                    m_UserSetNameFunc.controlSelfActive(true);
                    m_UserSetNameFunc.TipError_Event("连接失败，请检查网络设置或稍后重试。");
                }
            }

        }
        catch (System.Exception e)
        {
            // Bad JSON or a missing key reopens the panel with a data-error tip.
            Debug.LogError(e);
            m_UserSetNameFunc.controlSelfActive(true);
            m_UserSetNameFunc.TipError_Event("数据异常，请稍后重试。");
        }
    }
}
