// Stand-in for the game server: the console start of GameServer.
using System;
using System.Threading;

namespace GolfServer
{
    public static class Program
    {
        // Usage: Server [--tcp <port>] [--udp <port>] [--http <port>] [--data <dir>]   (0 = any free port; the accounts are kept in <dir>)
        public static int Main(string[] args)
        {
            int tcp = GameServer.DefaultTcpPort, udp = GameServer.DefaultUdpPort, http = GameServer.DefaultHttpPort;
            GameServer server = new GameServer();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--tcp": tcp = int.Parse(args[i + 1]); break;
                    case "--udp": udp = int.Parse(args[i + 1]); break;
                    case "--http": http = int.Parse(args[i + 1]); break;
                    case "--data": server.DataFolder = args[i + 1]; System.IO.Directory.CreateDirectory(args[i + 1]); break;
                    default:
                        Console.Error.WriteLine("Usage: Server [--tcp <port>] [--udp <port>] [--http <port>] [--data <dir>]");
                        return 2;
                }
            }
            server.Start(tcp, udp, http);
            Console.WriteLine("tcp=" + server.TcpPort + " udp=" + server.UdpPort + " http=" + server.HttpPort);
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
