// Console entry of the stand-in game server (a plain stand-in for running and testing the client,
// not the real server): dotnet GameServer.dll [--http PORT] [--tcp PORT]
// It runs until killed (Ctrl-C, SIGTERM).
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int httpPort = 8765, tcpPort = 8766;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--http" when i + 1 < args.Length: httpPort = int.Parse(args[++i]); break;
                    case "--tcp" when i + 1 < args.Length: tcpPort = int.Parse(args[++i]); break;
                    default:
                        Console.Error.WriteLine("usage: GameServer [--http PORT] [--tcp PORT]");
                        return 2;
                }
            }
            var server = new Server(httpPort, tcpPort);
            server.Start();
            Console.WriteLine($"http 127.0.0.1:{server.HttpPort}");
            Console.WriteLine($"tcp 127.0.0.1:{server.TcpPort}");
            var done = new ManualResetEventSlim();
            using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; done.Set(); });
            using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); });
            done.Wait();
            server.Stop();
            return 0;
        }
    }
}
