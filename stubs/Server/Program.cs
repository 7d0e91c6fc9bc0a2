// Stand-in for the game server: the console start of GameServer.
using System;
using System.Threading;

namespace GolfServer
{
    public static class Program
    {
        // Usage: Server [--tcp <port>] [--udp <port>] [--http <port>]   (0 = any free port)
        public static int Main(string[] args)
        {
            int tcp = GameServer.DefaultTcpPort, udp = GameServer.DefaultUdpPort, http = GameServer.DefaultHttpPort;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                int value = int.Parse(args[i + 1]);
                switch (args[i])
                {
                    case "--tcp": tcp = value; break;
                    case "--udp": udp = value; break;
                    case "--http": http = value; break;
                    default:
                        Console.Error.WriteLine("Usage: Server [--tcp <port>] [--udp <port>] [--http <port>]");
                        return 2;
                }
            }
            GameServer server = new GameServer();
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
