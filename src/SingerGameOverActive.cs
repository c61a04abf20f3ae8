/*
 * Shows the end screen of a single-player endless run, with an optional reward progress line for
 * the daily score. Offline, Start plays the game-over animation at once. Online, it shows juhuaObj
 * and registers for "get_endlessbenefit_rsp"; the registration is removed in OnDestroy.
 * EveryDayActive takes a SingleData, counts the score up and runs ActiveEvent. ActiveEvent moves
 * the line up to the score's share of fourState, marks reward points that were reached, and sends
 * a "get_endlessbenefit_req" for each one the player opens by touching. It then hides the panel
 * and plays the game-over animation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class SingerGameOverActive : MonoBehaviour, IRecieveFromServer
{
    public GameObject activeObj;
    public GameObject juhuaObj;
    public GameObject getGoldObj;
    public Text goldText;

    public Animator showEndUi;
    public Animator showLine;
    /// <summary>
    /// Score thresholds in ascending order; fourState is the top one and the divisor for all
    /// progress positions.
    /// </summary>
    public int oneStage;//进度条第一个点
    public int twoStage;
    public int threeStage;
    public int fourState;

    /// <summary>
    /// One animator per reward point, indexed like benefitState and like the positions from
    /// GoldPos.
    /// </summary>
    public List<Animator> getGlod = new List<Animator>();
    public Image head;
    public Text num;

    public void OnRecieve(string funcbody)
    {

    }
    void Start()
    {
        if (!GlobleData.isOffLineMode)
        {
            juhuaObj.SetActive(true);
            if (activeObj.activeSelf)
            {
                activeObj.SetActive(false);
            }
            NetManager.instance.RegisterFromServer(this, "get_endlessbenefit_rsp");

        }
        else
        {
            if (activeObj.activeSelf)
            {
                activeObj.SetActive(false);
            }
            showEndUi.Play("wujin_gameover_donghua");
        }

        string characterName = null; Sprite normal = null; Sprite combo = null; Sprite dangerous = null; Sprite success = null;

        // Only the blue camp's normal sprite is used here, as the player portrait.
        GlobleData.GetCharacter(Camp.Blue, ref characterName, ref normal, ref combo, ref dangerous, ref success);

        head.sprite = normal;

    }
    void OnDestroy()
    {
        if (!GlobleData.isOffLineMode)
        {
            NetManager.instance.UnRegisterFromServer(this, "get_endlessbenefit_rsp");
        }
    }
    void Update()
    {
    }
    public void EveryDayActive(SingleData data)
    {
        juhuaObj.SetActive(false);
        if (!activeObj.activeSelf)
        {
            activeObj.SetActive(true);
        }
        StartCoroutine(ActiveEvent(data));
        StartCoroutine(AddNumber(data.score));
    }
    /// <summary>
    /// Counts up by 10 per frame, then shows the exact value. Example: 25 shows 0, 10, 20, then 25.
    /// A negative score skips the loop and shows the score directly.
    /// </summary>
    IEnumerator AddNumber(int nb)
    {
        int number = 10;
        for (int i = 0; i <= nb; i += number)
        {
            num.text = "" + i;
            yield return null;
        }
        num.text = "" + nb;
        yield return null;
    }
    IEnumerator ActiveEvent(SingleData data)
    {
        // Line length as a fraction of fourState, clamped to 0 to 1. It stays 0 when
        // todayEndlessScore is 0. Example: score 3000 with fourState 4000 gives 0.75.
        float totalTime = 0;
        if (data.todayEndlessScore != 0)
        {
            totalTime = Mathf.Clamp01((float)data.score / fourState);
        }

        List<float> pos = GoldPos();

        if (JudgeClick(data))
        {
            yield return new WaitForSeconds(1);
            showLine.Play("line_move_001");
            yield return new WaitForSeconds(.01f);
            List<Animator> reachedGolds = new List<Animator>();
            List<int> discardNumber = new List<int>();
            int p = 0;
            while (true)
            {
                float nowTime = showLine.GetCurrentAnimatorStateInfo(0).normalizedTime;
                // Each time the line's normalized time passes the next reward position, p moves
                // on. Points whose benefitState is 1 play their animation and are recorded, both
                // as animators and as stage indices.
                if (pos[p] <= nowTime && !discardNumber.Contains(p))
                {
                    if (data.benefitState[p] == 1)
                    {
                        getGlod[p].Play("gold_scale_change_001");
                        discardNumber.Add(p);
                        reachedGolds.Add(getGlod[p]);
                    }
                    p++;
                }

                if (nowTime >= totalTime)
                {
                    break;
                }
                yield return null;
            }

            // Touch loop. A touch while the gold panel is hidden opens the next reached reward,
            // sends its threshold and shows the panel. The next touch hides the panel. A touch
            // after the last reward has been opened and its panel closed ends the loop. The 0.5 s
            // wait keeps a held finger from counting as many touches.
            showLine.enabled = false;
            int number = 0;
            while (true)
            {
                if (IsClick())
                {
                    if (!getGoldObj.activeSelf)
                    {
                        if (number > reachedGolds.Count - 1)
                        {
                            break;
                        }
                        reachedGolds[number].Play("line_move_gold_open_001");
                        int stageNumber = discardNumber[number];
                        int benefitScore = 0;
                        switch (stageNumber)
                        {
                            case 0:
                                benefitScore = oneStage;
                                goldText.text = "1000";
                                break;
                            case 1:
                                benefitScore = twoStage;
                                goldText.text = "1500";
                                break;
                            case 2:
                                benefitScore = threeStage;
                                goldText.text = "2000";
                                break;
                            case 3:
                                benefitScore = fourState;
                                goldText.text = "3000";
                                break;
                            default:
                                break;
                        }
                        JsonData jd = new JsonData();
                        jd["benefitScore"] = benefitScore;
                        NetManager.instance.SocketSend("get_endlessbenefit_req", jd);
                        number++;
                        getGoldObj.SetActive(true);
                    }
                    else
                    {
                        getGoldObj.SetActive(false);
                    }
                    yield return new WaitForSeconds(.5f);
                }
                yield return null;
            }

            yield return new WaitForSeconds(1);
        }
        else
        {
            // With no reward to open, the line still animates to the score, and the next touch
            // closes the panel.
            if (totalTime != 0)
            {
                showLine.Play("line_move_001");
                yield return new WaitForSeconds(.01f);
                while (true)
                {
                    float nowTime = showLine.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    if (nowTime >= totalTime)
                    {
                        break;
                    }
                    yield return null;
                }
                showLine.enabled = false;
            }

            while (true)
            {
                if (IsClick())
                {
                    break;
                }
                yield return null;
            }
        }
        activeObj.SetActive(false);
        showEndUi.Play("wujin_gameover_donghua");
    }
    /// <summary>
    /// Works out the stage from todayEndlessScore and shows only the reward points whose
    /// benefitState is 1. It returns true if any shown point lies within the stage reached.
    /// Example: thresholds 1000, 1500 and 2000 with a score of 1600 give stage 2, so indices 0 and
    /// 1 count. Below oneStage the stage is 0 and nothing is counted or toggled.
    /// </summary>
    public bool JudgeClick(SingleData data)
    {
        int stage = 0;
        if (oneStage <= data.todayEndlessScore && data.todayEndlessScore < twoStage)
        {
            stage = 1;
        }
        else if (twoStage <= data.todayEndlessScore && data.todayEndlessScore < threeStage)
        {
            stage = 2;
        }
        else if (threeStage <= data.todayEndlessScore && data.todayEndlessScore < fourState)
        {
            stage = 3;
        }
        else if (data.todayEndlessScore >= fourState)
        {
            stage = 4;
        }

        int number = 0;
        if (stage != 0)
        {
            for (int i = 0; i < data.benefitState.Count; i++)
            {
                if (data.benefitState[i] == 1)
                {
                    if (i <= stage - 1)
                    {
                        number += 1;
                    }
                    getGlod[i].gameObject.SetActive(true);
                }
                else
                {
                    getGlod[i].gameObject.SetActive(false);
                }
            }
        }

        if (number > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Positions of the four reward points along the line, each a threshold divided by fourState,
    /// so the last one is always 1.
    /// </summary>
    public List<float> GoldPos()
    {
        List<float> list = new List<float>();
        list.Add((float)oneStage / (float)fourState);
        list.Add((float)twoStage / (float)fourState);
        list.Add((float)threeStage / (float)fourState);
        list.Add((float)fourState / (float)fourState);
        return list;
    }
    public bool IsClick()
    {
        // Only the first touch is checked. It counts on every frame it is down, not only the frame
        // it begins, and mouse input is not considered.
        if (Input.touchCount > 0)
        {
            Touch t = Input.touches[0];
            if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
            {
                return true;
            }
        }
        return false;
    }
}
