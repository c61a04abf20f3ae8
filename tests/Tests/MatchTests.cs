/*
 * Tests matches against the computer in two ways. The first test drives a harness run from a
 * guest's Menu through a room and a played match to settlement, checking the gold the server
 * stores and the Menu shows. The rest load battle scenes into this test process with Player:
 * InProcess registers the scenes and a persistent NetManager once, GlobleData statics are set
 * before each Player.Load, and Until advances frames until a condition holds. Soldiers, shots and
 * props are then placed through the board's own methods, and hit points, soldier lists and spawned
 * objects are checked. The static number keeps soldier numbers unique across all in-process tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Brinofen;
using GameServer;
using UnityEngine;
using Xunit;

public class MatchTests
{
    /// <summary>A new guest on a device past the tutorial: logged in, named, tapped on to the Menu.</summary>
    internal static GameRun Guest(TestServer server, double speed = 10)
    {
        // The folder is made here rather than by GameRun so PlayerPrefs.txt can be written first;
        // its tab-separated NewMan false entry puts the device past the tutorial, and the tap
        // after naming is followed by the role reply.
        string data = Directory.CreateTempSubdirectory("game-").FullName;
        File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "NewMan\tfalse\n");
        var game = new GameRun(server, data, speed);
        game.ScreenWith("guestLogin_btn [button]");
        game.Do("click guestLogin_btn");
        game.Name();
        game.Do("wait 1.5", "touch 540 960").WaitFor("receive : [\"role_rsp\"");
        return game;
    }

    /// <summary>Plays the blue side of each game until its settlement: shoots up the board whenever its blue turn's cannon is out,
    /// and confirms the march when one of its soldiers holds the death mark.</summary>
    internal static void PlayToTheEnd(params GameRun[] games)
    {
        // Loops until every game's output has reached Network_GameOver, failing after 240 s of
        // real time with the last 8000 characters of each output.
        var clock = Stopwatch.StartNew();
        int shot = 0;
        while (games.Any(g => !g.Output.Contains("[scene] Network_GameOver")))
        {
            if (clock.Elapsed.TotalSeconds > 240)
                throw new Xunit.Sdk.XunitException("the match did not end:\n" + string.Join("\n----\n", games.Select(g => g.Output.Substring(Math.Max(0, g.Output.Length - 8000)))));
            foreach (GameRun game in games.Where(g => !g.Output.Contains("[scene] Network_GameOver")))
            {
                string screen = game.Screen();
                // The end confirmation comes first; otherwise a board screen without blueOcclusion
                // is taken as blue's cannon being out, and after 2 s a drag from (540, 700) down
                // to y 1300 fires it.
                if (screen.Contains("blueEndConfirm [button]")) game.Do("click blueEndConfirm");
                else if (screen.Contains("NewGameManger") && !screen.Contains("blueOcclusion"))
                    game.Do("wait 2", "drag 540 700 " + (300 + 80 * (shot++ % 7)) + " 1300");
                // Every polled game gets half a second of game time before the next round of
                // screens.
                game.Do("wait 0.5");
            }
        }
    }

    [Fact]
    public void AMatchAgainstTheComputerGoesFromTheMenuRoomToTheSettlementAndTheGoldOnTheMenu()
    {
        using var server = new TestServer(new ServerSettings { MatchWaitSeconds = 1 });
        using var game = Guest(server);
        game.Do("click btnBattle", "click room0").WaitFor("[scene] Network_connect");
        // With MatchWaitSeconds 1 on the server, the room is expected to become a Single match,
        // which this wait checks.
        game.WaitFor("\"roomType\":\"Single\"");
        // The room shows its stake of 500 before ready is pressed.
        game.ScreenWith("blueReduceGold \"-500\"");
        game.Do("click ready").WaitFor("[scene] Network_new_double");
        Assert.Contains("  background <A1_liebing>\n", game.Screen());
        PlayToTheEnd(game);
        User user = server.Server.Users.Single();
        // Won when the report names this user as winner with loser -1; the stored gold must then
        // be 500 above or below 10000, so 10500 for a win and 9500 for a loss.
        bool won = game.Output.Contains("report_req\",{\"winner_Id\":" + user.RoleId + ",\"loser_Id\":-1");
        Assert.Equal(won ? 10500 : 9500, user.Gold);

        // The settlement shows 60 experience for a win and 40 for a loss; the Menu must end up
        // showing the gold the server stored.
        string over = game.ScreenWith("blueExpText \"" + (won ? 60 : 40) + "\"");
        Assert.Contains("reduceBlueGold \"500\"", over);
        game.Do("wait 3", "click btnRtHome").WaitFor("[scene] Menu");
        game.ScreenWith("gold \"" + user.Gold + "\"");
    }

    // ---- the rules, on the battle scene loaded in this process as a match against the computer enters it ----

    static bool registered;
    static int number;

    /// <summary>The start's scenes registered in this process and the kept NetManager, once for the in-process tests.</summary>
    internal static void InProcess()
    {
        // Static guard: the registration and the kept NetManager object are made once per test
        // process, and later calls return at once.
        if (registered) return;
        registered = true;
        Boot.Register();
        var keep = new GameObject("DontDestroy");
        keep.AddComponent<NetManager>();
        UnityEngine.Object.DontDestroyOnLoad(keep);
    }

    /// <summary>The battle scene of a match against the computer in a room, held before its first turn (the start banners stopped).</summary>
    internal static NewGameManger Board(GoldSite room = GoldSite.Zreo)
    {
        InProcess();
        // These GlobleData statics are set before Player.Load so the loaded scene starts with
        // them.
        GlobleData.computer = Computer.Computer_idiot;
        GlobleData.siteNumber = room;
        // Both sides get the same gear, cannon 4001 and ball 2001 with 15 hp; blue is roleA with
        // role id 1, red roleB with id 2.
        UserGameData Gear(int id, string role) => new UserGameData { roleId = id, role = role, nickyname = role, cannonId = 4001, cannonCount = 1, ballId = 2001, ballHp = 15 };
        GlobleData.onlineGame = new OnlineGameData { roomType = "Single", maxGold = 500, blueB = Gear(1, "roleA"), redA = Gear(2, "roleB") };
        Player.Load("Network_new_double");
        NewGameManger m = NewGameManger.instance;
        // Stopping both star animations holds the board before its first turn.
        m.redStarAnim.enabled = m.blueStarAnim.enabled = false;
        // Frames run until the blue cannon has taken blue's role, the sign that the scene has set
        // itself up.
        Until(() => m.bluecannon.role == "roleA");
        return m;
    }

    internal static void Until(Func<bool> done, float seconds = 30)
    {
        // Each frame counts as 0.02 s, so the default 30 s allows 1500 frames; the loop stops
        // early once done holds, and the assert fails if it never did.
        for (int i = 0; i < seconds / 0.02f && !done(); i++) Player.Frame();
        Assert.True(done());
    }

    /// <summary>A soldier stepped forward onto (x, y), as soldiers enter the board.</summary>
    static Soldier Put(NewGameManger m, MxCamp camp, int x, int y, int hp, int maxHp = 8)
    {
        bool blue = camp == MxCamp.CAMP_BLUE;
        // Spawned one row behind the target (blue below, red above) and then walked forward, so it
        // arrives as an entering soldier would; ++number gives each soldier a fresh number.
        Soldier s = m.NetSpawnSoldier(++number, camp, hp, maxHp, new Vector3(x, blue ? y - 1 : y + 1, 0),
            blue ? m.GetGameData().blueRole : m.GetGameData().redRole, blue ? "BlueBulletCollider" : "RedBulletCollider");
        (blue ? m.blueSoldier : m.redSoldier).Add(s);
        s.Forward();
        Until(s.MoveDone);
        return s;
    }

    static void Fire(ElasticCannon cannon, float x, Vector3 direction)
    {
        // cnPos sets the cannon's x; after moving forward it must reach OPERATION before it is
        // aimed, and the shot counts as over at END.
        cannon.cnPos = new Vector3(x, 0, 0);
        cannon.Forward();
        Until(() => cannon.state == CannonState.OPERATION);
        // Aims from the origin along direction: Vector3.up for the blue cannon, Vector3.down for
        // the red one.
        cannon.SetClickPos(Vector3.zero, direction);
        cannon.Launch();
        Until(() => cannon.state == CannonState.END);
    }

    static int Hp(Soldier s)
    {
        int hp = 0, max = 0;
        s.GetHp(ref hp, ref max);
        return hp;
    }

    [Fact]
    public void AShotBouncesOffSoldiersAndBasesSpendingOneOfItsBouncesOnEach()
    {
        NewGameManger m = Board();
        // Only red's colliders are open for the first shot.
        m.RedCollisionOpen();
        Soldier red = Put(m, MxCamp.CAMP_RED, 0, 1, 9);
        // With 5 bounces the shot takes 3 of the red soldier's 9 hp; with blue's colliders also
        // open and 15 bounces the next shot takes only 1 more, 6 to 5.
        m.blue_Times = 5;
        Fire(m.bluecannon, 0, Vector3.up);
        Assert.Equal(6, Hp(red));

        m.BlueCollisionOpen();
        m.blue_Times = 15;
        Fire(m.bluecannon, 0, Vector3.up);
        Assert.Equal(5, Hp(red));
    }

    [Fact]
    public void AShotHealsItsOwnSideUpToTheMaximumAndHurtsTheOtherSide()
    {
        NewGameManger m = Board();
        m.BlueCollisionOpen();
        Soldier blue = Put(m, MxCamp.CAMP_BLUE, 0, -2, 3, 4), red = Put(m, MxCamp.CAMP_RED, 1, 2, 3, 4);
        // Of three blue shots, those at x 0 leave the blue soldier at its maximum 4 and not above,
        // and the one at x 1 brings red from 3 to 2; two red shots then turn both back to 3.
        Fire(m.bluecannon, 0, Vector3.up);
        Fire(m.bluecannon, 0, Vector3.up);
        Fire(m.bluecannon, 1, Vector3.up);
        Assert.Equal((4, 2), (Hp(blue), Hp(red)));

        m.RedCollisionOpen();
        Fire(m.redcannon, 0, Vector3.down);
        Fire(m.redcannon, 1, Vector3.down);
        Assert.Equal((3, 3), (Hp(blue), Hp(red)));
    }

    [Fact]
    public void SoldiersThatMeetFightTheStrongerTakesTheOthersHpAndEqualsBothFall()
    {
        NewGameManger m = Board();
        Soldier weakBlue = Put(m, MxCamp.CAMP_BLUE, 0, 0, 3), strongRed = Put(m, MxCamp.CAMP_RED, 0, 1, 5);
        // Red at 5 hp walks onto the 3 hp blue soldier: it ends with 8 hp (5 + 3) on row 0, and
        // the blue one is gone.
        strongRed.Forward();
        Until(strongRed.MoveDone);
        Assert.Equal((8, 0f), (Hp(strongRed), strongRed.GetPos().y));
        Assert.DoesNotContain(weakBlue, m.blueSoldier);

        // The same when the weaker side moves: blue with 2 into red with 6 leaves red at 8; below,
        // 4 against 4 removes both from their lists.
        Soldier blue = Put(m, MxCamp.CAMP_BLUE, -2, 0, 2), red = Put(m, MxCamp.CAMP_RED, -2, 1, 6);
        blue.Forward();
        Until(blue.MoveDone);
        Assert.Equal(8, Hp(red));
        Assert.DoesNotContain(blue, m.blueSoldier);

        Soldier even = Put(m, MxCamp.CAMP_BLUE, 2, 0, 4), evenRed = Put(m, MxCamp.CAMP_RED, 2, 1, 4);
        evenRed.Forward();
        Until(evenRed.MoveDone);
        Assert.DoesNotContain(even, m.blueSoldier);
        Assert.DoesNotContain(evenRed, m.redSoldier);
    }

    [Fact]
    public void ASoldierOnTheLastRowCarriesTheDeathMarkUntilItFallsAndItsMarchIntoTheBaseRowWins()
    {
        NewGameManger m = Board();
        // Blue on row 3 with 1 hp carries the death mark; a red shot down column 1 takes it away.
        Put(m, MxCamp.CAMP_BLUE, 1, 3, 1);
        Assert.True(m.BlueDeathMarkTrigger());
        m.RedCollisionOpen();
        Fire(m.redcannon, 1, Vector3.down);
        Assert.False(m.BlueDeathMarkTrigger());

        // Red on row -3 carries the mark; RedEndAnim then ends the game, spawns the red win effect
        // and loads Network_GameOver, each awaited in turn.
        Put(m, MxCamp.CAMP_RED, 0, -3, 2);
        Assert.True(m.RedDeathMarkTrigger());
        m.RedEndAnim();
        Until(() => m.GetGameState() == (int)GameStateId.GAME_END);
        Until(() => GameObject.Find("KO_red_win(Clone)001") != null);
        Until(() => Player.CurrentScene == "Network_GameOver");
    }

    static void BotShoots(NewGameManger m)
    {
        m.RedCollisionOpen();
        m.redcannon.Forward();
        Until(() => m.redcannon.state == CannonState.OPERATION);
        m.computerInput.ComputerAttack();
        Until(() => m.redcannon.state == CannonState.END);
    }

    [Fact]
    public void TheBotTakesAReachableExtraShotInTheSecondRoomDefendsItsLastRowInTheFourthAndShootsWithItsFrontRowFull()
    {
        // In GoldSite.One, with a BulletProp at (2, 1) in propList, red has 2 bullets after the
        // bot's shot.
        NewGameManger m = Board(GoldSite.One);
        m.propList.Add(m.InstantiationPrefab("BulletProp", new Vector3(2, 1, 0), Quaternion.identity));
        BotShoots(m);
        Assert.Equal(2, m.GetRedBulletNumber());

        m = Board(GoldSite.Three);
        // In GoldSite.Three a 5 hp blue soldier on row 3 loses hp to the bot's shot.
        Soldier danger = Put(m, MxCamp.CAMP_BLUE, 2, 3, 5);
        BotShoots(m);
        Assert.True(Hp(danger) < 5);

        m = Board(GoldSite.Three);
        // A full red row 3 across columns -3 to 3; BotShoots must still bring the cannon to END,
        // which its Until asserts.
        for (int x = -3; x <= 3; x++) Put(m, MxCamp.CAMP_RED, x, 3, 5);
        BotShoots(m);
    }

    [Fact]
    public void TheBotsSoldiersInTheFirstRoomEnterInFrontOfBlueSoldiersOnItsFrontRowWhenTooFewColumnsAreFree()
    {
        NewGameManger m = Board();
        // Blue fills all seven columns of row 3 and only the four-soldier pattern can be drawn;
        // each of three spawns from row 4 must still use four distinct columns.
        for (int x = -3; x <= 3; x++) Put(m, MxCamp.CAMP_BLUE, x, 3, 1);
        (m.singleProbability, m.doubleProbability, m.tribleProbability, m.quadraProbability) = (0, 0, 0, 1);
        List<Vector2> spawnRow = Enumerable.Range(-3, 7).Select(x => new Vector2(x, 4)).ToList();
        for (int i = 0; i < 3; i++)
        {
            List<Soldier> red = m.Spawn(MxCamp.CAMP_RED, m.GetGameData().redRole, spawnRow, "RedBulletCollider");
            Assert.Equal(4, red.Select(s => s.GetPos().x).Distinct().Count());
        }
    }

    [Fact]
    public void TheRandomHurtPropHitsTheNextLiveSoldierOfTheDrawAndTheCrossLaserKeepsOneBeamUntilItIsSpawnedAgain()
    {
        NewGameManger m = Board();
        m.BlueCollisionOpen();
        Soldier first = Put(m, MxCamp.CAMP_RED, -2, 2, 1), second = Put(m, MxCamp.CAMP_RED, 2, 2, 4);
        // The shot at x -2 kills the 1 hp soldier.
        Fire(m.bluecannon, -2, Vector3.up);
        Assert.DoesNotContain(first, m.redSoldier);
        // the draw of the round, whose first soldier fell before the shot reached the prop
        m.randomList.AddRange(new[] { first.GetNumber(), second.GetNumber() });
        // Set off for blue with both numbers in randomList, the prop passes over the fallen first
        // soldier and takes 1 hp from the second, 4 to 3.
        m.InstantiationPrefab("RandomHurtProp", new Vector3(3, -2, 0), Quaternion.identity).GetComponent<Brinofen.Prop>().Event(null, MxCamp.CAMP_BLUE);
        Assert.Equal(3, Hp(second));

        m.propList.Add(m.InstantiationPrefab("TenLaserProp", Vector3.zero, Quaternion.identity));
        Fire(m.bluecannon, 0, Vector3.up);
        // 50 frames (1 s of game time) after the shot exactly one beam, 001, exists; spawning
        // another TenLaserProp removes it at once.
        for (int i = 0; i < 50; i++) Player.Frame();
        Assert.NotNull(GameObject.Find("jiguang_beem_shizi(Clone)001"));
        Assert.Null(GameObject.Find("jiguang_beem_shizi(Clone)002"));
        m.InstantiationPrefab("TenLaserProp", Vector3.zero, Quaternion.identity);
        Assert.Null(GameObject.Find("jiguang_beem_shizi(Clone)001"));
    }

    // ---- the old two-player board (GameManger), loaded in this process ----

    static MapManager OldBoard()
    {
        InProcess();
        Player.Load("MainDouble");
        Player.Frame();
        return GameManger.instance.GetComponent<MapManager>();
    }

    [Fact]
    public void AtTheEndEveryBlockOfTheLoserFallsFromTheEdgesAndTheSpawnRowsToo()
    {
        MapManager map = OldBoard();
        // Four blocks with first argument 0 on edge and spawn-row cells and one with 1; after
        // DestroyAllBlock(Camp.Blue) and a frame, allRedBlock is empty while allBlueBlock keeps
        // its block.
        foreach (var (x, y) in new[] { (3, 2), (-3, 0), (0, 4), (1, -3) }) map.SpwanBlockWithData(0, x, y, 5, 8);
        map.SpwanBlockWithData(1, -3, -4, 5, 8);
        Player.Frame();
        GameManger.instance.DestroyAllBlock(Camp.Blue);
        Player.Frame();
        Assert.Empty(map.allRedBlock);
        Assert.NotEmpty(map.allBlueBlock);
    }

    [Fact]
    public void TheColliderOutlineOfABlockGroupWithANotchStaysOnTheBoard()
    {
        OldBoard();
        ColliderMaker maker = new GameObject("ColliderMaker").AddComponent<ColliderMaker>();
        // Row 1 holds x 0, 1 and 3, leaving a notch at (2, 1); a 0.1-long ray at (2, 3) on layer
        // 8, above the highest point at y 1, must meet no part of PolyCollider.
        maker.MathPolyColiider(new List<Vector2> { new Vector2(0, 1), new Vector2(1, 0), new Vector2(1, 1), new Vector2(2, 0), new Vector2(3, 0), new Vector2(3, 1) });
        Assert.NotNull(GameObject.Find("PolyCollider"));
        Assert.DoesNotContain(Physics2D.RaycastAll(new Vector2(2, 3), Vector2.up, 0.1f, 1 << 8), h => h.collider.name == "PolyCollider");
    }

    [Fact]
    public void AWinnerWhoPlaysAgainBeforeHisGoldHasCountedUpKeepsItWithTheReward()
    {
        InProcess();
        // This player is role 1 with 10000 gold, and the reply below names role 1 as winner with
        // gold 500 and rewards 1000.
        GlobleData.userData.roleId = 1;
        GlobleData.userData.gold = 10000;
        GlobleData.siteNumber = GoldSite.Zreo;
        UserGameData Gear(int id, string role) => new UserGameData { roleId = id, role = role, nickyname = role };
        GlobleData.onlineGame = new OnlineGameData { roomId = 1, roomType = "Single", maxGold = 500, blueB = Gear(1, "roleA"), redA = Gear(2, "roleB") };
        Player.Load("Network_GameOver");
        Player.Frame();
        NetGameOver.instance.OnRecieve("{\"err\":\"ok\",\"roomId\":1,\"winnerId\":1,\"loserId\":-1,\"gold\":500,\"rewards\":1000,\"winerExp\":60,"
            + "\"loserExp\":40,\"cost\":0,\"roomTypeId\":1,\"ifShowBenefit\":0,\"winCountList\":[1,0,0,0,0,0,0,0,0]}");
        // btnOnceMore is clicked right after the reply, with no frame for the count-up; the gold
        // must already be 11000, 1000 above the start, and the next frame loads Network_connect.
        Player.Command("click btnOnceMore");
        Assert.Equal(11000, GlobleData.userData.gold);
        Player.Frame();
        Assert.Equal("Network_connect", Player.CurrentScene);
    }
}
