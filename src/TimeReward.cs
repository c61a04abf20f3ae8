/*
 * Shows the online-reward countdown and applies the server's reward reply. Update formats
 * TimeRecord's hours, minutes and seconds every frame. OnRecieve is registered for
 * "online_reward_rsp" in Start. It updates the stored gold and reward time and animates the menu's
 * gold label. After a second it shows the reward amount and re-enables the close button.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using System;

public class TimeReward : MonoBehaviour, IRecieveFromServer {
	
	public Text time_UI;

	public GameObject getGold_Obj;
	public Text gold_Text;

	public GameObject objTime;
	public ParticleSystem pt;
    public GameObject objPrizeTip;
	public Animator ani;

	public Button btnClose;

	private bool hasChangeState = false;

    public GameObject collect_Btn;

	void Start ()
    {
        // Registration is skipped when no NetManager exists.
        if (NetManager.instance != null)
            NetManager.instance.RegisterFromServer(this, "online_reward_rsp");
	}

	void Update ()
    {
		// Example: 1 h, 5 min, 9 s shows 1:05:09; a negative hour shows 0 and a negative minute or
		// second shows 00.
		if (time_UI != null) 
		{
			string strHour = string.Empty;
			string strMinute = string.Empty;
			string strSecond = string.Empty;

			if (TimeRecord.instance.hours < 0) 
			{
				strHour = "0";
			} 
			else 
			{
				strHour = string.Empty + TimeRecord.instance.hours;
			}

			if (TimeRecord.instance.minutes < 0) 
			{
				strMinute = "00";
			} 
			else if (TimeRecord.instance.minutes < 10) 
			{
				strMinute = "0" + TimeRecord.instance.minutes;
			} 
			else 
			{
				strMinute = string.Empty + TimeRecord.instance.minutes;
			}

			if (TimeRecord.instance.seconds < 0) 
			{
				strSecond = "00";
			} 
			else if (TimeRecord.instance.seconds < 10) 
			{
				strSecond = "0" + TimeRecord.instance.seconds;
			} 
			else 
			{
				strSecond = string.Empty + TimeRecord.instance.seconds;
			}

			time_UI.text = strHour + ":" + strMinute + ":" + strSecond;
		}
	}

    public void OnRecieve(string funcbody)
    {
        try
        {
            JsonData jd = JsonMapper.ToObject(funcbody);

            // Only a reply whose err is "ok" changes anything; "fail" and other values are
            // ignored, and exceptions are logged.
            if ((jd["err"]).ToString() == "ok")
            {
                GlobleData.userData.gold = int.Parse(((jd["gold"])).ToString());
                GlobleData.sys_onlineRewardTime = int.Parse((jd["onlineRewardTime"]).ToString());
                // Passes the new balance and the number currently shown in the menu label, so the
                // label animates from its present value.
                StartCoroutine(SetNum.SetNumByAdding(GlobleData.userData.gold, 0.4f, MenuScript.instance.gold, string.Empty,float.Parse(MenuScript.instance.gold.text)));

                hasChangeState = false;

                int rewardGold = int.Parse(((jd["reward"])).ToString());

                StartCoroutine(ShowTime(rewardGold));
            }
            else if ((jd["err"]).ToString() == "fail")
            {

            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    IEnumerator ShowTime(int rewardGold)
    {
        // After one second the reward panel appears only if both its references are set; the close
        // button is re-enabled either way.
        yield return new WaitForSeconds(1f);

        if (getGold_Obj != null && gold_Text != null)
        {
            getGold_Obj.SetActive(true);
            StartCoroutine(SetNum.SetNumByAdding(rewardGold, 0.4f, gold_Text, string.Empty, 0));
        }

        btnClose.enabled = true;
        btnClose.GetComponent<Image>().color = Color.white;
    }

    void OnDestroy()
    {
        NetManager.instance.DeleteFromServer(this, "online_reward_rsp");
    }

    private void ShowPrizeCloseBtn()
    {
        btnClose.enabled = true;
        btnClose.GetComponent<Image>().color = Color.white;
    }

}
