/*
 * Once started, listens for "transfer" messages and passes the negated x and y of those named
 * "Exit" to ExitInputRed on this object's InputManager; any exception is swallowed.
 */
using UnityEngine;
using LitJson;
//接收数据处理
public class NetInputReceive : MonoBehaviour, IRecieveFromServer
{

    private InputManager im;
    string str = "Exit";


    // Use this for initialization
    void Start()
    {
        im = GetComponent<InputManager>();
        NetManager.instance.RegisterFromServer(this, "transfer");
    }

    /// <summary>
    /// 接收处理函数事件
    /// </summary>
    /// <param name="jd"></param>
    public void OnRecieve(string jd)
    {
        try {
            TransferMessage msg = JsonMapper.ToObject<TransferMessage>(jd);

            if (msg.msgName == str)
            {
                // Negation flips the point, so (3, −2) becomes (−3, 2).
                Vector2 vec = new Vector2((float)msg.x, (float)msg.y);
                im.ExitInputRed(-vec);
            }
        }
        catch  {
          }
    }
}
