/*
 * Runs a two-player character selection screen with a blue side and a red side. Start begins
 * loading the "MainDouble" scene in the background but holds back its activation. It then finds
 * the UI under the "Blue" and "Red" children, fills both six-slot face sliders from GlobleData and
 * wires up the buttons. Online, the left and right buttons cycle each side through the ids in
 * GlobleData.userData.avatars and write GlobleData.blueCharacter or redCharacter. Offline, those
 * buttons are greyed out and disabled, so both sides stay Character.Natural. Once both ready
 * buttons are pressed, PlayerIsReady shows who goes first, plays the start animation and lets the
 * preloaded scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectDoubleScript : MonoBehaviour
{
    /// <summary>
    /// Switched on at the start of PlayerIsReady, before the first-camp selection plays.
    /// </summary>
    public GameObject array;

    public int distance;
    /// <summary>
    /// Set in Start to the number of personalities unlocked by InitPlayerCharacters, so it is at
    /// least 2.
    /// </summary>
    int characterNumber;
    public VsRotate rs;
    public GameObject blueline;
    public GameObject redline;
    Transform blue;
    Transform red;
    Transform blueFace;
    Transform redFace;
    Button blueLeft;
    Button redLeft;
    Button blueRight;
    Button redRight;
    Button blueReady;
    Button redReady;
    Image blueBlack;
    Image redBlack;
    Transform blueFaceSlider;
    Transform redFaceSlider;
    Text blueAName;
    Text blueBName;
    Text blueCName;
    Text blueDName;
    Text blueEName;
    Text blueFName;

    Text redAName;
    Text redBName;
    Text redCName;
    Text redDName;
    Text redEName;
    Text redFName;

    private Image blueAFace;
    private Image blueBFace;
    private Image blueCFace;
    private Image blueDFace;
    private Image blueEFace;
    private Image blueFFace;

    private Image redAFace;
    private Image redBFace;
    private Image redCFace;
    private Image redDFace;
    private Image redEFace;
    private Image redFFace;

    /// <summary>
    /// Background load of "MainDouble"; PlayerIsReady sets allowSceneActivation on it.
    /// </summary>
    AsyncOperation ap;

    bool blueIsReady = false;
    bool redIsReady = false;

    public AudioClip readyAud;
    public AudioClip normalAud;
    public AudioClip leftRightAud;
    public Animator startGame;

    /// <summary>
    /// Slot i holds the i-th child of that side's FaceSlider. Start fills these arrays before
    /// InitPlayerCharacters, which shows or hides slots 2 to 5.
    /// </summary>
    GameObject[] blueFaces = new GameObject[6];
    GameObject[] redFaces = new GameObject[6];

    /// <summary>
    /// Personalities available in this session: Natural and Yandere, then each unlocked one in slot
    /// order.
    /// </summary>
    List<Character> playerCharacters = new List<Character>();


    /// <summary>
    /// 角色id图片映射
    /// </summary>
    Dictionary<int, Sprite> haveRoleFace = new Dictionary<int, Sprite>();
    /// <summary>
    /// 角色id名字映射
    /// </summary>
    Dictionary<int, string> haveRoleName = new Dictionary<int, string>();

    //以角色id 来切换（2014/7/9）
    public Text redRoleText;
    public Image redRoleImage;
    public Text blueRoleText;
    public Image blueRoleImage;

    /// <summary>
    /// Avatar ids owned by the user, assigned only online by RoleDataHandler. currentRedFaceId and
    /// currentblueFaceId are positions in this list, not ids.
    /// </summary>
    List<int> haveInt;
    private int currentRedFaceId;
    private int currentblueFaceId;
    public AudioClip fanhuiAud;
    public Button[] btnFanhui;
    void Start()
    {
        // The scene load starts before any UI lookup. Because the coroutine is started by name,
        // renaming AsyncLoad without updating this string stops the preload.
        StartCoroutine("AsyncLoad");

        blue = transform.Find("Blue");
        red = transform.Find("Red");
        blueFace = blue.Find("touxiang");
        redFace = red.Find("touxiang");
        blueLeft = blue.Find("Left").GetComponent<Button>();
        redLeft = red.Find("Left").GetComponent<Button>();
        blueRight = blue.Find("Right").GetComponent<Button>();
        redRight = red.Find("Right").GetComponent<Button>();
        blueReady = blue.Find("Ready").GetComponent<Button>();
        redReady = red.Find("Ready").GetComponent<Button>();
        blueBlack = blue.Find("heise").GetComponent<Image>();
        redBlack = red.Find("heise").GetComponent<Image>();
        blueFaceSlider = blue.Find("FaceSlider");
        redFaceSlider = red.Find("FaceSlider");

        blueBlack.enabled = false;
        redBlack.enabled = false;

        // A disabled Button component does not raise onClick, so offline the cycle handlers never
        // run while haveInt is still unset.
        if (GlobleData.isOffLineMode)
        {
            redLeft.enabled = false;
            redRight.enabled = false;
            blueLeft.enabled = false;
            blueRight.enabled = false;
            redLeft.GetComponent<Image>().color = Color.gray;
            redRight.GetComponent<Image>().color = Color.gray;
            blueLeft.GetComponent<Image>().color = Color.gray;
            blueRight.GetComponent<Image>().color = Color.gray;
        }
        else
        {
            // Online only: builds the id-to-sprite and id-to-name maps and the owned id list used
            // by the arrow buttons.
            RoleDataHandler();
        }

        blueAName = blueFaceSlider.GetChild(0).Find("Text").GetComponent<Text>();
        blueBName = blueFaceSlider.GetChild(1).Find("Text").GetComponent<Text>();
        blueCName = blueFaceSlider.GetChild(2).Find("Text").GetComponent<Text>();
        blueDName = blueFaceSlider.GetChild(3).Find("Text").GetComponent<Text>();
        blueEName = blueFaceSlider.GetChild(4).Find("Text").GetComponent<Text>();
        blueFName = blueFaceSlider.GetChild(5).Find("Text").GetComponent<Text>();

        redAName = redFaceSlider.GetChild(0).Find("Text").GetComponent<Text>();
        redBName = redFaceSlider.GetChild(1).Find("Text").GetComponent<Text>();
        redCName = redFaceSlider.GetChild(2).Find("Text").GetComponent<Text>();
        redDName = redFaceSlider.GetChild(3).Find("Text").GetComponent<Text>();
        redEName = redFaceSlider.GetChild(4).Find("Text").GetComponent<Text>();
        redFName = redFaceSlider.GetChild(5).Find("Text").GetComponent<Text>();

        blueAFace = blueFaceSlider.GetChild(0).Find("touxiang (1)").GetComponent<Image>();
        blueBFace = blueFaceSlider.GetChild(1).Find("touxiang (1)").GetComponent<Image>();
        blueCFace = blueFaceSlider.GetChild(2).Find("touxiang (1)").GetComponent<Image>();
        blueDFace = blueFaceSlider.GetChild(3).Find("touxiang (1)").GetComponent<Image>();
        blueEFace = blueFaceSlider.GetChild(4).Find("touxiang (1)").GetComponent<Image>();
        blueFFace = blueFaceSlider.GetChild(5).Find("touxiang (1)").GetComponent<Image>();

        redAFace = redFaceSlider.GetChild(0).Find("touxiang (1)").GetComponent<Image>();
        redBFace = redFaceSlider.GetChild(1).Find("touxiang (1)").GetComponent<Image>();
        redCFace = redFaceSlider.GetChild(2).Find("touxiang (1)").GetComponent<Image>();
        redDFace = redFaceSlider.GetChild(3).Find("touxiang (1)").GetComponent<Image>();
        redEFace = redFaceSlider.GetChild(4).Find("touxiang (1)").GetComponent<Image>();
        redFFace = redFaceSlider.GetChild(5).Find("touxiang (1)").GetComponent<Image>();

        blueAName.text = GlobleData.GetName0();
        blueBName.text = GlobleData.GetName1();
        blueCName.text = GlobleData.GetName2();
        blueDName.text = GlobleData.GetName3();
        blueEName.text = GlobleData.GetName4();
        blueFName.text = GlobleData.GetName5();

        redAName.text = GlobleData.GetName0();
        redBName.text = GlobleData.GetName1();
        redCName.text = GlobleData.GetName2();
        redDName.text = GlobleData.GetName3();
        redEName.text = GlobleData.GetName4();
        redFName.text = GlobleData.GetName5();

        blueAFace.sprite = GlobleData.face_0_normal;
        blueBFace.sprite = GlobleData.face_1_normal;
        blueCFace.sprite = GlobleData.face_2_normal;
        blueDFace.sprite = GlobleData.face_3_normal;
        blueEFace.sprite = GlobleData.face_4_normal;
        blueFFace.sprite = GlobleData.face_5_normal;

        redAFace.sprite = GlobleData.face_0_normal;
        redBFace.sprite = GlobleData.face_1_normal;
        redCFace.sprite = GlobleData.face_2_normal;
        redDFace.sprite = GlobleData.face_3_normal;
        redEFace.sprite = GlobleData.face_4_normal;
        redFFace.sprite = GlobleData.face_5_normal;

        // This must run before InitPlayerCharacters, which indexes blueFaces and redFaces at 2 to
        // 5.
        for (int i = 0; i < blueFaces.Length; i++)
        {
            blueFaces[i] = blueFaceSlider.GetChild(i).gameObject;
            redFaces[i] = redFaceSlider.GetChild(i).gameObject;
        }

        blueReady.onClick.AddListener(BlueReady);
        redReady.onClick.AddListener(RedReady);
        blueLeft.onClick.AddListener(BlueLeft);
        redLeft.onClick.AddListener(RedLeft);
        blueRight.onClick.AddListener(BlueRight);
        redRight.onClick.AddListener(RedRight);

        // An exception from starting the music is swallowed so the rest of Start still runs.
        try
        {
            AudioManager.Instance.SelectBGM();
        }
        catch
        {

        }

        // Each visit to this screen starts both sides on Natural, whatever the previous match
        // chose.
        GlobleData.blueCharacter = Character.Natural;
        GlobleData.redCharacter = Character.Natural;

        InitPlayerCharacters();
        characterNumber = playerCharacters.Count;
        // Both first-player markers stay hidden until PlayerIsReady knows GlobleData.firstCamp.
        blueline.SetActive(false);
        redline.SetActive(false);

        SetBtnAudioClip();
    }

    /// <summary>
    /// 初始化玩家可选择的性格
    /// </summary>
    private void InitPlayerCharacters()
    {
        // Clearing first means a repeated call rebuilds the list instead of appending duplicates.
        playerCharacters.Clear();
        playerCharacters.Add(Character.Natural);
        playerCharacters.Add(Character.Yandere);
        // PlayerPrefs.GetInt returns 0 for a missing key, so slots C to F stay hidden until their
        // key is stored as exactly 1.
        if (PlayerPrefs.GetInt("C") == 1)
        {
            playerCharacters.Add(Character.Tsundere);
            blueFaces[2].SetActive(true);
            redFaces[2].SetActive(true);
        }
        else
        {
            blueFaces[2].SetActive(false);
            redFaces[2].SetActive(false);
        }
        if (PlayerPrefs.GetInt("D") == 1)
        {
            playerCharacters.Add(Character.Scheming);
            blueFaces[3].SetActive(true);
            redFaces[3].SetActive(true);
        }
        else
        {
            blueFaces[3].SetActive(false);
            redFaces[3].SetActive(false);
        }
        if (PlayerPrefs.GetInt("E") == 1)
        {
            playerCharacters.Add(Character.Reticence);
            blueFaces[4].SetActive(true);
            redFaces[4].SetActive(true);
        }
        else
        {
            blueFaces[4].SetActive(false);
            redFaces[4].SetActive(false);
        }
        if (PlayerPrefs.GetInt("F") == 1)
        {
            playerCharacters.Add(Character.Sister);
            blueFaces[5].SetActive(true);
            redFaces[5].SetActive(true);
        }
        else
        {
            blueFaces[5].SetActive(false);
            redFaces[5].SetActive(false);
        }
    }

    /// <summary>
    /// allowSceneActivation is false, so the load cannot finish and the yield keeps waiting until
    /// PlayerIsReady sets the flag to true.
    /// </summary>
    IEnumerator AsyncLoad()
    {
        ap = SceneManager.LoadSceneAsync("MainDouble");
        ap.allowSceneActivation = false;
        yield return ap;
    }

    public void BlueReady()
    {
        // Stops the ready button's spin and shows the "heise" image over the blue side to mark it
        // as locked in.
        blueReady.gameObject.GetComponent<RotateSelf>().StopRo();
        blueIsReady = true;
        blueBlack.enabled = true;
        try
        {
            AudioManager.Instance.PlayAudio(readyAud, 1);
        }
        catch
        {

        }
        // Only the side that presses second starts the start sequence, because only then are both
        // flags true.
        if (blueIsReady && redIsReady)
        {
            StartCoroutine(PlayerIsReady());
        }
    }

    public void RedReady()
    {
        // Same as BlueReady, for the red side.
        redReady.gameObject.GetComponent<RotateSelf>().StopRo();
        redIsReady = true;
        redBlack.enabled = true;
        try
        {
            AudioManager.Instance.PlayAudio(readyAud, 1);
        }
        catch
        {

        }
        if (blueIsReady && redIsReady)
        {
            StartCoroutine(PlayerIsReady());
        }
    }

    /// <summary>
    /// Runs after both sides are ready; the steps run in order and each wait finishes before the
    /// next begins.
    /// </summary>
    IEnumerator PlayerIsReady()
    {
        array.SetActive(true);

        // GlobleData.firstCamp is read only after rs.SelectFirst has finished, and the marker for
        // that camp is then shown.
        yield return StartCoroutine(rs.SelectFirst(GlobleData.firstCamp));
        if (GlobleData.firstCamp == Camp.Blue)
        {
            blueline.SetActive(true);
        }
        else
        {
            redline.SetActive(true);
        }

        // 0.6 s after the marker appears, the start animator is switched on; 0.5 s later the held
        // scene is allowed to activate.
        yield return new WaitForSeconds(.6f);

        startGame.enabled = true;

        yield return new WaitForSeconds(.5f);
        ap.allowSceneActivation = true;
    }

    /// <summary>
    /// Moves the blue choice one step left through haveInt, wrapping from the first entry to the
    /// last. Example: with haveInt [1001, 1003, 1006] and index 0, the index becomes 2, id 1006 is
    /// shown and blueCharacter becomes (Character)5.
    /// </summary>
    public void BlueLeft()
    {
        AudioManager.Instance.PlayAudio(leftRightAud, 1);

        #region
        if (currentblueFaceId == 0)
        {
            currentblueFaceId = haveInt.Count - 1;
        }
        else
        {
            currentblueFaceId--;
        }
        BlueReplaceFace(haveInt[currentblueFaceId]);
        // Subtracting 1001 maps ids 1001 to 1006 onto 0 to 5, the same order as the face_0 to
        // face_5 entries in RoleDataHandler.
        GlobleData.blueCharacter = (Character)(haveInt[currentblueFaceId] - 1001);
        #endregion
    }

    public void BlueRight()
    {
        AudioManager.Instance.PlayAudio(leftRightAud, 1);


        #region
        // Moves one step right, wrapping from the last entry back to 0. A single owned id keeps
        // the index at 0.
        if (currentblueFaceId < haveInt.Count - 1)
        {
            currentblueFaceId++;
        }
        else
        {
            currentblueFaceId = 0;
        }
        BlueReplaceFace(haveInt[currentblueFaceId]);
        GlobleData.blueCharacter = (Character)(haveInt[currentblueFaceId] - 1001);
        #endregion
    }

    public void RedLeft()
    {
        AudioManager.Instance.PlayAudio(leftRightAud, 1);


        #region
        // Red counterpart of BlueLeft, with its own index so the two sides cycle independently.
        if (currentRedFaceId == 0)
        {
            currentRedFaceId = haveInt.Count - 1;
        }
        else
        {
            currentRedFaceId--;
        }
        RedReplaceFace(haveInt[currentRedFaceId]);
        GlobleData.redCharacter = (Character)(haveInt[currentRedFaceId] - 1001);
        #endregion
    }

    public void RedRight()
    {
        AudioManager.Instance.PlayAudio(leftRightAud, 1);


        #region
        // Red counterpart of BlueRight.
        if (currentRedFaceId < haveInt.Count - 1)
        {
            currentRedFaceId++;
        }
        else
        {
            currentRedFaceId = 0;
        }
        RedReplaceFace(haveInt[currentRedFaceId]);
        GlobleData.redCharacter = (Character)(haveInt[currentRedFaceId] - 1001);
        #endregion
    }

    /// <summary>
    /// 收集角色的数据（图片，名字，id）
    /// </summary>
    public void RoleDataHandler()
    {
        #region
        // Maps ids 1001 to 1006 onto the six slot sprites and names. Dictionary.Add throws on a
        // key that is already present, so this must run only once per instance; Start calls it
        // once.
        haveRoleFace.Add(1001, GlobleData.face_0_normal);
        haveRoleFace.Add(1002, GlobleData.face_1_normal);
        haveRoleFace.Add(1003, GlobleData.face_2_normal);
        haveRoleFace.Add(1004, GlobleData.face_3_normal);
        haveRoleFace.Add(1005, GlobleData.face_4_normal);
        haveRoleFace.Add(1006, GlobleData.face_5_normal);
        haveRoleName.Add(1001, GlobleData.GetName0());
        haveRoleName.Add(1002, GlobleData.GetName1());
        haveRoleName.Add(1003, GlobleData.GetName2());
        haveRoleName.Add(1004, GlobleData.GetName3());
        haveRoleName.Add(1005, GlobleData.GetName4());
        haveRoleName.Add(1006, GlobleData.GetName5());
        #endregion
        // Copies the owned ids. Their order is the order the arrow buttons cycle through.
        haveInt = new List<int>(GlobleData.userData.avatars);
    }

    /// <summary>
    /// 更改红色方角色
    /// </summary>
    public void RedReplaceFace(int roleId)
    {
        // The dictionary indexer throws KeyNotFoundException for any id outside 1001 to 1006, so
        // roleId must come from that range.
        redRoleText.text = haveRoleName[roleId];
        redRoleImage.sprite = haveRoleFace[roleId];
    }

    /// <summary>
    /// 更改蓝色方角色
    /// </summary>
    public void BlueReplaceFace(int roleId)
    {
        blueRoleText.text = haveRoleName[roleId];
        blueRoleImage.sprite = haveRoleFace[roleId];
    }

    private void SetBtnAudioClip()
    {
        // Assigns the return-button sound only when an AudioManager exists.
        if (AudioManager.Instance != null)
            AudioManager.Instance.setBtnEffect.SetBtnAudioClip(btnFanhui, fanhuiAud);
    }

}
