// Stand-in for the game server: one connected client (partial: area files add fields).
using System;
using System.Net;
using System.Net.Sockets;

namespace GolfServer
{
    public partial class ClientConnection
    {
        public readonly int Id;
        public readonly TcpClient Tcp;
        // Set by ET_CREATE_SESSION; null before.
        public Account Account;
        public ulong SessionId;
        public int ClientVersion;
        // Set when the UDP handshake is confirmed over TCP.
        public IPEndPoint UdpEndPoint;
        public double Rtt;
        public bool Minimized;
        public bool TimeoutEnabled = true;
        public DateTime LastMessage = DateTime.UtcNow;

        public ClientConnection(int id, TcpClient tcp)
        {
            Id = id;
            Tcp = tcp;
        }

        public override string ToString()
        {
            return "client " + Id + (Account != null ? " (" + Account.Id + ")" : string.Empty);
        }
    }
}
