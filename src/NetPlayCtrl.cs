/*
 * Keeps turn changes in step between players. On the host, each of GameManger's four bullet and
 * block round events sends a "roundctrl" transfer message with an index from 0 to 3. Other clients
 * register for "transfer" and replay that index through RoundCtrl, which calls the matching
 * GameManger methods by name.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class NetPlayCtrl : MonoBehaviour,IRecieveFromServer {

    private MapManager mm;
    private InputManager im;

	// Use this for initialization
	void Start () {
        if (GlobleData.isHost)
        {
            GameManger.instance.RedBulletEvent += new GameManger.RoundEventHandler(RedBullet);
            GameManger.instance.BlueBulletEvent += new GameManger.RoundEventHandler(BlueBullet);
            GameManger.instance.RedBlockEvent += new GameManger.RoundEventHandler(RedBlock);
            GameManger.instance.BlueBlockEvent += new GameManger.RoundEventHandler(BlueBlock);
        }else
        {
            NetManager.instance.RegisterFromServer(this, "transfer");
        }
        mm = GetComponent<MapManager>();

        im = GetComponent<InputManager>();
	}

    //同步回合控制
    public void OnRecieve(string funcbody)
    {
        // A body that is not a TransferMessage, or any other msgName, is ignored without logging.
        try
        {
            TransferMessage tm = JsonMapper.ToObject<TransferMessage>(funcbody);
            if (tm.msgName == "roundctrl")
            {
                StartCoroutine(RoundCtrl(tm.index));
            }
        }catch
        {

        }

    }

    /// <summary>
    /// Indexes from the senders below: 3 red bullet, 0 blue bullet, 1 red block, 2 blue block; 4
    /// adds nothing. The bullet cases first wait frame by frame for roundOver. Every case,
    /// including unknown indexes, ends with OverLittleRoundFromNet.
    /// </summary>
    IEnumerator RoundCtrl(int index)
    {
        switch (index)
        {

            case 3:
                while (!GameManger.instance.roundOver)
                {
                    yield return 0;
                }
                // SendMessage calls the named method on the GameManger object; if no such method
                // exists, Unity only logs an error.
                GameManger.instance.SendMessage("ExitRedRoundFromNet");
                GameManger.instance.SendMessage("BlueInputRoundFromNet");
                break;

            case 0:
                while (!GameManger.instance.roundOver)
                {
                    yield return 0;
                }
                GameManger.instance.SendMessage("ExitBlueRoundFromNet");
                GameManger.instance.SendMessage("RedInputRoundFromNet");
                break;
            case 1:
                GameManger.instance.SendMessage("BlueBlockRoundFromNet");
                break;
            case 2:
                GameManger.instance.SendMessage("RedBlockRoundFromNet");
                break;
            case 4:
                break;
        }
        GameManger.instance.OverLittleRoundFromNet();
    }

    private void RedBullet()
    {
        TransferMessage tm = new TransferMessage()
        {
            msgName = "roundctrl",
            index = 3
        };
        NetManager.instance.SocketSend("transfer", JsonMapper.ToJson(tm));
    }


    private void BlueBullet()
    {
        TransferMessage tm = new TransferMessage()
        {
            msgName = "roundctrl",
            index = 0
        };
        NetManager.instance.SocketSend("transfer", JsonMapper.ToJson(tm));
    }


    private void RedBlock()
    {
        TransferMessage tm = new TransferMessage()
        {
            msgName = "roundctrl",
            index = 1
        };
        NetManager.instance.SocketSend("transfer", JsonMapper.ToJson(tm));
    }

    private void BlueBlock()
    {
        TransferMessage tm = new TransferMessage()
        {
            msgName = "roundctrl",
            index = 2
        };
        NetManager.instance.SocketSend("transfer", JsonMapper.ToJson(tm));
    }
}
