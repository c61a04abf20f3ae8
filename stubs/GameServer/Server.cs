// A plain stand-in of the game's server, for running and testing the client; it is not the real
// server. It listens on 127.0.0.1 only: TCP for the framed JSON messages and HTTP for the GETs the
// client sends through its http_proxy setting (see the design's protocol.md). Everything is kept in
// memory, and every answer is computed from the requests and that state.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace GameServer
{
    public class ServerSettings
    {
        public double MatchWaitSeconds = 3;
        public double SelectTimeoutSeconds = 30;
        public double TurnTimeoutSeconds = 20;
        public double OnlineRewardSeconds = 60;
        public int OnlineReward = 200;
        public int SendSpacingMs = 60;
        public int JoinFramesMs = 0; // frames queued within that time go out joined, cut in two writes inside the second (as TCP may join and split them)
        public string FirstHost = null; // the first line of hosts.txt ("IP PORT"); null names this server
        public int LostRelays = 0;   // battle steps the relay loses on the way to the opponent (a bad network), counted down
        public int StartGold = 10000;
        public int StartDiamond = 100;
        public string Icon = "";
        public int[] Stakes = { 500, 1000, 5000, 25000, 100000, 500000, 1000000, 2500000, 5000000 };
        public int[] WinNeedCount = { 3, 5, 8, 10, 15, 0, 0, 0, 0 };
        public int[] BenefitGold = { 50, 500, 1000, 3000, 10000, 20000 };
        public int[] EndlessStages = { 20, 50, 100, 200 };
        public int[] EndlessStageGold = { 1000, 1500, 2000, 3000 };
        public int WinExp = 60;
        public int LoseExp = 40;
        public int ExpPerLevel = 100;
        public int RankPackSize = 30;
        public int RankBoardSize = 100;
        public bool RankPacksReversed = false;
        public int RankDelayMs = 0;
        public List<string> Missing = new List<string>();   // HTTP paths answered 404 (files gone from the server)
        public List<Notice> Notices = new List<Notice> { new Notice("Welcome", "This is the local stand-in server.", "2024-01-01") };
        public List<Notice> Activities = new List<Notice> { new Notice("Weekly board", "Win matches to climb the weekly gold board.", "2024-01-01") };
    }

    public class Notice
    {
        public string Title, Content, Date;
        public Notice(string title, string content, string date) { Title = title; Content = content; Date = date; }
    }

    public sealed class Connection
    {
        public int Id { get; }
        public User User { get; internal set; }
        internal Socket Socket;
        internal Channel<(string Name, byte[] Frame)> Out = Channel.CreateUnbounded<(string, byte[])>();
        internal bool Closed;
        internal Connection(int id, Socket socket) { Id = id; Socket = socket; }
    }

    public partial class Server : IDisposable
    {
        const int MaxFrame = 1 << 20;
        static readonly JsonSerializerOptions JsonOpts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly int wantedHttp, wantedTcp;
        TcpListener tcp, http;
        CancellationTokenSource cts;
        readonly List<Connection> connections = new List<Connection>();
        int lastConnId;
        TextWriter log = TextWriter.Synchronized(Console.Out);
        readonly Dictionary<string, Action<Connection, JsonObject, string>> handlers;

        public ServerSettings Settings { get; }
        public int HttpPort { get; private set; }
        public int TcpPort { get; private set; }
        public object Sync { get; } = new object();
        public Random Random { get; } = new Random();
        public TextWriter Log { get => log; set => log = value == null ? null : TextWriter.Synchronized(value); }

        public Server(int httpPort = 0, int tcpPort = 0, ServerSettings settings = null)
        {
            wantedHttp = httpPort;
            wantedTcp = tcpPort;
            Settings = settings ?? new ServerSettings();
            handlers = new Dictionary<string, Action<Connection, JsonObject, string>>
            {
                ["heart_beat"] = HeartBeat,
                ["logout"] = (c, b, raw) => Logout(c),
                ["login_CN"] = Login,
                ["register_CN"] = RegisterPhone,
                ["resetPas_CN"] = ResetPassword,
                ["blind_CN"] = BindPhone,
                ["getName_CN"] = GetNames,
                ["changeName_req"] = ChangeName,
                ["role"] = Role,
                ["benefit_req"] = Benefit,
                ["online_reward_req"] = OnlineReward,
                ["buy_req"] = Buy,
                ["rank"] = Rank,
                ["report_endless_req"] = ReportEndless,
                ["get_endlessbenefit_req"] = EndlessBenefit,
                ["report_localvs_req"] = (c, b, raw) => { },
                ["select_ball_req"] = SelectBall,
                ["select_cannon_req"] = SelectCannon,
                ["match"] = Match,
                ["match_cancel"] = (c, b, raw) => LeaveQueue(c.User),
                ["select_transfer"] = SelectTransfer,
                ["battle_req"] = Battle,
                ["transfer_cannon"] = TransferCannon,
                ["get_gamedata_req"] = GameDataPoll,
                ["quit_room_req"] = (c, b, raw) => LeaveRoom(c.User),
                ["report_req"] = Report,
                ["get_report_room_req"] = ReportRoom,
            };
        }

        // Messages that need a logged-in connection, with the reply sent when there is none (null = no reply).
        static readonly Dictionary<string, string> NeedLogin = new Dictionary<string, string>
        {
            ["changeName_req"] = "changeName_rsp", ["role"] = "role_rsp", ["benefit_req"] = "benefit_rsp",
            ["online_reward_req"] = "online_reward_rsp", ["buy_req"] = "buy_rsp", ["rank"] = "rank_rsp",
            ["match"] = "match_rsp", ["get_report_room_req"] = "get_report_room_rsp",
            ["get_endlessbenefit_req"] = "get_endlessbenefit_rsp", ["report_endless_req"] = null,
            ["report_localvs_req"] = null, ["select_ball_req"] = null, ["select_cannon_req"] = null,
            ["match_cancel"] = null, ["select_transfer"] = null, ["battle_req"] = null, ["transfer_cannon"] = null,
            ["get_gamedata_req"] = null, ["quit_room_req"] = null, ["report_req"] = null,
        };

        public void Start()
        {
            cts = new CancellationTokenSource();
            tcp = new TcpListener(IPAddress.Loopback, wantedTcp);
            http = new TcpListener(IPAddress.Loopback, wantedHttp);
            tcp.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            http.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            tcp.Start();
            http.Start();
            TcpPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
            HttpPort = ((IPEndPoint)http.LocalEndpoint).Port;
            var token = cts.Token;
            Task.Run(() => AcceptTcp(token));
            Task.Run(() => AcceptHttp(token));
            Task.Run(() => TickLoop(token));
        }

        public void Stop()
        {
            if (cts == null || cts.IsCancellationRequested) return;
            cts.Cancel();
            tcp.Stop();
            http.Stop();
            List<Connection> open;
            lock (Sync) open = connections.ToList();
            foreach (var c in open) Close(c);
        }

        public void Dispose() => Stop();

        void Say(string line) => log?.WriteLine(line);

        async Task TickLoop(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try { await Task.Delay(200, token); } catch (OperationCanceledException) { return; }
                lock (Sync)
                {
                    try { Tick(DateTime.UtcNow); }
                    catch (Exception e) { Say("tick error: " + e.Message); }
                }
            }
        }

        // ---- TCP: framing (int32 LE total length, type byte, UTF-8 JSON ["name", body]) ----

        async Task AcceptTcp(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                Socket s;
                try { s = await tcp.AcceptSocketAsync(token); }
                catch { return; }
                s.NoDelay = true;
                Connection c;
                lock (Sync)
                {
                    c = new Connection(++lastConnId, s);
                    connections.Add(c);
                }
                Say($"tcp#{c.Id} connected");
                _ = Task.Run(() => ReadLoop(c, token));
                _ = Task.Run(() => SendLoop(c, token));
            }
        }

        async Task ReadLoop(Connection c, CancellationToken token)
        {
            var acc = new byte[1 << 16];
            int n = 0;
            try
            {
                while (true)
                {
                    if (n == acc.Length) Array.Resize(ref acc, acc.Length * 2);
                    int r = await c.Socket.ReceiveAsync(acc.AsMemory(n), SocketFlags.None, token);
                    if (r == 0) break;
                    n += r;
                    int off = 0;
                    while (n - off >= 4)
                    {
                        int total = BinaryPrimitives.ReadInt32LittleEndian(acc.AsSpan(off));
                        if (total < 5 || total > MaxFrame) throw new InvalidDataException("bad frame length " + total);
                        if (n - off < total) break;
                        string json = Encoding.UTF8.GetString(acc, off + 5, total - 5);
                        off += total;
                        Receive(c, json);
                    }
                    if (off > 0)
                    {
                        Buffer.BlockCopy(acc, off, acc, 0, n - off);
                        n -= off;
                    }
                }
            }
            catch (InvalidDataException e) { Say($"tcp#{c.Id} {e.Message}"); }
            catch (Exception) { }
            Close(c);
        }

        async Task SendLoop(Connection c, CancellationToken token)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            var last = TimeSpan.FromDays(-1);
            try
            {
                await foreach (var (name, frame) in c.Out.Reader.ReadAllAsync(token))
                {
                    var wait = TimeSpan.FromMilliseconds(Settings.SendSpacingMs) - (clock.Elapsed - last);
                    if (wait > TimeSpan.Zero) await Task.Delay(wait, token);
                    var bytes = new List<byte>(frame);
                    int cut = frame.Length;
                    string names = name;
                    if (Settings.JoinFramesMs > 0)
                    {
                        await Task.Delay(Settings.JoinFramesMs, token);
                        while (c.Out.Reader.TryRead(out var next))
                        {
                            if (cut == bytes.Count) cut += next.Frame.Length / 2;
                            bytes.AddRange(next.Frame);
                            names += " " + next.Name;
                        }
                    }
                    byte[] all = bytes.ToArray();
                    for (int sent = 0; sent < all.Length;)
                    {
                        if (sent == cut) await Task.Delay(Settings.JoinFramesMs, token);
                        int end = sent < cut ? cut : all.Length;
                        sent += c.Socket.Send(all, sent, end - sent, SocketFlags.None);
                    }
                    last = clock.Elapsed;
                    Say($"tcp#{c.Id} -> {names}");
                }
            }
            catch (Exception) { }
        }

        void Close(Connection c)
        {
            lock (Sync)
            {
                if (c.Closed) return;
                c.Closed = true;
                connections.Remove(c);
                Logout(c);
            }
            c.Out.Writer.TryComplete();
            try { c.Socket.Shutdown(SocketShutdown.Both); } catch { }
            c.Socket.Close();
            Say($"tcp#{c.Id} closed");
        }

        void Receive(Connection c, string json)
        {
            if (!ParseFrame(json, out string name, out JsonObject body, out string raw))
            {
                Say($"tcp#{c.Id} <- (unreadable frame)");
                return;
            }
            Say($"tcp#{c.Id} <- {name}");
            lock (Sync)
            {
                if (c.Closed) return;
                if (!handlers.TryGetValue(name, out var handler))
                {
                    Say($"tcp#{c.Id} ({name} not handled)");
                    return;
                }
                if (c.User == null && NeedLogin.TryGetValue(name, out string reply))
                {
                    if (reply != null) Send(c, reply, new JsonObject { ["err"] = "fail", ["failType"] = "-9", ["msg"] = "needLogin" });
                    return;
                }
                try { handler(c, body, raw); }
                catch (Exception e) { Say($"tcp#{c.Id} {name} failed: {e.Message}"); }
            }
        }

        static bool ParseFrame(string json, out string name, out JsonObject body, out string raw)
        {
            name = null;
            raw = "{}";
            try
            {
                using var doc = JsonDocument.Parse(json);
                var root = doc.RootElement;
                if (root.ValueKind != JsonValueKind.Array || root.GetArrayLength() == 0 || root[0].ValueKind != JsonValueKind.String)
                    throw new JsonException();
                name = root[0].GetString();
                if (root.GetArrayLength() > 1)
                {
                    var b = root[1];
                    if (b.ValueKind == JsonValueKind.Object) raw = b.GetRawText();
                    else if (b.ValueKind == JsonValueKind.String) raw = b.GetString();
                }
            }
            catch (JsonException)
            {
                var parts = json.Split('"');
                if (parts.Length < 2) { body = null; return false; }
                name = parts[1];
                int i = json.IndexOf('{'), j = json.LastIndexOf('}');
                if (i >= 0 && j > i) raw = json.Substring(i, j - i + 1);
            }
            try { body = JsonNode.Parse(raw) as JsonObject; }
            catch (JsonException) { body = null; }
            if (body == null)
            {
                body = new JsonObject();
                raw = "{}";
            }
            return name.Length > 0;
        }

        void Send(Connection c, string name, JsonObject body) => SendRaw(c, name, body.ToJsonString(JsonOpts));

        void Send(User u, string name, JsonObject body) => Send(u?.Conn, name, body);

        void SendRaw(User u, string name, string bodyJson) => SendRaw(u?.Conn, name, bodyJson);

        void SendRaw(Connection c, string name, string bodyJson)
        {
            if (c == null || c.Closed) return;
            byte[] json = Encoding.UTF8.GetBytes("[\"" + name + "\"," + bodyJson + "]");
            var frame = new byte[json.Length + 5];
            BinaryPrimitives.WriteInt32LittleEndian(frame, frame.Length);
            frame[4] = 2;
            json.CopyTo(frame, 5);
            c.Out.Writer.TryWrite((name, frame));
        }

        static string Str(JsonObject b, string key)
        {
            if (!b.TryGetPropertyValue(key, out var n) || n == null) return null;
            if (n is JsonValue v && v.TryGetValue(out string s)) return s;
            return n.ToJsonString();
        }

        static int Int(JsonObject b, string key, int fallback = 0)
        {
            if (!b.TryGetPropertyValue(key, out var n) || !(n is JsonValue v)) return fallback;
            if (v.TryGetValue(out int i)) return i;
            if (v.TryGetValue(out double d)) return (int)d;
            if (v.TryGetValue(out string s) && int.TryParse(s.Trim(), out i)) return i;
            return fallback;
        }

        static JsonArray Arr(IEnumerable<int> values) => new JsonArray(values.Select(x => (JsonNode)x).ToArray());

        // ---- HTTP: GETs in proxy form (absolute URL) or origin form, dispatched by path ----

        async Task AcceptHttp(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                Socket s;
                try { s = await http.AcceptSocketAsync(token); }
                catch { return; }
                _ = Task.Run(() => ServeHttp(s, token));
            }
        }

        async Task ServeHttp(Socket s, CancellationToken token)
        {
            using (s)
            using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                timeout.CancelAfter(TimeSpan.FromSeconds(10));
                try
                {
                    var buf = new byte[16384];
                    int n = 0, end;
                    while ((end = HeaderEnd(buf, n)) < 0)
                    {
                        if (n == buf.Length) return;
                        int r = await s.ReceiveAsync(buf.AsMemory(n), SocketFlags.None, timeout.Token);
                        if (r == 0) return;
                        n += r;
                    }
                    string[] line = Encoding.ASCII.GetString(buf, 0, end).Split("\r\n")[0].Split(' ');
                    string method = line[0], target = line.Length > 1 ? line[1] : "/";
                    string path = target.Split('?')[0];
                    if (Uri.TryCreate(target, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
                        path = uri.AbsolutePath;
                    var (status, type, body) = method == "GET" || method == "HEAD" ? HttpContent(path) : (405, "text/plain", Encoding.ASCII.GetBytes("method not allowed"));
                    string reason = status == 200 ? "OK" : status == 404 ? "Not Found" : "Method Not Allowed";
                    var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status} {reason}\r\nContent-Type: {type}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
                    await s.SendAsync(head, SocketFlags.None, timeout.Token);
                    if (method != "HEAD") await s.SendAsync(body, SocketFlags.None, timeout.Token);
                    s.Shutdown(SocketShutdown.Send);
                    Say($"http {method} {path} {status}");
                }
                catch (Exception) { }
            }
        }

        static int HeaderEnd(byte[] buf, int n)
        {
            for (int i = 3; i < n; i++)
                if (buf[i - 3] == '\r' && buf[i - 2] == '\n' && buf[i - 1] == '\r' && buf[i] == '\n') return i - 3;
            return -1;
        }

        (int, string, byte[]) HttpContent(string path)
        {
            const string text = "text/plain; charset=utf-8", json = "application/json; charset=utf-8";
            if (Settings.Missing.Contains(path)) return (404, text, Encoding.UTF8.GetBytes("not found"));
            if (path.StartsWith("/img/") && path.EndsWith(".png")) return (200, "image/png", Store.BlankPng);
            string last = path.Substring(path.LastIndexOf('/') + 1);
            switch (last)
            {
                case "serverState.txt": return (200, text, Encoding.UTF8.GetBytes("run"));
                case "version.txt": return (200, text, Encoding.UTF8.GetBytes("11"));
                case "hosts.txt":
                case "hostsTest.txt": return (200, text, Encoding.UTF8.GetBytes($"{Settings.FirstHost ?? "127.0.0.1 " + TcpPort}\n127.0.0.1 {TcpPort}"));
                case "notice":
                case "activity": return (200, json, Announcements());
            }
            string table = Store.Table(last);
            if (table != null) return (200, json, Encoding.UTF8.GetBytes(table));
            return (404, text, Encoding.UTF8.GetBytes("not found"));
        }

        byte[] Announcements()
        {
            JsonArray List(List<Notice> items) => new JsonArray(items.Select(x => (JsonNode)new JsonObject
            {
                ["title"] = x.Title, ["content"] = x.Content, ["date"] = x.Date,
            }).ToArray());
            string body = new JsonObject { ["notice"] = List(Settings.Notices), ["activity"] = List(Settings.Activities) }.ToJsonString(JsonOpts);
            return new byte[] { 0xEF, 0xBB, 0xBF }.Concat(Encoding.UTF8.GetBytes(body)).ToArray();
        }
    }
}
