/*
 * Drives the game against a test server to check the Menu scene: the profile fields, the daily
 * wheel, the online chest, announcements, options, the profile page, offline mode and room entry.
 * TutorialDone plays the tutorial once per run. Each ToMenu copies the PlayerPrefs that run left
 * into a fresh temporary folder, so every test starts on a device that goes past the tutorial. A
 * test that needs a second session keeps the first session's DataDir and edits the server's User
 * record. It then calls the ToMenu overload that reuses that folder, so the game logs in again
 * with its saved credentials.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

/// <summary>The data folder of an install that has been through the tutorial (the game itself wrote "NewMan" there), made once a test run.</summary>
public sealed class TutorialDone
{
    /// <summary>
    /// Read before any step runs, because the constructor disposes the server and the game when it
    /// returns and only this path is kept.
    /// </summary>
    public readonly string Data;

    /// <summary>
    /// Plays guest login, naming and the four guide levels in order, waiting for each level's "LV"
    /// label before touching. The tutorial counts as finished once the Network_connect scene loads.
    /// </summary>
    public TutorialDone()
    {
        using var server = new TestServer();
        using var game = new GameRun(server, speed: 15);
        Data = game.DataDir;
        game.ScreenWith("guestLogin_btn [button]");
        game.Do("click guestLogin_btn");
        game.Name();
        game.Do("wait 1.5", "touch 540 960").WaitFor("[scene] new_guide_level");
        // One aim per level, indexed by the loop: level i+1 uses aims[i], so LV3 aims at x 773 and
        // the other levels aim at x 307.
        string[] aims = { "touch 307 1150", "touch 307 1150", "touch 773 1150", "touch 307 1150" };
        for (int i = 0; i < 4; i++)
        {
            game.ScreenWith("LV" + (i + 1));
            game.Do("touch 540 960", "wait 1.2", aims[i]);
        }
        game.ScreenWith("endObj");
        game.Do("touch 540 960");
        game.ScreenWith("Release [button]");
        game.Do("click Release");
        game.ScreenWith("endOverUi");
        game.Do("touch 540 960").WaitFor("[scene] Network_connect");
    }
}

/// <summary>
/// The Menu checks, plus the shared helpers ToMenu and Tap that other test classes call.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Lazy, so the slow tutorial run happens once, on first use, and every test after that reuses
    /// its folder.
    /// </summary>
    static readonly Lazy<TutorialDone> done = new Lazy<TutorialDone>(() => new TutorialDone());

    /// <summary>A guest on this server, on a device that has been through the tutorial: logged in, named, tapped on to the Menu.</summary>
    internal static GameRun ToMenu(TestServer server, double speed = 10)
    {
        // A new folder per call, so a test's prefs never leak into another test that copies from
        // the same tutorial run.
        string data = Directory.CreateTempSubdirectory("game-").FullName;
        // Only PlayerPrefs.txt is copied. The new device therefore has the tutorial flag but no
        // saved login, and must log in and pick a name again through Name.
        File.Copy(Path.Combine(done.Value.Data, "PlayerPrefs.txt"), Path.Combine(data, "PlayerPrefs.txt"));
        var game = new GameRun(server, data, speed);
        game.Name();
        return Tap(game);
    }

    /// <summary>The same device again: logged in with its saved credentials and tapped on to the Menu.</summary>
    internal static GameRun ToMenu(TestServer server, string data)
    {
        var game = new GameRun(server, data);
        // The saved credentials log in without any click, so the login response is awaited before
        // tapping.
        game.WaitFor("receive : [\"login_rsp\"");
        return Tap(game);
    }

    /// <summary>
    /// Shared last step of both ToMenu overloads. It taps past the screen shown after login, then
    /// waits for role_rsp as well as the Menu scene, so the screen already carries the server's
    /// profile values when a test reads it.
    /// </summary>
    static GameRun Tap(GameRun game)
    {
        game.Do("wait 1.5", "touch 540 960").WaitFor("[scene] Menu");
        game.WaitFor("receive : [\"role_rsp\"");
        return game;
    }

    [Fact]
    public void TheMenuShowsTheProfileTheWheelTheIconAndARankReward()
    {
        // The icon URL makes the client download the picture from the test server, whose request
        // log is captured next.
        using var server = new TestServer(new ServerSettings { Icon = "http://203.0.113.10:3344/img/Icon/me.png" });
        var log = new StringWriter();
        server.Server.Log = log;
        string data;
        using (var game = ToMenu(server))
        {
            User user = server.Server.Users.Single();
            string screen = game.ScreenWith("objMiniXiaoyouxi");
            // 10000 gold, 100 diamonds, level 1 and one spin are the server's values for a new
            // guest.
            Assert.Contains("nicky \"" + user.NickName + "\"", screen);
            Assert.Contains(" gold \"10000\"", screen);
            Assert.Contains(" dia \"100\"", screen);
            Assert.Contains(" lv \"1\"", screen);
            Assert.Contains("spinsCount \"1\"", screen);
            Assert.DoesNotContain("objRankReward", screen);
            game.Do("click btnMydata").WaitFor("[scene] Network_ziji");
            game.Do("click btnBack").WaitFor("[scene] Menu");
            game.WaitFor("receive : [\"role_rsp\"");
            Assert.True(File.Exists(Path.Combine(game.DataDir, "touxiang.jpg")));
            // The visit to the profile page and back must not fetch the icon a second time.
            // Exactly one GET line is allowed, and the picture is saved as touxiang.jpg in the
            // data folder.
            Assert.Single(log.ToString().Split('\n'), l => l.Contains("GET /img/Icon/me.png"));
            data = game.DataDir;
            // Set before the game is disposed, and only read on the next login, where the popup
            // shows 5000 and rank 2 as "2nd" in place of the wheel panel.
            user.RankReward = 5000;
            user.LastRankNum = 2;
        }
        using var again = ToMenu(server, data);
        string popup = again.ScreenWith("txRankReward \"5000\"");
        Assert.Contains("txRankNum \"2nd\"", popup);
        Assert.DoesNotContain("objMiniXiaoyouxi", popup);
    }

    [Fact]
    public void TheWheelStopsOnTheServersPrizeAndTheGoldGrows()
    {
        using var server = new TestServer();
        using var game = ToMenu(server);
        game.ScreenWith("spinsCount \"1\"");
        game.Do("click btnSpinCollect");
        // Group 2 is the one-digit benefitNum the server chose. It is 1-based into the prize table
        // below, so benefitNum 4 gives 3000 and the expected gold is 13000.
        var rsp = game.WaitForMatch(@"""gold"":(\d+),""todayBenefit"":false,""benefitNum"":(\d)");
        int prize = new[] { 50, 500, 1000, 3000, 10000, 20000 }[int.Parse(rsp.Groups[2].Value) - 1];
        game.ScreenWith("txGetjinbiNum \"" + prize + "\"");
        game.ScreenWith(" gold \"" + (10000 + prize) + "\"");
        Assert.Equal(10000 + prize, server.Server.Users.Single().Gold);
    }

    [Fact]
    public void ASecondSpinTheSameDayIsRefused()
    {
        using var server = new TestServer();
        string data;
        using (var game = ToMenu(server))
        {
            game.Do("click btnSpinCollect").WaitFor("receive : [\"benefit_rsp\"");
            // The second click must not reach the server. Screen makes the output current, and the
            // check then finds exactly one benefit_req line.
            game.Do("wait 1", "click btnSpinCollect", "wait 1").Screen();
            Assert.Single(game.Output.Split('\n'), l => l.Contains("[\"benefit_req\""));
            data = game.DataDir;
        }
        // Read after the first session closes, so it already includes the first prize. The refused
        // spin must leave it unchanged.
        int gold = server.Server.Users.Single().Gold;
        using var again = ToMenu(server, data);
        again.Do("click btnBottle");
        Assert.Contains("spinsCount \"0\"", again.ScreenWith("objMiniXiaoyouxi"));
        again.Do("click btnSpinCollect", "wait 1");
        again.Screen();
        Assert.DoesNotContain("benefit_req", again.Output);
        Assert.Equal(gold, server.Server.Users.Single().Gold);
    }

    [Fact]
    public void TheOnlineChestPaysWhenItsTimeIsUp()
    {
        using var server = new TestServer(new ServerSettings { OnlineRewardSeconds = 1 });
        using var game = ToMenu(server);
        // With a 1-second reward time, the 10-second wait covers it; the chest pays 200 on top of
        // the starting 10000.
        game.Do("wait 10", "click btnPrizeCollect").WaitFor("receive : [\"online_reward_rsp\",{\"err\":\"ok\"");
        Assert.Contains(" gold \"10200\"", game.ScreenWith("gold_Text \"200\""));
    }

    [Fact]
    public void TheChestAskedBeforeTheServersTimeChangesNothing()
    {
        using var server = new TestServer(new ServerSettings { OnlineRewardSeconds = 40 });
        using var game = ToMenu(server);
        // The client shows a countdown that starts at "0:00:", read before any wait.
        Assert.Contains("time_UI \"0:00:", game.ScreenWith("objTime"));
        // The 40-second wait is game time. The test expects the server to answer "fail", meaning
        // the server's own 40 seconds have not passed yet, and that the screen keeps 10000 gold
        // with no reward panel.
        game.Do("wait 40", "click btnCjClose", "click btnBottle", "click btnPrizeCollect");
        game.WaitFor("receive : [\"online_reward_rsp\",{\"err\":\"fail\"");
        game.Do("wait 2");
        string screen = game.Screen();
        Assert.DoesNotContain("getGold_Obj", screen);
        Assert.Contains(" gold \"10000\"", screen);
    }

    [Fact]
    public void TheAnnouncementsShowTheLastNoticeAndActivity()
    {
        var settings = new ServerSettings();
        settings.Notices.Add(new GameServer.Notice("Maintenance", "Tonight at ten.", "2024-05-01"));
        settings.Activities = new() { new GameServer.Notice("Spring cup", "Win three matches.", "2024-05-02") };
        using var server = new TestServer(settings);
        using var game = ToMenu(server);
        game.Do("click btnAnnouncement");
        string screen = game.ScreenWith("txNoticeTitle \"Maintenance\"");
        Assert.Contains("txNoticeContent \"Tonight at ten.\"", screen);
        Assert.Contains("txNoteceDate \"2024-05-01\"", screen);
        screen = game.ScreenWith("txFestivalTitle \"Spring cup\"");
        Assert.Contains("txFestivalContent \"Win three matches.\"", screen);
        Assert.Contains("txFestivalDate \"2024-05-02\"", screen);

        settings.Missing.AddRange(new[] { "/notice", "/activity" }); // failed downloads keep the texts shown before
        game.Do("click btnAnnouncementClose", "click btnMydata").WaitFor("[scene] Network_ziji");
        game.Do("click btnBack").WaitFor("[scene] Menu");
        // Only output after this point is searched for exceptions, so the reopened announcement
        // panel is checked by itself.
        int from = game.Output.Length;
        game.Do("click btnAnnouncement", "wait 2");
        screen = game.ScreenWith("txNoticeTitle \"Maintenance\"");
        Assert.Contains("txFestivalTitle \"Spring cup\"", screen);
        Assert.DoesNotContain("EXCEPTION", game.Output.Substring(from));
    }

    [Fact]
    public void TheOptionsSwitchMusicAndLanguageAndKeepThem()
    {
        using var server = new TestServer();
        string data;
        using (var game = ToMenu(server))
        {
            game.Do("click btnOption", "click btnOffMusic");
            string screen = game.Screen();
            // Turning music off stores 1 under MusicState. The labels still show the default
            // Chinese language and its title image.
            Assert.Contains("MusicState\t1", game.Prefs);
            Assert.Contains("tx_menu_battle \"对战\"", screen);
            Assert.Contains("img_menu_title <img_menu_title_ch>", screen);
            game.Do("click swtichLg");
            screen = game.Screen();
            Assert.Contains("tx_menu_battle \"Battle\"", screen);
            Assert.Contains("tx_option_language \"Language: English\"", screen);
            Assert.Contains("img_menu_title <img_menu_title_en>", screen);
            // The language switch changes labels and the title image, and stores "en". The next
            // session reads it back from the same folder.
            Assert.Contains("Language\ten", game.Prefs);
            data = game.DataDir;
        }
        using var again = ToMenu(server, data);
        Assert.Contains("tx_menu_battle \"Battle\"", again.ScreenWith("tx_menu_battle"));
        again.Do("click btnOption", "click btnOnMusic", "click swtichLg");
        // Switching again returns to Chinese ("ch"), and music on stores 0.
        Assert.Contains("tx_option_language \"语言：中文\"", again.Screen());
        Assert.Contains("Language\tch", again.Prefs);
        Assert.Contains("MusicState\t0", again.Prefs);
    }

    [Fact]
    public void MyProfileShowsTheServersNumbers()
    {
        using var server = new TestServer();
        string data;
        using (var first = ToMenu(server)) data = first.DataDir;
        // Changed after the first session closes; the second session loads the new values when it
        // logs in.
        User u = server.Server.Users.Single();
        (u.Level, u.TotalPlay, u.TotalWin, u.HighScore, u.HighRound) = (3, 4, 3, 120, 7);
        using var game = ToMenu(server, data);
        game.Do("click btnMydata").WaitFor("[scene] Network_ziji");
        string screen = game.ScreenWith("nickyName \"" + u.NickName + "\"");
        // winRate is wins over plays, here 3 of 4, shown as "75%".
        foreach (string line in new[] { "level \"3\"", "perWeek \"0\"", "totalTimes \"3\"", "winRate \"75%\"", "maxScore \"120\"", "maxRound \"7\"" })
            Assert.Contains(line, screen);
        game.Do("click btnBack").WaitFor("[scene] Menu");
    }

    [Fact]
    public void OfflineTheMenuOpensTheOfflineChooser()
    {
        // No server, so the Menu must open in offline mode without an exception in the log.
        using var game = GameRun.Offline();
        Assert.DoesNotContain("EXCEPTION", game.Output);
        string screen = game.ScreenWith("btnBattle");
        // These buttons need the server, so offline they must be shown as "[button off]".
        foreach (string dead in new[] { "btnEndless", "btnStore", "btnRank", "btnMydata", "btnBottle", "btnAnnouncement" })
            Assert.Contains(dead + " [button off]", screen);
        game.Do("click btnBattle").WaitFor("[scene] Network_menu");
        screen = game.Screen();
        foreach (string button in new[] { "btnSingle", "btnDouble", "btnOldStore", "btnBack" })
            Assert.Contains(button + " [button]", screen);
        game.Do("click btnBack").WaitFor("[scene] Menu");
    }

    [Fact]
    public void AnOpenRoomThePlayerCanPayForStartsTheMatch()
    {
        using var server = new TestServer();
        using var game = ToMenu(server);
        game.Do("click btnBattle");
        Assert.Contains("room0 [button]", game.ScreenWith("selectPanel"));
        game.Do("click room0").WaitFor("Network_connect");
    }

    [Fact]
    public void ARoomNeedsItsFeeAndItsLevel()
    {
        // 100 gold is below room0's fee, so room0 opens the not-enough-gold panel.
        using var server = new TestServer(new ServerSettings { StartGold = 100 });
        using var game = ToMenu(server);
        game.Do("click btnBattle", "click room0");
        Assert.Contains("notGold_UI", game.ScreenWith("btnNotGoldClose"));
        game.Do("click btnNotGoldClose", "click btnRight");
        // btnRight pages to room1, which is locked at Lv2 for a level-1 player. Clicking it must
        // not start a connection.
        string screen = game.ScreenWith("lockText \"Lv2\"");
        Assert.Contains("room1 [button off]", screen);
        game.Do("click room1", "wait 1");
        Assert.DoesNotContain("Network_connect", game.Output);
    }
}
