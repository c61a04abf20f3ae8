/*
 * Controls one tutorial soldier. SetSetting gives it a camp, hp, sprites and a physics layer.
 * Forward sets a target one unit ahead (up for blue, down for red), clears isDone and calls Spy to
 * fight any enemy directly ahead. FixedUpdate moves the soldier until it arrives, then CheckPos
 * reacts to the row reached and CheckItself restores its sprites. BeAttacked and Treatment change
 * hp by one and show the damaged head for 0.5 seconds, which Update then reverts. Die removes the
 * soldier from its camp list in NoviceGuidanceManager and hands it back for recycling.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Brinofen;

public class NoviceGuidanceSolder : MonoBehaviour
{
    public MxCamp id;
    public Sprite nmHead;
    public Sprite dgHead;
    public Sprite nmBg;
    public Sprite maxBg;
    public SpriteRenderer headPortrait;
    public SpriteRenderer brackgroud;
    public int hp;
    public int maxHp;
    public Text textHp;
    public Animator ani;

    private Vector3 targetPos;//移动的目标

    /// <summary>
    /// Seconds left until the damaged head returns to normal; set to 0.5 by BeAttacked and
    /// Treatment and counted down in Update.
    /// </summary>
    private float time;//头像状态切换到正常的时间 已经播放攻击动画的时间

    private Vector3 currentPos;//当前位置
    /// <summary>
    /// True when no move is under way. Forward clears it, Move and Die set it again, and MoveDone
    /// reports it.
    /// </summary>
    private bool isDone=true;

    public int GetId()
    {
        return (int)id;
    }

    public GameObject GetObj()
    {
        return gameObject;
    }

    public void GetHp(ref int h,ref int mh)
    {
        h = hp;
        mh = maxHp;
    }

    /// <summary>
    /// 重设小兵属性
    /// </summary>
    /// <param name="hp"></param>
    /// <param name="maxHp"></param>
    public void Reset(int hp, int maxHp)
    {
        this.hp = hp;
        this.maxHp = maxHp;
        // Only the text is refreshed; the background sprite keeps its current state until
        // CheckItself runs.
        textHp.text = string.Empty + hp;
    }

    /// <summary>
    /// 设置小兵基础属性
    /// </summary>
    public void SetSetting(MxCamp id, int maxHp, int hp, Sprite nmHead, Sprite dgHead, Sprite nmBg, Sprite maxBg, string layer)
    {
        // The layer decides which enemy raycast in Spy can find this soldier: blue soldiers search
        // RedBulletCollider and red ones search BlueBulletCollider.
        gameObject.layer = LayerMask.NameToLayer(layer);
        this.id = id;
        this.maxHp = maxHp;
        this.hp = hp;
        this.nmHead = nmHead;
        this.dgHead = dgHead;
        this.nmBg = nmBg;
        this.maxBg = maxBg;
        headPortrait.sprite = nmHead;
        brackgroud.sprite = nmBg;
        textHp.text = string.Empty + hp;
        switch (id)
        {
            case MxCamp.CAMP_BLUE:
                textHp.GetComponent<Outline>().effectColor = new Color(0.28f, 0.82f, 1, 1);
                break;
            case MxCamp.CAMP_RED:
                textHp.GetComponent<Outline>().effectColor = new Color(1, 0.51f, 0.51f, 1);
                break;
            default:
                break;
        }


    }

    void Update()
    {

        if (time > 0)
        {
            time -= Time.deltaTime;
            if (time <= 0)
            {
                //设置为原来
                headPortrait.sprite = nmHead;
            }
        }

    }

    void FixedUpdate()
    {
        Move();
    }

 
    void OnEnable()
    {
        // Each enable records the position and resets the head and background to match the current
        // hp.
        currentPos = transform.position;
        CheckItself();
    }

    //加血
    public void PlusBlood(int nb)
    {
        // Not limited by maxHp.
        hp += nb;
        textHp.text = string.Empty + hp;
    }

    public Vector3 GetPos()
    {
        return gameObject.transform.position;
    }

  

    /// <summary>
    /// 造成伤害
    /// </summary>
    public void BeAttacked()
    {
        ani.SetTrigger("onHit");
        // Hp above zero loses one point, shows the -1 effect and reaches Die at 0 (hp 1 becomes
        // 0). A soldier already at 0 dies straight away without the effect.
        if (hp > 0)
        {
            NoviceGuidanceManager.instance.PlaySound(NoviceGuidanceManager.instance.normalAud, 1);
            NoviceGuidanceManager.instance.RecoveryPrefab(NoviceGuidanceManager.instance.InstantiationPrefab("PF_-1", transform.position, Quaternion.identity).transform, 0.5f);
            hp--;
            headPortrait.sprite = dgHead;
            // Any hp below the maximum switches back from the full-health background.
            if (hp < maxHp)
            {
                brackgroud.sprite = nmBg;
            }
            if (hp > 0)
            {
                textHp.text = string.Empty + hp;
            }
            else
            {
                Die();
            }
        }
        else
        {
            Die();
        }
        time = 0.5f;
    }

    /// <summary>
    /// 治疗
    /// </summary>
    public void Treatment()
    {
        ani.SetTrigger("onHit");
        headPortrait.sprite = dgHead;
        // Healing stops at maxHp: below it hp rises by one; at or above it only the full-health
        // sound, the +0 effect and the full background appear.
        if (hp < maxHp)
        {
            NoviceGuidanceManager.instance.PlaySound(NoviceGuidanceManager.instance.normalAud, 1);
            NoviceGuidanceManager.instance.RecoveryPrefab(NoviceGuidanceManager.instance.InstantiationPrefab("PF_+1", transform.position, Quaternion.identity).transform, 0.5f);
            hp++;
            textHp.text = string.Empty + hp;
        }
        else
        {
            NoviceGuidanceManager.instance.PlaySound(NoviceGuidanceManager.instance.manxueAud, 1);
            NoviceGuidanceManager.instance.RecoveryPrefab(NoviceGuidanceManager.instance.InstantiationPrefab("PF_+0", transform.position, Quaternion.identity).transform, 0.5f);
            brackgroud.sprite = maxBg;
        }
        time = 0.5f;
    }

    /// <summary>
    /// 设置正常状态
    /// </summary>
    public void CheckItself()
    {
        headPortrait.sprite = nmHead;
        // The full-health background is used only when hp exactly equals maxHp.
        if (hp == maxHp)
        {
            brackgroud.sprite = maxBg;
        }
        else
        {
            brackgroud.sprite = nmBg;
        }
    }

    //死亡
    public void Die()
    {
        // Marks the move as finished, so a soldier killed while moving reports MoveDone as true.
        if (isDone == false)
        {
            isDone = true;
        }
        NoviceGuidanceManager.instance.PlaySound(NoviceGuidanceManager.instance.aud, 1);
        switch (id)
        {
            case MxCamp.CAMP_BLUE:
                NoviceGuidanceManager.instance.RecoveryPrefab(NoviceGuidanceManager.instance.InstantiationPrefab("xiaobing_posui_lan", transform.position, Quaternion.identity).transform, 0.5f);
                NoviceGuidanceManager.instance.listBlue.Remove(this);
                break;
            case MxCamp.CAMP_RED:
                NoviceGuidanceManager.instance.RecoveryPrefab(NoviceGuidanceManager.instance.InstantiationPrefab("xiaobing_posui_hong", transform.position, Quaternion.identity).transform, 0.5f);
                NoviceGuidanceManager.instance.listRed.Remove(this);
                break;
            default:
                break;
        }
        // The soldier's own object goes back through RecoveryPrefab after its break effect is
        // spawned.
        NoviceGuidanceManager.instance.RecoveryPrefab(transform);
    }

    /// <summary>
    /// 前进
    /// </summary>
    public void Forward()
    {
        switch (id)
        {
            case MxCamp.CAMP_BLUE:
                targetPos = new Vector3(transform.position.x, transform.position.y + 1, 0);
                break;
            case MxCamp.CAMP_RED:
                targetPos = new Vector3(transform.position.x, transform.position.y - 1, 0);
                break;
            default:
                break;
        }
        isDone = false;
        Spy();
    }

    /// <summary>
    /// 判断移动是否结束
    /// </summary>
    /// <returns></returns>
    public bool MoveDone()
    {
        return isDone;
    }

    /// <summary>
    /// 移动
    /// </summary>
    void Move()
    {
        if (isDone)
        {
            return;
        }
        // Steps at 5 units per second. Because MoveTowards lands exactly on the target, the
        // equality test succeeds on arrival.
        transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * 5);
        if (transform.position == targetPos)
        {
            transform.position = targetPos;
            currentPos = targetPos;
            CheckPos();
            CheckItself();
            isDone = true;
        }
    }

    //侦查周围小兵，吃掉或者被吃掉
    public void Spy()
    {
        // Casts a ray of length 1 from the soldier along its facing (transform.up for blue,
        // -transform.up for red) against the enemy layer. The soldier with less hp dies and the
        // winner gains its hp: with 5 against 3 this soldier rises to 8 and the other dies, while
        // equal hp kills both.
        LayerMask mask = (LayerMask)LayerMask.NameToLayer("");
        Vector3 p = Vector3.zero;
        switch (id)
        {
            case MxCamp.CAMP_BLUE:
                mask = (LayerMask)LayerMask.NameToLayer("RedBulletCollider");
                p = transform.up;
                break;
            case MxCamp.CAMP_RED:
                mask = (LayerMask)LayerMask.NameToLayer("BlueBulletCollider");
                p = -transform.up;
                break;
            default:
                break;
        }
        // NameToLayer gives a layer index, so 1 << mask turns it into the one-bit mask
        // Physics2D.Raycast expects.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, p, 1, 1 << mask);

        GameObject obj = null;

        if (hit)
        {
            obj = hit.collider.gameObject;
        }
        if (obj != null)
        {
            NoviceGuidanceSolder pzi = obj.GetComponent<NoviceGuidanceSolder>();
            if (pzi.hp < hp)
            {
                PlusBlood(pzi.hp);
                pzi.Die();
            }
            else if (pzi.hp > hp)
            {
                pzi.PlusBlood(hp);
                Die();
            }
            else if (pzi.hp == hp)
            {
                pzi.Die();
                Die();
            }
        }
    }
    /// <summary>
    /// 转向蓝方
    /// </summary>
    public void RotateToBlue()
    {
        transform.localEulerAngles = new Vector3(0, 0, 0);
    }
    /// <summary>
    /// 转向红方
    /// </summary>
    public void RotateToRed()
    {
        transform.localEulerAngles = new Vector3(0, 0, -180);
    }

    /// <summary>
    /// 检测是否撞墙，以及沿途是否有道具
    /// </summary>
    public void CheckPos()
    {
        // Blue checks row y = 4 for a blast and y = 3 for focus; red checks the mirrored y = -4
        // and y = -3. These are exact float comparisons, so they fire only when the spawn y plus
        // whole steps lands on a row, e.g. a blue soldier starting at y = 1 reaches 4 after three
        // moves. Only a blue blast has positive y, so only blue reaches BlueWinKoShow.
        float focus = 0;
        float bomb = 0;
        switch (id)
        {
            case MxCamp.CAMP_BLUE:
                focus = 3f;
                bomb = 4;
                break;
            case MxCamp.CAMP_RED:
                focus = -3;
                bomb = -4;
                break;
            default:
                break;
        }

        if (transform.position.y == bomb)
        {
            NoviceGuidanceManager.instance.SpawnBlastPrfab(transform.position);
            if (transform.position.y > 0)
            {
                NoviceGuidanceManager.instance.BlueWinKoShow();
            }
        }
        else if (transform.position.y == focus)
        {
            NoviceGuidanceManager.instance.SpawnFocusingPrfab(transform.position);
        }

    }

    /// <summary>
    /// 根据集合分配小兵的部件
    /// </summary>
    public void GetAssembly()
    {
        // GetComponentsInChildren includes this object itself. Children are matched by exact name,
        // and a later duplicate name replaces an earlier match.
        Transform[] transforms = GetComponentsInChildren<Transform>();
        foreach (Transform item in transforms)
        {
            switch (item.name)
            {
                case "Head":
                    headPortrait = item.GetComponent<SpriteRenderer>();
                    break;
                case "Bg":
                    brackgroud = item.GetComponent<SpriteRenderer>();
                    break;
                case "Hp":
                    textHp = item.GetComponent<Text>();
                    break;
                default:
                    break;
            }
        }
    }
}
