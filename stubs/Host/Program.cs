// Stand-in for the Unity player: starts the server stand-in, builds the scenes in code, runs the frame loop and reads the player's commands.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GolfServer;
using UnityEngine;
using UnityEngine.UI;

namespace GolfHost
{
    /// <summary>
    /// Reads the command-line options in pairs. Without --server it starts a local GameServer and
    /// uses the ports that server reports. With --server, UDP defaults to TCP+1 and HTTP to TCP+3,
    /// so server port 7000 gives 7001 and 7003. It then starts the game and runs a frame whenever
    /// no console line is waiting. Each non-blank line that does not start with # goes to Commands,
    /// until quit, end of input or Application.quitting, and any local server is stopped at the
    /// end.
    /// </summary>
    public static class Program
    {
        // Usage: Host [--server host:tcpPort] [--udp port] [--http port] [--data dir] [--facebook-user id] [--facebook-invite id1,id2]
        public static int Main(string[] args)
        {
            string server = null, data = null, facebookUser = null;
            int udp = 0, http = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--server": server = args[i + 1]; break;
                    case "--udp": udp = int.Parse(args[i + 1]); break;
                    case "--http": http = int.Parse(args[i + 1]); break;
                    case "--data": data = args[i + 1]; break;
                    case "--facebook-user": facebookUser = args[i + 1]; break;
                    case "--facebook-invite": Mit_Facebook.FacebookManager.StandInInviteIds = args[i + 1].Split(',').ToList(); break;
                    default:
                        Console.Error.WriteLine("Usage: Host [--server host:port] [--udp port] [--http port] [--data dir] [--facebook-user id] [--facebook-invite id1,id2]");
                        return 2;
                }
            }
            data = data ?? Path.Combine(Path.GetTempPath(), "golf-" + Guid.NewGuid().ToString("N"));
            GameServer local = null;
            string host = "127.0.0.1";
            int tcp;
            if (server == null)
            {
                local = new GameServer { DataFolder = data };
                local.Start(0, 0, 0);
                tcp = local.TcpPort;
                udp = local.UdpPort;
                http = local.HttpPort;
            }
            else
            {
                host = server.Substring(0, server.LastIndexOf(':'));
                tcp = int.Parse(server.Substring(server.LastIndexOf(':') + 1));
                udp = udp == 0 ? tcp + 1 : udp;
                http = http == 0 ? tcp + 3 : http;
            }
            Console.WriteLine("server " + host + " tcp=" + tcp + " udp=" + udp + " http=" + http + ", data " + data);

            Game.Start(host, tcp, udp, http, data, facebookUser);
            bool quit = false;
            Application.quitting += () => quit = true;
            // The game keeps running in real time while the player reads the screen; commands act between frames.
            BlockingCollection<string> lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string read;
                while ((read = Console.ReadLine()) != null)
                {
                    lines.Add(read);
                }
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            while (!quit && !lines.IsCompleted)
            {
                string line;
                if (!lines.TryTake(out line))
                {
                    Game.Run(EngineLoop.FrameTime);
                    continue;
                }
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                if (line == "quit")
                {
                    break;
                }
                try
                {
                    Console.WriteLine(Commands.Run(line));
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                }
            }
            if (local != null)
            {
                local.Stop();
            }
            return 0;
        }
    }
}
