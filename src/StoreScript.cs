/*
 * Runs a store screen. Start begins loading the "Menu" scene in the background with activation
 * held back, then wires the arrow, gold, character and back buttons. It also fills the six name
 * labels and swaps in the unlocked portrait for each character whose PlayerPrefs flag is 1. The
 * arrow buttons slide the character and bullet strips in fixed steps, and posIndex and
 * posBallIndex track the visible slot so the strips wrap at both ends. Purchases write straight to
 * PlayerPrefs and then refresh the gold label or the portrait. The back button plays a click,
 * waits 0.3 seconds and then lets the preloaded scene activate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StoreScript : MonoBehaviour
{

    /// <summary>
    /// Always refreshed by reading the "Gold" PlayerPrefs key back, so it shows the stored value
    /// rather than a cached count.
    /// </summary>
    public Text gNumber;   //金币数量
    /// <summary>
    /// Click sound played by each arrow press and by Backing just before the scene switch.
    /// </summary>
    public AudioClip aud;

    private Transform chataterList;   //英雄的官方形象列表
    private Button c_Left,c_Right;
    private Transform bulletList;    //子弹官方形象列表
    private Button b_Left,b_Right;
    private Button back;   //返回标题按钮
    private Button gold_200, gold_500,gold_900;   //购买金币

    private Text aName,bName,cName,dName,eName,fName;      //6个英雄的姓名
    //第3张图片
    private Button characterC;
    private Sprite cSprite;

    //第4张图片
    private Button characterD;
    private Sprite dSprite;

    //第5张图片
    private Button characterF;
    private Sprite eSprite;

    //第6张图片
    private Button characterE;
    private Sprite fSprite;

    /// <summary>
    /// Character slot from 0 to 3. The strip sits at x = -2 - 2 * posIndex, matching the wrap
    /// targets -2 for slot 0 and -8 for slot 3.
    /// </summary>
    private int posIndex = 0;       //表示位置的整数值
    /// <summary>
    /// Bullet slot from 0 to 5, starting at the default 0. The strip sits at x = -posBallIndex, so
    /// slot 5 is at -5.
    /// </summary>
    private int posBallIndex;
    /// <summary>
    /// Assigned by FadeBack during Start and used by Backing to release the scene switch.
    /// </summary>
    private AsyncOperation ao;  //异步加载

    void Start()
    {
        // Runs first because a coroutine executes up to its first yield at once. That assigns ao
        // before any listener below can fire Back.
        StartCoroutine("FadeBack");

        #region  初始化
        chataterList = transform.Find("CharacterList_txt");//找到charatercList对象，底下有英雄形象
        c_Left = transform.Find("jiantou").GetComponent<Button>();
        c_Right = transform.Find("jiantou (1)").GetComponent<Button>();

        bulletList = transform.Find("BulletList");//找到bulletList对象，底下有子弹 
        b_Left = transform.Find("jiantou (3)").GetComponent<Button>();
        b_Right = transform.Find("jiantou (2)").GetComponent<Button>();

        characterC = chataterList.Find("C").GetComponent<Button>();
        characterD = chataterList.Find("D").GetComponent<Button>();
        characterE = chataterList.Find("E").GetComponent<Button>();
        characterF = chataterList.Find("F").GetComponent<Button>();

        //英雄的姓名
        aName = chataterList.Find("A").Find("LYN").GetComponent<Text>();
        bName = chataterList.Find("B").Find("LYN").GetComponent<Text>();

        cName = chataterList.Find("C").Find("LYN").GetComponent<Text>();
        dName = chataterList.Find("D").Find("LYN").GetComponent<Text>();
        eName = chataterList.Find("E").Find("LYN").GetComponent<Text>();
        fName = chataterList.Find("F").Find("LYN").GetComponent<Text>();

        aName.text = GlobleData.GetName0();
        bName.text = GlobleData.GetName1();
        cName.text = GlobleData.GetName2();
        eName.text = GlobleData.GetName3();
        dName.text = GlobleData.GetName4();
        fName.text = GlobleData.GetName5();


        c_Left.onClick.AddListener(OnCLeft);
        c_Right.onClick.AddListener(OnCRight);

        b_Left.onClick.AddListener(OnBLeft);
        b_Right.onClick.AddListener(OnBRight);

        back = transform.Find("<").GetComponent<Button>();

        gold_200 = transform.Find("mai G").GetComponent<Button>();
        gold_500 = transform.Find("mai G (4)").GetComponent<Button>();
        gold_900 = transform.Find("mai G (5)").GetComponent<Button>();

        gold_200.onClick.AddListener(BuyGold_200);
        gold_500.onClick.AddListener(BuyGold_500);
        gold_900.onClick.AddListener(BuyGold_900);

        characterC.onClick.AddListener(BuyC);
        characterD.onClick.AddListener(BuyD);
        characterE.onClick.AddListener(BuyE);
        characterF.onClick.AddListener(BuyF);

        back.onClick.AddListener(Back);
        #endregion

        #region  得到几个图片
        cSprite = GlobleData.face_2_normal;
        dSprite = GlobleData.face_3_normal;
        eSprite = GlobleData.face_4_normal;
        fSprite = GlobleData.face_5_normal;
        #endregion

        #region  播放BGM，刷新4个英雄的购买情况
        // Any exception from the audio manager is swallowed, so the store still sets itself up
        // without music.
        try {
            AudioManager.Instance.StoreBGM();
		} catch {		
		}
        // GetInt returns 0 for a missing key, so a character never bought keeps its default image.
        if (PlayerPrefs.GetInt("C") == 1)
        {
            characterC.transform.Find("Image").GetComponent<Image>().sprite = cSprite;
        }

        if (PlayerPrefs.GetInt("D") == 1)
        {
            characterD.transform.Find("Image").GetComponent<Image>().sprite = dSprite;
        }

        if (PlayerPrefs.GetInt("E") == 1)
        {
            characterE.transform.Find("Image").GetComponent<Image>().sprite = eSprite;
        }

        if (PlayerPrefs.GetInt("F") == 1)
        {
            characterF.transform.Find("Image").GetComponent<Image>().sprite = fSprite;
        }
        #endregion

        gNumber.text = PlayerPrefs.GetInt("Gold").ToString();

    }

    #region  回调
    /// <summary>
    /// Steps back one character slot. Subtracting Vector3.left * 2 raises x by 2; for example slot
    /// 1 at x -4 moves to -2, which is slot 0. From slot 0 it wraps to slot 3 by jumping straight
    /// to x -8.
    /// </summary>
    private void OnCLeft()
    {
        if (posIndex > 0)
        {
            try
            {
                AudioManager.Instance.PlayAudio(aud,1f);
            }
            catch
            {

            }
            chataterList.transform.position = chataterList.transform.position - Vector3.left * 2;
            posIndex--;
        }
        else
        {
            try
            {
                AudioManager.Instance.PlayAudio(aud, 1f);
            }
            catch
            {

            }
            chataterList.position 
                = new Vector3(- 8, chataterList.position.y, 0f);
            posIndex = 3;
        }
    }

    /// <summary>
    /// Steps forward one character slot by lowering x by 2; for example slot 2 at -6 moves to -8.
    /// From slot 3 it wraps to slot 0 at x -2.
    /// </summary>
    private void OnCRight()
    {
        if (posIndex < 3)
        {
            try
            {
                AudioManager.Instance.PlayAudio(aud, 1f);
            }
            catch
            {

            }
            chataterList.transform.position = chataterList.transform.position - Vector3.right * 2;
            posIndex++;
        }
        else
        {
            try
            {
                AudioManager.Instance.PlayAudio(aud, 1f);
            }
            catch
            {

            }
            chataterList.position = new Vector3(-2, chataterList.position.y, 0f);

            posIndex = 0;
        }
    }

    /// <summary>
    /// Bullet version of OnCLeft with a 1-unit step. From slot 0 it wraps to slot 5 at x -5.
    /// </summary>
    private void OnBLeft()
    {
        if (posBallIndex > 0)
        {
            try
            {
                AudioManager.Instance.PlayAudio(aud, 1f);
            }
            catch
            {

            }
            bulletList.transform.position = bulletList.transform.position - Vector3.left;
            posBallIndex--;
        }
        else
        {
            try
            {
                AudioManager.Instance.PlayAudio(aud, 1f);
            }
            catch
            {

            }
            bulletList.position
                = new Vector3(-5, bulletList.position.y, 0f);
            posBallIndex = 5;
        }

    }

    /// <summary>
    /// Moves the bullet strip 1 unit left per step; for example slot 4 at -4 moves to -5. From slot
    /// 5 it wraps back to slot 0 at x 0.
    /// </summary>
    private void OnBRight()
    {
        if (posBallIndex < 5)
        {
            try
            {
                AudioManager.Instance.PlayAudio(aud, 1f);
            }
            catch
            {

            }
            bulletList.transform.position = bulletList.transform.position - Vector3.right;
            posBallIndex++;
        }
        else
        {
            try
            {
                AudioManager.Instance.PlayAudio(aud, 1f);
            }
            catch
            {

            }
            bulletList.position = new Vector3(0, bulletList.position.y, 0f);

            posBallIndex = 0;
        }
    }

    /// <summary>
    /// With allowSceneActivation false, the Menu scene loads in the background but does not replace
    /// this one. The yield does not finish until Backing releases it.
    /// </summary>
    IEnumerator FadeBack()
    {
        ao = SceneManager.LoadSceneAsync("Menu");
        ao.allowSceneActivation = false;
        yield return ao;
    }

    private void Back()
    {
        
        StartCoroutine(Backing());

    }

    /// <summary>
    /// The 0.3-second wait lets the click start before the preloaded Menu scene activates and this
    /// scene unloads.
    /// </summary>
    IEnumerator Backing()
    {
        AudioManager.Instance.PlayAudio(aud, 1f);
        yield return new WaitForSeconds(0.3f);
        ao.allowSceneActivation = true;
    }
    #endregion

    #region  存读取数据
    /// <summary>
    /// Resets gold to 0 and clears the four character flags plus ball0 to ball7 back to 0.
    /// </summary>
    private void InitStore()
    {
        PlayerPrefs.SetInt("Gold",0);
        PlayerPrefs.SetInt("C", 0);
        PlayerPrefs.SetInt("D", 0);
        PlayerPrefs.SetInt("E", 0);
        PlayerPrefs.SetInt("F", 0);

        PlayerPrefs.SetInt("ball0", 0);
        PlayerPrefs.SetInt("ball1", 0);
        PlayerPrefs.SetInt("ball2", 0);
        PlayerPrefs.SetInt("ball3", 0);
        PlayerPrefs.SetInt("ball4", 0);
        PlayerPrefs.SetInt("ball5", 0);
        PlayerPrefs.SetInt("ball6", 0);
        PlayerPrefs.SetInt("ball7", 0);

    }

    /// <summary>
    /// Sets gold to 10000 and every character and ball flag to 1.
    /// </summary>
    private void BuyAll()
    {
        PlayerPrefs.SetInt("Gold", 10000);
        PlayerPrefs.SetInt("C", 1);
        PlayerPrefs.SetInt("D", 1);
        PlayerPrefs.SetInt("E", 1);
        PlayerPrefs.SetInt("F", 1);

        PlayerPrefs.SetInt("ball0", 1);
        PlayerPrefs.SetInt("ball1", 1);
        PlayerPrefs.SetInt("ball2", 1);
        PlayerPrefs.SetInt("ball3", 1);
        PlayerPrefs.SetInt("ball4", 1);
        PlayerPrefs.SetInt("ball5", 1);
        PlayerPrefs.SetInt("ball6", 1);
        PlayerPrefs.SetInt("ball7", 1);

    }

    private void BuyGold_200()
    {
        BuyGold(200);
    }
    private void BuyGold_500()
    {
        BuyGold(500);

    }
    private void BuyGold_900()
    {
        BuyGold(900);

    }
    /// <summary>
    /// Reads the stored gold, adds number, writes the result back, then re-reads it for the label.
    /// For example, 300 stored plus the 500 button gives 800.
    /// </summary>
    public void BuyGold(int number)
    {
        PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + number);

        gNumber.text = PlayerPrefs.GetInt("Gold").ToString();
    }

    /// <summary>
    /// Sets the saved flag and swaps the portrait at once, the same swap Start makes on load when
    /// the flag is already 1.
    /// </summary>
    public void BuyC()
    {
        PlayerPrefs.SetInt("C", 1);
        characterC.transform.Find("Image").GetComponent<Image>().sprite = cSprite;
    }

    public void BuyD()
    {
        PlayerPrefs.SetInt("D", 1);
        characterD.transform.Find("Image").GetComponent<Image>().sprite = dSprite;

    }

    public void BuyE()
    {
        PlayerPrefs.SetInt("E", 1);
        characterE.transform.Find("Image").GetComponent<Image>().sprite = eSprite;

    }

    public void BuyF()
    {
        PlayerPrefs.SetInt("F", 1);
        characterF.transform.Find("Image").GetComponent<Image>().sprite = fSprite;
    }
    #endregion

    #region  金币显示回调
    /// <summary>
    /// Re-reads the stored gold into the label; this is the same refresh BuyGold does after
    /// writing.
    /// </summary>
    public void HasBuy()
    {
        gNumber.text = PlayerPrefs.GetInt("Gold").ToString();

    }

    #endregion
}
