/*
 * Sends touch releases as "Exit" TransferMessages carrying the point's x and y on "transfer".
 * Touches go to SendStayInput, whose body is empty, so they send nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

//发送数据
public class NetInputSender : MonoBehaviour
{

    JsonData jd = new JsonData();

    /// <summary>
    /// 触碰修改
    /// </summary>
    /// <param name="vec"></param>
    public void SendTouch(Vector2 vec)
    {
        SendStayInput(vec);
    }

    /// <summary>
    /// 取消修改
    /// </summary>
    public void SendUp(Vector2 vec)
    {
        SendExitInput(vec);
    }

    private void SendStayInput(Vector2 point)
    {
    }

    private void SendExitInput(Vector2 vec) 
    { 
        // The field names become the JSON keys that NetInputReceive reads back into a
        // TransferMessage.
        TransferMessage data = new TransferMessage
        {
            msgName = "Exit", x = vec.x, y = vec.y
        };
        NetManager.instance.SocketSend("transfer", JsonMapper.ToJson(data));
        
    }
}
