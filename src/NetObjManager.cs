/*
 * Routes synchronisation messages to game objects by camp and index. Objects register through
 * RegisterNetSync and keep the index it returns. An incoming "transfer" body names a camp, an
 * index and a message name, and "th" or "tb" messages are passed to that object's OnSync.
 */
using UnityEngine;

using System.Net.Sockets;
using LitJson;
using System.Collections.Generic;

public class NetObjManager : MonoBehaviour, IRecieveFromServer
{

    public static NetObjManager instance = null;

    /// <summary>
    /// The returned index is the object's position in its camp's list; nothing is ever removed, so
    /// the index stays valid.
    /// </summary>
    private List<INetSyncHandler> blue = new List<INetSyncHandler>();
    private List<INetSyncHandler> red = new List<INetSyncHandler>();


    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Registers the net sync.  每一个需要同步消息的物体在Awake或者Start中进行初始化
    /// </summary>
    /// <returns>The net sync.</returns>
    /// <param name="ins">Ins.</param>
    /// <param name="camp">Camp.</param>
    public int RegisterNetSync(INetSyncHandler ins, Camp camp)
    {
        if (camp == Camp.Red)
        {
            red.Add(ins);
            return red.Count - 1;
        }else
        {
            blue.Add(ins);
            return blue.Count - 1;
        }
    }

	// Use this for initialization
	void Start () {
        NetManager.instance.RegisterFromServer(this, "transfer");



    }

    public void OnRecieve(string funcbody)
    {
        TransferMessage tm = JsonMapper.ToObject<TransferMessage>(funcbody);

        if (tm.msgName == "th")
        {
            // Camp 0 means red and any other value means blue; an index outside the list throws.
            if (tm.camp == 0)
            {
                red[tm.index].OnSync("th", tm);
            }else
            {
                blue[tm.index].OnSync("th", tm);
            }
        }else if (tm.msgName == "tb")
        {
            if (tm.camp == 0)
            {
                red[tm.index].OnSync("tb", tm);
            }else
            {
                blue[tm.index].OnSync("tb", tm);
            }
        }


    }
}
