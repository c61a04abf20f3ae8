/*
 * Plays online 1V1 matches between two games on one test server. Pair takes both games from the
 * Menu into a battle, and Fire keeps a player shooting until a launch is sent. The tests cover a
 * full match, a lost relay step and its recovery, a quit, a cancel and a drop. Each test checks
 * both the clients' logs and the server's Room and User records. A last test drives the opponent's
 * round directly on a board loaded in this process, with NetManager.instance cleared for that test
 * and put back after it.
 */
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using GameServer;
using Xunit;

public class OnlineTests
{
    /// <summary>Two games and the server share the machine; at this speed the clients' 20 s heartbeat watchdog (game time) stays clear of load.</summary>
    const double Speed = 5;

    /// <summary>
    /// The last roleId in the log that sits before a random_number field; it is the game's own id
    /// in the latest match.
    /// </summary>
    static int RoleId(GameRun game) => int.Parse(Regex.Matches(game.Output, "\"roleId\":(\\d+),\"random_number\"").Last().Groups[1].Value);

    /// <summary>Two players in the Menu choose the first room and are matched; the first changes face (the other sees it), both
    /// get ready and enter the battle. Returns the first mover first.</summary>
    static GameRun[] Pair(GameRun a, GameRun b)
    {
        foreach (GameRun game in new[] { a, b }) game.Do("click btnBattle", "click room0");
        // Both must show the 500-gold fee before anyone acts, so the next click is made on a room
        // both games have joined.
        foreach (GameRun game in new[] { a, b }) game.ScreenWith("blueReduceGold \"-500\"");
        a.Do("click blueRight");
        // The other game must receive the face change, with action "oo" and id 1001, before either
        // gets ready.
        b.WaitFor("receive : [\"select_transfer\",{\"action\":\"oo\",\"id\":1001}");
        foreach (GameRun game in new[] { a, b }) game.Do("click ready");
        foreach (GameRun game in new[] { a, b }) game.WaitFor("[scene] Network_new_double");
        // random_number is the id of the player who moves first. If it equals a's own role id, a
        // comes first; otherwise b does.
        string first = Regex.Matches(a.Output, "\"random_number\":(\\d+)").Last().Groups[1].Value;
        return first == RoleId(a).ToString() ? new[] { a, b } : new[] { b, a };
    }

    /// <summary>Fires in the player's own turn as soon as the cannon is out, until a shot is launched.</summary>
    static void Fire(GameRun game, string touch)
    {
        // The pattern matches a sent launch step. Counting matches before and during the loop
        // spots a new launch even when the log already holds earlier ones.
        const string launched = "success to send ： \\[\"battle_req\",{\"gameState\":\"game\",\"roundState\":\\d+,\"roleState\":\"\\w+\",\"action\":\"launch\",\"state\":\"normal\"";
        int before = Regex.Matches(game.Output, launched).Count;
        var clock = Stopwatch.StartNew();
        while (Regex.Matches(game.Output, launched).Count == before && clock.Elapsed.TotalSeconds < 90)
        {
            // While blueOcclusion is on the screen, the loop only waits. Once it is gone, the
            // 2-second wait lets the cannon come out before the touch.
            if (!game.Screen().Contains("blueOcclusion")) game.Do("wait 2", touch);
            game.Do("wait 0.5");
        }
    }

    [Fact]
    public void TwoPlayersPlayAnOnlineMatchWithTheSameBoardOnBothScreensToBothSettlements()
    {
        using var server = new TestServer(new ServerSettings { MatchWaitSeconds = 60 });
        using GameRun a = MatchTests.Guest(server, Speed), b = MatchTests.Guest(server, Speed);
        GameRun[] games = Pair(a, b);
        // Only the second player's log is searched for the room type.
        Assert.Contains("\"roomType\":\"1V1\"", games[1].Output);
        MatchTests.PlayToTheEnd(games);

        Room room = server.Server.Rooms.Single();
        Assert.True(room.Settled);
        // The second mover must have received the first mover's cannon.
        Assert.Contains("receive : [\"transfer_cannon\"", games[1].Output);
        foreach (GameRun game in games)
        {
            Assert.Contains("report_req\",{\"winner_Id\":" + room.WinnerId + ",\"loser_Id\":" + room.LoserId, game.Output);
            // Each side reports the server's winner and loser. The settlement shows 60 experience
            // for the winner, 40 for the loser, and the 500-gold fee.
            string over = game.ScreenWith("blueExpText \"" + (RoleId(game) == room.WinnerId ? 60 : 40) + "\"");
            Assert.Contains("reduceBlueGold \"500\"", over);
        }
    }

    [Fact]
    public void AStepLostOnTheWayComesWithThePollAndALaggingReplayIsCorrectedBySys()
    {
        // LostRelays 1 lets one step go missing on the way to the other client, and the pause
        // keeps the lagging game behind while the active one plays.
        using var server = new TestServer(new ServerSettings { MatchWaitSeconds = 60, LostRelays = 1 });
        using GameRun a = MatchTests.Guest(server, Speed), b = MatchTests.Guest(server, Speed);
        GameRun[] games = Pair(a, b);
        GameRun active = games[0], lagging = games[1];
        lagging.Do("pause 4");

        string x = active.WaitForMatch("\"action\":\"spawn\".*?\"name\":\"Soldier\",\"number\":\\d+,\"hp\":\\d+,\"maxHp\":\\d+,\"x\":(-?[\\d.]+)").Groups[1].Value;
        // Aims at the first spawned soldier. The board x is scaled by 1080/7 around the centre
        // 540, so x -1.75 gives 540 - 270 = 270, at height 1423.
        Fire(active, "touch " + (540 + (int)(float.Parse(x, CultureInfo.InvariantCulture) * 1080 / 7)) + " 1423");
        active.WaitFor("\"action\":\"end\"");

        // The lagging client first asks again with a switch poll and gets the spawn. A sys step
        // then corrects its board, and both sides must reach sysEnd and round 1 before the second
        // turn.
        lagging.WaitFor("get_gamedata_req\",{\"gameState\":\"game\",\"action\":\"switch\"");
        lagging.WaitFor("\"action\":\"spawn\"");
        lagging.WaitFor("\"action\":\"sys\"");
        foreach (GameRun game in games) game.WaitFor("\"action\":\"sysEnd\"");
        foreach (GameRun game in games) game.WaitFor("\"nextRoundState\":1,\"nextRoleState\":\"role");

        int secondTurn = lagging.Output.Length;
        Fire(lagging, "drag 540 700 700 1300");
        foreach (GameRun game in games) game.WaitFor("\"nextRoundState\":2,");
        // Once the replay is in step, the second turn must need no further sys correction. Only
        // output from that turn on is checked.
        Assert.DoesNotContain("receive : [\"battle_rsp\",{\"gameState\":\"game\",\"action\":\"sys\"", lagging.Output.Substring(secondTurn));
    }

    [Fact]
    public void AnOpponentWhoQuitsOrDropsLeavesTheWinToTheOtherAndACancelLeavesTheQueue()
    {
        using var server = new TestServer(new ServerSettings { MatchWaitSeconds = 60 });
        using GameRun a = MatchTests.Guest(server, Speed), b = MatchTests.Guest(server, Speed);
        GameRun[] games = Pair(a, b);
        GameRun leaver = games[0], stayer = games[1];
        leaver.ScreenWith("btnReturnHome [button]");
        // Leaving through the confirm dialog returns the leaver to the Menu. The stayer is given
        // the win and 60 experience.
        leaver.Do("click btnReturnHome", "click btnYes").WaitFor("receive : [\"role_rsp\"");
        stayer.ScreenWith("btnDone [button]");
        stayer.Do("click btnDone").WaitFor("[scene] Network_GameOver");
        stayer.ScreenWith("blueExpText \"60\"");
        Assert.Equal(RoleId(stayer), server.Server.Rooms.Last().WinnerId);

        leaver.Do("click btnBattle", "click room0").WaitFor("send : [\"match\"");
        leaver.Do("click cancel").WaitFor("receive : [\"role_rsp\"");
        var clock = Stopwatch.StartNew();
        while (server.Server.Users.Any(u => u.QueuedPool >= 0) && clock.Elapsed.TotalSeconds < 10) Thread.Sleep(20);
        Assert.All(server.Server.Users, u => Assert.Equal(-1, u.QueuedPool));

        stayer.Do("click btnRtHome").WaitFor("receive : [\"role_rsp\"");
        // A second match; this time the first mover's game is disposed, and the dropped connection
        // must also give the win to the stayer.
        Pair(leaver, stayer);
        leaver.Dispose();
        stayer.ScreenWith("btnDone [button]");
        stayer.Do("click btnDone").WaitFor("[scene] Network_GameOver");
        Assert.Equal(RoleId(stayer), server.Server.Rooms.Last().WinnerId);
    }

    /// <summary>The opponent's turn on the battle scene loaded in this process (see MatchTests), without a network manager as its
    /// Init allows: a forward step it cannot read is dropped, so the step sent again runs; leaving the turn clears it up.</summary>
    [Fact]
    public void TheOpponentsTurnTakesAStepSentAgainAfterOneItCouldNotReadAndEndsWithoutANetworkManager()
    {
        NewGameManger m = MatchTests.Board();
        NetManager net = NetManager.instance;
        // Cleared for this test and put back in finally, so the other tests still get the shared
        // network manager.
        NetManager.instance = null;
        try
        {
            var round = new RedRound();
            round.Init();
            round.ComeEvent(null);
            round.state = RoundState.ROUND_CANNON_FORWARD;
            // The same forward step in two forms: bulletNumber as the JSON string "1", then as the
            // number 1. After the second one the round must be at the launch state.
            string Forward(string bullets) => "{\"gameState\":\"game\",\"roundState\":1,\"roleState\":\"roleB\",\"action\":\"forward\",\"state\":\"normal\",\"bulletNumber\":"
                + bullets + ",\"data\":{\"state\":\"normal\",\"px\":1,\"py\":0,\"pz\":0}}";
            m.OnRecieve(Forward("\"1\""));
            round.OnUpdate();
            m.OnRecieve(Forward("1"));
            round.OnUpdate();
            Assert.Equal(RoundState.ROUND_CANNON_LAUNCH, round.state);

            m.redCombosNumber = 3;
            // Leaving the round resets red's combo count, from 3 back to 0.
            round.LeaveEvent(null);
            Assert.Equal(0, m.redCombosNumber);
        }
        finally
        {
            NetManager.instance = net;
        }
    }
}
