/*
 * Drives the game-over screen for both modes. For a two-player match it shows the winning side's
 * art and name, or the losing blue side. For a single-player run it stops play, records the best
 * score in PlayerPrefs and, when online, reports the result to the server. The server's
 * "report_endless_rsp" reply comes back through OnRecieve and is passed to the daily-activity
 * panel. Buttons lead to the menu or the character-select scene, and ReturnGame resumes a
 * single-player run in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;


 public class GameOverScript : MonoBehaviour,IRecieveFromServer
{
    #region 所有字段
    /// <summary>
    /// Chooses which half of the screen Start wires up; the Double branch and the other branch look
    /// up different child objects.
    /// </summary>
    public GameMode mode;
    public AudioClip winAud;

    private Button menu;//菜单按鈕
    private Button restart;//重来按鈕

    //获胜一方的UI显示
    private Transform winColor;
    private Image winCharacter;
    private Image winBack;
    //失败一方的UI显示
    private Transform loserColor;
    private Image loserCharacter;
    private Text loserName;

    private Text winName;
    private Sprite winFace;
    private string winName_str;

    /// <summary>
    /// Backgrounds for the winner frame, picked by GlobleData.winCamp.
    /// </summary>
    public Sprite red;
    public Sprite blue;
    /// <summary>
    /// Click sound shared by the Menu and Restart buttons.
    /// </summary>
    public AudioClip aud;


    //遊戲重生按钮===存分按鈕
    private Button reborn;
    private Text bestNum;
    private Text num;
    private InputManager im;
    public GameObject winObj;
    public GameObject failObj;
     /// <summary>
     /// Only ever cleared, by the Open coroutine after five seconds.
     /// </summary>
     bool isReborn;//是否重生

    /// <summary>
    /// Receives parsed server replies in OnRecieve; may be left unset.
    /// </summary>
    public SingerGameOverActive active;
    #endregion

    #region 方法
    // Use this for initialization
     void Start()
    {
        //双人结算画面
        if (mode == GameMode.Double)
        {
            // In offline mode no socket traffic is sent at all.
            if(!GlobleData.isOffLineMode)
            {
                JsonData jdata = new JsonData();

                NetManager.instance.SocketSend("report_localvs_req", jdata);
            }
            StartCoroutine(PlayWinAud());
        }
        //单机结算画面，需要上报
        if (GameManger.instance!=null&&GameManger.instance.gamemode==GameMode.Single)
        {
            //关闭暂停计算
            Time.timeScale = 1;
            GameManger.instance.isOver = true;

            // Registered here so OnRecieve gets the reply to the report sent at the end of Start;
            // OnDestroy removes it again.
            NetManager.instance.RegisterFromServer(this, "report_endless_rsp");

            im = GameObject.Find("GameManager").GetComponent<InputManager>();
            // Pausing input keeps the finished board from taking moves behind this screen;
            // ReturnGame lifts the pause.
            im.isPause = true;
            im.BlueInput(false);
        }

        Invoke("PlayWinAud",0.5f);
        //获取菜单、重开按鈕
        menu = transform.Find("Menu").GetComponent<Button>();
        restart = transform.Find("Restart").GetComponent<Button>();   
        //双人模块
        if (mode == GameMode.Double)
        {
            //获胜方角色UI
            winColor = transform.Find("WinColor");
            winCharacter = winColor.transform.Find("WinCharacter").GetComponent<Image>();
            winBack = winColor.transform.Find("beijingkuang").GetComponent<Image>();
            winName = winColor.transform.Find("WinName").GetComponent<Text>();

            //失败方角色UI
            loserColor = transform.Find("LOSEColor");
            loserCharacter = loserColor.transform.Find("LoserCharacter").GetComponent<Image>();
            loserName = loserColor.transform.Find("LoserName").GetComponent<Text>();
        }
        else
        {
            reborn = transform.Find("Reborn").GetComponent<Button>();
            reborn.onClick.AddListener(Reborn);
          
            bestNum = transform.Find("WinColor").Find("BestNum").GetComponent<Text>();
            num = transform.Find("WinColor").Find("Num").GetComponent<Text>();

            if (GameManger.instance.senceObj != null)
            {
                GameManger.instance.senceObj.SetActive(false);
            }
        }

        // An online single-player run cannot be revived, so the revive button is hidden and
        // Restart is moved into its place.
        if (mode == GameMode.Single&&!GlobleData.isOffLineMode)
        {
            reborn.gameObject.SetActive(false);
            restart.gameObject.transform.position = new Vector3(0,-3.54f,0);
        }

        //监听
        menu.onClick.AddListener(Menu);
        restart.onClick.AddListener(Select);
        
        //双人模式，不同的获胜方显示不同
        if (mode == GameMode.Double)
        {
            //Blue胜利
            if (GlobleData.winCamp ==Camp.Blue)
            {
                winBack.sprite = blue;
                winObj.SetActive(true);
                // Fills the winner's name and portrait through the ref parameters.
                GlobleData.GetWinCamp(ref winName_str, ref winFace);

                winName.text = winName_str;
                winCharacter.sprite = winFace;
            }
            else//Red
            {
                winBack.sprite = red;
                failObj.SetActive(true);
                string loserStr=string.Empty;
                Sprite normal = null;
                Sprite combo = null;
                Sprite dangerous = null;
                Sprite success = null;

                // Only the blue camp's name and its "dangerous" sprite are used to show the loser.
                GlobleData.GetCharacter(Camp.Blue, ref loserStr, ref normal, ref combo, ref dangerous, ref success);

                loserName.text = loserStr;
                loserCharacter.sprite = dangerous;
            }
        }
        else
        {
            int tempBestScore = 0;

            // A lower score keeps the stored best, e.g. stored 120 and score 80 show 80 and 120.
            // An equal or higher score overwrites it, e.g. score 150 stores and shows 150 twice.
            if (GlobleData.score < PlayerPrefs.GetInt("score"))
            {
                num.text = GlobleData.score.ToString();
                bestNum.text = (PlayerPrefs.GetInt("score")).ToString() ;
                tempBestScore = PlayerPrefs.GetInt("score");
            }
            else
            {
                PlayerPrefs.SetInt("score", GlobleData.score);
                num.text = GlobleData.score.ToString();
                bestNum.text = GlobleData.score.ToString();
                tempBestScore = GlobleData.score;
            }
            if(!GlobleData.isOffLineMode)
            {

                JsonData sendData = new JsonData();
                sendData["maxScore"] = GlobleData.score;
                sendData["maxRound"] = GlobleData.userData.high_round;
                // The reply arrives later as "report_endless_rsp", handled by OnRecieve.
                NetManager.instance.SocketSend("report_endless_req", sendData);
            }
        }
    }

    private void OnDestroy()
    {
        if (mode == GameMode.Single)
        {
            NetManager.instance.UnRegisterFromServer(this, "report_endless_rsp");
        }
    }

    /// <summary>
    /// Each audio call is wrapped so a missing AudioManager cannot stop the screen. The end-of-game
    /// music stops two seconds after the win sound.
    /// </summary>
    IEnumerator PlayWinAud()
    {
        try
        {
            AudioManager.Instance.PlayAudio(winAud, 1f);
        }
        catch { }

        // WaitForSeconds uses scaled time, so it stalls if Time.timeScale is zero.
        yield return new WaitForSeconds(2);

        try
        {
            AudioManager.Instance.OverBGM();
        }
        catch { }
    }
    //菜单功能
     public void Menu()
    {
        try
        {
            AudioManager.Instance.PlayAudio(aud, 1f);
        }
        catch { }


        SceneManager.LoadScene("Menu");
    }

    //选人画面重开游戏Restart
    public void Select()
    {
        try
        {
            AudioManager.Instance.PlayAudio(aud, 1f);

        }
        catch { }

        // Restart goes back to the character-select scene of the same mode, not straight into a
        // new game.
        if(mode== GameMode.Double)
        SceneManager.LoadScene("SelectDouble");
        else
        SceneManager.LoadScene("SelectSingle");

    }

    /// <summary>
    /// Clears isReborn after a five-second delay in scaled time.
    /// </summary>
    IEnumerator Open()
     {
        yield return new WaitForSeconds(5);
        isReborn = false;
    }



    public void Reborn()
    {
       

    }


    /// <summary>
    /// 开始
    /// </summary>
    public void ReturnGame()
    {
        GameManger.instance.bluePannel.gameObject.SetActive(true);
        GameManger.instance.bluePannel.GetComponent<Animator>().Play("zongbu_lanse_weiyi_001");

        Time.timeScale = 1;
        // Any Block in the strip centred at (0,-4), 10 wide and 0.5 tall (x from -5 to 5, y from
        // -4.25 to -3.75), fades out. Time runs again before this so the fade can play.
        Collider2D[] cols = Physics2D.OverlapBoxAll(new Vector2(0, -4), new Vector2(10, 0.5f), 0f);
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].tag == "Block")
            {
                cols[i].GetComponent<Block>().FadeDestroy();              
            }

        }
        Time.timeScale = 1;
        // Reverses the game-over state that Start set: the game is no longer over and input is
        // live again.
        GameManger.instance.isOver = false;
        im.isPause = false;
   

        //设置轮到玩家
        GameManger.instance.OverMyRound();

        try
        {
            AudioManager.Instance.MainSingleBGM();
        }
        catch { }
        if (GameManger.instance.senceObj != null)
        {
            GameManger.instance.senceObj.SetActive(true);
        }

        // Removes this game-over scene by name so the play scene under it carries on.
        Application.UnloadLevel("SingerGameover");
    }
    /// <summary>
    /// The reply body is mapped onto SingleData by field name. Any parse error is logged and
    /// dropped, so the activity panel is then not updated.
    /// </summary>
    public void OnRecieve(string funcbody)
    {
        try
        {
            //解析返回数据
            SingleData data = JsonMapper.ToObject<SingleData>(funcbody);
            if (active != null)
            { active.EveryDayActive(data); }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("解析错误:" + ex);
        }
    }
    #endregion

}


/// <summary>
/// Matches the JSON of the endless-mode report reply; JsonMapper fills fields by matching names.
/// </summary>
public class SingleData
{
    public int todayEndlessScore;
    public int score;
    public List<int> benefitState;

    public string err;
}
