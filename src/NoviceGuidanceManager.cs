/*
 * Central controller for the guided levels, reached through the static instance by cannons, balls,
 * props and soldiers. Start indexes child objects named with LV, takes the GameObj spawn pool,
 * asks the server for role data and opens the current level. NextLevel then steps through levels
 * one to four, despawning soldiers and props between them. After level four, the GameOver
 * coroutine runs the red cannon's round and the ending screens, waits for touches, then records
 * the finish and loads the Network_connect scene. It also wraps pooled spawning and despawning,
 * sound playback, the combo display and event recording.
 */
using LitJson;
using PathologicalGames;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class NoviceGuidanceManager : MonoBehaviour, IRecieveFromServer
{
    public static NoviceGuidanceManager instance = null;
    /// <summary>
    /// 游戏缓存池
    /// </summary>
    public SpawnPool spawnPool;
    /// <summary>
    /// 炮弹父物体
    /// </summary>
    public Transform armory;
    /// <summary>
    /// 当前关卡
    /// </summary>
    public NoviceGuidanceLevel currentLevel = NoviceGuidanceLevel.ONE;
    /// <summary>
    /// 红方炮弹数量
    /// </summary>
    private int redBulletNumber = 1;
    /// <summary>
    /// 红方炮弹数量文本
    /// </summary>
    public Text redBulletText;
    /// <summary>
    /// 蓝方炮弹数量文本
    /// </summary>
    public Text blueBulletText;
    /// <summary>
    /// Combos数量
    /// </summary>
    public int blueCombosNumber;
    /// <summary>
    /// 蓝方Combos显示物体
    /// </summary>
    public GameObject blueCombosObj;
    /// <summary>
    /// Combos动画
    /// </summary>
    public Animator blueAnim;
    /// <summary>
    /// Combos文本
    /// </summary>
    public Text blueText;
    /// <summary>
    /// 关卡对应物体
    /// </summary>
    private Dictionary<string, GameObject> levelObj = new Dictionary<string, GameObject>();
    /// <summary>
    /// 蓝色炮弹数量
    /// </summary>
    int blueBulletNumber = 5;






    [Range(0, 10)]
    [Header("combos等待时间")]
    /// <summary>
    /// combos等待时间
    /// </summary>
    public float combosTime = 0;
    /// <summary>
    /// Combos数量显示时监
    /// </summary>
    public float combosShowTime = 2;
    /// <summary>
    /// Combos数量物体
    /// </summary>
    public GameObject blueCbNbObj;
    /// <summary>
    /// Combos数量显示大小
    /// </summary>
    Vector3 nbV = new Vector3(1.6f, 1.6f, 1.6f);
    [Header("------------------------------小兵数据相关------------------------------")]
    /// <summary>
    /// 小兵头像 普通
    /// </summary>
    public Sprite nmHead;
    /// <summary>
    /// 小兵头像 刀
    /// </summary>
    public Sprite dgHead;
    /// <summary>
    /// 红方小兵背景 普通
    /// </summary>
    public Sprite redNmBg;
    /// <summary>
    /// 红方小兵背景 最大血量
    /// </summary>
    public Sprite redMaxBg;
    /// <summary>
    /// 蓝方小兵背景 普通
    /// </summary>
    public Sprite blueNmBg;
    /// <summary>
    /// 蓝方小兵背景 最大血量
    /// </summary>
    public Sprite blueMaxBg;
    /// <summary>
    /// 蓝方小兵列表
    /// </summary>
    public List<NoviceGuidanceSolder> listBlue = new List<NoviceGuidanceSolder>();
    /// <summary>
    /// 红方小兵列表
    /// </summary>
    public List<NoviceGuidanceSolder> listRed = new List<NoviceGuidanceSolder>();
    /// <summary>
    /// 道具列表
    /// </summary>
    public List<GameObject> prop = new List<GameObject>();

    #region 结束阶段数据
    [Header("------------------------------游戏结束相关------------------------------")]
    /// <summary>
    /// 红方出场ui
    /// </summary>

    public GameObject roundObj;
    /// <summary>
    /// 红方ui出场动画
    /// </summary>
    public Animator redRound;
    /// <summary>
    /// 红方炮台
    /// </summary>
    public NoviceGuidanceCannon redCannon;
    /// <summary>
    /// 红方炮台碰撞器
    /// </summary>
    public BoxCollider2D redBox;
    /// <summary>
    /// 蓝方炮台碰撞器
    /// </summary>
    public BoxCollider2D blueBox;
    /// <summary>
    /// 蓝方遮障
    /// </summary>
    public GameObject blueOcclusion;
    /// <summary>
    /// 红方遮障
    /// </summary>
    public GameObject redOcclusion;



    /// <summary>
    /// 结束UI
    /// </summary>
    public GameObject endObj;
    /// <summary>
    /// 结束动画UI
    /// </summary>
    public GameObject endAnim;
    /// <summary>
    /// 按钮操作背景光
    /// </summary>
    public GameObject btnEffect;

    /// <summary>
    /// 红方大本动画
    /// </summary>
    public Animator redPannelAnim;
    /// <summary>
    /// 红方大本爆炸图
    /// </summary>
    public GameObject redBaozha;
    /// <summary>
    /// 红方大本列表
    /// </summary>
    public GameObject[] redZongbu;

    /// <summary>
    /// 大本ko显示
    /// </summary>
    public GameObject blueWinKo;
    /// <summary>
    /// 结束阶段背景
    /// </summary>
    public GameObject endOverUi;
    /// <summary>
    /// 大本爆炸判定
    /// </summary>
    bool isOver = false;

    /// <summary>
    /// 蓝方结束动画
    /// </summary>
    public Animator blueEnd;




    #endregion



    /// <summary>
    /// 红方大炮位置
    /// </summary>
    public List<Vector3> redPos = new List<Vector3>();
    /// <summary>
    /// 红方小兵血量
    /// </summary>
    public List<int> redHp = new List<int>();

    private bool isRedOver = false;

    #region 音效
    [Header("------------------------------音效相关------------------------------")]
    /// <summary>
    /// 背景音效
    /// </summary>
    public AudioClip backAud;

    /// <summary>
    /// 获胜音效
    /// </summary>
    public AudioClip winAud;
    /// <summary>
    /// ko音效
    /// </summary>
    public AudioClip koAud;
    /// <summary>
    /// 大本爆炸音效
    /// </summary>
    public AudioClip brokeAud;
    /// <summary>
    /// 点击音效
    /// </summary>
    public AudioClip aud;
    /// <summary>
    /// 一般撞击音效
    /// </summary>
    public AudioClip normalAud;

    /// <summary>
    /// 满血被击音效
    /// </summary>
    public AudioClip manxueAud;
    /// <summary>
    /// 炮弹发射音效
    /// </summary>
    public AudioClip paodanfasheAud;
    /// <summary>
    /// 获取道具音效
    /// </summary>
    public AudioClip huoqudaojuAud;

    #endregion

    private void Awake()
    {
        // Only the first manager becomes the instance; Awake runs before Start on the scene's
        // objects, so their later calls find it.
        if (instance ==null)
        {
            instance = this;
        }
    }
    void Start()
    {
        // LevelInit must run before OpenLevel, which looks levels up in levelObj.
        LevelInit();
        spawnPool = PoolManager.Pools["GameObj"];
        //NetManager的注册
        if (NetManager.instance != null)
        {
            // Registering for role_rsp before SendUserData means the reply reaches OnRecieve.
            NetManager.instance.RegisterFromServer(this, "role_rsp");
        }
        SendUserData();
    
  
        OpenLevel((int)currentLevel);
    }



    private void Update()
    {

    }
    #region 炮弹数量设定
    #region 设定炮弹数量
    public void ShowRedBulletNumber()
    {
        // Despite its name, this method refreshes both counters; for example, a count of 5 shows
        // x5.
        redBulletText.text = "x" + redBulletNumber;
        blueBulletText.text = "x" + blueBulletNumber;
    }

    #endregion

    #endregion     
    /// <summary>
    /// 切换下一关
    /// </summary>
    public void NextLevel()
    {
        // Each case moves one level on, and the finished level is recorded. ClearData despawns the
        // previous level's soldiers and props before OpenLevel swaps the active level object.
        // Level three also gives red 5 shots and blue 2 before level four. Level four starts
        // GameOver instead of opening a level, and FIVE does nothing.
        switch (currentLevel)
        {
            case NoviceGuidanceLevel.ONE:
                currentLevel = NoviceGuidanceLevel.TWO;
                ClearData();
                OpenLevel((int)currentLevel);
                blueBulletNumber = 5;
                RecordState("novice_one");

                break;
            case NoviceGuidanceLevel.TWO:
                currentLevel = NoviceGuidanceLevel.THREE;
                ClearData();
                OpenLevel((int)currentLevel);
                blueBulletNumber = 5;
                RecordState("novice_two");

                break;
            case NoviceGuidanceLevel.THREE:
                redBulletNumber = 5;
                blueBulletNumber = 2;
                currentLevel = NoviceGuidanceLevel.FOUR;
                ClearData();
                OpenLevel((int)currentLevel);
                RecordState("novice_three");
                break;
            case NoviceGuidanceLevel.FOUR:
                StartCoroutine(GameOver());
                RecordState("novice_four");
                break;
            case NoviceGuidanceLevel.FIVE:
                break;
        }
        ShowRedBulletNumber();
    }

    /// <summary>
    /// 关卡初始化
    /// </summary>
    public void LevelInit()
    {
        Transform trans = this.transform;
        foreach (Transform item in trans)
        {
            // Only direct children whose names contain LV are indexed, keyed by full name; two
            // such children with the same name would make Dictionary.Add throw.
            if (item.name.Contains("LV"))
            {
                levelObj.Add(item.name, item.gameObject);
            }
        }
    }

    /// <summary>
    /// 关闭所有关卡物体
    /// </summary>
    public void CloseAll()
    {
        List<GameObject> list = new List<GameObject>(levelObj.Values);
        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetActive(false);
        }
    }

    /// <summary>
    /// 开起关卡
    /// </summary>
    /// <param name="noviceGuidance">关卡标识</param>
    public void OpenLevel(int noviceGuidance)
    {
        // Keys follow the enum's integer value; for example, a value of 2 looks up LV2. An unknown
        // key leaves the current level object showing.
        string levStr = "LV" + noviceGuidance;
        if (!levelObj.ContainsKey(levStr))
        {
            return;
        }
        // Every indexed level object is hidden before the chosen one is shown, so only one stays
        // active.
        CloseAll();
        GameObject obj = levelObj[levStr];
        obj.SetActive(true);
    }
    
    /// <summary>
    /// 添加蓝色炮弹道具时
    /// </summary>
    public void AddBlueBulletNumber()
    {
        // The +1 effect appears at a fixed spot and is despawned after 0.5 s.
        GameObject obj = InstantiationPrefab("PF_paodan_+1_lan", new Vector2(2.4f, -4.6f) , Quaternion.identity);
        RecoveryPrefab(obj.transform , 0.5f);
        blueBulletNumber ++;
        blueBulletText.text = "x" + blueBulletNumber;

    }
    /// <summary>
    /// 蓝方胜利ko
    /// </summary>
    public void BlueWinKoShow()
    {
        // Hides the red headquarters objects, plays the red lose animation and the explosion, then
        // kills the red soldiers. Setting isOver afterwards releases the wait near the end of
        // GameOver.
        for (int i = 0; i < redZongbu.Length; i++)
        {
            redZongbu[i].SetActive(false);
        }
        redPannelAnim.Play("hong_lose_bianse_003");
        redBaozha.SetActive(true);
        PlaySound(winAud, 1);
        // The loop exits only once listRed is empty, and nothing here removes entries, so the Die
        // calls must take each soldier out of listRed.
        while (true)
        {

            for (int i = 0; i < listRed.Count; i++)
            {
                listRed[i].Die();
            }
            if (listRed.Count == 0)
            {
                break;
            }
        }

        isOver = true;

    }



    #region 网络连接和数据发送



    public void OnDestroy()
    {
        if (NetManager.instance != null)
        {
            NetManager.instance.DeleteFromServer(this, "role_rsp");
        }
    }
    public void OnRecieve(string funcbody)
    {
        // Parsing sits outside the try, so malformed text throws to the caller; errors in the err
        // check or in the user-data update are caught and dropped.
        JsonData jd = JsonMapper.ToObject(funcbody);
        try
        {
            if (((object)jd["err"]).ToString() == "ok")
            {
                //更新玩家数据
                GlobleData.UpdateUserData(GlobleData.GetUpdateUserData(funcbody)); 
            }
            else
            {
                Debug.LogError("失败");
            }
        }
        catch (Exception)
        {
        }
    }

    private void SendUserData()
    {
        if (NetManager.instance != null)
        {
            // The role request carries a serialized new Nullc; nothing is sent when there is no
            // NetManager.
            Nullc jo = new Nullc();
            NetManager.instance.SocketSend("role", JsonMapper.ToJson(jo));
        }
    }
    #endregion


    #region 杀死小兵时
    /// <summary>
    /// 杀死小兵时
    /// </summary>
    public void AddCombos()
    {
        // The display opens only once more than four hits are already counted. On the sixth blue
        // hit it shows 5, and the same call then moves the count and text to 6.
        if (!blueCombosObj.activeSelf)
        {
            if (blueCombosNumber>4)
            {
                blueText.text = "" + blueCombosNumber;
                blueCombosObj.SetActive(true);
                blueAnim.Play("ziti_donghua_lan");

            }
        }
        // Every hit reloads the countdown watched by NoviceGuidanceCombos; with combosTime 0 it
        // stays at 0, and the fade-out there never starts.
        combosShowTime = combosTime;
        blueCombosNumber++;
        blueText.text = "" + blueCombosNumber;
        // Each hit sets the number's scale back to 1.6.
        blueCbNbObj.transform.localScale = nbV;
    
}
    #endregion
    /// <summary>
    /// 清除数据
    /// </summary>
    public void ClearData()
    {
        // Blue and red soldiers and props are despawned and their lists cleared, and the combo
        // count starts over.
        for (int i = 0; i < listBlue.Count; i++)
        {
            RecoveryPrefab(listBlue[i].transform);
        }
        listBlue.Clear();
        for (int i = 0; i < listRed.Count; i++)
        {
            RecoveryPrefab(listRed[i].transform);
        }
        listRed.Clear();
        for (int i = 0; i < prop.Count; i++)
        {
            RecoveryPrefab(prop[i].transform);
        }
        prop.Clear();

        blueCombosObj.SetActive(false);
        blueCombosNumber = 0;
    }



    #region 缓存池相关方法


    /// <summary>
    /// 生成小兵
    /// </summary>
    public GameObject SpawnSoldierPrfab(Vector3 pos)
    {
        return InstantiationPrefab("Solder", pos, Quaternion.identity);
    }

    /// <summary>
    /// 生成聚焦效果
    /// </summary>
    /// <param name="pos">位置</param>
    /// <returns>返回聚焦物体</returns>
    public GameObject SpawnFocusingPrfab(Vector3 pos)
    {
        GameObject fo = InstantiationPrefab("shengfu_texie_002", pos, Quaternion.identity);
        // These effect helpers schedule their own despawn, 0.5 s here and 1 s for the blast, and
        // still return the object.
        RecoveryPrefab(fo.transform, 0.5f);
        return fo;
    }

    /// <summary>
    /// 生成爆炸效果
    /// </summary>
    /// <param name="pos">位置</param>
    /// <returns>返回爆炸物体</returns>
    public GameObject SpawnBlastPrfab(Vector3 pos)
    {
        GameObject fo = InstantiationPrefab("zongbu_baozha", pos, Quaternion.identity);
        RecoveryPrefab(fo.transform ,1);
        return fo;
    }
    /// <summary>
    /// 生成炮弹
    /// </summary>
    /// <param name="pos">位置</param>
    /// <returns>返回炮弹物体</returns>
    public GameObject SpawnBullet(Vector3 pos)
    {
        // Balls are parented under armory.
        return InstantiationPrefab("BulletNg", pos, Quaternion.identity, armory);
    }

    /// <summary>
    /// 回收方法
    /// </summary>
    /// <param name="obj">物体的Transfrom</param>
    public void RecoveryPrefab(Transform obj)
    {
        // Despawn returns the object to the pool; the overload below delays that by the given
        // seconds.
        spawnPool.Despawn(obj);
    }
    /// <summary>
    /// 回收方法
    /// </summary>
    /// <param name="obj">物体的Transfrom</param>
    /// <param name="time">时间</param>
    public void RecoveryPrefab(Transform obj , float time)
    {
        spawnPool.Despawn(obj , time);
    }
    /// <summary>
    /// 实例化方法
    /// </summary>
    /// <param name="name">实例物体的名字</param>
    /// <param name="parent">父物体的Transfrom</param>
    /// <returns></returns>
    public GameObject InstantiationPrefab(string name, Transform parent)
    {
        return spawnPool.Spawn(name, parent).gameObject;
    }
    /// <summary>
    /// 实例化的方法
    /// </summary>
    /// <param name="name">实例物体的名字</param>
    /// <returns></returns>
    public GameObject InstantiationPrefab(string name)
    {
        return spawnPool.Spawn(name).gameObject;
    }

    /// <summary>
    /// 实例化的方法
    /// </summary>
    /// <param name="name">实例物体的名字</param>
    /// <param name="pos">实例物体的位置</param>
    /// <param name="quaternion">实例物体的朝向</param>
    /// <returns></returns>
    public GameObject InstantiationPrefab(string name, Vector3 pos, Quaternion quaternion)
    {
        return spawnPool.Spawn(name, pos, quaternion).gameObject;
    }

    /// <summary>
    /// 实例化的方法
    /// </summary>
    /// <param name="name">实例物体的名字</param>
    /// <param name="parent">父物体的Transfrom</param>
    /// <param name="quaternion">实例物体的朝向</param>
    /// <returns></returns>
    public GameObject InstantiationPrefab(string name, Vector3 pos, Quaternion quaternion, Transform parent)
    {
        return spawnPool.Spawn(name, pos, quaternion, parent).gameObject;
    }
    #endregion

    #region  游戏结束迎来的支持

    /// <summary>
    /// 游戏结束
    /// </summary>
    /// <returns></returns>
    IEnumerator GameOver()
    {
        // Blue soldiers step forward, and then the loop polls every frame until each of them
        // reports MoveDone.
        for (int i = 0; i < listBlue.Count; i++)
        {
            listBlue[i].Forward();
        }
        yield return new WaitForSeconds(0.1f);
        while (true)
        {
            int a = 0;
            for (int i = 0; i < listBlue.Count; i++)
            {
                if (listBlue[i].MoveDone())
                {
                    a++;
                }
            }
            if (a == listBlue.Count)
            {
                break;
            }
            yield return null;
        }
        //进入红方阶段
        yield return new WaitForSeconds(1f);
        // Waits for the whole red round before the ending screens.
        yield return StartCoroutine(RedRound());
        //红方结束


        endObj.SetActive(true);
        while (true)
        {

            // Only the first touch counts; any held phase dismisses endObj.
            if (Input.touchCount > 0)
            {
                Touch t = Input.touches[0];
                if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
                {
                    endObj.SetActive(false);
                    break;
                }
            }
            yield return null;
        }




        yield return new WaitForSeconds(1f);

        endAnim.SetActive(true);


        while (true)
        {
            // isOpen is set by Release, so this waits for that button before showing btnEffect.
            if (isOpen)
            {
                btnEffect.SetActive(true);
                yield return new WaitForSeconds(0.5f);
                break;

            }
            yield return null;
        }

        endAnim.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        blueEnd.Play("animation_endshow_Merry");


        yield return new WaitForSeconds(3);

        // A second advance of the blue soldiers comes before the KO sound and display.
        for (int i = 0; i < listBlue.Count; i++)

        {
            listBlue[i].Forward();
        }
        yield return new WaitForSeconds(1f);
        PlaySound(koAud, 1);
        blueWinKo.SetActive(true);
        yield return new WaitForSeconds(1f);



        while (true)
        {
            // isOver comes from BlueWinKoShow; until that runs, the sequence holds here.
            if (isOver)
            {
                break;
            }
            yield return null;
        }
        yield return new WaitForSeconds(1);

        endOverUi.SetActive(true);
        while (true)
        {
            if (Input.touchCount > 0)
            {
                Touch t = Input.touches[0];
                if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
                {
                    endOverUi.SetActive(false);
                    break;
                }
            }
            yield return null;
           }

        // The final touch leads to OverEvent, which records the end and loads the next scene.
        OverEvent();

        yield return null;


    }


    IEnumerator RedRound()
    {

        // Switches the board to red's turn: red's cannon collider goes off, blue's goes on, and
        // the occlusions are traded.
        roundObj.SetActive(true);
        redRound.Play("hongfang_huihe_biji");
        redBox.enabled = false;
        blueBox.enabled = true;
        blueOcclusion.SetActive(true);
        redOcclusion.SetActive(false);
        redCannon.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);
        redCannon.Forward();
        while (true)
        {
            if (redCannon.GetMoveDone())
            {
                break;
            }
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        // RedAim is driven from here each frame until the cannon starts its volley.
        while (true)
        {

            redCannon.RedAim();
            if (redCannon.isLaunch)
            {
                break;
            }
            yield return null;
        }

        while (true)
        {
            // isRedOver is set by RedRoudOver after the red cannon's balls have stopped and it has
            // retreated; it is polled once a second.
            if (isRedOver)
            {
                break;
            }
            yield return new WaitForSeconds(1);
        }
        GameObject obj = levelObj["LV4"];
        // Red soldiers are spawned on the LV4 object's map from redPos and redHp, then sent
        // forward.
        obj.GetComponent<NoviceGuidanceMap>().Spawn(MxCamp.CAMP_RED, redPos, redHp, "RedBulletCollider");
        for (int i = 0; i < listRed.Count; i++)
        {
            listRed[i].Forward();
        }

        yield return new WaitForSeconds(1f);
        // After a second the occlusions return to the blue-turn layout.
        blueOcclusion.SetActive(false);
        redOcclusion.SetActive(true);

    }

    public void RedRoudOver()
    {
        isRedOver = true;
    }



    #endregion
    #region 结束重新开始游戏

    public void OverEvent()
    {
        // Records the end, stores NewMan as false in PlayerPrefs, resets siteNumber and loads the
        // Network_connect scene.
        RecordState("novice_end");
        PlayerPrefs.SetString("NewMan", "false");
        GlobleData.siteNumber = GoldSite.Zreo;
        SceneManager.LoadScene("Network_connect");
    }


    /// <summary>
    /// 点击按钮显示光
    /// </summary>
    bool isOpen = false;
    /// <summary>
    ///给按钮准备的方法 不然没办法用
    /// </summary>
    public void Release()
    {
        isOpen = true;
    }
    #endregion
    #region 打点

    /// <summary>
    /// 打点
    /// </summary>
    /// <param name="state">事件状态</param>
    public void RecordState(string state)
    {
        // Recording is skipped when there is no MAppsFlyer instance.
        if(MAppsFlyer.instance== null)
        {
            return;
        }
        MAppsFlyer.instance.NoviceState(state);
    }


    #endregion
    #region 播放声音相关

    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="clip"></param>
    /// <param name="num"></param>
    public void PlaySound(AudioClip clip, float num = 1)
    {
        // Sound is skipped when there is no AudioManager instance; num is passed on unchanged.
        if (AudioManager.Instance == null)
        {
            return;
        }
        AudioManager.Instance.PlayAudio(clip, num);
    }
    #endregion
}
