/*
 * Shows one side's character portrait, nickname and speech bubble. Start reads the side from camp,
 * prepares the RoleSpeak lines for the character in GlobleData, loads the name and shows the
 * normal face. Happy, Normal, Tsundere and Weep each set the camp's matching sprite, play the
 * speech sound only while JudgeGameIng returns true, and pass the same mood to RoleSpeak. Tsundere
 * alone switches back to Normal after four seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 角色管理
/// </summary>
public class RoleManager : MonoBehaviour, Role {

    /// <summary>
    /// Selects which side's data every method reads. A value other than Blue or Red leaves the
    /// sprite and name untouched.
    /// </summary>
    public Camp camp;
    string roleName;
    public SpriteRenderer headSp;
    //角色呢称 
    public Text nameTx;
    //自动说话管理
    public RoleSpeak speek;

	
    void Start ()
    {
        //根据不同的阵营初始化角色
        switch (camp)
        {
            case Camp.Blue:
                //初始化语音话句
                speek.Init(GlobleData.blueCharacter);
                //加载名字
                nameTx.text = NewGameManger.instance.GetGameData().blueRole.name;
                break;
            case Camp.Red:
                speek.Init(GlobleData.redCharacter);
                nameTx.text = NewGameManger.instance.GetGameData().redRole.name;
                break;
        }
        // Normal runs at startup, so the speech line and the sound play as soon as the scene
        // starts, provided the game is in progress.
        Normal();
	}

    /// <summary>
    /// 得分
    /// </summary>
    public void Happy()
    {
        switch (camp)
        {
            case Camp.Blue:
                headSp.sprite = NewGameManger.instance.GetGameData().blueRole.success;
                break;
            case Camp.Red:
                headSp.sprite = NewGameManger.instance.GetGameData().redRole.success;
                break;
        }
        //如果游戏没有结束
        if (NewGameManger.instance.JudgeGameIng())
        {
            NewGameManger.instance.PlaySound(NewGameManger.instance.speekAud, 1);
        }
        speek.Happy();
    }
    /// <summary>
    /// Parameterless callback used by DelayEvent.
    /// </summary>
    delegate void Event();

    /// <summary>
    /// Waits four seconds of scaled time before invoking the callback. Unity stops the coroutine if
    /// this object is deactivated first, and the callback then never runs.
    /// </summary>
    IEnumerator DelayEvent(Event et)
    {
        yield return new WaitForSeconds(4);
        et();
    }
    /// <summary>
    /// 普通
    /// </summary>
    public void Normal()
    {
        switch (camp)
        {
            case Camp.Blue:
                headSp.sprite = NewGameManger.instance.GetGameData().blueRole.normal;
                break;
            case Camp.Red:
                headSp.sprite = NewGameManger.instance.GetGameData().redRole.normal;
                break;
        }
        if (NewGameManger.instance.JudgeGameIng())
        {
            NewGameManger.instance.PlaySound(NewGameManger.instance.speekAud, 1);
        }
        speek.Normal();
    }

    /// <summary>
    /// 连击
    /// </summary>
    public void Tsundere()
    {
        switch (camp)
        {
            case Camp.Blue:
                headSp.sprite = NewGameManger.instance.GetGameData().blueRole.combo;
                break;
            case Camp.Red:
                headSp.sprite = NewGameManger.instance.GetGameData().redRole.combo;
                break;
        }
        if (NewGameManger.instance.JudgeGameIng())
        {
            NewGameManger.instance.PlaySound(NewGameManger.instance.speekAud, 1);
        }
        speek.Tsundere();
        // Each call starts its own timer. Two calls one second apart cause Normal to run twice,
        // four seconds after each call.
        StartCoroutine(DelayEvent(() => { Normal(); }));
    }

    /// <summary>
    /// 危险将败
    /// </summary>
    public void Weep()
    {
        switch (camp)
        {
            case Camp.Blue:
                headSp.sprite = NewGameManger.instance.GetGameData().blueRole.dangerous;
                break;
            case Camp.Red:
                headSp.sprite = NewGameManger.instance.GetGameData().redRole.dangerous;
                break;
        }
        if (NewGameManger.instance.JudgeGameIng())
        {
            NewGameManger.instance.PlaySound(NewGameManger.instance.speekAud, 1);
        }
        speek.Weep();
    }

    IEnumerator WeepEvent(Event et)
    {
        int roundNumber = NewGameManger.instance.currentRoundNumber;
        while (true)
        {
            if ((NewGameManger.instance.currentRoundNumber - roundNumber) >= 1 && NewGameManger.instance.GetGameState() != (int)GameStateId.GAME_END)
            {
                Normal();
            }
            yield return new WaitForSeconds(1);
        }
    }
}
