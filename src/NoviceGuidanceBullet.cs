/*
 * Moves one pooled cannon ball, which a cannon starts with Move and SetUp and which then advances
 * every physics step until its bounce budget runs out or it leaves the play band. Each step casts
 * a short ray ahead against groundLayer. A Prop-tagged hit goes to that prop. Any other hit
 * bounces the ball, and a Block-tagged hit also calls Treatment or BeAttacked on the soldier. A
 * stopped ball is parked off-screen with moveIng false, which the firing cannon polls through
 * GetMoveState before despawning it.
 */
using Brinofen;
using UnityEngine;

/// <summary>
/// 炮弹类
/// </summary>

public class NoviceGuidanceBullet : MonoBehaviour,Brinofen.Bullet
{
    /// <summary>
    /// 炮弹阵营
    /// </summary>
    MxCamp camp;
    /// <summary>
    /// 子弹移动方向
    /// </summary>
    Vector2 Direction;
    /// <summary>
    /// 子弹移动速度
    /// </summary>
    float speed = 13;
    /// <summary>
    /// 碰障器图层
    /// </summary>
    public LayerMask groundLayer;
    /// <summary>
    /// 判断子弹是否移动过
    /// </summary>
    public bool moveIng;


    /// <summary>
    /// 子弹属性设定
    /// </summary>
    /// <param name="camps">阵营</param>
    /// <param name="sprite">图片</param>
    public  void SetUp(MxCamp camps,Sprite sprite)
    {
        camp = camps;
        if (sprite!=null)
        {
            GetComponent<SpriteRenderer>().sprite = sprite;
        }
    }

    /// <summary>
    /// 获取子弹的状态
    /// </summary>
    /// <returns>子弹的状态</returns>
    public bool GetMoveState()
    {
        return moveIng;
    }

    /// <summary>
    /// 按帧刷新
    /// </summary>
    private void FixedUpdate()
    {
        MovePos();
    }
    /// <summary>
    /// 子弹移动
    /// </summary>
    /// <param name="pos">子弹移动方向</param>
    /// <param name="hp">子弹血量</param>
    public void Move( Vector2 pos,int hp)
    {
        Direction = pos;
        // hp counts the bounces left: MovePos takes one off for each hit that is not a prop.
        this.hp = hp;
        moveIng = true;
    }

    /// <summary>
    /// 子弹血量
    /// </summary>
    int hp;
    /// <summary>
    /// 子弹碰撞盒方法
    /// </summary>
    private void MovePos()
    {
        if (moveIng == false)
        {
            return;
        }
        // Inside FixedUpdate Time.deltaTime is the fixed step, so with speed 13 and a 0.02 s step
        // a unit direction moves the ball 0.26 units per step.
        transform.position += (Vector3)Direction * Time.deltaTime * speed;
        // The ray reaches 1.2 times the step just taken, 0.312 units in that case, so a surface is
        // found before the next step carries the ball through it.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Direction, Direction.magnitude * speed * Time.deltaTime * 1.2f, groundLayer);

        if (hit)
        {
            // A prop hit skips the bounce and the hp loss, so the ball keeps its course.
            if (!MeetProp(hit))
            {
                MeetSoldier(hit);

                NoviceGuidanceManager.instance.PlaySound(NoviceGuidanceManager.instance.normalAud, 0.5f);
                //计算反射角度
                Direction = Vector3.Reflect(Direction, hit.normal);
                // Normalising keeps each step's distance at speed times the step, whatever the
                // length of the incoming direction.
                Direction = Direction.normalized;
                hp--;
                if (hp <= 0)
                {
                    // Parking at (30,30,0) takes the spent ball out of view until the cannon
                    // despawns it.
                    transform.position =new Vector3(30,30,0);
                    moveIng = false;
                }

            }
            // The impact effect only spawns while the ball is between y -4.4 and 4.4, and it is
            // despawned 0.5 s later.
            if (transform.position.y > -4.4f && transform.position.y < 4.4f)
            {
                Vector3 v = hit.point;
                NoviceGuidanceManager.instance.RecoveryPrefab(NoviceGuidanceManager.instance.InstantiationPrefab("tanshe_baozha", v, Quaternion.identity).transform,0.5f);
            }
          
        }
        // Leaving the band between y -5 and 5 ends the ball like a spent one and also sets its
        // camp to CAMP_NULL.
        if (transform.position.y < -5 || transform.position.y > 5)
        {
            camp = MxCamp.CAMP_NULL;
            transform.position = new Vector3(30, 30, 0);
            moveIng = false;
        }
    }
    private bool MeetProp(RaycastHit2D hit)
    {
        if (hit.collider.CompareTag("Prop"))
        {
            Brinofen.Prop prop = hit.collider.GetComponent<Brinofen.Prop>();
            prop.Event(gameObject,camp);
            return true;
        }
        return false;
    }
    private void MeetSoldier(RaycastHit2D hit)
    {
        if (hit.collider.CompareTag("Block"))
        {
            switch (camp)
            {
                // Only blue hits on a Block add to the manager's combo counter.
                case MxCamp.CAMP_BLUE:
                    NoviceGuidanceManager.instance.AddCombos();
                    break;
                case MxCamp.CAMP_RED:
                    break;
            }
            GameObject obj = hit.collider.gameObject;
            if (obj!=null)
            {
                 NoviceGuidanceSolder solder = obj.GetComponent<NoviceGuidanceSolder>();
                // A soldier whose GetId matches the ball's camp value gets Treatment; any other
                // soldier gets BeAttacked.
                if ((int)camp ==solder.GetId())
                {
                    solder.Treatment();
                }
                else
                {
                    solder.BeAttacked();
                }
            }
        }
    }

}
