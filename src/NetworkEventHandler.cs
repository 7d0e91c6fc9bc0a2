using System;
using golf;

/// <summary>
/// Signature and payload of every NetworkManager event.
/// </summary>
public class NetworkEventHandler
{
    public delegate void EventHandler(object sender, OnMessageReceivedEventArgs e);

    public class OnMessageReceivedEventArgs : EventArgs
    {
        // Decoded TCP message (Message events).
        public req response;
        // "tcp" or "udp" for connection events, the error text for failures.
        public string message;
        // Raw datagram (UdpMessage events).
        public byte[] byteArray;
    }
}
