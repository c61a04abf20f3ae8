/*
 * Drives the pre-match character select screen. The local player (blue) cycles through owned
 * avatars and presses ready, while red is driven by "select_transfer" server messages or by a
 * random computer routine. Start builds the id-to-face and id-to-name tables and starts a
 * 10-second countdown that returns to Menu unless both sides are ready. Whichever of Ready or
 * RedReady runs second sees the other flag set and starts EnterPlay. EnterPlay stores both role
 * names, settles the first camp, plays the selection animations and loads the match scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;

public class NetSelect : MonoBehaviour, IRecieveFromServer
{
    public VsRotate rs;
    public Animator enterAnima;
    public Sprite hasReady;

    // 双方人头
    public Transform faceSliderRed;
    public Transform faceSliderBlue;
    public Button ready;

    // 换脸按键
    public Button blueRight;
    public Button blueLeft;

    // 谁先手的动画样式
    public GameObject redFirst;
    public GameObject blueFirst;

    // 已准备按换状态
    public GameObject redReadyChange;
    public GameObject blueReadyChange;

    // 音效
    public AudioClip btnReturnAud, btnNormalAud, btnReadyAud;

    private int CharacterIndex;
    /// <summary>
    /// Set when the countdown ends: true if the local player never pressed ready.
    /// </summary>
    public static bool isLeave = false;

    private bool isReady;
    private bool redIsReady;

    // 点击准备之后的蓝方动画
    public Animator blueReadAnim;
    public GameObject blueReadDiamonds;

    // 红方准备之后的动画
    public Animator redReadAnim;

    // 引导指示面板
    public GameObject guideObj;

    // 单机人机面板
    public Text blueRoleText;
    public Image blueRoleImage;
    public Text redRoleText;
    public Image redRoleImage;

    public static NetSelect instance = null;

    /// <summary>
    /// Avatar ids the local player owns, in order; currentblueFaceId indexes into it and wraps at
    /// both ends.
    /// </summary>
    private List<int> haveInt;
    int currentRedFaceId;
    int currentblueFaceId;

    public Text redName;
    public Text redflyReduceGold;
    public Text blueName;
    public Text blueGold;
    public Text blueDiamond;
    public Text blueReduceGold;
    public Text blueflyReduceGold;

    // 倒计时
    public Animator redClock;
    public Animator blueClock;
    /// <summary>
    /// Seconds left before the select phase times out; Countdown lowers it once per second.
    /// </summary>
    private int time = 10;
    private WaitForSeconds wait = new WaitForSeconds(1f);

    /// <summary>
    /// Both tables are keyed by ids 1001 to 1006 and filled once by RoleDataHandler; looking up any
    /// other id throws.
    /// </summary>
    private Dictionary<int, Sprite> haveRoleFace = new Dictionary<int, Sprite>();
    private Dictionary<int, string> haveRoleName = new Dictionary<int, string>();

    void Start()
    {
        instance = this;
        ready.onClick.AddListener(Ready);
        blueRight.onClick.AddListener(BlueRight);
        blueLeft.onClick.AddListener(BlueLeft);

        StartCoroutine("Countdown");
        // Must run before Computers, since the computer routine and face changes look up these
        // tables.
        RoleDataHandler();
        UiShowUserData();
        Computers();

        // 控制引导
        int guideNumber = PlayerPrefs.GetInt("PlayNumber");

        if (guideNumber == 0)
        {
            PlayerPrefs.SetInt("PlayNumber", 1);
            guideObj.SetActive(true);
        }
        else
        {
            PlayerPrefs.SetInt("PlayNumber", guideNumber++);
            if (guideObj.activeSelf == true)
            {
                guideObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Skips sound when no AudioManager exists, so callers need no check of their own.
    /// </summary>
    public void PlaySound(AudioClip clip, float num = 1f)
    {
        if (AudioManager.Instance == null) return;
        AudioManager.Instance.PlayAudio(clip, num);
    }

    // 电脑
    public void Computers()
    {
        // Network mode listens for the opponent's messages; every other mode simulates the
        // opponent locally.
        if (GlobleData.computer == Computer.Network)
        {
            NetManager.instance.RegisterFromServer(this, "select_transfer");
        }
        // 电脑模式随机换脸
        else
        {
            StartCoroutine(ComputerPick());
        }
    }

    /// <summary>
    /// Simulated opponent. Half the time it waits 2 s, switches face 1 to 4 times with 0.5 to 2 s
    /// gaps, waits 1 s and readies; otherwise it readies after 0.5 to 3 s. The int Random.Range
    /// excludes its upper bound.
    /// </summary>
    IEnumerator ComputerPick()
    {
        int number;
        int leftAndRight;

        number = Random.Range(1, 5);

        leftAndRight = Random.Range(0, 2);

        if (leftAndRight == 0)
        {
            yield return new WaitForSeconds(2f);

            for (int i = 0; i < number; i++)
            {
                ComputerFace();

                float time = Random.Range(0.5f, 2f);
                yield return new WaitForSeconds(time);
            }
            yield return new WaitForSeconds(1f);
            RedReady();
        }
        else
        {
            float time = Random.Range(0.5f, 3f);
            yield return new WaitForSeconds(time);
            RedReady();
        }
        yield return null;
    }

    private void OnDestroy()
    {
        // Mirrors the registration in Computers so the manager stops delivering to this screen
        // once it is gone.
        if (GlobleData.computer == Computer.Network)
        {
            NetManager.instance.DeleteFromServer(this, "select_transfer");
        }
    }

    /// <summary>
    /// Only network mode reports the new avatar id to the opponent; in other modes this does
    /// nothing.
    /// </summary>
    private void ChangeFace(int id)
    {
        if (GlobleData.computer == Computer.Network)
        {
            JsonData data = new JsonData();
            data["action"] = "oo";//change 谁换了脸
            data["id"] = id;//换脸后头像的id
            NetManager.instance.SocketSend("select_transfer", data);
        }
    }

    // 按下准备按钮
    public void Ready()
    {
        // Locks every blue control so the choice cannot change after readying; disabling the
        // Button components stops their clicks.
        guideObj.SetActive(false);
        ready.enabled = false;
        blueClock.enabled = false;
        blueRight.enabled = false;
        blueLeft.enabled = false;
        blueRight.GetComponent<Image>().color = Color.gray;
        blueLeft.GetComponent<Image>().color = Color.gray;

        blueReadAnim.Play("BLUE_ready_001");
        isReady = true;
        blueReadDiamonds.SetActive(true);
        blueReadyChange.SetActive(true);
        // The name shown on screen is what EnterPlay later passes to SetCharacter.
        GlobleData.onlineGame.blueB.roleName = blueRoleText.text;

        JsonData jd = new JsonData();
        jd["action"] = "ready";

        PlaySound(btnReadyAud, 1f);
        NetManager.instance.SocketSend("select_transfer", jd);

        // If red is already ready, this call is the second of the pair and starts the match;
        // otherwise RedReady will.
        if (redIsReady)
        {
            AllReady();
        }
    }

    // 接受服务器数据
    public void OnRecieve(string js)
    {
        // Any parse or lookup failure is swallowed, so a malformed message is ignored.
        try
        {
            JsonData jd = JsonMapper.ToObject(js);
            if (jd["action"] == null) return;

            string action = (string)jd["action"];

            // 就绪
            if (action == "ready")
            {
                RedReady();
            }

            //换脸
            if (jd["id"] == null) return;
            // A message carrying an id updates red's displayed avatar, even when it was also a
            // ready message.
            RedReplaceFace((int)jd["id"]);
        }
        catch
        {
        }
    }

    private void RedRight(int id)
    {
        RedReplaceFace(id);
    }

    private void RedLeft(int id)
    {
        RedReplaceFace(id);
    }

    /// <summary>
    /// The int Random.Range excludes 1007, so the id always falls in 1001 to 1006, the keys of both
    /// tables.
    /// </summary>
    private void ComputerFace()
    {
        // 电脑随机换脸
        RedReplaceFace(Random.Range(1001, 1007));
    }

    // 按钮右移
    private void BlueRight()
    {
        PlaySound(btnNormalAud, 1f);

        // Wraps forward: with three owned avatars, index 2 goes to 0.
        if (currentblueFaceId < haveInt.Count - 1)
            currentblueFaceId = currentblueFaceId + 1;
        else
            currentblueFaceId = 0;

        // Updates the local display first, then reports the id to the opponent in network mode.
        BlueReplaceFace(haveInt[currentblueFaceId]);
        ChangeFace(haveInt[currentblueFaceId]);
    }

    // 按钮左移
    private void BlueLeft()
    {
        PlaySound(btnNormalAud, 1f);

        // Wraps backward: index 0 goes to the last owned avatar.
        if (currentblueFaceId == 0)
            currentblueFaceId = haveInt.Count - 1;
        else
            currentblueFaceId = currentblueFaceId - 1;

        BlueReplaceFace(haveInt[currentblueFaceId]);
        ChangeFace(haveInt[currentblueFaceId]);
    }

    // 换脸处理
    public void RoleDataHandler()
    {
        // 头像存储
        haveRoleFace.Add(1001, GlobleData.face_0_normal);
        // These Add calls throw on a repeated key, so RoleDataHandler must run only once per
        // instance.
        haveRoleFace.Add(1002, GlobleData.face_1_normal);
        haveRoleFace.Add(1003, GlobleData.face_2_normal);
        haveRoleFace.Add(1004, GlobleData.face_3_normal);
        haveRoleFace.Add(1005, GlobleData.face_4_normal);
        haveRoleFace.Add(1006, GlobleData.face_5_normal);

        // 名字存储
        haveRoleName.Add(1001, GlobleData.GetName0());
        haveRoleName.Add(1002, GlobleData.GetName1());
        haveRoleName.Add(1003, GlobleData.GetName2());
        haveRoleName.Add(1004, GlobleData.GetName3());
        haveRoleName.Add(1005, GlobleData.GetName4());
        haveRoleName.Add(1006, GlobleData.GetName5());

        // Without avatars in user data the list holds only 1001, so both arrows keep showing that
        // one.
        if (GlobleData.userData.avatars == null)
        {
            haveInt = new List<int>();
            haveInt.Add(1001);
        }
        else
            haveInt = new List<int>(GlobleData.userData.avatars);

    }

    /// <summary>
    /// Looks the id up in both tables; an owned id outside 1001 to 1006 throws
    /// KeyNotFoundException.
    /// </summary>
    public void BlueReplaceFace(int roleId)
    {
        blueRoleText.text = haveRoleName[roleId];
        blueRoleImage.sprite = haveRoleFace[roleId];
    }

    /// <summary>
    /// Unlike the blue version, it plays the button sound itself.
    /// </summary>
    public void RedReplaceFace(int roleId)
    {
        PlaySound(btnNormalAud, 1f);
        redRoleText.text = haveRoleName[roleId];
        redRoleImage.sprite = haveRoleFace[roleId];
    }

    // 显示个人用户数据
    private void UiShowUserData()
    {
        redName.text = GlobleData.onlineGame.redA.nickyname;
        blueName.text = GlobleData.onlineGame.blueB.nickyname;
        blueGold.text = string.Empty + GlobleData.userData.gold;
        blueDiamond.text = string.Empty + GlobleData.userData.diamond;

        // maxGold fills both fly-out labels and, with a minus sign, blue's deduction label.
        redflyReduceGold.text = string.Empty + GlobleData.onlineGame.maxGold;
        blueflyReduceGold.text = string.Empty + GlobleData.onlineGame.maxGold;
        blueReduceGold.text = "-" + GlobleData.onlineGame.maxGold;
    }

    // 更新本地金额
    public void ReduceBlue()
    {
        StartCoroutine(ReduceBlueSe());
    }

    /// <summary>
    /// Counts the shown gold down one step per frame. Example: gold 3000, maxGold 1000 gives
    /// reduceGold 2000 and step (1000/500)*10 = 20. The label shows 3000, 2980, … 2000 over 51
    /// frames. It relies on blueGold holding the integer text written by UiShowUserData.
    /// </summary>
    IEnumerator ReduceBlueSe()
    {
        int gold = int.Parse(blueGold.text);

        int reduceGold = gold - GlobleData.onlineGame.maxGold;

        int number = (GlobleData.onlineGame.maxGold / 500) * 10;

        for (int i = gold; i >= reduceGold; i -= number)
        {
            blueGold.text = string.Empty + i;
            yield return null;
        }
        // The stored balance is set to the exact target even when the last shown value is not it.
        GlobleData.userData.gold = reduceGold;
        blueReduceGold.gameObject.SetActive(false);
        yield return null;
    }


    /// <summary>
    /// Mirror of Ready for red: stops red's clock, stores its role name, and starts the match if
    /// blue is already ready.
    /// </summary>
    private void RedReady()
    {

        redClock.enabled = false;
        redIsReady = true;
        redReadAnim.Play("RED_ready_001");
        redReadyChange.SetActive(true);
        PlaySound(btnReadyAud, 1f);
        GlobleData.onlineGame.redA.roleName = redRoleText.text;
        if (isReady)
        {
            AllReady();
        }
    }

    // 倒计时
    IEnumerator Countdown()
    {
        // Ten one-second waits, then ready is locked and one more second passes before the outcome
        // is checked.
        while (time > 0)
        {
            yield return wait;
            time--;
        }

        ready.interactable = false;
        yield return wait;

        if (isReady)
        {
            isLeave = false;
        }
        else
        {
            isLeave = true;
        }

        // Unless both sides are ready by now, the screen plays the return sound and goes back to
        // Menu. When both are, EnterPlay is already running and this routine just ends.
        if (!isReady || !redIsReady)
        {
            PlaySound(btnReturnAud, 1f);
            SceneManager.LoadScene("Menu");
        }
    }

    // 全部准备就绪，选人环节结束
    // 进入游戏
    private void AllReady()
    {
        StartCoroutine(EnterPlay());
    }

    IEnumerator EnterPlay()
    {
        // 初始化玩家数据
        GlobleData.SetCharacter(Camp.Blue, GlobleData.onlineGame.blueB.roleName);
        GlobleData.SetCharacter(Camp.Red, GlobleData.onlineGame.redA.roleName);

        yield return new WaitForSeconds(2f);

        int r = 0;
        // 联网模式
        if (GlobleData.computer == Computer.Network)
        {
            if (GlobleData.firstCamp == Camp.Blue)
            {
                r = Random.Range(0, 180);
            }
            else
            {
                r = Random.Range(180, 360);
            }
        }
        //电脑模式
        else
        {
            // In computer mode the first camp is a coin flip; network mode uses the firstCamp
            // already in GlobleData.
            int computerFirst = Random.Range(0, 2);
            switch (computerFirst)
            {
                case 0:
                    GlobleData.firstCamp = Camp.Red;
                    break;
                case 1:
                    GlobleData.firstCamp = Camp.Blue;
                    break;
            }

            if (GlobleData.firstCamp == Camp.Blue)
            {
                r = Random.Range(0, 180);
            }
            else
            {
                r = Random.Range(180, 360);
            }
        }

        // Waits for the rotation animation on the chosen camp to finish before showing that side's
        // first-turn banner.
        yield return StartCoroutine(rs.SelectFirst(GlobleData.firstCamp));

        if (GlobleData.firstCamp == Camp.Blue)
        {
            blueFirst.SetActive(true);
        }
        else
        {
            redFirst.SetActive(true);
        }

        yield return new WaitForSeconds(1f);
        // The transition animation starts here, and one second later the match scene loads.
        enterAnima.enabled = true;
        yield return wait;

        SceneManager.LoadScene("Network_new_double");
    }
}
