/*
 * Drives the speech mood of the blue and red soldiers by keeping one mood per side and invoking
 * that side's delegate when the mood changes; SpeakManager components subscribe to these
 * delegates. Moods change through combo counts fed to Comboing, through a physics scan repeated
 * every 0.2 seconds in TestEmotion, and through delay and fall-back coroutines. In single-player
 * mode the scan skips red, and several of red's moods instead follow blue's changes one second
 * later. Guards at the top of each On method drop repeated or outranked transitions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class StaticData
{
    public const float setPosXAsis=4.4f;
    public const float xAsis = 5;
}

public enum Camp
{
    Blue,
    Red
}


public delegate void ISpeakEventHandler();

/// <summary>
/// 游戏内红色蓝色兵自动说话控制器
/// </summary>
public class SpeakController : MonoBehaviour, IOverRound
{
    /// <summary>
    /// Only the first instance to wake sets this; any later instance leaves it unchanged.
    /// </summary>
    public static SpeakController instance;
    enum BlueState { None,NormalBlue, ComboBlue, DangerousBlue, SuccessBlue }
    enum RedState { None, NormalRed, ComboRed,DangerousRed,SuccessRed }
    private BlueState blueState;
    private RedState redState;

    /// <summary>
    /// Number of Comboing calls one side needs to trigger its combo mood; with 0 or 1, every call
    /// triggers it, because the count is incremented before the comparison.
    /// </summary>
    public int combo;
    private int blueCombo;
    private int redCombo;
    /// <summary>
    /// These delegates are invoked without a null check, so each needs at least one subscriber
    /// before its On method runs.
    /// </summary>
    public ISpeakEventHandler NormalBlue;
    public ISpeakEventHandler ComboBlue;
    public ISpeakEventHandler DangerousBlue;
    public ISpeakEventHandler SuccessBlue;

    public ISpeakEventHandler NormalRed;
    public ISpeakEventHandler ComboRed;
    public ISpeakEventHandler DangerousRed;
    public ISpeakEventHandler SuccessRed;

    SpeakController() { }

    private void Awake()
    {
        if(instance==null)
        {
            instance = this;
        }
    }

    public void OnNormalBlue()
    {
        // Once the game is over, Normal is suppressed; Success also blocks a return to Normal for
        // blue.
        if (GameManger.instance.isOver) return;
        if (blueState == BlueState.NormalBlue || blueState == BlueState.SuccessBlue) return;
        blueState = BlueState.NormalBlue;
        NormalBlue();
        if (GameManger.instance.gamemode == GameMode.Single)
        {
            // Red mirrors blue's return to normal one second later, unless red is already normal
            // by then.
            StartCoroutine(DelayNormal());
        }
    }
    IEnumerator DelayNormal()
    {
        yield return new WaitForSeconds(1);
        if (redState == RedState.NormalRed) yield break;
        OnNormalRed();
    }

    public void OnComboBlue()
    {
        // Combo is ignored while already in combo or while dangerous, so danger outranks a combo.
        if (blueState == BlueState.ComboBlue || blueState == BlueState.DangerousBlue) return;
        // After 5 seconds, ComboBackBlue returns blue to normal unless blue has moved to dangerous
        // or success in the meantime.
        StartCoroutine(ComboBackBlue());
        blueState = BlueState.ComboBlue;
        ComboBlue();
    }
    public void OnDangerousBlue()
    {
        if (blueState == BlueState.DangerousBlue || blueState == BlueState.SuccessBlue) return;
        blueState = BlueState.DangerousBlue;
        DangerousBlue();
        if (GameManger.instance.gamemode == GameMode.Single)
        {
            // When blue becomes dangerous in single-player mode, red declares success one second
            // later with no further check.
            StartCoroutine(DelaySuccess());
        }

    }
    IEnumerator DelaySuccess()
    {
        yield return new WaitForSeconds(1);
        OnSuccessRed();
    }

    public void OnSuccessBlue()
    {
        if (blueState == BlueState.SuccessBlue) return;
        blueState = BlueState.SuccessBlue;
        SuccessBlue();
    }
    //红兵
    public void OnNormalRed()
    {
        if (GameManger.instance.isOver) return;
        // Outside single-player mode, a repeated Normal or a Normal after Success is ignored; in
        // single-player mode every call fires NormalRed again, even from Success.
        if(GameManger.instance.gamemode != GameMode.Single)
        {
            if (redState == RedState.NormalRed || redState == RedState.SuccessRed) return;
        }
        redState = RedState.NormalRed;
        NormalRed();
    }
    public void OnComboRed()
    {
        // Danger outranks a combo here as well; ComboBackRed later restores normal unless red has
        // become dangerous or successful.
        if (redState == RedState.ComboRed || redState == RedState.DangerousRed) return;
        StartCoroutine(ComboBackRed());
        redState = RedState.ComboRed;
        ComboRed();
    }
    public void OnDangerousRed()
    {
        if (redState == RedState.DangerousRed || redState== RedState.SuccessRed) return;
        redState = RedState.DangerousRed;
        DangerousRed();
    }
    public void OnSuccessRed()
    {
        if (redState == RedState.SuccessRed ) return;
        redState = RedState.SuccessRed;
        SuccessRed();
    }

    //连击
    public void Comboing(Camp camp)
    {
        if(camp==Camp.Blue)
        {
            blueCombo++;
            if(blueCombo>=combo)
            {
                blueCombo = 0;
                OnComboBlue();
                if (GameManger.instance.gamemode == GameMode.Single)
                {
                    // In single-player mode a blue combo puts red into danger one second later.
                    StartCoroutine(DelayDangerous());
                }
            }
        }
        else
        {
            redCombo++;
            if (redCombo >= combo)
            {
                redCombo = 0;
                OnComboRed();
            }
        }
    }
     IEnumerator DelayDangerous()
    {
        yield return new WaitForSeconds(1);
        OnDangerousRed();
    }

    /// <summary>
    /// Registered with GameManger.instance.overRoundListener in Start; it clears only the combo
    /// counters and leaves both moods unchanged.
    /// </summary>
    public void OnOverRound()
    {
        redCombo = 0;
        blueCombo = 0;
    }

   
    void Start () {
        GameManger.instance.overRoundListener.Add(this);
        // Invoke and InvokeRepeating find methods by name, so renaming OnNormalBlue, OnNormalRed
        // or TestEmotion breaks these calls without a compile error. Both sides start at normal
        // after 0.1 seconds, and the scan starts after 1 second.
        Invoke("OnNormalBlue",0.1f);
        Invoke("OnNormalRed",0.1f);
        InvokeRepeating("TestEmotion",1,.2f);
	}
    /// <summary>
    /// Each side is tested with a band centred at y=3 for red and y=-3 for blue, looking for enemy
    /// blocks. Danger is entered through a thin 10 by 0.5 box and left only when a taller 10 by 0.9
    /// box at the same centre is clear, so the mood does not switch back while a block is still
    /// near the edge.
    /// </summary>
    void TestEmotion()
    {
        // Any exception ends the current scan silently; the next repeat, 0.2 seconds later, tries
        // again.
        try
        {
            //检测红兵
            if (GameManger.instance.gamemode != GameMode.Single)
            {
                //如果不是单人模式 需要检测一下红兵的危险和成功
                if (redState != RedState.SuccessRed)
                {
                    //出现危险
                    Collider2D[] ce = Physics2D.OverlapBoxAll(new Vector2(0, 3), new Vector2(10f, .5f), 0);
                    for (int i = 0; i < ce.Length; i++)
                    {
                        if (ce[i].tag == "Block" && ce[i].GetComponent<Block>().camp == Camp.Blue)
                        {
                            OnDangerousRed();
                            break;
                        }
                    }

                }
                // This runs right after the danger test in the same pass; a block caught by the
                // thin box also lies inside the taller one, so a state just set to dangerous is
                // not undone here.
                if (redState == RedState.DangerousRed)
                {
                    bool b = false;
                    Collider2D[] ce = Physics2D.OverlapBoxAll(new Vector2(0, 3), new Vector2(10f, .9f), 0);
                    for (int i = 0; i < ce.Length; i++)
                    {
                        if (ce[i].tag == "Block" && ce[i].GetComponent<Block>().camp == Camp.Blue)
                        {
                            b = true;
                            break;

                        }
                    }
                    // When no blue block remains in the wider band, red goes back to normal.
                    if (!b) OnNormalRed();
                }

            }

            //开始检测蓝兵
            if (blueState != BlueState.SuccessBlue)
            {
                //出现危险
                Collider2D[] ce = Physics2D.OverlapBoxAll(new Vector2(0, -3), new Vector2(10f, .5f), 0);
                for (int i = 0; i < ce.Length; i++)
                {
                    if (ce[i].tag == "Block")
                    {
                        //判断可能出现的空指针异常
                        try {
                            if (ce[i].GetComponent<Block>().camp == Camp.Red)
                            {
                                OnDangerousBlue();
                                break;
                            }
                        }catch { }
                        
                    }
                }
            }
            if (blueState == BlueState.DangerousBlue)
            {
                bool b = false;
                Collider2D[] ce = Physics2D.OverlapBoxAll(new Vector2(0, -3), new Vector2(10f, .9f), 0);
                for (int i = 0; i < ce.Length; i++)
                {
                    if (ce[i].tag == "Block" && ce[i].GetComponent<Block>().camp == Camp.Red)
                    {
                        b = true;
                        break;

                    }
                }
                // When no red block remains in the wider band, blue goes back to normal, subject
                // to OnNormalBlue's own guards.
                if (!b) OnNormalBlue();
            }
        }
        catch 
        {
            //出现蓝场上的兵突然死亡就会报空指针
        }
    }
    IEnumerator ComboBackRed()
    {
        yield return new WaitForSeconds(5);
        // Danger and success outrank the 5-second fall-back from combo.
        if (redState == RedState.DangerousRed || redState == RedState.SuccessRed) yield break;
        OnNormalRed();
    }
    IEnumerator ComboBackBlue()
    {
        yield return new WaitForSeconds(5);
        if (blueState == BlueState.DangerousBlue || blueState == BlueState.SuccessBlue) yield break;
        OnNormalBlue();
    }
}
