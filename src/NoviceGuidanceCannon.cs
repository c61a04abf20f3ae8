/*
 * Runs one cannon through aiming, firing a volley and sliding along its track. After a one-second
 * delay, every physics step calls Operation. For a blue cannon, Operation steers the barrel toward
 * the pointer while the first touch is held, until the barrel is within 10 degrees of angleZ; it
 * then turns the barrel onto tgPos and fires along endDirection. A red cannon fires when the
 * manager calls RedAim each frame. Firing starts LaunchBullet, which sets isLaunch and spawns
 * bulletNumber balls from the pool. It then retreats and waits for every ball to stop and for the
 * move to finish. Finally it asks the manager to advance the level or end the red round. Move and
 * MovePos share targetPos and moveDone to slide the cannon.
 */
using Brinofen;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 大炮类
/// </summary>
public class NoviceGuidanceCannon : MonoBehaviour
{
    /// <summary>
    /// 初期阵营
    /// </summary>
    public MxCamp camp;
    /// <summary>
    /// 炮台底座
    /// </summary>
    public SpriteRenderer bracket;
    /// <summary>
    /// 炮弹
    /// </summary>
    public GameObject cannon;
    /// <summary>
    /// 瞄准线
    /// </summary>
    public GameObject aimLine;
    /// <summary>
    /// 开炮动画
    /// </summary>
    public Animator fireAnim;
    /// <summary>
    /// 子弹图片
    /// </summary>
    public Sprite bulletSprite;
    /// <summary>
    /// 开炮前手提示
    /// </summary>
    public GameObject PromptHand;
    /// <summary>
    /// 开炮前手提示阴影
    /// </summary>
    public GameObject PromptShadow;
    /// <summary>
    /// 目标位置
    /// </summary>
    public Vector3 target;
    /// <summary>
    /// 大炮开火方向
    /// </summary>
    Vector3 direction = new Vector3(0, 1, 0);
    /// <summary>
    ///时间
    /// </summary>
    float time = 1;
    /// <summary>
    /// 大炮安装初期朝向
    /// </summary>
    Quaternion initPos = Quaternion.Euler(0, 0, 0);

    /// <summary>
    /// 射击子弹数量
    /// </summary>
    public int bulletNumber = 5;
    /// <summary>
    /// 射击子弹血量
    /// </summary>
    public int hp = 15;
    /// <summary>
    /// 大炮移动
    /// </summary>
    bool moveDone = true;
    private void Start()
    {
    }
    private void Update()
    {
}

    /// <summary>
    /// 关闭提示
    /// </summary>
    public void ClosePrompt()
    {
        if (PromptHand.activeSelf)
        {
            PromptHand.SetActive(false);
        }
        if (PromptShadow.activeSelf)
        {
            PromptShadow.SetActive(false);
        }
    }
    /// <summary>
    /// 开启提示
    /// </summary>
    public void OpenPromp()
    {
        if (!PromptHand.activeSelf)
        {
            PromptHand.SetActive(true);
        }
        if (!PromptShadow.activeSelf)
        {
            PromptShadow.SetActive(true);
        }
    }
    /// <summary>
    /// 判断炮是否合符条件进行操作
    /// </summary>
    public void Operation()
    {
        // isLaunch is set as soon as firing starts, and this class never clears it, so Operation
        // stops steering after the first volley.
        if (isLaunch)
        {
            return;
        }
        if (camp!=MxCamp.CAMP_BLUE)
        {
            return;
        }
        // Pointer heights below 250 or above 1700 screen pixels are outside the aiming area: the
        // hand prompt shows and the aim line hides.
        if (Input.mousePosition.y < 250)
        {
            PromptHand.SetActive(true);
            aimLine.SetActive(false);
            return;
        }
        if (Input.mousePosition.y > 1700)
        {
            PromptHand.SetActive(true);
            aimLine.SetActive(false);
            return;
        }

        if (!isQualified)
        {
            // The qualifying band is angleZ ±10 degrees; for example, angleZ 30 accepts a barrel
            // angle from 20 to 40.
            maxNumber = angleZ + 10;
            minNumber = angleZ - 10;
            if (Input.touchCount > 0)
            {
                Touch t = Input.touches[0];
                // Only the first touch matters. While it is held, Aim follows the pointer. On
                // release the barrel eases back to its starting rotation and the prompt reappears.
                if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
                {
                    Aim(Input.mousePosition);
                }
                else
                {
                    cannon.transform.rotation = Quaternion.Slerp(cannon.transform.rotation, initPos, Time.deltaTime * 10);
                    OpenPromp();
                    aimLine.SetActive(false);
                }
                // The band check runs whether the touch is held or released. Once it passes,
                // isQualified stays true, player input is ignored, and the branch below finishes
                // the aim.
                if (cannon.transform.eulerAngles.z <= maxNumber)
                {
                    if (cannon.transform.eulerAngles.z >= minNumber)
                    {
                        isQualified = true;
                    }
                }
            }
        }
        else
        {
            // The Slerp factor is 10 times the step, so with a 0.02 s step the barrel covers 20%
            // of the remaining angle each step.
            cannon.transform.rotation = Quaternion.Slerp(cannon.transform.rotation, tgPos, Time.deltaTime * 10);
            if (!isLaunch)
            {
                // The cannon fires only within 0.1 degrees of angleZ, and the shot follows
                // endDirection, not the barrel's current up vector.
                if (Mathf.Abs(cannon.transform.eulerAngles.z - angleZ) <= 0.1f)
                {
                    direction = endDirection;
                    Launch();

                }
            }

        }
    }

    /// <summary>
    /// 开炮
    /// </summary>
    public void Launch()
    {
        StartCoroutine(LaunchBullet());
       
    }

    float maxNumber = 0;
    float minNumber = 0;
    public bool isLaunch = false;
  


    IEnumerator LaunchBullet()
    {
        // isLaunch is set first so that Operation and RedAim cannot start a second volley while
        // this coroutine waits.
        isLaunch = true;
        if (aimLine.activeSelf)
        {
            aimLine.SetActive(false);
        }
        ClosePrompt();
        // posDeviation is subtracted, so the spawn point sits 0.2 units below the cannon for blue
        // and 0.2 above it for red.
        float posDeviation = 0;
        switch (camp)
        {
            case MxCamp.CAMP_BLUE:
                posDeviation = 0.2f;
                break;
            case MxCamp.CAMP_RED:
                posDeviation = -0.2f;
                break;
        }
        List<GameObject> listBullet = new List<GameObject>();
        Vector3 intPos = new Vector3(this.transform.position.x, this.transform.position.y - posDeviation, this.transform.position.z);   
        // Balls leave 0.08 s apart; for example, five balls take 0.4 s before the 0.5 s pause and
        // the retreat.
        for (int i = 0; i < bulletNumber; i++)
        {
            GameObject obj = NoviceGuidanceManager.instance.SpawnBullet(intPos);
            NoviceGuidanceBullet bulletCannon = obj.GetComponent<NoviceGuidanceBullet>();
            // Every ball gets the same direction and the same hp as its bounce budget. Camp and
            // sprite are set in the same frame, before its first physics step moves it.
            bulletCannon.Move(direction, (hp));
            bulletCannon.SetUp(camp, bulletSprite);
            listBullet.Add(obj);
            fireAnim.SetTrigger("fire");
            NoviceGuidanceManager.instance.PlaySound(NoviceGuidanceManager.instance.paodanfasheAud, 1);
            yield return new WaitForSeconds(0.08f);
        }
        yield return new WaitForSeconds(0.5f);
        Retreat();
        while (true)
        {
            // Iterating over a copy lets stopped balls be despawned and removed from listBullet
            // inside the loop. The check repeats every 0.1 s until no ball is moving.
            List<GameObject> list = new List<GameObject>(listBullet);
            for (int i = 0; i < list.Count; i++)
            {
                GameObject obj = list[i];
                if (obj.GetComponent<Brinofen.Bullet>().GetMoveState()==false)
                {
                    NoviceGuidanceManager.instance.RecoveryPrefab(obj.transform);
                    listBullet.Remove(obj);
                }
            }
            if (listBullet.Count ==0)
            {
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        // Waits until the retreat started above reaches its target before handing control back.
        while (true)
        {
            if (moveDone)
            {
                break;
            }
            yield return null;
        }
        // Blue advances the level; red sets the manager flag that ends RedRound's wait.
        switch (camp)
        {
            case MxCamp.CAMP_BLUE:
                NoviceGuidanceManager.instance.NextLevel();
                break;
            case MxCamp.CAMP_RED:
                NoviceGuidanceManager.instance.RedRoudOver();
                break;
        }
    }

    /// <summary>
    /// 瞄准
    /// </summary>
    public void Aim(Vector3 aimPos)
    {
        if (camp == MxCamp.CAMP_BLUE)
        {
            aimLine.SetActive(true);
        }
        PromptHand.SetActive(false);
        // The pointer is cut to whole pixels and compared with the barrel's screen position, so
        // dir is measured in screen pixels.
        Vector3 mousePosition = new Vector3((int)aimPos.x, (int)aimPos.y, 0);
        Vector3 cannonPos = Camera.main.WorldToScreenPoint(cannon.transform.position);
        Vector3 dir = mousePosition - cannonPos;
        if (ScopeOfPermission(dir))
        {
            dir.z = 0;
            dir = dir.normalized;
            // The barrel's up axis is blended toward dir at 10 times the step, and direction keeps
            // the last permitted aim for firing.
            cannon.transform.up = Vector3.Lerp(cannon.transform.up, dir, Time.deltaTime * 10);
            aimLine.SetActive(true);
            direction = dir;
        }
        else
        {
            aimLine.SetActive(false);
        }
    }


    /// <summary>
    /// 撤退
    /// </summary>
    public void Retreat()
    {
        // Blue backs off to y -5 and red to y 0, keeping x and z.
        switch (camp)
        {
            case MxCamp.CAMP_BLUE:
                Move(new Vector3(transform.position .x,-5 ,transform.position.z));
                break;
            case MxCamp.CAMP_RED:
                Move(new Vector3(transform.position.x, 0, transform.position.z));
                break;
        }
    }

    /// <summary>
    /// 上前
    /// </summary>
    public void Forward()
    {
        // Only a red cannon moves forward, to y -2.2; a blue cannon stays where it is.
        switch (camp)
        {
            case MxCamp.CAMP_BLUE:
                break;
            case MxCamp.CAMP_RED:
                Move(new Vector3(transform.position.x, -2.2f, transform.position.z));
                break;
        }
    }
    /// <summary>
    /// 按帧刷新
    /// </summary>
    private void FixedUpdate()
    {
        // For the first second of physics steps only this countdown runs; the timer is never
        // refilled.
        time -= Time.deltaTime;
        if (time>0)
        {
            return;
        }
        Operation();
        MovePos();
    }

    /// <summary>
    /// 大炮自动瞄准方法
    /// </summary>
    public void RedAim()
    {
        cannon.transform.rotation = Quaternion.Slerp(cannon.transform.rotation, tgPos, Time.deltaTime * 10);
        if (!isLaunch)
        {
            // The automatic shot uses a tighter 0.05-degree tolerance than the player's 0.1.
            if (Mathf.Abs(cannon.transform.eulerAngles.z - angleZ) <= 0.05)
            {
                direction = endDirection;
                Launch();
            }
        }
    }

    public Vector3 endDirection;

    /// <summary>
    /// 目标位置朝向
    /// </summary>
    public Quaternion tgPos;
    /// <summary>
    /// 射击目标位置
    /// </summary>
    public float angleZ;
    /// <summary>
    /// 是否符合条件
    /// </summary>
    bool isQualified = false;


    /// <summary>
    /// 获取大炮移动状态
    /// </summary>
    /// <returns></returns>
    public bool GetMoveDone()
    {
        return moveDone;
    }


    public void Move(Vector3 targetPos)
    {
        // Clearing moveDone here is what LaunchBullet and the manager wait on until MovePos
        // arrives.
        moveDone = false;
        this.targetPos = targetPos;
    }
    /// <summary>
    /// 地点
    /// </summary>
    Vector3 targetPos;

    private void MovePos()
    {
        if (moveDone)
        {
            return;
        }
        // The cannon moves 5 units per second in local space. MoveTowards returns the target
        // exactly once it is within one step, so the equality check below ends the move.
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPos, Time.deltaTime * 5);
        if (transform.localPosition==targetPos)
        {
            moveDone = true;
        }
    }
    /// <summary>
    /// 开炮移动方法结束
    /// </summary>
    private Event endMoveEvent;

    /// <summary>
    /// 允许射击范围
    /// </summary>
    /// <param name="dir">射击方向</param>
    /// <returns>是否允许射击</returns>
    bool ScopeOfPermission(Vector3 dir)
{
       // Blue needs an upward dir whose rise over run exceeds 0.15, about 8.5 degrees above
       // horizontal; red mirrors this downward. A vertical dir has x equal to 0, and the float
       // division then gives infinity, which passes.
       bool a = false;
        switch (camp)
        {
            case MxCamp.CAMP_BLUE:
                if (dir.y>0)
                {
                    if (dir.y / Mathf.Abs(dir.x) > 0.15)
                    {
                        a = true;
                    }
                }
                break;
            case MxCamp.CAMP_RED:
                if (dir.y < 0)
                {
                    if (dir.y / Mathf.Abs(dir.x) < -0.15)
                    {
                        a = true;
                    }
                }
                break;
        }
        return a;
    }
}
