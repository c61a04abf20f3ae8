/*
 * Builds each turn of a two-sided block board: a new row of red or blue blocks with random counts
 * and hit points, then pickups on free grid cells. GameManger turn events start a spawning
 * coroutine. Offline it runs locally; online only the host runs it and sends the results as JSON
 * "transfer" messages. A non-host receives those in OnRecieve and replays them with negated
 * coordinates, using the shared roundOver, state and canSpawnProp flags so that props wait for
 * their blocks. Per-round settings queued through InputData replace the Inspector values when a
 * round ends.
 */
using LitJson;
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

public class MapManager : MonoBehaviour,IOverRound,IRecieveFromServer
{
    /// <summary>
    /// Added to GameManger.instance.round to form the base hit points of each new block; round 3
    /// with extraRound 2 gives a base of 5.
    /// </summary>
    [Header("初始附加回合数")]
    public int extraRound;
    /// <summary>
    /// The four count chances are cumulative thresholds on a roll of 0..99. If they sum below 1,
    /// the leftover rolls fall back to a single block.
    /// </summary>
    [Header("生成一个方块的概率"), Range(0,1)]
    public float singleProbability;
    [Header("生成二个方块的概率"), Range(0, 1)]
    public float doubleProbability;
    [Header("生成三个方块的概率"), Range(0, 1)]
    public float tribleProbability;
    [Header("生成四个方块的概率"), Range(0, 1)]
    public float quadraProbability;
    /// <summary>
    /// The power chances pick a multiplier of 1 to 4 on the base hit points in the same cumulative
    /// way, with leftover rolls falling back to 1.
    /// </summary>
    [Header("血量为一倍的概率"), Range(0, 1)]
    public float singlePowerProbability;
    [Header("血量为二倍的概率"), Range(0, 1)]
    public float doublePowerProbability;
    [Header("血量为三倍的概率"), Range(0, 1)]
    public float triblePowerProbability;
    [Header("血量为四倍的概率"), Range(0, 1)]
    public float quadraPowerProbability;

    /// <summary>
    /// maxHp of every block spawned here is base times this value, whatever multiplier its hp
    /// rolled.
    /// </summary>
    [Header("每回合血量上限的倍率")]
    public int maxPowerOfRound;
    /// <summary>
    /// Each prop chance is compared with a fresh 0..99 roll once per SpwanProp call, so 0.25
    /// succeeds on rolls 0..24.
    /// </summary>
    [Header("加一球（单回合出现概率）"),Range(0,1)]
    public float addBulletProbability;
    [Header("临时球（单回合出现概率）"), Range(0, 1)]
    public float tempBulletProbability;
    [Header("横激光（单回合出现概率）"), Range(0, 1)]
    public float razer0Probability;
    [Header("竖激光（单回合出现概率）"), Range(0, 1)]
    public float razer1Probability;
    [Header("弹簧（单回合出现概率）"), Range(0, 1)]
    public float springProbability;
    [Header("金币（单人模式）（单回合出现概率）"), Range(0, 1)]
    public float goldProbability;

    [Header("单球可弹射次数(红)")]
    public int red_Times;
    [Header("单球可弹射次数(蓝)")]
    public int blue_Times;

    [Space(30)]
    public bool isOnline;

    public bool isNet;

    /// <summary>
    /// Live blocks of each camp; every block in a list gets StartMove when that camp's row spawns.
    /// </summary>
    public List<Block> allBlueBlock = new List<Block>();

    public List<Block> allRedBlock = new List<Block>();

    public List<GameObject> allProp = new List<GameObject>();
    public GameObject blueBlock;
    public GameObject redBlock;
    public GameObject blueBase;
    public GameObject redBase;

    SpriteRenderer blueSr;
    SpriteRenderer redSr;
    SpriteRenderer blueSrLittle;
    SpriteRenderer redSrLittle;

    public GameObject addBulletProp;
    public GameObject RazerUpProp;
    public GameObject RazerLeftProp;
    public GameObject redBulletProp;
    public GameObject SpringProp;
    public GameObject goldProp;


    /// <summary>
    /// Candidate prop cells: the 7x7 grid from -3 to 3, minus row y=-3 in single mode.
    /// </summary>
    List<Vector2> mapPoints = new List<Vector2>();
    List<Vector2> usePoints = new List<Vector2>();
    /// <summary>
    /// Spawn rows just outside the grid: blue at y=-4 and red at y=4, one cell for each x from -3
    /// to 3.
    /// </summary>
    List<Vector2> blueSpwanPoints=new List<Vector2>();
    List<Vector2> redSpwanPoints=new List<Vector2>();

    int t;

    /// <summary>
    /// Set by SpawnBlockFromNet once a received turn's blocks are placed, and cleared by
    /// SpawnPropFromNet, so a turn's props wait for its blocks.
    /// </summary>
    bool canSpawnProp;
    private void Start()
    {
        if (isOnline)
        {
            NetManager.instance.RegisterFromServer(this, "transfer");
        }
        // i and j run from -3 to 3, giving 49 grid cells and seven spawn cells per side.
        for (int i = -3; i < 4; i++)
        {
            for (int j=-3;j<4;j++)
            {
                mapPoints.Add(new Vector2(i, j));
            }
            blueSpwanPoints.Add(new Vector2(i, -4));
            redSpwanPoints.Add(new Vector2(i, 4));

        }
        //玩家游戏，需要去掉一行场景
        if (GameManger.instance.gamemode==GameMode.Single)
        {
            // In single mode the bottom grid row y=-3 is removed, so props never appear there.
            for (int i = -3; i < 4; i++)
            {
                mapPoints.Remove(new Vector2(i, -3));
            }
        }
        InitEvent();
        InitScene();
        SetInitRound();
        // Registers for OnOverRound so that queued round data is applied at the end of each round.
        GameManger.instance.overRoundListener.Add(this);
    }

    /// <summary>
    /// 初始化场景
    /// </summary>
    private void InitScene()
    {
    }


    void InitEvent()
    {
        GameManger.instance.BlueBlockEvent += BlueBlock;
        GameManger.instance.RedBlockEvent += RedBlock;
        GameManger.instance.BlueBulletEvent += BlueBullet;
        GameManger.instance.RedBulletEvent += RedBullet;
    }


    //创建方块
    void BlueBlock()
    {
        // Online non-hosts start nothing here; their blocks arrive through OnRecieve.
        if (isOnline)
        {
            if (GlobleData.isHost)
            {
                StartCoroutine(BlueBlockRoundNet());
            }
        }
        else
        {
            StartCoroutine(BlueBlockRound());
        }
    }


    void RedBlock()
    {
        if (isOnline)
        {
            if (GlobleData.isHost)
            {
                StartCoroutine(RedBlockRoundNet());
            }
        }
        else
        {
            StartCoroutine(RedBlockRound());
        }
    }

    void BlueBullet()
    {
        // While blue bullets are in play, the blue base collider is off and the red one is on;
        // RedBullet does the reverse.
        blueBase.GetComponent<BoxCollider2D>().enabled = false;
        redBase.GetComponent<BoxCollider2D>().enabled = true;
    }

    void RedBullet()
    {
        blueBase.GetComponent<BoxCollider2D>().enabled = true;
        redBase.GetComponent<BoxCollider2D>().enabled = false;
    }
    void SpawnRedBlock(ref List<SpawnMessage> list)
    {
        int num = 0;
        // Rolls a count of 1..4, picks that many distinct red spawn columns and rolls hit points
        // for each. Example: single 0.5 and double 0.3 with a roll of 62 fail the first test (62 <
        // 50) but pass the second (62 < 80), giving two blocks.
        int ra = Random.Range(0, 100);
        if (ra < singleProbability * 100)
        {
            num = 1;
        }
        else if (ra < (singleProbability + doubleProbability) * 100)
        {
            num = 2;
        }
        else if (ra < (singleProbability + doubleProbability + tribleProbability) * 100)
        {
            num = 3;
        }
        else if (ra < (singleProbability + doubleProbability + tribleProbability + quadraProbability) * 100)
        {
            num = 4;
        }
        else
        {
            num = 1;
        }

        //为新增加的方块随机可用位置

        List<int> rands = GetRandomValue(0, redSpwanPoints.Count, num);

        for (int i = 0; i < rands.Count; i++)
        {
            int hp = 0;
            // hp is the base times the rolled multiplier; a base of 5 with a roll in the double
            // band gives 10.
            int hpRa = Random.Range(0, 100);
            if (hpRa < singlePowerProbability * 100)
            {
                hp = GameManger.instance.round + extraRound;
            }
            else if (hpRa < (singlePowerProbability + doublePowerProbability) * 100)
            {
                hp = (GameManger.instance.round + extraRound) * 2;
            }
            else if (hpRa < (singlePowerProbability + doublePowerProbability + triblePowerProbability) * 100)
            {
                hp = (GameManger.instance.round + extraRound) * 3;
            }
            else if (hpRa < (singlePowerProbability + doublePowerProbability + triblePowerProbability + quadraPowerProbability) * 100)
            {
                hp = (GameManger.instance.round + extraRound) * 4;
            }
            else
            {
                hp = GameManger.instance.round + extraRound;
            }


            GameObject go = Instantiate(redBlock, redSpwanPoints[rands[i]], Quaternion.identity);

            Block b = go.GetComponent<Block>();

            b.hp = hp;
            b.maxHp = (GameManger.instance.round + extraRound) * maxPowerOfRound;

            b.camp = Camp.Red;
            allRedBlock.Add(b);


            // A SpawnMessage is appended only on the online host, so offline callers get their
            // list back unchanged.
            if (isOnline && GlobleData.isHost)
            {
                // Positions are cast to int because spawn cells lie on whole-number coordinates;
                // the receiver negates them.
                SpawnMessage sm = new SpawnMessage()
                {
                    prefabName = "red",
                    x = (int)go.transform.position.x,
                    y = (int)go.transform.position.y,
                    hp = b.hp,
                    maxHp = b.maxHp
                };
                list.Add(sm);
            }

        }


    }

    void SpawnBlueBlock(ref List<SpawnMessage> list)
    {
        // Same steps as SpawnRedBlock, for the blue row at y=-4 and the Blue camp.
        int num = 0;
        int ra = Random.Range(0, 100);
        if (ra < singleProbability * 100)
        {
            num = 1;
        }
        else if (ra < (singleProbability + doubleProbability) * 100)
        {
            num = 2;
        }
        else if (ra < (singleProbability + doubleProbability + tribleProbability) * 100)
        {
            num = 3;
        }
        else if (ra < (singleProbability + doubleProbability + tribleProbability + quadraProbability) * 100)
        {
            num = 4;
        }
        else
        {
            num = 1;
        }
        //为新增加的方块随机可用位置
        List<int> rands = GetRandomValue(0, blueSpwanPoints.Count, num);

        for (int i = 0; i < rands.Count; i++)
        {
            int hp = 0;
            int hpRa = Random.Range(0, 100);
            if (hpRa < singlePowerProbability * 100)
            {
                hp = GameManger.instance.round + extraRound;
            }
            else if (hpRa < (singlePowerProbability + doublePowerProbability) * 100)
            {
                hp = (GameManger.instance.round + extraRound) * 2;
            }
            else if (hpRa < (singlePowerProbability + doublePowerProbability + triblePowerProbability) * 100)
            {
                hp = (GameManger.instance.round + extraRound) * 3;
            }
            else if (hpRa < (singlePowerProbability + doublePowerProbability + triblePowerProbability + quadraPowerProbability) * 100)
            {
                hp = (GameManger.instance.round + extraRound) * 4;
            }
            else
            {
                hp = GameManger.instance.round + extraRound;
            }

            GameObject go = Instantiate(blueBlock, blueSpwanPoints[rands[i]], Quaternion.identity);

            Block b = go.GetComponent<Block>();

            b.hp = hp;
            b.maxHp = (GameManger.instance.round + extraRound) * maxPowerOfRound;

            b.camp = Camp.Blue;
            allBlueBlock.Add(b);

            if (isOnline && GlobleData.isHost)
            {
                SpawnMessage sm = new SpawnMessage()
                {
                    prefabName = "blue",
                    x = (int)go.transform.position.x,
                    y = (int)go.transform.position.y,
                    hp = b.hp,
                    maxHp = b.maxHp
                };
                list.Add(sm);
            }


        }
    }

    /// <summary>
    /// 联网下落蓝色方块
    /// </summary>
    /// <returns></returns>
    public IEnumerator BlueBlockRoundNet()
    {
        // Host sequence: spawn and send the blocks, wait 0.2 s, move every blue block up, and wait
        // 0.5 s. Then it rolls props, sends them and ends the networked round. Blocks are sent
        // before props, the order the non-host relies on.
        if (GlobleData.isHost)
        {
            List<SpawnMessage> list = new List<SpawnMessage>();
            SpawnBlueBlock(ref list);
            TransferMessage tm = new TransferMessage() { msgName = "spawnBlock", prefabList = list };
            NetManager.instance.SocketSend("transfer", JsonMapper.ToJson(tm));
            yield return new WaitForSeconds(0.2f);
            for (int i = 0; i < allBlueBlock.Count; i++)
            {
                allBlueBlock[i].StartMove(Vector2.up);
            }

            yield return new WaitForSeconds(0.5f);

            //添加属性模块
            List<SpawnMessage> prop = new List<SpawnMessage>();
            SpwanProp(ref prop);
            TransferMessage propTm = new TransferMessage() { msgName = "spawnProp", prefabList = prop };
            NetManager.instance.SocketSend("transfer", JsonMapper.ToJson(propTm));
            GameManger.instance.OverNetRound();
        }
    }

    public IEnumerator RedBlockRoundNet()
    {
        // Same sequence as BlueBlockRoundNet, with the red blocks moving down.
        if (GlobleData.isHost)
        {
            List<SpawnMessage> list = new List<SpawnMessage>();
            SpawnRedBlock(ref list);
            TransferMessage tm = new TransferMessage() { msgName = "spawnBlock", prefabList = list };
            NetManager.instance.SocketSend("transfer", JsonMapper.ToJson(tm));
            yield return new WaitForSeconds(0.2f);
            for (int i = 0; i < allRedBlock.Count; i++)
            {
                allRedBlock[i].StartMove(Vector2.down);
            }

            yield return new WaitForSeconds(0.5f);
            //添加属性模块

            List<SpawnMessage> prop = new List<SpawnMessage>();
            SpwanProp(ref prop);
            TransferMessage propTm = new TransferMessage() { msgName = "spawnProp", prefabList = prop };
            NetManager.instance.SocketSend("transfer", JsonMapper.ToJson(propTm));
            GameManger.instance.OverNetRound();
        }
    }

    /// <summary>
    /// 单机下落蓝色方块
    /// </summary>
    /// <returns></returns>
    IEnumerator BlueBlockRound()
    {
        // Offline turn. The list stays empty because nothing is recorded when not online. Each
        // blue block turns to its direction and moves up; after 0.5 s props spawn and the turn
        // ends.
        List<SpawnMessage> list = new List<SpawnMessage>();
        SpawnBlueBlock(ref list);
        for (int i = 0; i < allBlueBlock.Count; i++)
        {
            allBlueBlock[i].RotateToDirection();
            allBlueBlock[i].StartMove(Vector2.up);
        }



        yield return new WaitForSeconds(0.5f);

        //添加属性模块

        SpwanProp(ref list);
        GameManger.instance.OverMyRound();
    }

    IEnumerator RedBlockRound()
    {
        // Offline red turn, like BlueBlockRound but with the blocks moving down.
        List<SpawnMessage> list = new List<SpawnMessage>();
        SpawnRedBlock(ref list);

        for (int i = 0; i < allRedBlock.Count; i++)
        {
            allRedBlock[i].RotateToDirection();
            allRedBlock[i].StartMove(Vector2.down);
        }

        yield return new WaitForSeconds(0.5f);

        //添加属性模块

        SpwanProp(ref list);
        GameManger.instance.OverMyRound();
    }


    void SpwanProp(ref List<SpawnMessage> prop)
    {
        //检测当前应该出现的属性模块

        //清空可出属性列表
        List<Vector2> usePoints = new List<Vector2>();
        // Collects free cells, then rolls each prop type in a fixed order: add-ball, gold (single
        // mode only), vertical laser, horizontal laser, and spring offline only. A placed prop
        // takes its cell out of the free list, so props never share a cell and later types may
        // find none left.
        for (int i = 0; i < mapPoints.Count; i++)
        {
            // A cell counts as free only when no 2D collider overlaps a 0.5x0.5 box at its centre,
            // so blocks and props placed earlier both occupy cells.
            Collider2D[] c = Physics2D.OverlapBoxAll(mapPoints[i], new Vector2(0.5f, 0.5f), 0);
            if (c.Length == 0)
            {
                usePoints.Add(mapPoints[i]);
            }
        }



        if (usePoints.Count > 0)
        {
            int ra = Random.Range(0, 100);
            if (ra < addBulletProbability * 100)
            {
                int index = Random.Range(0, usePoints.Count);
                Vector2 v = usePoints[index];
                usePoints.Remove(v);
                Instantiate(addBulletProp, v, Quaternion.identity);
                // Only add-ball and the two lasers are recorded for the network; gold and spring
                // are never sent.
                if (isOnline && GlobleData.isHost)
                {
                    SpawnMessage sm = new SpawnMessage()
                    {
                        prefabName = "addball",
                        x = (int)v.x,
                        y = (int)v.y,
                    };
                    prop.Add(sm);
                }
            }


        }

        if (GameManger.instance.gamemode == GameMode.Single)
        {
            if (usePoints.Count > 0)
            {
                int ra = Random.Range(0, 100);
                if (ra < goldProbability * 100)
                {
                    int index = Random.Range(0, usePoints.Count);
                    Vector2 v = usePoints[index];
                    usePoints.Remove(v);
                    Instantiate(goldProp, v, Quaternion.identity);
                }
            }
        }


        if (usePoints.Count > 0)
        {
            int ra = Random.Range(0, 100);
            if (ra < razer1Probability * 100)
            {
                int index = Random.Range(0, usePoints.Count);
                Vector2 v = usePoints[index];
                usePoints.Remove(v);
                Instantiate(RazerUpProp, v, Quaternion.identity);
                if (isOnline && GlobleData.isHost)
                {
                    SpawnMessage sm = new SpawnMessage()
                    {
                        prefabName = "razerup",
                        x = (int)v.x,
                        y = (int)v.y,
                    };
                    prop.Add(sm);
                }
            }

        }

        if (usePoints.Count > 0)
        {
            int ra = Random.Range(0, 100);
            if (ra < razer0Probability * 100)
            {
                int index = Random.Range(0, usePoints.Count);
                Vector2 v = usePoints[index];
                usePoints.Remove(v);
                Instantiate(RazerLeftProp, v, Quaternion.identity);
                if (isOnline && GlobleData.isHost)
                {
                    SpawnMessage sm = new SpawnMessage()
                    {
                        prefabName = "razerleft",
                        x = (int)v.x,
                        y = (int)v.y,
                    };
                    prop.Add(sm);
                }
            }

        }


        // Online games stop here, so springs appear only offline.
        if (isOnline)
        {
            return;
        }

        if (usePoints.Count > 0)
        {
            int ra = Random.Range(0, 100);
            if (ra < springProbability * 100)
            {
                int index = Random.Range(0, usePoints.Count);
                Vector2 v = usePoints[index];
                usePoints.Remove(v);
                Instantiate(SpringProp, v, Quaternion.identity);
            }
        }

    }

    public void OnRecieve(string funcbody)
    {
        // Only online non-host clients act on "transfer" messages; a body that fails to parse is
        // printed and otherwise ignored.
        if (!isOnline)
        {
            return;
        }

        if (GlobleData.isHost)
        {
            return;
        }
        try
        {
            TransferMessage tm = JsonMapper.ToObject<TransferMessage>(funcbody);
            if (tm.msgName == "spawnBlock")
            {

                // The coroutines run concurrently; canSpawnProp holds the prop replay until the
                // block replay has finished.
                StartCoroutine(SpawnBlockFromNet(tm.prefabList));
            }
            else if (tm.msgName == "spawnProp")
            {
                StartCoroutine(SpawnPropFromNet(tm.prefabList));
            }
        }
        catch
        {
            print("error:  " + funcbody);
        }

    }

    IEnumerator SpawnBlockFromNet(List<SpawnMessage> list)
    {
        // Waits for the local round to finish and turns a bullet state into the matching block
        // state. It then places the received blocks, moves that camp's blocks, moves to the other
        // camp's bullet state and releases pending props.
        while (!GameManger.instance.roundOver)
        {
            yield return 0;
        }
        if (GameManger.instance.state == GameManger.GameState.RedBullet)
        {
            GameManger.instance.state = GameManger.GameState.RedBlock;
        }
        else if (GameManger.instance.state == GameManger.GameState.BlueBullet)
        {
            GameManger.instance.state = GameManger.GameState.BlueBlock;
        }
        for (int i = 0; i < list.Count; i++)
        {
            SpawnMessage sm = list[i];
            switch (sm.prefabName)
            {
                case "red":
                    // Coordinates are negated, so the host's board appears turned half a turn. A
                    // "red" entry goes through index 1, which builds a blue block, so the host's
                    // red row at y=4 arrives here as a blue row at y=-4.
                    SpwanBlockWithData(1, -sm.x, -sm.y, sm.hp, sm.maxHp);
                    break;
                case "blue":
                    SpwanBlockWithData(0, -sm.x, -sm.y, sm.hp, sm.maxHp);
                    break;
            }
        }
        // If the state was neither bullet state beforehand, no branch matches, nothing moves and
        // the state is printed.
        if (GameManger.instance.state == GameManger.GameState.BlueBlock)
        {
            for (int i = 0; i < allBlueBlock.Count; i++)
            {
                allBlueBlock[i].StartMove(Vector2.up);
            }
            GameManger.instance.state = GameManger.GameState.RedBullet;
        }
        else if (GameManger.instance.state == GameManger.GameState.RedBlock)
        {
            for (int i = 0; i < allRedBlock.Count; i++)
            {
                allRedBlock[i].StartMove(Vector2.down);
            }
            GameManger.instance.state = GameManger.GameState.BlueBullet;
        }
        else
        {
            print("move error!" + GameManger.instance.state);
        }
        canSpawnProp = true;
        yield return 0;
    }



    IEnumerator SpawnPropFromNet(List<SpawnMessage> list)
    {
        // Waits until SpawnBlockFromNet has placed this turn's blocks, then clears the flag so the
        // next prop message waits for the next block message.
        while (canSpawnProp == false)
        {
            yield return 0;
        }
        for (int i = 0; i < list.Count; i++)
        {
            SpawnMessage sm = list[i];
            switch (sm.prefabName)
            {
                case "addball":
                    // Props are mirrored the same way as blocks, through indices 2 to 4 of
                    // SwawnPropWithData.
                    SwawnPropWithData(2, -sm.x, -sm.y);
                    break;
                case "razerup":
                    SwawnPropWithData(3, -sm.x, -sm.y);
                    break;
                case "razerleft":
                    SwawnPropWithData(4, -sm.x, -sm.y);
                    break;
            }
        }
        canSpawnProp = false;
        yield return 0;
    }


    //刷新属性模块
    public void SwawnPropWithData(int index, int x, int y)
    {
        GameObject go;
        // Index 2 to 6 selects add-ball, vertical laser, horizontal laser, red bullet or spring;
        // SpawnPropFromNet passes only 2 to 4.
        switch (index)
        {


            case 2:
                go = addBulletProp;
                break;
            case 3:
                go = RazerUpProp;
                break;
            case 4:
                go = RazerLeftProp;
                break;
            case 5:
                go = redBulletProp;
                break;
            case 6:
                go = SpringProp;
                break;
            default:
                go = null;
                break;
        }


        Instantiate(go, new Vector2(x, y), Quaternion.identity);


    }
    //刷新方块
    public void SpwanBlockWithData(int index, int x, int y, int hp, int maxHp)
    {


        // Index 0 builds a red block and 1 a blue block. index is set to the list count before
        // adding, so it equals the block's position in its list at that moment.
        switch (index)
        {
            case 0:
                GameObject redGo = Instantiate(redBlock, new Vector2(x, y), Quaternion.identity);
                Block redB = redGo.GetComponent<Block>();
                redB.hp = hp;
                redB.maxHp = maxHp;
                redB.camp = Camp.Red;
                redB.index = allRedBlock.Count;
                allRedBlock.Add(redB);
                break;
            case 1:
                GameObject blueGo = Instantiate(blueBlock, new Vector2(x, y), Quaternion.identity);
                Block blueB = blueGo.GetComponent<Block>();
                blueB.hp = hp;
                blueB.maxHp = maxHp;
                blueB.camp = Camp.Blue;
                blueB.index = allBlueBlock.Count;
                allBlueBlock.Add(blueB);
                break;
        }
}
    /// <summary>
    /// 获取最小值到最大值直接的一定数量个无重复随机数
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <param name="number"></param>
    /// <returns></returns>
    List<int> GetRandomValue(int min, int max, int number)
    {
        List<int> retr = new List<int>();
        // Int Random.Range excludes max, and repeats are rejected. number must be at most max -
        // min or the loop cannot finish; the callers ask for at most 4 of 7 indices.
        while (retr.Count < number)
        {
            int rand = Random.Range(min, max);
            if (retr.Contains(rand))
            {
                continue;
            }
            else
            {
                retr.Add(rand);
            }
        }
        return retr;
    }


    /// <summary>
    /// 销毁与自己所选阵容相反的阵容的所有方块
    /// </summary>
    /// <param name="desCamp"></param>
    public void DestroyAll(Camp desCamp)
    {
        // A 9x9 box at the origin spans -4.5 to 4.5, covering the grid and both spawn rows. Every
        // Block-tagged collider whose camp differs from desCamp gets FastDestroy.
        Collider2D[] cs = Physics2D.OverlapBoxAll(Vector2.zero, Vector2.one * 9, 0);
        for (int i = 0; i < cs.Length; i++)
        {
            if (cs[i].tag == "Block")
            {
                Block b = cs[i].GetComponent<Block>();
                if (b.camp != desCamp)
                {
                    b.FastDestroy();
                }
            }

        }
    }
    /// <summary>
    /// Queued per-round settings; each entry is applied once, when the round before it ends.
    /// </summary>
    List<DataList.MyData> datas=new List<DataList.MyData>();

    public void InputData(DataList.MyData data)
    {
        datas.Add(data);
    }

    public void OnOverRound()
    {
        if(datas.Count == 0)
        {
            return;
        }
        // Applies the first entry whose round equals the current round plus one, copying all its
        // settings over the fields; ending round 4 applies the entry for round 5. Breaking right
        // after the removal keeps the loop index valid.
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i].round == GameManger.instance.round + 1)
            {
                extraRound = datas[i].extraRound;
                singleProbability = datas[i].singleProbability;
                doubleProbability = datas[i].doubleProbability;
                tribleProbability = datas[i].tribleProbability;
                quadraProbability = datas[i].quadraProbability;
                singlePowerProbability = datas[i].singlePowerProbability;
                doublePowerProbability = datas[i].doublePowerProbability;
                triblePowerProbability = datas[i].triblePowerProbability;
                quadraPowerProbability = datas[i].quadraPowerProbability;
                maxPowerOfRound = datas[i].maxPowerOfRound;
                addBulletProbability = datas[i].addBulletProbability;
                tempBulletProbability = datas[i].tempBulletProbability;
                razer0Probability = datas[i].razer0Probability;
                razer1Probability = datas[i].razer1Probability;
                springProbability = datas[i].springProbability;
                goldProbability= datas[i].goldProbability;
                red_Times = datas[i].red_Times;
                blue_Times = datas[i].blue_Times;
                datas.Remove(datas[i]);
                break;
            }
        }
    }

    public void SetInitRound()
    {
        // In netMode 1 the starting extraRound comes from GlobleData, replacing the Inspector
        // value; later OnOverRound entries can still replace it.
        if(GlobleData.netMode == 1)
        {
            extraRound = GlobleData.GetPoolInitRound();
        }
    }
}
