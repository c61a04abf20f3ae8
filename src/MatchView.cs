/*
 * Drives the online matchmaking screen: on Start it registers for match_rsp, sends the saved ball
 * and cannon choices, then sends a match request for the current site level. Replies arrive in
 * OnRecieve, which either stores the parsed game and runs the success coroutine or shows the
 * failure panel. isReceive keeps a second success reply from being handled until a failure resets
 * it. Success decides host and first camp, then loads the selection scene after one second; Cancel
 * tells the server and returns to the menu, and OnDestroy removes the listener.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MatchView : MonoBehaviour,IRecieveFromServer
{
    public Button cancel;

    //匹配背景
    public GameObject matching;

    //匹配成功显示
    public GameObject matchSuccess;

    //匹配失败显示
    public GameObject matchFail;
    public Button reMatch;

    public SpriteRenderer sp;

    /// <summary>
    /// Set once a success is being handled; cleared only by MatchFail.
    /// </summary>
    bool isReceive;

    public AudioClip btnAud;//按钮音效

    public Button[] arrAllBtns;//获取全部按钮，方便设置按钮音效
    public MatchView() { }
    // Use this for initialization
    private void Start()
    {
        NetManager.instance.RegisterFromServer(this, "match_rsp");

        sp.sprite = GlobleData.GetGameMap();

        reMatch.onClick.AddListener(ReMatch);// 重新匹配按钮事件
        cancel.onClick.AddListener(Cancel);//取消匹配按钮事件

        StartConnect();
        SetBtnAudioClip();
    }

    /// <summary>
    /// 连接并发送消息
    /// </summary>
    public void StartConnect()
    {
        SetGameSetting();

        Match();
    }

    /// <summary>
    /// 接收返回值，显示匹配成功or失败界面
    /// </summary>
    /// <param name="funcbody"></param>
    public void OnRecieve(string funcbody)
    {

        try
        {
            JsonData jd = JsonMapper.ToObject(funcbody);

            string err = jd["err"].ToString();

            string msg = jd["msg"].ToString();

            // Success needs err ok, a msg other than not in queue!, and no success already in
            // progress; a parse error or a missing key falls to the catch and counts as failure.
            if (err == "ok" && msg != "not in queue!" && !isReceive)
            {
                GlobleData.onlineGame = GlobleData.GetOnlineGameData(funcbody);

                if (GlobleData.onlineGame != null)
                {
                    StartCoroutine(SuccessEvent());
                }
                else
                {
                    MatchFail();
                }
            }
            else if (err == "faild" || err == "fail")
            {
                // Both spellings of the failure code are treated alike; any other err value is
                // ignored and leaves the current panel showing.
                MatchFail();
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("解析错误:" + e);
            MatchFail();
        }
    }

    IEnumerator SuccessEvent()
    {
        isReceive = true;

        // The host is the player whose roleId equals random_number, e.g. random_number 123 with
        // roleId "123" makes this client host and sets firstCamp to Blue.
        string A_id = GlobleData.onlineGame.random_number + string.Empty;

        if (A_id == PlayerData.roleId)
        {
            GlobleData.isHost = true;
            GlobleData.firstCamp = Camp.Blue;
        }
        else
        {
            GlobleData.isHost = false;
            GlobleData.firstCamp = Camp.Red;
        }
        // A zero roleId on either side counts as corrupt game data and ends in failure instead of
        // loading the next scene.
        if (GlobleData.onlineGame.redA.roleId == 0 || GlobleData.onlineGame.blueB.roleId == 0)
        {

            Debug.LogError("失败啦,游戏数据异常！"
                + LitJson.JsonMapper.ToJson(GlobleData.onlineGame.roleA) + "||B"
                + LitJson.JsonMapper.ToJson(GlobleData.onlineGame.roleB)
                );

            MatchFail();
            yield return null;
        }
        else
        {
            yield return StartCoroutine(MatchSuccess());
        }
    }

    private void SetGameSetting()
    {
        SetBallMessage setball = new SetBallMessage();

        // Falls back to ball id 2001 and cannon id 4001 when PlayerPrefs holds no saved choice.
        if (!PlayerPrefs.HasKey("StoreBullet"))
        {
            setball.id = 2001;
        }
        else
        {
            setball.id = PlayerPrefs.GetInt("StoreBullet");
        }

        SetCannonMessage cannon = new SetCannonMessage();
        if (!PlayerPrefs.HasKey("StoreCannon"))
        {
            cannon.id = 4001;
        }
        else
        {
            cannon.id = PlayerPrefs.GetInt("StoreCannon");
        }

        NetManager.instance.SocketSend("select_ball_req", JsonMapper.ToJson(setball));
        NetManager.instance.SocketSend("select_cannon_req", JsonMapper.ToJson(cannon));

    }

    /// <summary>
    /// 匹配
    /// </summary>
    private void Match()
    {
        matching.SetActive(true);

        JsonData jd = new JsonData();

        Debug.Log("当前场次" + (int)GlobleData.siteNumber);

        // The site number is sent under the gold key.
        jd["gold"] = (int)GlobleData.siteNumber;
        NetManager.instance.SocketSend("match", jd);
    }

    private void ReMatch()
    {
        cancel.gameObject.SetActive(true);
        matchFail.SetActive(false);
        matchSuccess.SetActive(false);
        Match();
    }

    /// <summary>
    /// 匹配失败
    /// </summary>
    private void MatchFail()
    {
        isReceive = false;
        matching.SetActive(false);
        matchSuccess.SetActive(false);
        matchFail.SetActive(true);
        cancel.gameObject.SetActive(true);
        GlobleData.onlineGame = null;
    }

    /// <summary>
    /// 取消匹配
    /// </summary>
    private void Cancel()
    {
        JsonData jd = new JsonData();
        jd["roleld"] = GlobleData.userData.roleId;
        NetManager.instance.SocketSend("match_cancel", jd);
        SceneManager.LoadScene("Menu");
    }
    /// <summary>
    /// Unregisters so NetManager stops delivering match_rsp to this view once it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        NetManager.instance.DeleteFromServer(this, "match_rsp");
    }

    /// <summary>
    /// 匹配成功
    /// </summary>
    IEnumerator MatchSuccess()
    {
        matchFail.SetActive(false);
        matching.SetActive(false);
        cancel.gameObject.SetActive(false);
        matchSuccess.SetActive(true);

        // Waits one second so the success panel is visible before NETwork_Select loads.
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("NETwork_Select");
    }

    /// <summary>
    /// 设置音效
    /// </summary>
    private void SetBtnAudioClip()
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.setBtnEffect.SetBtnAudioClip(arrAllBtns, btnAud);
        }
    }
}
