/*
 * Listens for the enter_room_rsp server message, shows both ids from its JSON, and sets
 * GlobleData.isHost from random_number: 0 makes this client host, any other value does not.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class EnterRoomSetting : MonoBehaviour,IRecieveFromServer {

    public Text aID;
    public Text bID;

	void Start ()
    {
        NetManager.instance.RegisterFromServer(this, "enter_room_rsp");
	}

    public void OnRecieve(string fd)
    {
        JsonData jd = JsonMapper.ToObject(fd);

        string A_id = jd["a_id"].ToJson();

        string B_id = jd["b_id"].ToJson();

        int random_number = (int)jd["random_number"];

        aID.text = A_id;
        bID.text = B_id;
        if (random_number == 0)
        {
            GlobleData.isHost = true;
        }
        else
        {
            GlobleData.isHost = false;
        }
    }
}
