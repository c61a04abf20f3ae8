/*
 * Drives one numbered game piece that belongs to a camp, holds hit points and moves one grid unit
 * at a time. Start subscribes the piece to GameManger's four turn events, its round-over listener
 * and, in net mode 1, the "block_event" channel. Move probes one unit ahead with a raycast to
 * remember an enemy piece, and FixedUpdate settles the clash by comparing hp once the two are
 * within 0.8. Damage, healing and deaths come through FadeDamage, FadeDamageNet and the three
 * destroy methods, which all undo the event subscriptions and remove the piece from its MapManager
 * camp list. When the host is online it sends position-tagged TransferMessages, which clients
 * apply in OnRecieve.
 */
using LitJson;
using allerio;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Block : MonoBehaviour, IDamageHandler, IOverRound,IRecieveFromServer
{

    /// <summary>
    /// Changes the blue raycast direction in Move, blocks RotateToBlue and RotateToRed, and is one
    /// of the two conditions that decide whether the host sends messages.
    /// </summary>
    public bool isOnline;

    /// <summary>
    /// The popup prefabs subOne, addOne and addZero are spawned by FadeDamage and FadeDamageNet
    /// when hp falls, rises or stays level; Win and FadeWin spawn addNumber with a "+n" label.
    /// </summary>
    public GameObject addOne;
    public GameObject subOne;
    public GameObject addZero;
    public GameObject addNumber;
    public GameObject destroyEff;
    public AudioClip aud;
    public AudioClip normalAud;
    public AudioClip manxueAud;



    [HideInInspector]
    public Camp camp;
    [HideInInspector]
    public int hp;
    [HideInInspector]
    public int index = 1000;
    [HideInInspector]
    public int maxHp;
    public Sprite normalSp;
    public Sprite damageSp;
    public Sprite manxue;
    /// <summary>
    /// Start copies this from the sprite the overlay child begins with, so it can be put back
    /// whenever the piece drops below full.
    /// </summary>
    Sprite buManXue;

    BoxCollider2D bc;
    Text t;
    SpriteRenderer sr;
    SpriteRenderer black;
    Animator ani;
    /// <summary>
    /// Set once the piece crosses the 2.8 line in WinTest, so that the piece spawns jujiao only
    /// once.
    /// </summary>
    bool isLast;
    bool isSpeak = false;
    /// <summary>
    /// Once WinTest has reported a win, this flag stops it, so GameManger.Win is called once for
    /// each piece.
    /// </summary>
    bool isOver = false;

    private RaycastHit2D hit2D;
    private MapManager mm;
    /// <summary>
    /// Move's raycast sets this, FixedUpdate reads it, and the end of Move clears it to null.
    /// </summary>
    Block forwardBlock;
    public LayerMask groundLayer;
    public GameObject xuli;
    public GameObject jujiao;
    public GameObject baozha;

    /// <summary>
    /// Limits FixedUpdate to one clash per round. OnOverRound sets it back to true.
    /// </summary>
    bool canEat=true;
    bool canMove = true;
    Animator lastAnima;
    bool isLastStep;
    ContactFilter2D contact = new ContactFilter2D();
    /// <summary>
    /// Keeps the forward raycast to the first Move of each round. OnOverRound sets it again.
    /// </summary>
    bool ifNeedCheckForword = true;
    // Start is called before the first frame update
    void Start()
    {
        // Registers for the same channel and under the same netMode condition that
        // FastDestroyLocal and FastDestroy use to unregister.
        if (GlobleData.netMode == 1)
        {
            NetManager.instance.RegisterFromServer(this, "block_event");
        }
        // Each destroy method removes the four handlers below before calling Destroy, so
        // GameManger's events stop calling into the removed piece.
        GameManger.instance.overRoundListener.Add(this);
        GameManger.instance.BlueBlockEvent+= BlueBlock;
        GameManger.instance.BlueBulletEvent += BlueBullet;

        GameManger.instance.RedBlockEvent += RedBlock;
        GameManger.instance.RedBulletEvent += RedBullet;

        mm = GameManger.instance.GetComponent<MapManager>();

        bc = GetComponent<BoxCollider2D>();
        // These lookups depend on the prefab's child order: child 0 holds the body, its child 0
        // has the sprite and animator, child 3 is the overlay and child 2's first child is the hp
        // Text. If the children are reordered, these lookups return the wrong objects.
        sr = transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
        black= transform.GetChild(0).GetChild(3).GetComponent<SpriteRenderer>();
        buManXue = black.sprite;
        ani = transform.GetChild(0).GetChild(0).GetComponent<Animator>();
        t = transform.GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>();
        
        // Shows hp as it stands when Start runs.
        t.text = hp + "";

        // Passes both sprite fields by ref, so GlobleData can set them for this camp before the
        // first sprite is assigned.
        GlobleData.GetXiaobing(camp,ref normalSp,ref damageSp);

        try
        {
            sr.sprite = normalSp;
        }
        catch 
        {
        
        }

    }
    /// <summary>
    /// Returns index when it has been set. Otherwise it returns this piece's position in its camp's
    /// MapManager list, for example 2 when it is third in allRedBlock, or 1000 when it is missing
    /// from the list. The result is not stored.
    /// </summary>
    private int GetIndex()
    {
        if (index == 1000)
        {
            Debug.Log("index == 1000");
            List<Block> list = new List<Block>();
            if (camp == Camp.Red)
            {
                Debug.Log("list = allred");
                list = mm.allRedBlock;

            }
            else
            {
                list = mm.allBlueBlock;
            }

            Debug.Log(list.Count);
            Debug.Log(mm.allBlueBlock.Count);
            Debug.Log(mm.allRedBlock.Count);
            for (int i = 0; i < list.Count; i++)
            {

                
                if (list[i] == this)
                {
                    Debug.Log("index == " + i);
                    return i;
                }
                else
                {
                    Debug.Log("list" + i + "!= this");
                }
            }
        }
        return index;
    }
    /// <summary>
    /// The host returns at once. A client acts only when the message's coordinates equal the
    /// negation of its own position, so a host piece at (1, 2) matches the client piece at (-1,
    /// -2).
    /// </summary>
    public void OnRecieve(string funcbody)
    {
        if (GlobleData.isHost)
        {
            return;
        }
        try
        {
            TransferMessage m=JsonMapper.ToObject<TransferMessage>(funcbody);
            if (m.x ==-transform.position.x &&m.y ==-transform.position.y)
            {
                // A "damage" message matches here but causes no change.
                if (m.msgName == "damage")
                {
                    return;
                }
                else if (m.msgName=="fd")
                {
                    FastDestroyLocal();


                }
                else if (m.msgName == "fad")
                {
                    FastDestroyLocal();


                }
                else if (m.msgName == "fw")
                {
                    // For "fw" the amount gained travels in the index field. FadeWin sends only
                    // when GlobleData.isHost is set, and the host has already returned above.
                    StartCoroutine(FadeWin(m.index));


                }
            }
        }
        catch (Exception ex)
        {
            print("error:  " + funcbody);
        }

    }
    /// <summary>
    /// A positive atk takes hp away, a negative atk heals (Boom passes -atk for its own camp), and
    /// zero gives either the addOne or the addZero popup, as set out in FadeDamage.
    /// </summary>
    public void OnDamage(int atk)
    {
        if (isOnline)
        {
			StartCoroutine(FadeDamage(atk));
        }
        else
        {
            StartCoroutine(FadeDamage(atk));
        }

    }

    

    /// <summary>
    /// The argument is the new absolute hp, not an amount of damage.
    /// </summary>
    public void DamageFromNet(int atk)
    {
        StartCoroutine(FadeDamageNet(atk));
    }


    public void OnOverRound()
    {
        canEat = true;
        ifNeedCheckForword = true;
    }

    /// <summary>
    /// Example: a piece with 5 hp meets an enemy with 3 hp; it gains 3 and ends with 8, and the
    /// enemy is destroyed. When hp is equal, both pieces are removed. canEat is cleared first, so
    /// each round resolves at most one clash for this piece.
    /// </summary>
    void FixedUpdate()
    {
        if (forwardBlock != null && camp != forwardBlock.camp)
        {
            float dis = Vector2.Distance(transform.position, forwardBlock.gameObject.transform.position);
            // Each Move covers 1 unit in ten steps of 0.1, so the gap closes below 0.8 while the
            // move is still under way.
            if (dis < 0.8f)
            {
                if (!canEat)
                {
                    return;
                }
                canEat = false;
                int fHp = forwardBlock.hp;
                if (fHp > this.hp)
                {
                    forwardBlock.Win(this.hp);
                    this.FastDestroyLocal();
                                      
                }
                else if(fHp < this.hp)
                {
                    this.Win(fHp);
                    forwardBlock.FastDestroyLocal();
                }else{
                    this.FastDestroyLocal();;
                    forwardBlock.FastDestroyLocal();
                }
            }
        }
    }
    /// <summary>
    /// Adds n to hp and shows it locally. Nothing is sent; FadeWin is the version that sends.
    /// </summary>
    public void Win(int n)
    {
        hp += n;
        try
        {
            GameObject addN = PoolManager.instance.SpwanObject(addNumber, transform.position, Quaternion.identity);

            addN.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+" + n.ToString();
        }
        catch 
        {
      
        }


        t.text = hp + "";
    }
    /// <summary>
    /// Unity's overloaded == makes this false for a destroyed component. isLastStep selects
    /// AttackMove in place of an ordinary step.
    /// </summary>
    public void StartMove(Vector2 dir)
    {
     
        if (this != null )
        {
            if (isLastStep)
            {
                StartCoroutine(AttackMove());
            }
            else
            {
                StartCoroutine(Move(dir));
            }
        }  
    }
    /// <summary>
    /// After the optional one-unit raycast, the piece moves 0.1·dir on each of ten frames and runs
    /// WinTest every frame. It then clears forwardBlock and rounds the position to whole numbers;
    /// for example (2, 0.9999999) becomes (2, 1). A second Move in the same round therefore has no
    /// forward piece and skips the clash check.
    /// </summary>
    public IEnumerator Move(Vector2 dir)
    {
        if (canMove)
        {
            if (ifNeedCheckForword)
            {
                // Online, blue casts along +up; offline, both camps cast along -up. The facing
                // itself comes from the rotation RotateToDirection applies.
                if (isOnline)
                {
                    if (camp == Camp.Blue)
                    {
                        hit2D = Physics2D.Raycast(transform.position, transform.up, 1f, groundLayer);
                    }
                    else
                    {
                        hit2D = Physics2D.Raycast(transform.position, -transform.up, 1f, groundLayer);
                    }
                }
                else
                {
                    if (camp == Camp.Blue)
                    {
                        hit2D = Physics2D.Raycast(transform.position, -transform.up, 1f, groundLayer);
                    }
                    else
                    {
                        hit2D = Physics2D.Raycast(transform.position, -transform.up, 1f, groundLayer);
                    }
                }
                if (hit2D)
                {
                    // Only hits on another collider tagged "Block" become forwardBlock.
                    if (hit2D.collider.gameObject != gameObject)
                    {
                        if (hit2D.collider.tag == "Block")
                        {
                            forwardBlock = hit2D.collider.GetComponent<Block>();
                        }
                    }
                }
                // Stays false until OnOverRound.
                ifNeedCheckForword = false;
            }
            
            for (int i = 0; i < 10; i++)
            {
                if (this != null)
                {
                    transform.position += (Vector3)(dir * 0.1f);
                    WinTest();

                    yield return 0;

                }
                
            }
            forwardBlock = null;
            // Convert.ToInt32 rounds to the nearest integer, so the small float error left by the
            // ten steps is removed.
            transform.position = new Vector3(Convert.ToInt32(transform.position.x), Convert.ToInt32(transform.position.y), 0);
        }
    }

    /// <summary>
    /// There are three cases. A positive dmg removes hp and shows subOne. If dmg is not positive
    /// and hp is below maxHp, hp -= dmg raises hp and shows addOne; for example hp 4, maxHp 5 and
    /// dmg -3 give hp 7 and the manxue overlay. If dmg is not positive and hp is at or above maxHp,
    /// hp is unchanged and addZero is shown.
    /// </summary>
    IEnumerator FadeDamage(int dmg)
    {
        try
        {
            sr.sprite = damageSp;
        }
        catch 
        {

        }
       
        if(dmg > 0)
        {
            try
            {
                AudioManager.Instance.PlayAudio(normalAud);
            }
            catch
            {
            
            }
            black.sprite = buManXue;
            hp -= dmg;
            // The popup is spawned under the piece to pick up its position, then detached so it
            // stays in place when the piece moves or is destroyed.
            GameObject obj = PoolManager.instance.SpwanObject(subOne, transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.parent = null;
        }else if (hp < maxHp)
        {
            hp -= dmg;
            try
            {
                AudioManager.Instance.PlayAudio(normalAud);
            }catch
            {

            }
            GameObject obj = PoolManager.instance.SpwanObject(addOne, transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.parent = null;
            if (hp >= maxHp)
            {
                black.sprite = manxue;
            }
        }
        else {
            try
            {
                black.sprite = manxue;
                AudioManager.Instance.PlayAudio(manxueAud);
            }
            catch
            {

            }
            GameObject obj = PoolManager.instance.SpwanObject(addZero, transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.parent = null;

        }
        

        // Destroy waits until the end of the frame, so the trigger and text update below still
        // run. The coroutine stops before the normal sprite is restored.
        if (hp <= 0)
        {
            FastDestroyLocal();   
        }
        try
        {
            ani.SetTrigger("onHit");
        }
        catch
        {

        }
        
        try
        {
            t.text = hp + "";
        }
        catch
        {

        }

        // The damage sprite stays for 0.7 s of scaled time.
        yield return new WaitForSeconds(0.7f);
        try
        {
            sr.sprite = normalSp;
        }
        catch
        {

        }

    }
    /// <summary>
    /// Works from the difference against the current hp. For example, hp 5 and hp_New 3 show subOne
    /// and set hp to 3. At 0 or below it calls FadeDestroy, which sends "fad" when the host is
    /// online.
    /// </summary>
    IEnumerator FadeDamageNet(int hp_New)
    {
        try
        {
            sr.sprite = damageSp;
        }
        catch
        {

        }

        if (hp_New < hp)
        {
            try
            {
                AudioManager.Instance.PlayAudio(normalAud);
            }
            catch
            {

            }
            black.sprite = buManXue;
            hp = hp_New;
            GameObject obj = PoolManager.instance.SpwanObject(subOne, transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.parent = null;
        }
        else if(hp_New>hp)
        {
            hp = hp_New;
            try
            {
                AudioManager.Instance.PlayAudio(normalAud);
            }
            catch
            {

            }
            GameObject obj = PoolManager.instance.SpwanObject(addOne, transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.parent = null;
            if (hp >= maxHp)
            {
                black.sprite = manxue;
            }
        }
        else
        {
            try
            {
                black.sprite = manxue;
                AudioManager.Instance.PlayAudio(manxueAud);
            }
            catch
            {

            }
            GameObject obj = PoolManager.instance.SpwanObject(addZero, transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.parent = null;
        }
        

        if (hp <= 0)
        {
            FadeDestroy();

        }
        try
        {
            ani.SetTrigger("onHit");
        }
        catch
        {

        }
        
        try
        {
            t.text = hp + "";
        }
        catch
        {

        }

        yield return new WaitForSeconds(0.7f);
        try
        {
            sr.sprite = normalSp;
        }
        catch
        {

        }

    }
    /// <summary>
    /// Removes the piece without sending anything. It is used by clashes, by local damage and by
    /// client-side messages.
    /// </summary>
    public void FastDestroyLocal()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        if (GlobleData.netMode == 1)
        {
            NetManager.instance.UnRegisterFromServer(this, "block_event");
        }
        GameManger.instance.BlueBlockEvent -= BlueBlock;
        GameManger.instance.BlueBulletEvent -= BlueBullet;
        GameManger.instance.RedBlockEvent -= RedBlock;
        GameManger.instance.RedBulletEvent -= RedBullet;
        if (camp == Camp.Blue)
        {
            mm.allBlueBlock.Remove(this);
        }
        else
        {
            mm.allRedBlock.Remove(this);
        }
        try
        {
            AudioManager.Instance.PlayAudio(aud);
        }
        catch
        {

        }
        
        PoolManager.instance.SpwanObject(destroyEff, transform.position, Quaternion.identity);
        Destroy(gameObject);

    }

    /// <summary>
    /// Runs the same teardown as FastDestroyLocal and then, on an online host, sends "fd". Reading
    /// the position after Destroy works because destruction happens at the end of the frame.
    /// </summary>
    public void FastDestroy()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        if (GlobleData.netMode == 1)
        {
            NetManager.instance.UnRegisterFromServer(this, "block_event");
        }
        GameManger.instance.BlueBlockEvent -= BlueBlock;
        GameManger.instance.BlueBulletEvent -= BlueBullet;
        GameManger.instance.RedBlockEvent -= RedBlock;
        GameManger.instance.RedBulletEvent -= RedBullet;
        if (camp == Camp.Blue)
        {
            mm.allBlueBlock.Remove(this);
        }
        else
        {
            mm.allRedBlock.Remove(this);
        }
        try
        {
            AudioManager.Instance.PlayAudio(aud);
        }
        catch
        {
          
        }
        
        PoolManager.instance.SpwanObject(destroyEff, transform.position, Quaternion.identity);
        Destroy(gameObject);
        // Clients find their copy of the piece from these coordinates, as OnRecieve shows.
        if (isOnline && GlobleData.isHost)
        {
            TransferMessage m = new TransferMessage() {
                msgName="fd",
                x = transform.position.x,
                y = transform.position.y
            };
            NetManager.instance.SocketSend("block_event", JsonMapper.ToJson(m));
        }
    }

    /// <summary>
    /// Unregisters from "block_event" whatever the netMode, and sends "fad" before calling Destroy.
    /// </summary>
    public void FadeDestroy()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        NetManager.instance.UnRegisterFromServer(this, "block_event");

        GameManger.instance.BlueBlockEvent -= BlueBlock;
        GameManger.instance.BlueBulletEvent -= BlueBullet;
        GameManger.instance.RedBlockEvent -= RedBlock;
        GameManger.instance.RedBulletEvent -= RedBullet;
        if (camp == Camp.Blue)
        {
            mm.allBlueBlock.Remove(this);
        }
        else
        {
            mm.allRedBlock.Remove(this);
        }
        try
        {
            AudioManager.Instance.PlayAudio(aud);
        }
        catch
        {
            
        }

        PoolManager.instance.SpwanObject(destroyEff, transform.position, Quaternion.identity);
        if (isOnline && GlobleData.isHost)
        {
            TransferMessage m = new TransferMessage()
            {
                msgName = "fad",
                x = transform.position.x,
                y = transform.position.y
            };
            NetManager.instance.SocketSend("block_event", JsonMapper.ToJson(m));
        }
        Destroy(gameObject);

    }
    /// <summary>
    /// Waits six frames and then destroys the GameObject.
    /// </summary>
    IEnumerator DelayDestroy()
    {
        for (int i = 0; i < 6; i++)
        {
            yield return null;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// After 0.1 s this adds n and shows "+n". On the next frame an online host sends "fw" with n
    /// in the index field, so clients apply the same gain.
    /// </summary>
    IEnumerator FadeWin(int n)
    {
       
        yield return new WaitForSeconds(.1f);
        hp += n;
        try
        {
            GameObject fadeText = PoolManager.instance.SpwanObject(addNumber, transform.position, Quaternion.identity);
            fadeText.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+" + n.ToString();
        }
        catch
        {
        
        }
     
        t.text = hp + "";

        yield return 0;
        if (isOnline&& GlobleData.isHost)
        {
            TransferMessage m = new TransferMessage()
            {
                msgName = "fw",
                index=n,
                x = transform.position.x,
                y = transform.position.y
            };
            
            NetManager.instance.SocketSend("block_event", JsonMapper.ToJson(m));
        }
    }
    /// <summary>
    /// The four turn handlers set the overlay for the new phase and then call RotateToDirection.
    /// The bullet phases show manxue only on full pieces of the acting camp and clear it on the
    /// other camp.
    /// </summary>
    void BlueBlock()
    {
        black.sprite = buManXue;
        RotateToDirection();

    }
    void BlueBullet()
    {
        if (camp == Camp.Blue)
        {
            if (hp >= maxHp)
            {
                black.sprite = manxue;
            }
        }
        else
        {
            black.sprite = buManXue;
        }
        RotateToDirection();
    }
    void RedBlock()
    {
        black.sprite = buManXue;
        RotateToDirection();

    }
    void RedBullet()
    {
        // Only RedBullet sets canMove again.
        canMove = true;
        if (camp == Camp.Red)
        {
            if (hp >= maxHp)
            {
                black.sprite = manxue;
            }
        }
        else
        {
            black.sprite = buManXue;
        }
        RotateToDirection();
    }

    /// <summary>
    /// In the RedBlock state the piece faces 0°, and in the BlueBlock state it faces -180°. Any
    /// other state leaves the rotation unchanged, and online pieces are never rotated.
    /// </summary>
    public void RotateToDirection()
    {

        if (GameManger.instance.state ==GameManger.GameState.RedBlock)
        {
            RotateToBlue();


        }
        else if(GameManger.instance.state == GameManger.GameState.BlueBlock)
        {

            RotateToRed();

        }
    }

    /// <summary>
    /// The goal line is y = 3.8 for blue and y = -3.8 for red, and reaching it calls GameManger.Win
    /// once. Until the global isLastStep is set, crossing ±2.8 sets it and spawns jujiao; for
    /// example, a blue piece stepping from y 2 to 3 crosses 2.8 on its eighth frame.
    /// </summary>
    private  void WinTest()
    {
        if (isOver)
        {
            return;
        }
        if (camp == Camp.Blue)
        {
            if (transform.position.y >= 3.8)
            {
                isOver = true;
                PoolManager.instance.SpwanObject(baozha, transform.position, Quaternion.identity);
                GameManger.instance.Win(camp, transform.position);
            }

        }
        else
        {
            if (transform.position.y <= -3.8)
            {
                isOver = true;
                PoolManager.instance.SpwanObject(baozha, transform.position, Quaternion.identity);
                GameManger.instance.Win(camp, transform.position);
            }

        }


        if (GameManger.instance.isLastStep)
        {
            return;
        }
        if (camp == Camp.Blue)
        {
            if (transform.position.y >= 2.8)
            {
                if (!GameManger.instance.isOver && !isLast)
                {
                    var jujiaoObj = Instantiate(jujiao, transform);
                    jujiaoObj.transform.localPosition = Vector3.zero;
                }
                isLast = true;

                GameManger.instance.isLastStep = true;

            }
        }
        else
        {
            if (transform.position.y <= -2.8)
            {
                if (!GameManger.instance.isOver && !isLast)
                {
                    var jujiaoObj = Instantiate(jujiao, transform);
                    jujiaoObj.transform.localPosition = Vector3.zero;
                }
                isLast = true;
                GameManger.instance.isLastStep = true;
            }
        }

    }
    void RotateToBlue()
    {
        if (isOnline)
        {
            return;
        }
        try
        {
            transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        catch
        {
            
        }
    }
    void RotateToRed()
    {
        if (isOnline)
        {
            return;
        }
        try
        {
            transform.localEulerAngles = new Vector3(0, 0, -180);
        }
        catch
        {
            
        }
    }
   
    /// <summary>
    /// Spawns xuli and slows time to 0.05, then moves one unit toward the opponent's side (up for
    /// blue, down for red) and waits one frame. Outside Single mode it calls DestroyAllBlock for
    /// this camp and spawns baozha. Finally it restores the time scale. Move counts frames, so the
    /// slowdown does not shorten the move.
    /// </summary>
    IEnumerator AttackMove()
    {
        try
        {
            var xuliObj = Instantiate(xuli, transform);
            xuliObj.transform.localPosition = Vector3.zero;
        }
        catch
        {

        }
        
        Time.timeScale = 0.05f;
        if (camp == Camp.Blue)
        {
            yield return StartCoroutine(Move(Vector3.up));
        }
        else
        {
            yield return StartCoroutine(Move(Vector3.down));

        }
        yield return 0;
        if (GameManger.instance.gamemode != GameMode.Single)
        {
            GameManger.instance.DestroyAllBlock(camp);
            Instantiate(baozha, transform.position + transform.forward, Quaternion.identity);
        }
        Time.timeScale = 1;
    }

    void OnDestroy()
    {
        // AttackMove stops with the block: a block destroyed during it ends its slow motion here.
        if (isLastStep && Time.timeScale == 0.05f)
        {
            Time.timeScale = 1;
        }
    }
}
