/*
 * Runs the harness on sample scenes and tools picked through GAME_SCENE and GAME_TOOLS and checks
 * what they print or draw: pool spawn and despawn logs, particle attractor positions, the ShowFPS
 * counter, the outLog.txt file under the run's data folder, and the TransferServer relay on local
 * TCP port 5566. Pool and attractor checks read the game's log and screen text, while the relay
 * test acts as three TCP clients of it. The helpers poll with 50 ms sleeps and give up after about
 * five seconds.
 */
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public class ExampleTests
{
    /// <summary>
    /// Polls up to 100 times, 50 ms apart (about 5 s), and returns the file's text once it contains
    /// text; after that it returns whatever the file holds, or an empty string if it was never
    /// written, so the callers' asserts show the actual content.
    /// </summary>
    static string ReadWhenHolds(string file, string text)
    {
        for (int i = 0; i < 100; i++, Thread.Sleep(50))
            if (File.Exists(file) && File.ReadAllText(file).Contains(text)) return File.ReadAllText(file);
        return File.Exists(file) ? File.ReadAllText(file) : "";
    }

    /// <summary>Connects to the relay, which listens just after it logs its address.</summary>
    static TcpClient Connect()
    {
        // Retries a refused connection every 50 ms; once i reaches 100 the exception filter no
        // longer matches and the SocketException leaves the method.
        for (int i = 0; ; i++, Thread.Sleep(50))
            try { return new TcpClient("127.0.0.1", 5566); }
            catch (SocketException) when (i < 100) { }
    }

    /// <summary>
    /// Picks out, in log order, every OnSpawned or OnDespawned entry for a numbered clone of the
    /// prefab, such as "OnSpawned running for 'Music(Clone)001'", so whole sequences can be
    /// compared.
    /// </summary>
    static string[] Steps(string log, string prefab) =>
        Regex.Matches(log, @"On(Spawned|Despawned) \w+ for '" + prefab + @"\(Clone\)\d+'").Select(m => m.Value).ToArray();

    [Fact]
    public void ThePoolSamplesRunAllTheirStepsEachInItsOwnScene()
    {
        using var server = new TestServer();
        // Four harness processes run side by side on one server, each in its own sample scene;
        // their outputs are read separately below.
        using var shapes = new GameRun(server, null, 10, ("GAME_SCENE", "PoolShapes"));
        using var audio = new GameRun(server, null, 10, ("GAME_SCENE", "PoolAudio"));
        using var particles = new GameRun(server, null, 10, ("GAME_SCENE", "PoolParticles"));
        using var wait = new GameRun(server, null, 10, ("GAME_SCENE", "PoolParticleWait"));

        // made, destroyed by name and made again, then all pools destroyed: one Shapes pool stands at a time
        for (int i = 0; i < 3; i++) shapes.WaitFor("RunMe ran for pool Shapes");
        // The pattern has a leading indent and a line end, so it counts screen lines naming
        // exactly Shapes(Clone).
        Assert.Single(Regex.Matches(shapes.Screen(), @"  Shapes\(Clone\)\n"));

        // music despawned after 2 s, then music only stopped, which stays spawned: the third is a new instance
        string log = audio.WaitFor("OnSpawned running for 'Music(Clone)002'");
        Assert.Equal(new[] { "OnSpawned running for 'Music(Clone)001'", "OnDespawned unning for 'Music(Clone)001'",
            "OnSpawned running for 'Music(Clone)001'", "OnSpawned running for 'Music(Clone)002'" }, Steps(log, "Music"));
        Assert.Contains("OnSpawned running for 'Sound(Clone)003'", log);

        // Up to the third Sparks spawn in the Particles pool, nothing in that run has been
        // despawned.
        Assert.DoesNotContain("OnDespawned", particles.WaitFor("OnSpawned running for 'Sparks(Clone)003' in pool 'Particles'"));

        // the emitter played out, one despawned 2 s after its spawn, one left spawned; and the cycle again
        log = wait.WaitFor("OnDespawned unning for 'Sparks(Clone)004'");
        Assert.Equal(new[] { "OnSpawned running for 'Sparks(Clone)001'", "OnSpawned running for 'Sparks(Clone)002'",
            "OnSpawned running for 'Sparks(Clone)003'", "OnDespawned unning for 'Sparks(Clone)002'",
            "OnSpawned running for 'Sparks(Clone)002'", "OnSpawned running for 'Sparks(Clone)004'",
            "OnSpawned running for 'Sparks(Clone)005'", "OnDespawned unning for 'Sparks(Clone)004'" }, Steps(log, "Sparks"));
    }

    [Fact]
    public void TheAttractorsDrawTheParticlesOfTheirSystemsToTheirTarget()
    {
        using var server = new TestServer();
        using var game = new GameRun(server, null, 2, ("GAME_SCENE", "PoolParticleWait"));
        // the effect that ParticleWaitTest spawns at (1, -1) at 0.25 s has its Target at (3, 1); it lives 2 s
        string screen = game.Do("wait 1.2").Screen();
        // Move sits exactly on the target, Sparks and Spherical within 0.1 below it on each axis
        // (2.9x or 3.00, 0.9x or 1.00), and Self stays at its own point.
        Assert.Contains("Move [30 particles at (3.00, 1.00)]", screen);
        Assert.Matches(@"Sparks\(Clone\)\d+ \[30 particles at \((2\.9\d|3\.00), (0\.9\d|1\.00)\)\]", screen);
        Assert.Matches(@"Spherical \[30 particles at \((2\.9\d|3\.00), (0\.9\d|1\.00)\)\]", screen);
        Assert.Contains("Self [30 particles at (1.00, -1.00)]", screen);
        Assert.DoesNotContain("EXCEPTION", game.Output);
    }

    [Fact]
    public void ShowFPSShowsTheRealFrameRate()
    {
        using var server = new TestServer();
        using var game = new GameRun(server, null, 10, ("GAME_TOOLS", "Text+ShowFPS"));
        // frames of 0.02 s of game time at ten times real speed: some 500 a second, where game time would show 50
        int fps = 0;
        // Stops after 20 reads half a second of game time apart, or as soon as the reading passes
        // 100, which lies between the game-time figure and the real one; "0" is prefixed so an
        // empty capture parses as 0.
        for (int i = 0; i < 20 && fps <= 100; i++)
            fps = int.Parse("0" + Regex.Match(game.Do("wait 0.5").Screen(), "ShowFPS \"(\\d*)\"").Groups[1].Value);
        Assert.True(fps > 100, "ShowFPS showed " + fps);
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
            // The file is written while the run goes on, so it is polled until the login reply is
            // in it.
            string written = ReadWhenHolds(file, "receive : [\"login_rsp\"");
            Assert.Contains("send : [\"login_CN\"", written);
            Assert.Contains("receive : [\"login_rsp\"", written);
        }
        // A second run on the same folder logs in again; a single login request in the file then
        // shows the file was begun anew rather than added to.
        using var again = new GameRun(server, data);
        again.WaitFor("\"err\":\"ok\"");
        string log = ReadWhenHolds(file, "receive : [\"login_rsp\"");
        Assert.Single(Regex.Matches(log, Regex.Escape("send : [\"login_CN\"")));
    }

    [Fact]
    public void TheTransferServerRelaysToTheOtherClientsDropsOneThatResetsAndStopsWithItsScene()
    {
        using var server = new TestServer();
        using var game = new GameRun(server, null, 10, ("GAME_TOOLS", "TransferServer"));
        // The relay logs its address on a line of its own just before it listens.
        game.WaitFor("\n127.0.0.1\n");
        var clients = Enumerable.Range(0, 3).Select(_ => Connect()).ToArray();
        // Gives the relay time to accept all three connections before anything is sent.
        Thread.Sleep(300);
        clients[0].GetStream().Write(Encoding.UTF8.GetBytes("hello"));
        foreach (TcpClient other in clients.Skip(1))
        {
            var got = new byte[16];
            other.GetStream().ReadTimeout = 5000;
            // Each other client gets the five bytes in one read with a 5 s timeout; the sender
            // then has nothing waiting, so the relay does not echo back.
            Assert.Equal("hello", Encoding.UTF8.GetString(got, 0, other.GetStream().Read(got)));
        }
        Assert.Equal(0, clients[0].Available);

        // one client drops abruptly (a reset) while another streams: the relay drops it and goes on
        for (int i = 0; i < 2000; i++)
        {
            // Close(0) ends the socket with no linger, sending a reset, halfway through 2000
            // writes of 100 zero bytes from client 0.
            if (i == 1000) clients[1].Client.Close(0);
            clients[0].GetStream().Write(new byte[100]);
        }
        Thread.Sleep(300);
        clients[0].GetStream().Write(Encoding.UTF8.GetBytes("end"));
        var seen = new StringBuilder();
        var buffer = new byte[1024];
        clients[2].GetStream().ReadTimeout = 5000;
        // Reads until the text ends with "end" or the stream closes (Read returns 0); the zero
        // bytes before it decode as NUL characters, so only the ending is checked.
        for (int n; !seen.ToString().EndsWith("end") && (n = clients[2].GetStream().Read(buffer)) > 0;)
            seen.Append(Encoding.UTF8.GetString(buffer, 0, n));
        Assert.EndsWith("end", seen.ToString());

        // leaving the tool's scene stops the relay: its clients are closed and its port is free again
        game.ScreenWith("guestLogin_btn [button]");
        game.Do("click guestLogin_btn").Name();
        game.Do("wait 1.5", "touch 540 960").WaitFor("[scene] new_guide_level");
        // Poll waits up to 5 000 000 µs (5 s) for client 0's socket to become readable, as one the
        // relay closed does; a new connection to 5566 must then be refused.
        Assert.True(clients[0].Client.Poll(5000000, SelectMode.SelectRead), "the relay kept its client");
        Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", 5566));
        foreach (TcpClient c in clients) c.Dispose();
    }
}
