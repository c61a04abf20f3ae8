/*
 * Moves a ball by hand on each physics step instead of through the rigidbody: it steps along
 * Direction at Speed, raycasts ahead against groundLayer and reflects off what it hits. Cannon
 * instantiates balls under its bulletPoint and launches them with Throw. TakeBack returns a ball
 * to the cannon through BulletArrives once it passes its camp's exit edge or uses up its bounces.
 * Block hits go to the block's damage handler and the score, and prop hits go to the prop's
 * OnProp. OnSync applies position and take-back messages that arrive from the network.
 */
using System.Collections;
using UnityEngine;

public class Bullet : MonoBehaviour, INetSyncHandler
{
    public int syncMode = 0;
    public bool isNet;
    /// <summary>
    /// Starts in Back, so FixedUpdate holds the ball at its rest spot under its parent until Throw
    /// switches it to Fly.
    /// </summary>
    private BulletState state = BulletState.Back;
    public AudioClip aud;
    public GameObject hitEff;

    /// <summary>
    /// 最大穿透能力
    /// </summary>
    public int maxHp;
    /// <summary>
    /// 当前穿透能力
    /// </summary>
    private int hp;

    /// <summary>
    /// Set by Cannon when it spawns the ball; it picks the sprite and the exit edge, and decides
    /// whether a block hit damages or heals.
    /// </summary>
    [HideInInspector]
    public Camp camp;
    [HideInInspector]
    public GameObject cannon;
    [HideInInspector]
    public Cannon cannonScript;
    [HideInInspector]
    public Rigidbody2D rig;
    [HideInInspector]
    public int index;

    private CircleCollider2D cc;
    private SpriteRenderer sr;
    private bool canBack;
    /// <summary>
    /// Seconds of flight since the last block or prop hit; compared against
    /// timeToConsiderBeingStuck.
    /// </summary>
    private float timer;
    public LayerMask groundLayer;
    private RaycastHit2D hit;
    /// <summary>
    /// Collider hit on the previous step. The same collider is ignored until a step hits nothing,
    /// so a ball touching one surface for several steps reflects only once.
    /// </summary>
    private GameObject hit_Object;
    private Vector2 m_lastVelocity = Vector2.zero;
    private float timeToConsiderBeingStuck = 5f;
    private Vector3 baseOffsetDirection = Vector3.down * 0.1f;
    private Vector3 offsetDirection = Vector3.zero;
    private Vector2 normal = Vector2.zero;

    public float Speed { get; set; }
    public Vector2 Direction { get; set; }
    public Vector2 LastDirection { get; set; }

    // Use this for initialization
    void Start()
    {
        // The collider stays off while the ball rests in the cannon; Throw turns it on.
        cc = GetComponent<CircleCollider2D>();
        rig = GetComponent<Rigidbody2D>();
        cc.enabled = false;
        sr = GetComponent<SpriteRenderer>();
        // Red balls take their bounce count from MapManager.red_Times and Blue balls from
        // blue_Times, and hp starts full.
        if (camp == Camp.Red)
        {
            if (GlobleData.netMode == 1)
            {
                GetComponent<SpriteRenderer>().sprite = GameManger.instance.redBallImage;
            }

            maxHp = GameObject.Find("GameManager").GetComponent<MapManager>().red_Times;
        }
        else
        {
            if ((GlobleData.netMode == 1) || (GameManger.instance.gamemode == GameMode.Single))
            {
                GetComponent<SpriteRenderer>().sprite = GameManger.instance.blueBallImage;
            }
            maxHp = GameObject.Find("GameManager").GetComponent<MapManager>().blue_Times;
        }
        hp = maxHp;

        state = BulletState.Back;
        // A sprite in GlobleData.ballSp is applied last, so it replaces either camp sprite.
        if (GlobleData.ballSp != null)
        {
            sr.sprite = GlobleData.ballSp;
        }
    }
    /// <summary>
    /// 射出函数
    /// </summary>
    /// <param name="dir">射出方向</param>
    /// <param name="power">射出速度</param>
    public void Throw(Vector2 dir, float power)
    {
        state = BulletState.Fly;
        if (GameManger.instance.gamemode == GameMode.Single)
        {
            // Started by name so TakeBack can stop it with StopCoroutine(string), which only stops
            // coroutines that were started by name.
            StartCoroutine("OverTimeDetiction");
        }
        // Each launch restores the full bounce count.
        hp = maxHp;
        cc.enabled = true;

        Speed = power;
        // Direction is kept at unit length, so Speed alone sets the units moved per second.
        Direction = dir.normalized;
        LastDirection = Direction;
    }
    private IEnumerator OverTimeDetiction()
    {
        // Repeats every OnlySpring.instance.waitTime seconds, handing this ball to SpwanSpring,
        // until TakeBack stops it.
        while (true)
        {
            yield return new WaitForSeconds(OnlySpring.instance.waitTime);
            OnlySpring.instance.SpwanSpring(this);
        }
    }
    /// <summary>
    /// 收回函数
    /// </summary>
    public void TakeBack()
    {
        state = BulletState.Back;
        if (GameManger.instance.gamemode == GameMode.Single)
        {
            StopCoroutine("OverTimeDetiction");
        }
        // Parks the ball at (100, 100), far outside the ±5 y band that FixedUpdate checks;
        // BulletArrives then reparents it and moves it back under the cannon.
        transform.position = new Vector3(100f, 100f, 0f);
        cc.enabled = false;
        cannonScript.BulletArrives(this.gameObject);

    }

    /// <summary>
    /// Same as TakeBack but leaves the OverTimeDetiction coroutine alone; it is reached through the
    /// "tb" sync message.
    /// </summary>
    private void TakeBackFromNet()
    {
        state = BulletState.Back;

        transform.position = new Vector3(100f, 100f, 0f);
        cc.enabled = false;
        cannonScript.BulletArrives(this.gameObject);
    }
    /// <summary>
    /// Like Throw, but it starts no coroutine and leaves LastDirection unchanged.
    /// </summary>
    private void ThrowFromNet(Vector2 dir, float power)
    {
        print(dir);
        state = BulletState.Fly;
        hp = maxHp;
        cc.enabled = true;

        Speed = power;
        Direction = dir.normalized;
    }
    void FixedUpdate()
    {
        switch (state)
        {
            case BulletState.Fly:
                // Blue balls leave through the bottom edge and Red balls through the top. Past 4.4
                // units the cannon's next x is taken from the ball, and past 5 units the ball
                // returns. Example: a Blue ball at (1.2, -4.6) sets nextPosition x to 1.2 and
                // keeps flying.
                if (camp == Camp.Blue)
                {
                    if (transform.position.y < -4.4f)
                    {
                        cannonScript.SetNewPosition(transform.position);
                    }
                    if (transform.position.y < -5f)
                    {
                        TakeBack();
                    }
                }
                else if (camp == Camp.Red)
                {
                    if (transform.position.y > 4.4f)
                    {
                        cannonScript.SetNewPosition(transform.position);
                    }
                    if (transform.position.y > 5f)
                    {
                        TakeBack();
                    }
                }
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so each call moves
                // the ball Speed times that step.
                transform.position += (Vector3)(Direction * Time.deltaTime * Speed);
                timer += Time.deltaTime;
                // The ray runs 1.2 times one step's travel from the new position, reaching
                // slightly past where the next step lands. Example: Speed 10 and a 0.02 s step
                // move 0.2 units and cast 0.24.
                hit = Physics2D.Raycast(transform.position, Direction, Direction.magnitude * Speed * Time.deltaTime * 1.2f, groundLayer);
                if (hit)
                {
                    normal = hit.normal;
                    // A repeat hit on the same collider returns before any damage, bounce cost or
                    // reflection.
                    if (hit.collider.gameObject != hit_Object)
                    {
                        hit_Object = hit.collider.gameObject;
                    }
                    else
                    {

                        return;

                    }

                    if (hit.collider.CompareTag(Tag.Constants.Block_TAG))
                    {
                        AttackDetection(hit);
                        timer = 0f;
                    }

                    // Props redirect the ball through OnProp and return before reflection, so they
                    // cost no bounce.
                    if (hit.collider.CompareTag(Tag.Constants.Prop_TAG))
                    {
                        PropDetection(hit);
                        timer = 0f;
                        return;
                    }

                    // After five seconds of flight since the last block or prop hit, the timer
                    // restarts and offsetDirection becomes 0.1 units up for Blue and down for Red.
                    if (timer >= timeToConsiderBeingStuck)
                    {
                        timer = 0f;
                        if (camp == Camp.Blue)
                        {
                            offsetDirection = -baseOffsetDirection;
                        }
                        else
                        {
                            offsetDirection = baseOffsetDirection;
                        }

                    }

                    LastDirection = Direction;

                    // Mirrors Direction about the surface normal. Example: moving (0.71, -0.71)
                    // onto a floor with normal (0, 1) gives (0.71, 0.71).
                    Direction = Vector3.Reflect(Direction, normal);
                    Direction = Direction.normalized;

                    // Hit effects spawn only strictly inside the ±4.4 y band.
                    if (transform.position.y > -4.4f && transform.position.y < 4.4f)
                    {
                        Vector3 nPoint = hit.point;
                        allerio.PoolManager.instance.SpwanObject(hitEff, nPoint, Quaternion.identity);
                    }
                    // Each reflection spends one bounce; with maxHp 3, the third reflection sends
                    // the ball back to the cannon.
                    hp--;
                    if (hp <= 0)
                    {
                        TakeBack();
                    }

                    // Exceptions from audio playback are swallowed.
                    try
                    {
                        AudioManager.Instance.PlayAudio(aud, 1f);
                    }
                    catch
                    {

                    }

                }
                else
                {
                    // Clearing the last collider lets the same surface be hit again after a step
                    // with no contact.
                    hit_Object = null;
                }

                break;
            case BulletState.Back:
                // A resting ball is held at local (0, 0.4) under its parent, the same spot where
                // Cannon places new and returned balls.
                transform.localPosition = new Vector2(0f, 0.4f);
                break;
        }
    }
    private void PropDetection(RaycastHit2D hit)
    {
        hit.collider.GetComponent<IPropHandler>().OnProp(this.gameObject);
    }
    private void AttackDetection(RaycastHit2D hit)
    {
        try
        {
            SpeakController.instance.Comboing(camp);
        }
        catch
        {

        }
        // Objects tagged Block that have no Block component return here without damage or score.
        Block block = hit.collider.GetComponent<Block>();

        if (block == null)
        {
            return;
        }
        IDamageHandler damage = hit.collider.GetComponent<IDamageHandler>();
        // An own-camp block is healed by one only when GlobleData.newMode is 1, and an enemy block
        // always takes one damage. Score or combo is added for any Block hit either way.
        if (block.camp == camp)
        {
            if (GlobleData.newMode == 1)
            {
                damage.OnDamage(-1);
            }
        }
        else
        {
            damage.OnDamage(1);
        }

        if (GameManger.instance.gamemode == GameMode.Single)
        {
            GameManger.instance.AddScore();
        }
        else
        {
            GameManger.instance.AddCombos();
        }
    }
    private void SyncStateNet()
    {
        if (GlobleData.isHost == false)
        {
            return;
        }

        if ((syncMode == 1) && (isNet == true))
        {
            if (GlobleData.isHost == true)
            {
                // Only the host builds this message; position and velocity are negated, which
                // mirrors them through the origin.
                TransferMessage one = new TransferMessage
                {
                    msgName = "s",
                    x = -transform.position.x,
                    y = -transform.position.y,
                    dirx = -rig.velocity.x,
                    diry = -rig.velocity.y,
                    camp = (int)this.camp,
                    index = this.index,

                };
            }
        }
    }
    /// <summary>
    /// The state parameter is the message name, while this.state is the ball's flight state.
    /// </summary>
    public void OnSync(string state, TransferMessage im)
    {
        if (state == "th")
        {
            transform.position = new Vector3((float)(im.x), (float)(im.y), 0f);
        }
        else if (state == "tb")
        {
            TakeBackFromNet();
        }



        // With syncMode 1, "s" messages move a flying ball to the received position; resting balls
        // ignore them.
        if (syncMode == 1)
        {
            if (this.state == BulletState.Back)
            {
                return;
            }
            if (state == "s")
            {
                transform.position = new Vector3((float)(im.x), (float)(im.y), 0f);
            }
        }
    }

    private enum BulletState
    {
        Fly = 0,
        Back = 1,
    }
}
