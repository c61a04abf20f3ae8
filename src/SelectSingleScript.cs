/*
 * Runs the single-player character select screen: it preloads MainSingle with activation held
 * back, lets blue cycle through the role ids the user owns, and on Ready spins a random opponent
 * before fixing red and releasing the scene. The chosen characters reach the match through
 * GlobleData.blueCharacter and redCharacter. Start must run before Left or Right, since it fills
 * the tables those handlers index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectSingleScript : MonoBehaviour
{
    /// <summary>
    /// 按钮滑动距离
    /// </summary>
    public int distance;

    /// <summary>
    /// 选择角色的数量
    /// </summary>
    public int characterNumber;

    private List<Character> playerCharacters = new List<Character>();

    /// <summary>
    /// Opponent pool that the spin cycles through and from which the red character is drawn.
    /// </summary>
    private List<Character> computerCharacter = new List<Character>();

    private Transform blue, red;

    private Transform blueFace, redFace;

    private Button blueLeft, blueRight, blueReady;

    private Image blueBlack, redBlack;

    private Image redImage;

    private Text redName;

    private Transform blueFaceSlider, redFaceSlider;

    /// <summary>
    /// Handle to the preloaded MainSingle scene; setting allowSceneActivation true at the end of
    /// PlayerIsReady switches to it.
    /// </summary>
    private AsyncOperation ap;

    private Character selectCharacter;

    private GameObject[] blueFaces = new GameObject[6];

    private bool blueIsReady, redIsReady;

    public AudioClip readyAud, normalAud, selectAud, endSelectAud, fanhuiAud, leftRightAud;

    private Text blueAName, blueBName, blueCName, blueDName, blueEName, blueFName;

    private Image blueAFace, blueBFace, blueCFace, blueDFace, blueEFace, blueFFace;

    public Text blueRoleText;
    public Image blueRoleImage;
    public Button[] btnFanhui;
    /// <summary>
    /// Faces and names keyed by role id 1001..1006, filled in RoleDataHandler.
    /// </summary>
    private Dictionary<int, Sprite> haveRoleFace = new Dictionary<int, Sprite>();
    private Dictionary<int, string> haveRoleName = new Dictionary<int, string>();
    /// <summary>
    /// Owned role ids; currentblueFaceId is an index into this list, not a role id.
    /// </summary>
    private List<int> haveInt;
    private int currentblueFaceId;
    void Start()
    {
        // Restores normal time so the WaitForSeconds delays in PlayerIsReady elapse; with a
        // timeScale of 0 they would never finish.
        Time.timeScale = 1f;

        StartCoroutine("AsyncLoad");

        blue = transform.Find("Blue");
        red = transform.Find("Red");

        // Fixed child paths: a renamed child makes Find return null and the following calls throw.
        blueFace = blue.Find("touxiang");
        redFace = red.Find("touxiang");

        redImage = redFace.Find("touxiang (1)").GetComponent<Image>();
        redName = redFace.Find("Text (1)").GetComponent<Text>();

        blueLeft = blue.Find("Left").GetComponent<Button>();
        blueRight = blue.Find("Right").GetComponent<Button>();
        blueReady = blue.Find("Ready").GetComponent<Button>();

        blueBlack = blue.Find("heise").GetComponent<Image>();
        redBlack = red.Find("heise").GetComponent<Image>();

        blueFaceSlider = blue.Find("FaceSlider");
        redFaceSlider = red.Find("FaceSlider");

        blueBlack.enabled = false;
        redBlack.enabled = false;

        RoleDataHandler();

        SetBtnAudioClip();


        blueReady.onClick.AddListener(BlueReady);
        blueLeft.onClick.AddListener(BlueLeft);
        blueRight.onClick.AddListener(BlueRight);

        // Audio failures, including a missing AudioManager, are swallowed so the screen keeps
        // working.
        try
        {
            AudioManager.Instance.SelectBGM();
        }
        catch (System.Exception e)
        {

        }

        // Blue defaults to Natural; the first Left or Right click then moves from index 0 of
        // haveInt.
        selectCharacter = Character.Natural;

        InitPlayerCharacters();

        characterNumber = playerCharacters.Count;
		GlobleData.blueCharacter = Character.Natural;
    }

    /// <summary>
    /// Rebuilds both pools; the opponent list order Natural, Yandere, Tsundere, Scheming, Reticence
    /// is the order the spin shows.
    /// </summary>
    void InitPlayerCharacters()
    {
        playerCharacters.Clear();
        computerCharacter.Clear();

        playerCharacters.Add(Character.Natural);
        computerCharacter.Add(Character.Natural);

        playerCharacters.Add(Character.Yandere);
        computerCharacter.Add(Character.Yandere);

        computerCharacter.Add(Character.Tsundere);

        computerCharacter.Add(Character.Scheming);

        computerCharacter.Add(Character.Reticence);
    }

    IEnumerator AsyncLoad()
    {
        ap = SceneManager.LoadSceneAsync("MainSingle");
        // Held activation stops the load at 0.9 progress, so the yield below resumes only after
        // activation is allowed.
        ap.allowSceneActivation = false;

        yield return ap;
    }

    public void BlueReady()
    {
        PlayerPrefs.SetString("Resurrection", "false");
        blueIsReady = true;
        blueBlack.enabled = true;
        try
        {
            AudioManager.Instance.PlayAudio(readyAud);
        }
        catch (System.Exception e)
        {

        }

        StartCoroutine(PlayerIsReady(GlobleData.blueCharacter));
    }

    IEnumerator PlayerIsReady(Character playerCharacter)
    {
        blueReady.gameObject.GetComponent<RotateSelf>().StopRo();

        yield return 0;

        int index = 0;

        // The int overload excludes the upper bound, so the spin shows 6 to 14 portraits, 0.1 s
        // apart.
        int number = Random.Range(6, 15);

        for (int i = 0; i < number; i++)
        {
            switch (computerCharacter[index])
            {
                case Character.Natural:
                    redImage.sprite = GlobleData.face_0_normal;
                    redName.text = GlobleData.GetName0();
                    break;
                case Character.Tsundere:
                    redImage.sprite = GlobleData.face_2_normal;
                    redName.text = GlobleData.GetName2();
                    break;
                case Character.Yandere:
                    redImage.sprite = GlobleData.face_1_normal;
                    redName.text = GlobleData.GetName1();
                    break;
                case Character.Scheming:
                    redImage.sprite = GlobleData.face_3_normal;
                    redName.text = GlobleData.GetName3();

                    break;
                case Character.Reticence:
                    redImage.sprite = GlobleData.face_4_normal;
                    redName.text = GlobleData.GetName4();
                    break;
                case Character.Sister:
                    redImage.sprite = GlobleData.face_5_normal;
                    redName.text = GlobleData.GetName5();
                    break;
            }

            index++;

            // Wraps the index, e.g. with five entries the spin runs 0,1,2,3,4,0 and so on.
            if (index >= computerCharacter.Count)
            {
                index = 0;
            }
            try
            {
                AudioManager.Instance.PlayAudio(selectAud);
            }
            catch (System.Exception e)
            {

            }

            yield return new WaitForSeconds(0.1f);
        }

        // The final pick is drawn apart from where the spin stopped, so the portrait may change
        // once more.
        int r = Random.Range(0, computerCharacter.Count);
        // Same face and name mapping as the spin, but the pick is also stored in
        // GlobleData.redCharacter.
        switch (computerCharacter[r])
        {
            case Character.Natural:
                redImage.sprite = GlobleData.face_0_normal;
                redName.text = GlobleData.GetName0();
                GlobleData.redCharacter = Character.Natural;
                break;
            case Character.Tsundere:
                redImage.sprite = GlobleData.face_2_normal;
                redName.text = GlobleData.GetName2();
                GlobleData.redCharacter = Character.Tsundere;
                break;
            case Character.Yandere:
                redImage.sprite = GlobleData.face_1_normal;
                redName.text = GlobleData.GetName1();
                GlobleData.redCharacter = Character.Yandere;
                break;
            case Character.Scheming:
                redImage.sprite = GlobleData.face_3_normal;
                redName.text = GlobleData.GetName3();
                GlobleData.redCharacter = Character.Scheming;
                break;
            case Character.Reticence:
                redImage.sprite = GlobleData.face_4_normal;
                redName.text = GlobleData.GetName4();
                GlobleData.redCharacter = Character.Reticence;
                break;
            case Character.Sister:
                redImage.sprite = GlobleData.face_5_normal;
                redName.text = GlobleData.GetName5();
                GlobleData.redCharacter = Character.Sister;
                break;
        }
        try
        {
            AudioManager.Instance.PlayAudio(endSelectAud);

        }
        catch (System.Exception e)
        {

        }
        // One second to show the result, then the parent's Animator is enabled and given a second
        // before the scene activates.
        yield return new WaitForSeconds(1);

        transform.parent.GetComponent<Animator>().enabled = true;

        yield return new WaitForSeconds(1);

        ap.allowSceneActivation = true;
    }

    /// <summary>
    /// Steps backward through owned ids, wrapping from index 0 to the last; e.g. with ids [1001,
    /// 1003] at index 0 it moves to index 1, shows role 1003 and sets blueCharacter to value 2.
    /// </summary>
    public void BlueLeft()
    {
        AudioManager.Instance.PlayAudio(leftRightAud);
        if (currentblueFaceId == 0)
        {
            currentblueFaceId = haveInt.Count - 1;
        }
        else
        {
            currentblueFaceId--;
        }
        BlueReplaceFace(haveInt[currentblueFaceId]);
        GlobleData.blueCharacter = (Character)(haveInt[currentblueFaceId] - 1001);
    }

    /// <summary>
    /// Steps forward, wrapping from the last index to 0; the role id minus 1001 gives the Character
    /// value, so 1001 maps to 0.
    /// </summary>
    public void BlueRight()
    {
        AudioManager.Instance.PlayAudio(leftRightAud);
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
    }

    /// <summary>
    /// Pairs id 1001 + N with face_N and GetNameN; a second call on the same instance throws on the
    /// duplicate keys.
    /// </summary>
    public void RoleDataHandler()
    {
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

        // Copies the owned ids into a new list, so later changes to userData.avatars do not shift
        // these indices.
        haveInt = new List<int>(GlobleData.userData.avatars);
    }

    /// <summary>
    /// Throws KeyNotFoundException for an id outside 1001..1006.
    /// </summary>
    public void BlueReplaceFace(int roleId)
    {
        blueRoleText.text = haveRoleName[roleId];
        blueRoleImage.sprite = haveRoleFace[roleId];
    }
    /// <summary>
    /// Gives every back button in btnFanhui the back sound when an AudioManager exists.
    /// </summary>
    private void SetBtnAudioClip()
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.setBtnEffect.SetBtnAudioClip(btnFanhui, fanhuiAud);
        }
    }
}
