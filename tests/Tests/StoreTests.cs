/*
 * Tests the downloaded store, purchases, rank boards and the offline old store. They do this
 * through GameRun's log, screen dump and saved prefs, and through the server's User records.
 * Helpers wait for the six store tables and every item picture before the store opens. Player adds
 * other accounts by writing framed JSON straight to the server's TCP port. Some tests change
 * server state or ServerSettings while the game runs, so that client and server disagree on
 * purpose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using GameServer;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Each name is saved as assets/StoreData/&lt;name&gt;.txt in the game's data folder.
    /// </summary>
    static readonly string[] Tables = { "Version", "AvatarInfo", "BulletDiamondInfo", "BulletGoldInfo", "CannonDiamondInfo", "CannonGoldInfo" };

    /// <summary>Waits until the store tables and every picture they name are in the data folder, as the store needs them.</summary>
    static void StoreFiles(GameRun game)
    {
        string assets = Path.Combine(game.DataDir, "assets");
        var clock = Stopwatch.StartNew();
        // Polls every 50 ms for up to 30 seconds. The loop ends only when all six tables exist and
        // every Store.Items entry has its picture in the folder Folder picks.
        while (!Tables.All(t => File.Exists(Path.Combine(assets, "StoreData", t + ".txt")))
               || Store.Items.Any(x => !File.Exists(Path.Combine(assets, "Demo", Folder(x), x.Id + ".png"))))
        {
            Assert.True(clock.Elapsed.TotalSeconds < 30, "the store files never came");
            Thread.Sleep(50);
        }
    }

    /// <summary>
    /// Maps an item to its picture folder. An avatar always goes to "AvatarInfo". A ball bought
    /// with gold goes to "BulletGoldInfo", and a cannon with any other currency goes to
    /// "CannonDiamondInfo".
    /// </summary>
    static string Folder(StoreItem x) => x.Kind == "avatar" ? "AvatarInfo" : (x.Kind == "ball" ? "Bullet" : "Cannon") + (x.Currency == "gold" ? "Gold" : "Diamond") + "Info";

    /// <summary>
    /// The files are awaited before the store is opened, so the store is built from complete data;
    /// goldText marks that the store screen has been drawn.
    /// </summary>
    static GameRun ToStore(TestServer server)
    {
        GameRun game = MenuTests.ToMenu(server);
        StoreFiles(game);
        game.Do("click btnStore").WaitFor("[scene] Store");
        game.ScreenWith("goldText");
        return game;
    }

    /// <summary>
    /// Escaping makes brackets and parentheses in the text count literally.
    /// </summary>
    static int Count(string screen, string text) => Regex.Matches(screen, Regex.Escape(text)).Count;

    [Fact]
    public void TheStoreListsTheDownloadedTables()
    {
        using var server = new TestServer();
        using var game = ToStore(server);
        foreach (string t in Tables)
            Assert.StartsWith("{\"version\":\"1\"", File.ReadAllText(Path.Combine(game.DataDir, "assets", "StoreData", t + ".txt")));
        string screen = game.Screen();
        Assert.Equal(6, Count(screen, "Avatar(Clone) [button]"));
        Assert.Equal(9, Count(screen, "BulletGold(Clone) [button]"));
        Assert.Equal(3, Count(screen, "CannonGold(Clone) [button]"));
        Assert.Contains("Name \"娜塔莉亚\"", screen);
        Assert.Contains("goldText \"10000\"", screen);
        Assert.Contains("diamondText \"100\"", screen);
        // These two clicks switch the ball and cannon lists to the diamond items, which replace
        // the gold ones on screen.
        game.Do("click btnPdGold", "click btnDpGold");
        screen = game.Screen();
        Assert.Equal(8, Count(screen, "BulletDiamond(Clone) [button]"));
        Assert.Equal(2, Count(screen, "CannonDiamond(Clone) [button]"));
        Assert.DoesNotContain("BulletGold(Clone)", screen);
    }

    [Fact]
    public void ATableOrPictureThatFailsToDownloadIsSkippedAndTheRestStillCome()
    {
        // The server fails these two paths: the diamond ball table and one avatar picture.
        using var server = new TestServer(new ServerSettings { Missing = { "/bullet_Diamond_Info", "/img/Avatar/1001.png" } });
        using var game = MenuTests.ToMenu(server);
        string assets = Path.Combine(game.DataDir, "assets");
        // The wanted files leave out the failed table, every picture in that table's folder and
        // picture 1001. Everything else must still arrive after the failures.
        var wanted = Tables.Where(t => t != "BulletDiamondInfo").Select(t => Path.Combine(assets, "StoreData", t + ".txt"))
            .Concat(Store.Items.Where(x => x.Id != 1001 && Folder(x) != "BulletDiamondInfo").Select(x => Path.Combine(assets, "Demo", Folder(x), x.Id + ".png")));
        var clock = Stopwatch.StartNew();
        while (!wanted.All(File.Exists))
        {
            Assert.True(clock.Elapsed.TotalSeconds < 30, "the files after a failed one never came");
            Thread.Sleep(50);
        }
        // A failed table is not written as an empty or partial file.
        Assert.False(File.Exists(Path.Combine(assets, "StoreData", "BulletDiamondInfo.txt")));
        Assert.DoesNotContain("EXCEPTION", game.Output);
    }

    [Fact]
    public void ABallBoughtWithGoldIsOwnedSelectedAndUsedByTheNextMatch()
    {
        using var server = new TestServer();
        using var game = ToStore(server);
        // "#2" picks the second clone in the gold ball list.
        game.Do("click objBulletGoldList/BulletGold(Clone)#2");
        game.ScreenWith("shping [button]");
        // The response carries the new balance: 10000 at the start minus the 1500 price shown for
        // this item in the next test leaves 8500.
        game.Do("click shping").WaitFor("buy_rsp\",{\"err\":\"ok\",\"type\":\"ball\",\"goodId\":2002,\"gold\":8500");
        string screen = game.ScreenWith("goldText \"8500\"");
        // Index 2 of the split starts at the second item's entry. An owned item shows no price and
        // carries the selection mark.
        string bought = screen.Split("BulletGold(Clone) [button]")[2];
        Assert.DoesNotContain("money", bought);
        Assert.Contains("xuanzhong", bought);
        Assert.Contains(2002, server.Server.Users.Single().Balls);
        // Prefs are read as key, tab, value.
        Assert.Contains("StoreBullet\t2002", game.Prefs);
        game.Do("click btnBack").WaitFor("[scene] Menu");
        // The next match's ball choice sends the bought id.
        game.Do("click btnBattle", "click room0").WaitFor("select_ball_req\",{\"id\":2002}");
    }

    [Fact]
    public void ADiamondBallAndACannonAreBoughtAndAnOwnedCannonIsSelected()
    {
        using var server = new TestServer();
        string data;
        // The first run only creates the account. The level is then raised on the server, so the
        // second login starts from level 3.
        using (var first = MenuTests.ToMenu(server)) data = first.DataDir;
        server.Server.Users.Single().Level = 3;
        using var game = MenuTests.ToMenu(server, data);
        StoreFiles(game);
        game.Do("click btnStore").WaitFor("[scene] Store");
        game.Do("click btnPdGold", "click objBulletDiamondList/BulletDiamond(Clone)#1", "click shping");
        game.WaitFor("buy_rsp\",{\"err\":\"ok\",\"type\":\"ball\",\"goodId\":3001");
        // The diamond ball costs 10 of the 100 diamonds.
        game.ScreenWith("diamondText \"90\"");
        game.Do("click objCannonGOldList/CannonGold(Clone)#2", "click shping");
        game.WaitFor("buy_rsp\",{\"err\":\"ok\",\"type\":\"cannon\",\"goodId\":4002");
        // Gold falls from 10000 to 5000 for cannon 4002.
        game.ScreenWith("goldText \"5000\"");
        Assert.Contains("StoreCannon\t4002", game.Prefs);
        // Clicking the owned first cannon selects it and saves 4001, with no buy request.
        game.Do("click objCannonGOldList/CannonGold(Clone)#1");
        string owned = game.Screen().Split("CannonGold(Clone) [button]")[1];
        Assert.Contains("xuanzhong", owned);
        Assert.Contains("StoreCannon\t4001", game.Prefs);
        User u = server.Server.Users.Single();
        Assert.Equal((5000, 90), (u.Gold, u.Diamond));
        Assert.Contains(3001, u.Balls);
        Assert.Contains(4002, u.Cannons);
    }

    [Fact]
    public void NotEnoughGoldALockedItemAndAnOwnedOneBuyNothing()
    {
        using var server = new TestServer(new ServerSettings { StartGold = 1600 });
        using var game = ToStore(server);
        // Clicking item #3 opens no buy dialog. Item #1, the one already owned, is selected
        // instead.
        game.Do("click objBulletGoldList/BulletGold(Clone)#3", "click objBulletGoldList/BulletGold(Clone)#1");
        string screen = game.Screen();
        Assert.DoesNotContain("shpingUi", screen);
        Assert.Contains("xuanzhong", screen.Split("BulletGold(Clone) [button]")[1]);
        Assert.Contains("StoreBullet\t2001", game.Prefs);

        // Gold is lowered only on the server. The client still shows 1600, which is at least the
        // 1500 price, so it sends the buy and the server refuses it.
        server.Server.Users.Single().Gold = 1000;
        game.Do("click objBulletGoldList/BulletGold(Clone)#2", "click shping");
        game.WaitFor("buy_rsp\",{\"err\":\"fail\",\"gold\":1000");
        screen = game.ScreenWith("goldText \"1000\"");
        // The refused item keeps its 1500 price tag.
        Assert.Contains("money \"1500\"", screen.Split("BulletGold(Clone) [button]")[2]);
        // Now the client knows 1000 is below 1500, so it shows the not-enough-gold panel instead
        // of sending a request.
        game.Do("click objBulletGoldList/BulletGold(Clone)#2");
        Assert.Contains("notGold_UI", game.Screen());
        game.Do("wait 1");
        // Exactly one buy request was sent: the refused one.
        Assert.Equal(1, Count(game.Output, "[\"buy_req\""));
        Assert.Equal(new[] { 2001 }, server.Server.Users.Single().Balls);
    }

    /// <summary>Another player on the server: logged in and named over its own connection.</summary>
    internal static void Player(TestServer server, string name, int weeklyGold, int endlessScore = 0)
    {
        // This connection is separate from the game's, so the player is a second server user.
        using (var tcp = new TcpClient("127.0.0.1", server.Server.TcpPort))
        {
            NetworkStream s = tcp.GetStream();
            // The login frame uses the name as openid and the change-name frame uses it as
            // nickname; Single below finds the user by that openid.
            foreach (string frame in new[] { "[\"login_CN\",{\"openid\":\"" + name + "\",\"plat\":\"guest\"}]", "[\"changeName_req\",{\"n_name\":\"" + name + "\"}]" })
            {
                byte[] json = Encoding.UTF8.GetBytes(frame);
                // Each frame is a 4-byte length in the machine's byte order, then a type byte 2,
                // then the JSON. The length counts those 5 header bytes too.
                s.Write(BitConverter.GetBytes(json.Length + 5));
                s.WriteByte(2);
                s.Write(json);
                // Reads the first five bytes of a reply before sending the next frame, so the
                // login is handled before the rename.
                s.ReadExactly(new byte[5]);
            }
        }
        // The weekly gold and endless score are set straight on the server user, which feeds the
        // boards.
        User u = server.Server.Users.Single(x => x.OpenId == name);
        (u.WeeklyGold, u.WeekEndlessScore) = (weeklyGold, endlessScore);
    }

    [Fact]
    public void TheBoardsListThePlayersInOrderAndTheOwnPlace()
    {
        using var server = new TestServer(new ServerSettings { RankPackSize = 1 });
        Player(server, "Alpha", 3000, 50);
        Player(server, "Bravo", 2500, 120);
        using var game = MenuTests.ToMenu(server, 2); // the boards time out after 10 s of game time
        game.Do("click btnRank").WaitFor("[scene] Rank");
        string board = game.ScreenWith("objThird");
        string me = server.Server.Users.Single(u => u.Online).NickName;
        // The board must list Alpha with 3000 shown as "3K", then Bravo with 2500 shown as "2.5K",
        // then the player with 0. The pattern (.|\n)* spans lines.
        Assert.Matches("gold \"3K\"(.|\n)*ID_TXT \"Alpha\"(.|\n)*gold \"2.5K\"(.|\n)*ID_TXT \"Bravo\"(.|\n)*gold \"0\"(.|\n)*ID_TXT \"" + me + "\"", board);
        Assert.DoesNotContain("Rank_Rk_Gb_loading", board);
        game.Do("click btnLeague");
        Assert.Equal(3, Count(game.ScreenWith("Rank_Rk_Lg_Items\n        prfRankItem"), "ID_TXT"));
        game.Do("click btnEndless");
        board = game.ScreenWith("Rank_Ed_Gb_Items\n        prfRankItem");
        // The endless board orders by score: Bravo with 120 before Alpha with 50.
        Assert.Matches("Rank_Ed_Gb_Items(.|\n)*crash_pionts \"120\"(.|\n)*ID_TXT \"Bravo\"(.|\n)*crash_pionts \"50\"", board);
        Assert.Contains("tfSelfCrashPoints \"0\"", board);
    }

    [Fact]
    public void PacksOutOfOrderOrLateShowTheReconnectMark()
    {
        // The same settings object is changed later in the test, and those changes reach the
        // running server.
        var settings = new ServerSettings { RankPackSize = 1, RankPacksReversed = true };
        using var server = new TestServer(settings);
        Player(server, "Alpha", 3000);
        using var game = MenuTests.ToMenu(server);
        game.Do("click btnRank").WaitFor("[scene] Rank");
        // Reversed packs leave the board empty, with the reconnect mark and no loading mark.
        string board = game.ScreenWith("Rank_Rk_Gb_ImgReconnect [button]");
        Assert.DoesNotContain("prfRankItem", board);
        Assert.DoesNotContain("Rank_Rk_Gb_loading", board);
        // With packs back in order, the reconnect click loads the board.
        settings.RankPacksReversed = false;
        game.Do("click Rank_Rk_Gb_ImgReconnect");
        Assert.Contains("ID_TXT \"Alpha\"", game.ScreenWith("prfRankItem"));

        // Replies now come 3 seconds late.
        settings.RankDelayMs = 3000;
        game.Do("click btnNational");
        Assert.Contains("Rank_Rk_Nt_loading", game.Screen());
        board = game.ScreenWith("Rank_Rk_Nt_ImgReconnect [button]");
        Assert.Equal(4, Count(game.Output, "send ： [\"rank\",{\"rankType\":\"nationalGoldPerWeek\"}]")); // asked again 3 times for a first pack
        game.WaitFor("\"rankType\":\"nationalGoldPerWeek\"");
        game.Do("wait 1");
        // The late pack arrives after the reconnect mark and is not drawn into the board.
        Assert.DoesNotContain("Rank_Rk_Nt_Items\n        prfRankItem", game.Screen());
    }

    [Fact]
    public void TheOldStoreSellsHeroesAndBallsForThePlayerPrefsGoldOffline()
    {
        // Runs with no server, so gold comes only from the player prefs.
        using var game = GameRun.Offline();
        game.Do("click btnBattle").WaitFor("[scene] Network_menu");
        game.Do("click btnOldStore").WaitFor("[scene] OldStore");
        string screen = game.ScreenWith("gNumber \"0\"");
        Assert.Contains("LYN \"维多利亚\"\n          Image <Victoria_ct_pt>", screen);
        Assert.Contains("qiu <ball3>", screen);
        game.Do("click jiantou (1)", "click jiantou (2)", "click mai G", "click ball3", "click C");
        Assert.Contains("gNumber \"200\"", game.Screen());
        Assert.Contains("NowBall\tball3", game.Prefs);
        Assert.Contains("Gold\t200", game.Prefs);
        game.Do("click jiantou (3)", "show BulletList");
        // The ball list ends up at the origin after this click.
        Assert.Equal("0.00, 0.00", game.WaitForMatch(@"\[place\] BulletList at \((.*?)\)").Groups[1].Value);
        game.Do("click <").WaitFor("[scene] Menu");
    }
}
