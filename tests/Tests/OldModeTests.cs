/*
 * Tests the endless single-player mode and the local two-player mode in two ways. First they play
 * the game through typed commands, offline or against a test server. Then, in this process, they
 * load single scenes and drive Unity objects directly. Device writes a data folder from chosen
 * PlayerPrefs lines, which sets up the best score, the store ball or the tutorial flag before
 * launch. Most played tests loop on TouchUntil, touching the screen centre until a game-over scene
 * appears. The screens are read back with the regex helpers Text and Hps.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>The endless single game and the local two-player game (GameManger), offline and online.</summary>
public class OldModeTests
{
    /// <summary>A device's data folder holding these PlayerPrefs ("key\tvalue").</summary>
    static string Device(params string[] prefs)
    {
        // A fresh folder per device, so a test's prefs and the game's writes stay separate from
        // other tests.
        string data = Directory.CreateTempSubdirectory("game-").FullName;
        File.WriteAllLines(Path.Combine(data, "PlayerPrefs.txt"), prefs);
        return data;
    }

    /// <summary>No connection: the player goes on offline and opens the offline modes.</summary>
    static GameRun Offline(string data = null)
    {
        // Game speed 20, ahead of the usual 10, since these modes are played until a game over.
        GameRun game = GameRun.Offline(data, 20);
        game.Do("click btnBattle").WaitFor("[scene] Network_menu");
        return game;
    }

    /// <summary>Touches the middle of the screen (an aim for whichever cannon is out) every 3 s until the text is printed.</summary>
    static void TouchUntil(GameRun game, string text)
    {
        // 60 rounds of 3 seconds, about 180 seconds of game time, before giving up.
        for (int i = 0; i < 60; i++)
        {
            // The trailing "wait 0" is a marker: its echo "> wait 0" is awaited, and the text
            // returned up to that echo is searched for the awaited line.
            game.Do("touch 540 960", "wait 3", "wait 0");
            if (game.WaitFor("> wait 0").Contains(text)) return;
        }
        throw new Xunit.Sdk.XunitException("never saw " + text);
    }

    /// <summary>
    /// The first quoted number that follows the name, as text; for example roundText "7" gives "7".
    /// </summary>
    static string Text(string screen, string name) => Regex.Match(screen, name + " \"(\\d+)\"").Groups[1].Value;
    /// <summary>
    /// Every hp on the screen, in order, for checking which block took which hp.
    /// </summary>
    static int[] Hps(string screen) => Regex.Matches(screen, "hp \"(\\d+)\"").Select(m => int.Parse(m.Groups[1].Value)).ToArray();

    [Fact]
    public void TwoPlayersPickHeroinesAndShootInTurnsUntilABlockReachesTheFarRow()
    {
        using GameRun game = Offline();
        game.Do("click btnDouble").WaitFor("[scene] SelectDouble");
        // The left button starts off, so two players pick heroines only with the Ready buttons.
        Assert.Contains("Left [button off]", game.Screen());
        game.Do("click Blue/Ready", "click Red/Ready").WaitFor("[scene] MainDouble");
        TouchUntil(game, "[scene] GameOver");
        Assert.Matches("(WinName|LoserName) \"梅莉\"", game.Screen());
        game.Do("click Restart").WaitFor("[scene] SelectDouble");
    }

    [Fact]
    public void EndlessOnlineReportsTheScoreAndPaysTheStagesReachedToday()
    {
        using var server = new TestServer();
        // NewMan false is the pref the tutorial leaves behind, so after login the touch goes
        // straight to the Menu.
        using var game = new GameRun(server, Device("NewMan\tfalse"));
        game.ScreenWith("guestLogin_btn [button]");
        game.Do("click guestLogin_btn");
        game.Name();
        game.Do("wait 1.5", "touch 540 960").WaitFor("[scene] Menu");
        // Set before the game ends, so the server counts today's earlier 60 points together with
        // this game's score when it works out which stages are payable.
        server.Server.Users.Single().TodayEndlessScore = 60;
        game.Do("click btnEndless").WaitFor("[scene] SelectSingle");
        game.Do("click Blue/Ready").WaitFor("[scene] MainSingle");
        TouchUntil(game, "[scene] SingerGameover");
        string over = game.ScreenWith("gold2");
        string score = Regex.Match(game.Output, "report_endless_req\",\\{\"maxScore\":(\\d+),\"maxRound\":\\d+").Groups[1].Value;
        // benefitState marks which stages are reached and not yet claimed: here the first two.
        Assert.Contains("\"benefitState\":[1,1,0,0]", game.Output);
        Assert.Contains("BestNum \"" + score + "\"", over);
        Assert.DoesNotContain("Reborn", over);
        // Each touch claims the next payable stage in order: 20 first, paying 1000 gold, then 50.
        game.Do("wait 3", "touch 540 960").WaitFor("get_endlessbenefit_req\",{\"benefitScore\":20}");
        game.ScreenWith("goldText \"1000\"");
        game.Do("wait 1", "touch 540 960", "wait 1", "touch 540 960").WaitFor("get_endlessbenefit_req\",{\"benefitScore\":50}");
        game.WaitFor("get_endlessbenefit_rsp\",{\"err\":\"ok\"");
        // The server's record must show exactly the two claimed stages.
        Assert.Equal(new[] { true, true, false, false }, server.Server.Users.Single().EndlessClaimed);
        game.Do("click Menu").WaitFor("[scene] Menu");
    }

    [Fact]
    public void EndlessOnlinePlaysTheHeroineShownAndRunsTheLineFullForAScorePastTheLastStage()
    {
        using var server = new TestServer(new ServerSettings { EndlessStages = new[] { 20, 50, 100, 400 } });
        using var game = new GameRun(server, Device("NewMan\tfalse"));
        game.ScreenWith("guestLogin_btn [button]");
        game.Do("click guestLogin_btn");
        game.Name();
        User user = server.Server.Users.Single();
        // Added before the login touch, so role_rsp lists both heroines and the picker can show
        // the second one.
        user.Avatars.Add(1003);
        user.TodayEndlessScore = 300;
        game.Do("wait 1.5", "touch 540 960").WaitFor("\"avatars\":[1001,1003]");
        game.Do("wait 1", "click btnEndless").WaitFor("[scene] SelectSingle");
        game.Do("click Blue/Right");
        Assert.Contains("blueRoleText \"维多利亚\"", game.Screen());
        game.Do("click Blue/Ready").WaitFor("[scene] MainSingle");
        Assert.Contains("BlueSpeak\n    Victoria\n", game.Screen());
        TouchUntil(game, "[scene] SingerGameover");
        game.ScreenWith("activeObj");
        // The score comes from the server's answer, not from the client's report, and that same
        // number must appear on the screen.
        string score = Regex.Match(game.Output, "report_endless_rsp\",\\{[^}]*\"score\":(\\d+)").Groups[1].Value;
        Assert.True(int.Parse(score) > 200);
        game.ScreenWith("num \"" + score + "\"");
    }

    [Fact]
    public void EndlessKeepsTheBestScoreAndRoundAndRebornClearsThePlayersRow()
    {
        using GameRun game = Offline(Device("score\t999"));
        game.Do("click btnSingle").WaitFor("[scene] SelectSingle");
        game.Do("click Blue/Ready").WaitFor("[scene] MainSingle");
        TouchUntil(game, "[scene] SingerGameover");
        string over = game.Screen();
        string round = Text(over, "roundText");
        Assert.Contains("Num \"" + Text(over, "scoreText") + "\"", over);
        Assert.Contains("BestNum \"999\"", over);
        // The round just played is stored under SingleRound.
        Assert.Contains("SingleRound\t" + round, game.Prefs);
        game.Do("click Reborn");
        string back = game.Screen();
        Assert.DoesNotContain("SingerGameover", back);
        // Reborn removes the player's row of red soldiers, so the screen after it shows fewer of
        // them than the game-over screen did.
        Assert.True(Regex.Matches(back, "hongse_xiaobing").Count < Regex.Matches(over, "hongse_xiaobing").Count);
        TouchUntil(game, "[scene] SingerGameover");
        over = game.Screen();
        // Reborn continues the same game, so the second game over reaches a later round and
        // SingleRound is overwritten, while the best score pref stays 999.
        Assert.True(int.Parse(Text(over, "roundText")) > int.Parse(round));
        Assert.Contains("SingleRound\t" + Text(over, "roundText"), game.Prefs);
        Assert.Contains("score\t999", game.Prefs);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ABallThatTheStoreGivesOneBounceScoresAtMostOnceAShot(bool gold)
    {
        // StoreBullet selects the ball by its id: 2002 from the gold list or 3001 from the diamond
        // list.
        string data = Device("StoreBullet\t" + (gold ? 2002 : 3001));
        string store = Directory.CreateDirectory(Path.Combine(data, "assets", "StoreData")).FullName;
        // A single free ball with hp 1. It goes into the list named by the flag, and the other
        // list and both cannon lists are left empty.
        string ball = "[{\"" + (gold ? "bulletGoldId\":2002" : "bulletDiamindId\":3001") + ",\"hp\":1,\"price\":0,\"show\":\"\",\"level\":1,\"picture\":\"\"}]";
        File.WriteAllText(Path.Combine(store, "BulletDiamondInfo.txt"), "{\"version\":\"1\",\"bullet_Diamond\":" + (gold ? "[]" : ball) + "}");
        File.WriteAllText(Path.Combine(store, "BulletGoldInfo.txt"), "{\"version\":\"1\",\"bullet_Gold\":" + (gold ? ball : "[]") + "}");
        File.WriteAllText(Path.Combine(store, "CannonDiamondInfo.txt"), "{\"version\":\"1\",\"cannon_Diamond\":[]}");
        File.WriteAllText(Path.Combine(store, "CannonGoldInfo.txt"), "{\"version\":\"1\",\"cannon_Gold\":[]}");
        using GameRun game = Offline(data);
        game.Do("click btnSingle").WaitFor("[scene] SelectSingle");
        game.Do("click Blue/Ready", "wait 4").WaitFor("[scene] MainSingle");
        string before = game.Screen();
        while (!before.Contains("SingerGameover"))
        {
            // Pressing and releasing at the same point fires one shot. After the 3-second wait the
            // screen shows the result of that shot.
            game.Do("drag 1000 1300 1000 1300", "wait 3");
            string after = game.Screen();
            // The score gain for one shot must lie between 0 and the bullet count shown before it.
            // For example, with "x3" and a score of 40, the next screen may show at most 43.
            Assert.InRange(int.Parse(Text(after, "scoreText")) - int.Parse(Text(before, "scoreText")), 0, int.Parse(Regex.Match(before, "bulletNumber \"x(\\d+)\"").Groups[1].Value));
            before = after;
        }
    }

    [Fact]
    public void BlocksThatMeetFightAndTheStrongerTakesTheOthersHp()
    {
        using GameRun game = Offline();
        game.Do("click btnDouble").WaitFor("[scene] SelectDouble");
        game.Do("click Blue/Ready", "click Red/Ready").WaitFor("[scene] MainDouble");
        string last = "";
        for (int i = 0; i < 40; i++)
        {
            // One touch, then 30 pairs of "wait 0.1" and "show" (61 commands), so the following 30
            // waits each get one screen, taken a tenth of a second apart.
            game.Do(new[] { "touch 540 960" }.Concat(Enumerable.Repeat(new[] { "wait 0.1", "show" }, 30).SelectMany(c => c)).ToArray());
            foreach (string screen in Enumerable.Range(0, 30).Select(_ => game.WaitFor("[/screen]")))
            {
                Match eaten = Regex.Match(screen, "text \"\\+(\\d+)\"");
                // Only the first screen that shows a "+n" after a screen without one is checked,
                // so n is compared against the hp values from just before the fight.
                if (eaten.Success && !last.Contains("text \"+"))
                {
                    int n = int.Parse(eaten.Groups[1].Value);
                    // The eaten amount n must be an hp from the screen before. Some block
                    // afterwards must hold more than 2n. For example, blocks of 5 and 12 meet,
                    // "+5" shows, and a block must then read 17 or more.
                    Assert.Contains(n, Hps(last));
                    Assert.Contains(Hps(screen), hp => hp > 2 * n);
                    return;
                }
                // No game over may come first, since that would end the match before any blocks
                // meet.
                Assert.DoesNotContain("[scene] GameOver", screen);
                last = screen;
            }
        }
        throw new Xunit.Sdk.XunitException("no blocks met");
    }

    // ---- the old modes' screens, loaded in this process as the game enters them ----

    /// <summary>Steps frames until the scene is the current one.</summary>
    static void Until(string scene) => MatchTests.Until(() => Player.CurrentScene == scene);

    [Fact]
    public void OnlineTheTwoPlayerPickPlaysTheHeroinesShownAndTheirBubblesSayWhatTheControllerSays()
    {
        // Sets up this process to load scenes directly. Online mode and the list of owned avatars
        // are then set in the global data before the picker scene loads.
        MatchTests.InProcess();
        GlobleData.isOffLineMode = false;
        GlobleData.userData.avatars = new[] { 1001, 1003 };
        Player.Load("SelectDouble");
        // The picker scene needs an AudioManager with its AudioSource. It is destroyed at the end,
        // and a frame is stepped because Unity's Destroy takes effect only at the end of a frame.
        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.audioSource = audio.GetComponent<AudioSource>();
        Player.Frame();
        // Blue moves right and red moves left, and both land on the same heroine, so both bubble
        // objects are found under Victoria.
        Player.Command("click Blue/Right");
        Player.Command("click Red/Left");
        Player.Command("click Blue/Ready");
        Player.Command("click Red/Ready");
        Until("MainDouble");
        MatchTests.Until(() => GameObject.Find("BlueSpeak/Victoria") != null && GameObject.Find("RedSpeak/Victoria") != null);
        SpeakManager blue = GameObject.Find("BlueSpeak/Victoria").GetComponent<SpeakManager>();
        SpeakManager red = GameObject.Find("RedSpeak/Victoria").GetComponent<SpeakManager>();
        // Waits until both normal bubbles sit at x 0 before the controller is called, so the
        // checks below see only the controller's changes.
        MatchTests.Until(() => blue.normal.localPosition.x == 0 && red.normal.localPosition.x == 0);
        SpeakController.instance.OnDangerousBlue();
        SpeakController.instance.OnSuccessRed();
        // The assertions read x 0 as shown and x 100 as hidden. The danger call must show blue's
        // danger bubble and leave its success bubble hidden, and the success call does the same
        // for red's pair.
        Assert.Equal((0f, 100f), (blue.dangerous.localPosition.x, blue.success.localPosition.x));
        Assert.Equal((0f, 100f), (red.success.localPosition.x, red.dangerous.localPosition.x));
        UnityEngine.Object.Destroy(audio.gameObject);
        Player.Frame();
    }

    [Fact]
    public void TheEndlessGameOverOnlineLetsGoOfTheServersAnswersWhenItCloses()
    {
        MatchTests.InProcess();
        GlobleData.isOffLineMode = false;
        Player.Load("MainSingle");
        Player.Frame();
        // The game-over scene is loaded additively on top of the board, as the endless mode does
        // online.
        Application.LoadLevelAdditive("SingerGameover");
        MatchTests.Until(() => GameObject.Find("SingerGameover/Restart") != null);
        GameOverScript over = GameObject.Find("SingerGameover").GetComponent<GameOverScript>();
        Player.Frame();
        // While open, the game-over script and its active child are each registered as receivers
        // of the two responses in NetManager.funcDict.
        Assert.Contains(over, NetManager.funcDict["report_endless_rsp"]);
        Assert.Contains(over.active, NetManager.funcDict["get_endlessbenefit_rsp"]);
        Player.Command("click Restart");
        Until("SelectSingle");
        // Restart must remove both receivers, so a response that arrives later is not delivered to
        // the closed screen. A new game must then start normally.
        Assert.DoesNotContain(over, NetManager.funcDict["report_endless_rsp"]);
        Assert.DoesNotContain(over.active, NetManager.funcDict["get_endlessbenefit_rsp"]);
        Player.Frame();
        Player.Command("click Blue/Ready");
        Until("MainSingle");
    }
}
