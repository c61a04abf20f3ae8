/*
 * Starts the built game as a child process and drives it against a local test server, checking its
 * log and the server's stored users. The first test runs Game.dll directly and expects it to reach
 * the Login scene and quit by itself. The other tests use GameRun to send commands and wait for
 * log lines. They cover a guest re-login from a saved data folder, a new login after the server
 * drops the session, a fallback to the second hosts entry, and rank messages that arrive joined or
 * split.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartQuitsAtTheSignatureCheck()
    {
        // Redirecting standard output requires UseShellExecute to be false; Game.dll is taken from
        // the test's own output folder.
        var start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Game.dll"))
        { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        // A fresh temporary data folder means nothing saved by an earlier run is found.
        start.Environment["GAME_DATA"] = Directory.CreateTempSubdirectory("game-").FullName;
        using Process game = Process.Start(start);
        // The game must exit within 20 seconds without any input.
        Assert.True(game.WaitForExit(20000), "the game did not quit");
        string output = game.StandardOutput.ReadToEnd();
        Assert.Contains("[scene] Login", output);
        // The quit marker has to be the last thing the game prints, after the Login scene.
        Assert.EndsWith("[quit]", output.Trim());
    }

    [Fact]
    public void AGuestIsLoggedInAgainWithTheSavedCredentials()
    {
        using var server = new TestServer();
        string data;
        // The first run is disposed before the second starts, so both never use the data folder at
        // once; only its path is kept.
        using (var first = new GameRun(server))
        {
            first.ScreenWith("guestLogin_btn [button]");
            first.Do("click guestLogin_btn").WaitFor("send : [\"getName_CN\"");
            data = first.DataDir;
        }
        using var again = new GameRun(server, data);
        // The second run reuses the saved folder and logs in without a click on the guest button.
        again.WaitFor("send : [\"login_CN\"");
        again.WaitFor("receive : [\"login_rsp\"");
        again.WaitFor("\"err\":\"ok\"");
        // One server user means the second login reused the first account instead of creating
        // another.
        Assert.Single(server.Server.Users);
    }

    [Fact]
    public void AHeartbeatAnsweredNeedLoginBringsANewLogin()
    {
        using var server = new TestServer();
        using var game = new GameRun(server);
        game.ScreenWith("guestLogin_btn [button]");
        game.Do("click guestLogin_btn").WaitFor("\"err\":\"ok\"");
        // Lets game time pass so heartbeats are being sent before the server forgets the session.
        game.Do("wait 6");
        server.Server.DetachSession(server.Server.Users.Single().RoleId);
        game.WaitFor("send : [\"login_CN\"");
        game.WaitFor("\"err\":\"ok\"");
    }

    [Fact]
    public void TheSecondServerOfTheHostsListServesWhenTheFirstIsUnreachable()
    {
        // The first hosts entry is the loopback address at port 1, which the test relies on being
        // unreachable.
        using var server = new TestServer(new ServerSettings { FirstHost = "127.0.0.1 1" });
        using var game = new GameRun(server);
        game.ScreenWith("guestLogin_btn [button]");
        game.Do("click guestLogin_btn").WaitFor("receive : [\"login_rsp\"");
    }

    /// <summary>The server sends the rank packs at once: they arrive joined in reads that also end inside a message.</summary>
    [Fact]
    public void MessagesThatArriveJoinedOrSplitAreEachHandled()
    {
        using var server = new TestServer(new ServerSettings { JoinFramesMs = 50, RankPackSize = 1 });
        foreach (string name in new[] { "Alpha", "Bravo", "Charlie" }) StoreTests.Player(server, name, 1000);
        using var game = MatchTests.Guest(server, 2);
        game.Do("click btnRank").WaitFor("[scene] Rank");
        string board = game.ScreenWith("objFourthAndHigher \"4\"");
        // The fourth entry is the online guest, who ranks after the three stored players with 1000
        // gold each.
        foreach (string name in new[] { "Alpha", "Bravo", "Charlie", server.Server.Users.Single(u => u.Online).NickName })
            Assert.Contains("ID_TXT \"" + name + "\"", board);
    }
}
