/*
 * Runs one camp's launcher: it owns that camp's balls, fires them one after another in a shared
 * direction, collects them back, and moves itself on and off the field. Balls wait in cacheBullets
 * until ThrowBalls moves them into bullets. FadeThrowBalls then fires one every delay seconds, and
 * BulletArrives puts each returning ball back in cacheBullets. arriveNumber counts balls out, and
 * GameManger.OverMyRound is called when it falls to zero. Uninstall retracts the cannon, and
 * Ready, raised by the camp's bullet event, brings it back. Online, spawns, barrel direction and
 * retreats travel as JSON on the "transfer" channel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cannon : MonoBehaviour,IRecieveFromServer
{
    public  bool isOnline = false;

    /// <summary>
    /// 炮对象，用于旋转
    /// </summary>
    public Transform pao;
    private bool isReady = false;
    /// <summary>
    /// Balls loaded for the current volley; filled from cacheBullets only when ThrowBalls runs.
    /// </summary>
    private Queue<Bullet> bullets = new Queue<Bullet>();
    /// <summary>
    /// Balls spawned or returned since the last volley; they join the next one.
    /// </summary>
    private Queue<Bullet> cacheBullets = new Queue<Bullet>();
    private List<Bullet> allBullets = new List<Bullet>();
    public int bulletNum;
    /// <summary>
    /// Total balls owned, shown in bulletNumber as "x" followed by the number.
    /// </summary>
    private int mainBulletNum;
    private Animator fire;
    public GameObject bulletAddOne;
    public AudioClip aud;
    public UnityEngine.UI.Text bulletNumber;
    public Camp camp;
    public GameObject defultBullet;
    /// <summary>
    /// 射出子弹时间间隔
    /// </summary>
    public float delay;
    public Transform bulletPoint;
    /// <summary>
    /// Balls fired and not yet returned in the current volley.
    /// </summary>
    public int arriveNumber;
    private GameObject bullet;
    private Vector2 originPosition;
    /// <summary>
    /// Where the offline cannon reappears on its next turn: x comes from the last ball to cross the
    /// 4.4 line, y from the cannon's own local height.
    /// </summary>
    public Vector2 nextPosition;
    [HideInInspector]
    public Character character;
    private float tempTime;
    private float TimeRate = 1f;
    public Sprite[] cannonImage;
    public Sprite[] cannonShelfImage;
    public GameObject jiazi;
    private bool err;

    public OpenCollider redoc;
    public OpenCollider blueoc;
    

   

    private void Awake()
    {
        if (camp == Camp.Blue)
        {
            character = GlobleData.blueCharacter;

        }
        else
        {
            character = GlobleData.redCharacter;
        }
    }
    void Start () {
        cacheBullets.Clear();
        bullets.Clear();

        if ( bullet == null)
        {
            bullet = defultBullet;
        }
        // Example: an Inspector value of 0 becomes 1, and 250 becomes 100.
        bulletNum = Mathf.Clamp(bulletNum, 1, 100);
      
        for (int i = 0; i < bulletNum; i++)
        {
            // Uses the spawn path that sends no "sp" message, so each side creates its starting
            // balls locally.
            SpwanBallFromNet();
            
        }
        mainBulletNum = bulletNum;

        if (camp == Camp.Blue)
        {
            // Ready runs each time GameManger raises this camp's bullet event.
            GameManger.instance.BlueBulletEvent += Ready;
        }
        else
        {
            GameManger.instance.RedBulletEvent += Ready;
        }
        // If any child on this path is missing, fire stays null, and FadeThrowBalls also wraps its
        // use in try.
        try
        {
            fire = transform.Find("paodan (1)").Find("huopao_texiao").Find("huopao_texiao_001").GetComponent<Animator>();
        }catch
        {
        }
        if(isOnline == true)
        {
            NetManager.instance.RegisterFromServer(this,"transfer");
        }
        // With GlobleData.computer at 0, SyncDir runs once per second after a one-second delay; it
        // only sends for Blue.
        if(GlobleData.computer == 0)
        {
            InvokeRepeating("SyncDir", 1f, 1f);
        }
    }
    /// <summary>
    /// 替换炮筒和炮架图片
    /// </summary>
    /// <param name="id">角色id</param>
    public void ReplaceAppearance(int id)
    {
        // Unknown ids fall back to index 0; id 5002 needs five sprites in both arrays.
        int index = 0;

        switch (id)
        {
            case 4001:
                index = 0;
                break;
            case 4002:
                index = 1;
                break;
            case 4003:
                index = 2;
                break;
            case  5001:
                index = 3;
                break;
            case 5002:
                index = 4;
                break;
        }
        bulletPoint.GetComponent<SpriteRenderer>().sprite = cannonImage[index];
        jiazi.GetComponent<SpriteRenderer>().sprite = cannonShelfImage[index];
    }
    public void SetSprite(Sprite cn,Sprite ji)
    {
        bulletPoint.GetComponent<SpriteRenderer>().sprite = cn;
        jiazi.GetComponent<SpriteRenderer>().sprite = ji;
    }
    /// <summary>
    /// 炮收回动画
    /// </summary>
    /// <returns></returns>
    public IEnumerator CloseCannon()
    {
        if (GameManger.instance.hurryObj.activeSelf == true)
        {
            GameManger.instance.hurryObj.SetActive(false);
        }
        // Waits for the retreat to finish before hiding the aim line, disabling input and
        // switching the round.
        if (camp == Camp.Blue)
        {
            yield return StartCoroutine(MoveDown(-5f));
            InputManager.instance.blueLine.SetActive(false);
            InputManager.instance.BlueInput(false);
            GameManger.instance.SwitchBlueRound();
        }
        else
        {
            yield return StartCoroutine(MoveUp(5f));
            InputManager.instance.redLine.SetActive(false);
            InputManager.instance.RedInput(false);
            GameManger.instance.SwitchRedRound();
        }
        yield return null;
    }
  
    /// <summary>
    /// 射出函数
    /// </summary>
    /// <param name="dir">射出方向</param>
    /// <param name="power">射出速度</param>
    public void ThrowBalls(Vector2 dir, float power)
    {
        // The cache is drained only here, so balls added during a volley wait for the next throw.
        while (cacheBullets.Count > 0)
        {
            bullets.Enqueue(cacheBullets.Dequeue());
        }

        StartCoroutine(FadeThrowBalls(dir,power));
    }
    private IEnumerator FadeThrowBalls(Vector2 dir,float power)
    {
        // Reset for each volley; each throw adds one and each BulletArrives subtracts one.
        arriveNumber = 0;
        while (bullets.Count > 0)
        {
            Bullet bullet = bullets.Dequeue();
            // Unparenting frees the ball from the cannon's later movement.
            bullet.transform.parent = null;
            bullet.Throw(dir,power);
           
            try
            {
                fire.SetTrigger("fire");
            }
            catch
            {
            }
            try
            {
                AudioManager.Instance.PlayAudio(aud, 0.5f);
            }catch
            {

            }
            arriveNumber++;
            // Example: four balls with delay 0.1 leave at about 0, 0.1, 0.2 and 0.3 s, and
            // Uninstall follows one delay later.
            yield return new WaitForSeconds(delay);
        }
        Uninstall();
    }
    /// <summary>
    /// 产生cannon子弹
    /// </summary>
    public void SpwanBall()
    {
        // Only offline play or the host spawns here; joined clients spawn on the "sp" message
        // instead.
        if (isOnline == false ||GlobleData.isHost == true)
        {
            mainBulletNum++;
            // New balls sit at local (0, 0.4) under bulletPoint and enter cacheBullets, so they
            // are first fired in the next volley.
            GameObject temp = Instantiate(bullet, bulletPoint);
            temp.transform.localPosition = new Vector2(0f, 0.4f);
            Bullet tempBullet = temp.GetComponent<Bullet>();
            allBullets.Add(tempBullet);
            cacheBullets.Enqueue(tempBullet);
            tempBullet.cannon = this.gameObject;
            tempBullet.cannonScript = this;
            tempBullet.camp = this.camp;
            try
            {
                // Registration failures are ignored and leave index unchanged.
                tempBullet.index = NetObjManager.instance.RegisterNetSync(tempBullet.GetComponent<INetSyncHandler>(), camp);
            }catch
            {

            }
            tempBullet.isNet = isOnline;
            SetNewPosition(transform.position);
            bulletNumber.text = "x" + mainBulletNum.ToString();
            if(isOnline == true)
            {
                // Tells the peer which camp gained a ball; OnRecieve there adds one to the cannon
                // whose camp differs.
                TransferMessage one = new TransferMessage
                {
                    msgName = "sp",
                    camp = (int)this.camp
                };
                
                    NetManager.instance.SocketSend("transfer", LitJson.JsonMapper.ToJson(one));
                
            }
           
        }
    }
    /// <summary>
    /// 联机子弹生成
    /// </summary>
    private void SpwanBallFromNet()
    {
        // Same setup as SpwanBall, without the host check or the "sp" message.
        mainBulletNum++;
        GameObject temp = Instantiate(bullet, bulletPoint);
        temp.transform.localPosition = new Vector2(0f, 0.4f);
        Bullet tempBullet = temp.GetComponent<Bullet>();
        allBullets.Add(tempBullet);
        cacheBullets.Enqueue(tempBullet);
        tempBullet.cannon = this.gameObject;
        tempBullet.cannonScript = this;
        tempBullet.camp = this.camp;
        try
        {
            tempBullet.index = NetObjManager.instance.RegisterNetSync(tempBullet.GetComponent<INetSyncHandler>(), camp);
        }
        catch
        {

        }
        tempBullet.isNet = isOnline;
        SetNewPosition(transform.position);
        bulletNumber.text = "x" + mainBulletNum.ToString();
    }
    /// <summary>
    /// 更改置位点
    /// </summary>
    /// <param name="pos"></param>
    public void SetNewPosition(Vector2 pos)
    {
        // Takes x from pos but keeps the cannon's local y. Example: pos (1.3, -4.5) with a local y
        // of -4 gives (1.3, -4).
        nextPosition = new Vector2(pos.x, transform.localPosition.y);
    }
    /// <summary>
    /// 通知cannon，子弹已经收回
    /// </summary>
    /// <param name="obj">子弹对象</param>
    public void BulletArrives(GameObject obj)
    {

        // Once this falls to zero or below, BulletArrives calls OverMyRound.
        arriveNumber--;
        obj.transform.SetParent(bulletPoint);
        obj.transform.localPosition = new Vector2(0f, 0.4f);
        cacheBullets.Enqueue(obj.GetComponent<Bullet>());
        if (arriveNumber <= 0)
        {
            GameManger.instance.OverMyRound();
        }

    }
    /// <summary>
    /// 收回炮弹，启动状态
    /// </summary>
    void Uninstall()
    {
        isReady = false;
        // After game over the cannon stays where it is.
        if(GameManger.instance.isOver == true)
        {
            return;
        }
        else
        {
            // In both online and offline play, Blue retracts down to y -5 and Red up to y 5.
            if(isOnline == true)
            {
                if(camp == Camp.Blue)
                {
                    StartCoroutine(MoveDown(-5f));
                }
                else
                {
                    StartCoroutine(MoveUp(5f));
                }
            }
            else
            {
                if (camp == Camp.Blue)
                {
                    StartCoroutine(MoveDown(-5f));
                }
                else
                {
                    StartCoroutine(MoveUp(5f));
                }
            }
        }
        
    }
    /// <summary>
    /// 发射准备，启动状态
    /// </summary>
    void Ready()
    {

        

        isReady = true;
        if (isOnline == false)
        {
            // Only offline play jumps to nextPosition before moving back into place.
            transform.localPosition = nextPosition;
            if (camp == Camp.Blue)
            {
                // Blue aims up and rises to y -4.05, while Red aims down and descends to y 4.05;
                // MoveUp and MoveDown re-enable input on arrival.
                transform.Find("paodan (1)").up = Vector2.up;
                try
                {
                    StartCoroutine(MoveUp(-4.05f));
                }catch
                {

                }
            }
            else
            {
                transform.Find("paodan (1)").up = Vector2.down;
                try
                {
                    StartCoroutine(MoveDown(4.05f));
                }catch
                {

                }
            }
        }
        else
        {
            if (camp == Camp.Blue)
            {
                transform.Find("paodan (1)").up = Vector2.up;
                try
                {
                    StartCoroutine(MoveUp(-4.05f));
                }
                catch
                {

                }
            }
            else
            {
                transform.Find("paodan (1)").up = Vector2.down;
                try
                {
                    StartCoroutine(MoveDown(4.05f));
                }
                catch
                {

                }
            }
        }
        
    }

    public void OnRecieve(string jd)
    {
        // Ignored offline; any exception, including a malformed JSON string, prints the raw text
        // instead.
        if(isOnline == false)
        {
            return;
        }
        try
        {
            TransferMessage im = LitJson.JsonMapper.ToObject<TransferMessage>(jd);
           
            // "cd" turns the Red barrel to the negated received direction; SyncDir sends Blue's
            // pao.up under that name.
            if (im.msgName == "cd" && camp == Camp.Red)
            {
                pao.up = new Vector3(-(float)im.x, -(float)im.y, 0f);
            }
            if(GlobleData.isHost == false)
            {
                // Only non-host clients react to "unins": index 0 retracts Red upward, and any
                // other index retracts Blue downward.
                if (im.msgName == "unins")
                {
                    if (im.index == 0)
                    {
                        if (camp == Camp.Red)
                        {
                            isReady = false;
                            StartCoroutine(MoveUp(5f));

                        }
                    }
                    else
                    {
                        if (camp == Camp.Blue)
                        {
                            isReady = false;
                            StartCoroutine(MoveDown(-5f));
                        }
                    }
                }
                else if (im.msgName == "sp" && im.camp != (int)camp)
                {
                    SpwanBallFromNet();
                }
            }
        }catch
        {
            print("error:  " + jd);
        }
        
    }
    IEnumerator MoveUp(float y)
    {
        // Moves 5 units per second in world space, one frame per pass, until it passes y. Example:
        // going from -5 to -4.05 takes about 0.19 s.
        while (transform.position.y < y)
        {
            transform.position += Vector3.up * Time.deltaTime*5;
            yield return 0;
        }
        // Blue ends here when rising into play: local y snaps to 2, and input returns after 0.2 s.
        // Red ends here when retreating, at local y 0.
        if (camp == Camp.Blue)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 2f, 0f);
            yield return new WaitForSeconds(0.2f);
            GameObject.Find("GameManager").GetComponent<InputManager>().BlueInput(true);
        }
        else
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 0f, 0f);
        }
    }
    IEnumerator MoveDown(float y)
    {
        while (transform.position.y > y)
        {
            transform.position += Vector3.down * Time.deltaTime * 5;
            yield return 0;
        }
        // Red ends its descent into play at local y -2, with input returned after 0.2 s; Blue's
        // retreat ends at local y 0.
        if(camp == Camp.Red)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, -2f, 0f);
            yield return new WaitForSeconds(0.2f);
            GameObject.Find("GameManager").GetComponent<InputManager>().RedInput(true);
        }
        else
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 0f, 0f);
        }
    }
    /// <summary>
    /// Records the current local position and also makes it the next placement.
    /// </summary>
    public void SetOringinPosition()
    {
        originPosition = transform.localPosition;
        nextPosition = originPosition;
    }

    public void BulletAddOne()
    {
        GameObject ba;
        // Red's marker appears at (-2.3, 4.6) and Blue's at (2.3, -4.6); instantiation errors are
        // ignored.
        if(camp == Camp.Red)
        {
            try
            {
                ba = Instantiate(bulletAddOne, new Vector2(-2.3f, 4.6f), Quaternion.identity);
            }catch
            {

            }
        }
        else
        {
            try
            {
                ba = Instantiate(bulletAddOne, new Vector2(2.3f, -4.6f), Quaternion.identity);
            }
            catch
            {

            }
        }

    }
    private void SyncDir()
    {
        try
        {
            
            // Only Blue sends, and only while the game state is BlueBullet; errors are swallowed.
            if (camp == Camp.Red)
            {
                return;
            }
            if(GameManger.instance.state == GameManger.GameState.BlueBullet)
            {
                TransferMessage one = new TransferMessage
                {
                    msgName = "cd",
                    x = pao.up.x,
                    y = pao.up.y
                };
                NetManager.instance.SocketSend("transfer", LitJson.JsonMapper.ToJson(one));
            }
        }catch
        {

        }
    }
}
