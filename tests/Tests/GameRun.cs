// Test helpers: the server stand-in in the test process, and a game run as its users run it: the harness
// process (first scene loaded behind the signature check) fed typed commands, its screen read back.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using GameServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class TestServer : IDisposable
{
    public readonly Server Server;
    public TestServer(ServerSettings settings = null)
    {
        Server = new Server(0, 0, settings) { Log = null };
        Server.Start();
    }
    public string Proxy => "http://127.0.0.1:" + Server.HttpPort;
    public void Dispose() => Server.Stop();
}

public sealed class GameRun : IDisposable
{
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();
    int mark;
    public readonly string DataDir;

    /// <summary>Starts the game against the server; a run given the data folder of an earlier one keeps its PlayerPrefs and files.
    /// Settings are harness settings (GAME_SCENE, GAME_TOOLS).</summary>
    public GameRun(TestServer server, string dataDir = null, double speed = 10, params (string name, string value)[] settings)
    {
        DataDir = dataDir ?? Directory.CreateTempSubdirectory("game-").FullName;
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Harness.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
        };
        start.Environment["GAME_DATA"] = DataDir;
        start.Environment["GAME_SPEED"] = speed.ToString(System.Globalization.CultureInfo.InvariantCulture);
        start.Environment["http_proxy"] = server.Proxy;
        foreach (var (name, value) in settings) start.Environment[name] = value;
        process = Process.Start(start);
        process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Append(e.Data).Append('\n'); };
        process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Append(e.Data).Append('\n'); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    public string Output { get { lock (output) return output.ToString(); } }

    /// <summary>Clicks the button as soon as it is shown, as a user waiting for it; returns the screen seen with it.
    /// A panel shown for a short time (the welcome-back panels stand 2 s) wants a run at a low speed.</summary>
    public string ClickWhenShown(string name, double seconds = 60)
    {
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            string seen = Do("show", "click " + name, "wait 0.1").WaitFor("> wait 0.1");
            if (!seen.Contains("no active button")) return seen;
        }
        throw new Xunit.Sdk.XunitException("the button " + name + " never showed");
    }

    /// <summary>A game with no server to reach: its connection fails and the player goes on offline to the Menu.</summary>
    public static GameRun Offline(string dataDir = null, double speed = 10)
    {
        var gone = new TestServer();
        gone.Dispose();
        var game = new GameRun(gone, dataDir, speed);
        game.ScreenWith("offLine [button]");
        game.Do("wait 3", "click offLine").WaitFor("[scene] Menu");
        return game;
    }

    /// <summary>Takes the first name the naming panel offers and returns it once the server has stored it.</summary>
    public string Name()
    {
        string name = WaitForMatch(@"nameList"":\[""(\w+)""").Groups[1].Value;
        ScreenWith("name_Input [input: " + name + "]");
        Do("click setName_Btn").WaitFor("changeName_rsp\",{\"err\":\"ok\"");
        return name;
    }

    public string Prefs => File.ReadAllText(Path.Combine(DataDir, "PlayerPrefs.txt"));

    /// <summary>Types commands, one a line, as a user does.</summary>
    public GameRun Do(params string[] commands)
    {
        foreach (string c in commands) process.StandardInput.WriteLine(c);
        process.StandardInput.Flush();
        return this;
    }

    /// <summary>Waits until the output printed since the last wait holds the text; returns that output.</summary>
    public string WaitFor(string text, double seconds = 60)
    {
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            string all = Output;
            int at = all.IndexOf(text, mark, StringComparison.Ordinal);
            if (at >= 0)
            {
                string seen = all.Substring(mark, at + text.Length - mark);
                mark = at + text.Length;
                return seen;
            }
            if (process.HasExited && clock.Elapsed.TotalSeconds > 1) break;
            Thread.Sleep(20);
        }
        throw new Xunit.Sdk.XunitException("never saw \"" + text + "\"; output since the last step:\n" + Tail(Output.Substring(mark)));
    }

    /// <summary>Waits for a line matching the pattern printed since the last wait.</summary>
    public Match WaitForMatch(string pattern, double seconds = 60)
    {
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            string all = Output;
            Match m = new Regex(pattern).Match(all, mark);
            if (m.Success) { mark = m.Index + m.Length; return m; }
            Thread.Sleep(20);
        }
        throw new Xunit.Sdk.XunitException("never saw /" + pattern + "/; output since the last step:\n" + Tail(Output.Substring(mark)));
    }

    /// <summary>Shows the screen and returns it.</summary>
    public string Screen()
    {
        Do("show");
        WaitFor("> show");
        return WaitFor("[/screen]");
    }

    /// <summary>Shows the screen every half second of game time until it holds the text; returns that screen.</summary>
    public string ScreenWith(string text, double seconds = 60)
    {
        var clock = Stopwatch.StartNew();
        string screen = "";
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            screen = Screen();
            if (screen.Contains(text)) return screen;
            Do("wait 0.5");
        }
        throw new Xunit.Sdk.XunitException("the screen never showed \"" + text + "\":\n" + screen);
    }

    static string Tail(string s) => s.Length > 6000 ? s.Substring(s.Length - 6000) : s;

    public void Dispose()
    {
        try { if (!process.HasExited) { Do("quit"); if (!process.WaitForExit(5000)) process.Kill(); } }
        catch (Exception) { }
        process.Dispose();
    }
}
