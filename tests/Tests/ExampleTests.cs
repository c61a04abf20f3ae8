using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public class ExampleTests
{
    static string ReadWhenHolds(string file, string text)
    {
        for (int i = 0; i < 100; i++, Thread.Sleep(50))
            if (File.Exists(file) && File.ReadAllText(file).Contains(text)) return File.ReadAllText(file);
        return File.Exists(file) ? File.ReadAllText(file) : "";
    }

    /// <summary>Connects to the relay, which listens just after it logs its address.</summary>
    static TcpClient Connect()
    {
        for (int i = 0; ; i++, Thread.Sleep(50))
            try { return new TcpClient("127.0.0.1", 5566); }
            catch (SocketException) when (i < 100) { }
    }

    [Fact]
    public void ThePoolExamplesSpawnDespawnAndDestroyTheirPools()
    {
        using var server = new TestServer();
        using var game = new GameRun(server, null, 10, ("GAME_SCENE", "PoolExamples"));
        string log = game.WaitFor("RunMe ran for pool Shapes");
        log += game.WaitFor("OnDespawned unning for 'Music(Clone)001' in pool 'Audio'");
        log += game.WaitFor("RunMe ran for pool Shapes");
        Assert.Contains("OnDespawned unning for 'Sound(Clone)001' in pool 'Audio'", log);
        Assert.True(Regex.Matches(log, "OnSpawned running for 'Sound\\(Clone\\)001' in pool 'Audio'").Count >= 2, log);
        Assert.Contains("OnSpawned running for 'Sparks(Clone)002' in pool 'Particles'", log);
        log += game.WaitFor("RunMe ran for pool Shapes");
        Assert.Contains("OnDespawned unning for 'Sparks(Clone)001' in pool 'Particles'", log);
        string screen = game.Screen();
        Assert.Contains("  Shapes(Clone)\n", screen);
        Assert.DoesNotContain("  Audio\n", screen);
        Assert.DoesNotContain("  Particles\n", screen);
    }

    [Fact]
    public void TheAttractorsDrawTheParticlesOfTheirSystemsToTheirTarget()
    {
        using var server = new TestServer();
        using var game = new GameRun(server, null, 2, ("GAME_SCENE", "PoolExamples"));
        // the effect that ParticleWaitTest spawns at (1, -1) at 0.25 s has its Target at (3, 1); it lives 2 s
        string screen = game.Do("wait 1.2").Screen();
        Assert.Contains("Move [30 particles at (3.00, 1.00)]", screen);
        Assert.Matches(@"Sparks\(Clone\)\d+ \[30 particles at \((2\.9\d|3\.00), (0\.9\d|1\.00)\)\]", screen);
        Assert.Matches(@"Spherical \[30 particles at \((2\.9\d|3\.00), (0\.9\d|1\.00)\)\]", screen);
        Assert.Contains("Self [30 particles at (1.00, -1.00)]", screen);
        Assert.DoesNotContain("EXCEPTION", game.Output);
    }

    [Fact]
    public void EveryLogLineOfARunGoesToAFreshOutLogFile()
    {
        using var server = new TestServer();
        string data, file;
        using (var first = new GameRun(server))
        {
            first.ScreenWith("guestLogin_btn [button]");
            first.Do("click guestLogin_btn").WaitFor("send : [\"getName_CN\"");
            data = first.DataDir;
            file = Path.Combine(data, "outLog.txt");
            string written = ReadWhenHolds(file, "receive : [\"login_rsp\"");
            Assert.Contains("send : [\"login_CN\"", written);
            Assert.Contains("receive : [\"login_rsp\"", written);
        }
        using var again = new GameRun(server, data);
        again.WaitFor("\"err\":\"ok\"");
        string log = ReadWhenHolds(file, "receive : [\"login_rsp\"");
        Assert.Single(Regex.Matches(log, Regex.Escape("send : [\"login_CN\"")));
    }

    [Fact]
    public void TheTransferServerRelaysWhatOneClientSendsToTheOthers()
    {
        using var server = new TestServer();
        using var game = new GameRun(server, null, 10, ("GAME_TOOLS", "TransferServer"));
        game.WaitFor("\n127.0.0.1\n");
        var clients = Enumerable.Range(0, 3).Select(_ => Connect()).ToArray();
        Thread.Sleep(300);
        clients[0].GetStream().Write(Encoding.UTF8.GetBytes("hello"));
        foreach (TcpClient other in clients.Skip(1))
        {
            var got = new byte[16];
            other.GetStream().ReadTimeout = 5000;
            Assert.Equal("hello", Encoding.UTF8.GetString(got, 0, other.GetStream().Read(got)));
        }
        Assert.Equal(0, clients[0].Available);
        foreach (TcpClient c in clients) c.Dispose();
    }
}
