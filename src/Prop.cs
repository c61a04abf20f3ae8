/*
 * Base for field items that balls trigger through OnProp and that expire with rounds. Start
 * registers each item for round-end callbacks and faces it by whose turn it is. In single mode it
 * also subscribes the item to RedBlockEvent, so the item steps down one unit per event. An item is
 * destroyed after two round ends if it is single-round or the game is in double mode, or once it
 * steps down to y -3.9 or lower.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 道具抽象类,包括两个功能，一个是向下移动，一个是被碰撞
/// </summary>
public abstract class Prop : MonoBehaviour, IPropHandler, IOverRound
{
    /// <summary>
    /// 是否是网络游戏
    /// </summary>
    public bool isNetWork;
    public GameObject hitEff;
    public AudioClip getAudio;
    public bool isSingleRound = false;
    /// <summary>
    /// Round ends counted so far.
    /// </summary>
    int time = 0;
    public abstract void OnProp(GameObject obj);
    private void Start()
    {
        GameManger.instance.overRoundListener.Add(this);
        if (GameManger.instance.gamemode == GameMode.Single)
        {
            GameManger.instance.RedBlockEvent += MoveDown;
        }
        if (GameManger.instance.state == GameManger.GameState.BlueBullet)
        {
            RotateToBlue();
        }
        else if (GameManger.instance.state == GameManger.GameState.RedBullet)
        {
            RotateToRed();
        }
    }
    public void OnOverRound()
    {
        //道具计算双方一回合
        if (isSingleRound)
        {
            time++;
            if (time >= 2)
            {
                // Unsubscribing before Destroy keeps RedBlockEvent from calling a destroyed item.
                GameManger.instance.RedBlockEvent -= MoveDown;
                try
                {
                    Destroy(this.gameObject);
                }
                catch
                {

                }
            }
        }
        else if(GameManger.instance.gamemode == GameMode.Double)
        {
            time++;
            if (time >= 2)
            {
                GameManger.instance.RedBlockEvent -= MoveDown;
                try
                {
                    Destroy(this.gameObject);
                }
                catch
                {

                }
            }
        }
        
    }
    /// <summary>
    /// 向下移动
    /// </summary>
    public void MoveDown()
    {
        StartCoroutine(Move(Vector2.down));
    }
    public IEnumerator Move(Vector2 dir)
    {
        // Ten frames of 0.1 units move the item one unit. Example: from y -3.2 it ends at -4.2 and
        // is destroyed.
        for (int i = 0; i < 10; i++)
        {
            try
            {
                transform.position += (Vector3)dir * 0.1f;
            }
            catch
            {

            }
                yield return 0;
        }
        if(transform.position.y <= -3.9)
        {
            GameManger.instance.RedBlockEvent -= MoveDown;
            try
            {
                Destroy(gameObject);
            }catch
            {

            }

        }
    }
    private void RotateToBlue()
    {
        // Networked items keep their rotation.
        if (isNetWork == true)
        {
            return;
        }
        try
        {
            transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }
        catch
        {
        }
    }
    private void RotateToRed()
    {
        if (isNetWork == true)
        {
            return;
        }
        try
        {
            transform.localEulerAngles = new Vector3(0f,0f, -180f);
        }
        catch
        {
        }
    }
}
