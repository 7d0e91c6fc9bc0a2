/*
 * Keeps one TCP and one UDP link, each with a generation number that every close bumps.
 * InitializeConnection closes the old link and then calls Connect, on a new thread or on the
 * caller's. That same thread connects and then stays in the receive loop until the link ends.
 * Connect threads, receive loops and failed sends tag each event with the generation they started
 * under. Once per frame, DispatchEvents drops events whose generation is no longer current and
 * passes the rest to the handlers registered for the event type, then to those registered for the
 * message type. A per-link lock orders sends, socket swaps and generation changes, so a late
 * connect never replaces a newer socket.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf;
using UnityEngine;
using golf;

/// <summary>
/// TCP and UDP links to the game server. TCP carries golf.req messages, each framed as a 4-byte
/// little-endian length followed by the protobuf bytes; UDP carries raw datagrams. Socket threads
/// only queue events; they are raised on the main thread, once per frame.
/// </summary>
public class NetworkManager
{
    /// <summary>
    /// The values double as indexes into links: Tcp is 0 and Udp is 1.
    /// </summary>
    public enum ConnectionType
    {
        Tcp,
        Udp
    }

    public enum EventType
    {
        ConnectionSuccess,
        ConnectionFail,
        ConnectionLost,
        ExceptionCatched,
        UdpMessage,
        Message
    }

    class Link
    {
        /// <summary>
        /// Written by socket threads and read by the main thread and senders, hence volatile.
        /// </summary>
        public volatile NetStatus status = NetStatus.NotConnected;
        public NetStats stats = new NetStats();
        // Bumped on every close, so events and threads of an old socket are ignored.
        public volatile int generation;
        public TcpClient tcp;
        public UdpClient udp;
        /// <summary>
        /// Guards sends, the tcp and udp fields, and every generation change.
        /// </summary>
        public readonly object sendLock = new object();
    }

    class QueuedEvent
    {
        public EventType type;
        public ConnectionType link;
        /// <summary>
        /// The link's generation when the event was queued; DispatchEvents compares it with the
        /// current one.
        /// </summary>
        public int generation;
        public NetworkEventHandler.OnMessageReceivedEventArgs args;
    }

    class Dispatcher : MonoBehaviour
    {
        public NetworkManager owner;

        /// <summary>
        /// Runs once per frame on the main thread, so every handler runs there.
        /// </summary>
        void Update()
        {
            owner.DispatchEvents();
        }
    }

    /// <summary>
    /// 1 &lt;&lt; 20 = 1,048,576 bytes, the largest body ReadFrame accepts.
    /// </summary>
    const int MaxFrameLength = 1 << 20;

    readonly Link[] links = { new Link(), new Link() };
    /// <summary>
    /// Filled by socket threads and drained by DispatchEvents, always under a lock on the queue
    /// itself.
    /// </summary>
    readonly Queue<QueuedEvent> events = new Queue<QueuedEvent>();
    readonly Dictionary<EventType, NetworkEventHandler.EventHandler> handlers = new Dictionary<EventType, NetworkEventHandler.EventHandler>();
    /// <summary>
    /// Keyed by event type and req.type; it is only checked for events that carry a response.
    /// </summary>
    readonly Dictionary<KeyValuePair<EventType, req.type_enum>, NetworkEventHandler.EventHandler> messageHandlers = new Dictionary<KeyValuePair<EventType, req.type_enum>, NetworkEventHandler.EventHandler>();

    public NetworkManager()
    {
        // Creating a GameObject ties construction to Unity's main thread; DontDestroyOnLoad keeps
        // the dispatcher across scene loads.
        GameObject go = new GameObject("NetworkManager");
        UnityEngine.Object.DontDestroyOnLoad(go);
        go.AddComponent<Dispatcher>().owner = this;
    }

    #region Framing

    public static byte[] Frame(req r)
    {
        MemoryStream body = new MemoryStream();
        // Reserves 4 bytes for the header before serializing. A 10-byte body gives a 14-byte array
        // whose first 4 bytes then hold 10.
        body.Position = 4;
        Serializer.Serialize(body, r);
        byte[] frame = body.ToArray();
        BinaryPrimitives.WriteInt32LittleEndian(frame, frame.Length - 4);
        return frame;
    }

    /// <summary>
    /// Reads one framed message; null when the stream ends cleanly between frames.
    /// </summary>
    public static req ReadFrame(Stream stream)
    {
        byte[] header = new byte[4];
        if (!Fill(stream, header))
        {
            return null;
        }
        // A negative length or one over MaxFrameLength throws before any buffer is allocated.
        int length = BinaryPrimitives.ReadInt32LittleEndian(header);
        if (length < 0 || length > MaxFrameLength)
        {
            throw new InvalidDataException("Bad frame length " + length);
        }
        byte[] body = new byte[length];
        // A stream that ends after the header but before any body byte throws; an empty body
        // deserializes to a default req.
        if (!Fill(stream, body) && length > 0)
        {
            throw new EndOfStreamException();
        }
        return Serializer.Deserialize<req>(new MemoryStream(body));
    }

    /// <summary>
    /// Returns false only when the stream ends before the first byte, and throws if it ends
    /// partway. It loops because Read may return fewer bytes than asked.
    /// </summary>
    static bool Fill(Stream stream, byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n == 0)
            {
                if (read == 0)
                {
                    return false;
                }
                throw new EndOfStreamException();
            }
            read += n;
        }
        return true;
    }

    #endregion

    #region Connections

    public void InitializeConnection(ConnectionType type, int port, string host, bool async)
    {
        // Close bumps the generation, so a receive loop from an earlier connect stops and its
        // queued events are dropped.
        Link link = Close(type);
        link.status = NetStatus.Connecting;
        // Captured after the bump; every event and check of this attempt uses it.
        int generation = link.generation;
        if (async)
        {
            // Background threads do not keep the process alive. On the synchronous path the caller
            // blocks through the connect and the whole receive loop.
            new Thread(() => Connect(type, link, generation, host, port)) { IsBackground = true, Name = "Net " + type }.Start();
        }
        else
        {
            Connect(type, link, generation, host, port);
        }
    }

    void Connect(ConnectionType type, Link link, int generation, string host, int port)
    {
        try
        {
            IPEndPoint local;
            if (type == ConnectionType.Tcp)
            {
                TcpClient client = new TcpClient();
                client.NoDelay = true;
                client.Connect(host, port);
                local = (IPEndPoint)client.Client.LocalEndPoint;
                // Rechecks the generation under the lock: if Close ran during the blocking
                // connect, the new client is closed and not stored.
                lock (link.sendLock)
                {
                    if (generation != link.generation)
                    {
                        client.Close();
                        return;
                    }
                    link.tcp = client;
                }
            }
            else
            {
                // IPv4 only; Connect on UDP just sets the default remote endpoint, with no
                // handshake.
                UdpClient client = new UdpClient(AddressFamily.InterNetwork);
                client.Connect(host, port);
                local = (IPEndPoint)client.Client.LocalEndPoint;
                lock (link.sendLock)
                {
                    if (generation != link.generation)
                    {
                        client.Close();
                        return;
                    }
                    link.udp = client;
                }
            }
            link.stats.address = local.Address.ToString();
            link.stats.port = local.Port;
            link.status = NetStatus.Connected;
            Enqueue(EventType.ConnectionSuccess, type, generation, type == ConnectionType.Tcp ? "tcp" : "udp", null, null);
            // The receive loop runs on this thread. False means the generation changed, so the
            // link was closed locally and nothing more is reported.
            if (!(type == ConnectionType.Tcp ? ReceiveTcp(link, generation) : ReceiveUdp(link, generation)))
            {
                return;
            }
            Lost(type, link, generation, "connection closed by the server");
        }
        catch (Exception ex)
        {
            // Errors from a superseded attempt, such as a read cut off by Close, are dropped
            // silently.
            if (generation != link.generation)
            {
                return;
            }
            // Still Connecting means the connect itself failed, which reports ConnectionFail;
            // otherwise the receive loop failed and the link is reported lost.
            if (link.status == NetStatus.Connecting)
            {
                link.status = NetStatus.NotConnected;
                Enqueue(EventType.ConnectionFail, type, generation, ex.Message, null, null);
            }
            else
            {
                Lost(type, link, generation, ex.Message);
            }
        }
    }

    // Returns true when the server ended the link.
    bool ReceiveTcp(Link link, int generation)
    {
        NetworkStream stream = link.tcp.GetStream();
        // The generation is only checked between frames, so a read that is already waiting does
        // not stop on this test.
        while (generation == link.generation)
        {
            // Null means the server closed the stream cleanly between frames.
            req r = ReadFrame(stream);
            if (r == null)
            {
                return true;
            }
            Enqueue(EventType.Message, ConnectionType.Tcp, generation, null, r, null);
        }
        return false;
    }

    bool ReceiveUdp(Link link, int generation)
    {
        UdpClient client = link.udp;
        // Receive overwrites this with each sender's endpoint; the value is not used.
        IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
        while (generation == link.generation)
        {
            byte[] data;
            try
            {
                data = client.Receive(ref from);
            }
            catch (SocketException ex) when (ex.SocketErrorCode == SocketError.ConnectionRefused || ex.SocketErrorCode == SocketError.ConnectionReset)
            {
                // Nobody listens on the server port yet; datagrams are allowed to get lost.
                continue;
            }
            Enqueue(EventType.UdpMessage, ConnectionType.Udp, generation, null, null, data);
        }
        // UDP has no end of stream, so this only returns when the generation changes.
        return false;
    }

    void Lost(ConnectionType type, Link link, int generation, string reason)
    {
        // The generation check under the lock keeps a late loss report from closing a newer
        // connection's sockets.
        lock (link.sendLock)
        {
            if (generation != link.generation)
            {
                return;
            }
            CloseSockets(link);
        }
        Enqueue(EventType.ConnectionLost, type, generation, reason, null, null);
    }

    // Under the link's lock.
    static void CloseSockets(Link link)
    {
        if (link.tcp != null)
        {
            link.tcp.Close();
            link.tcp = null;
        }
        if (link.udp != null)
        {
            link.udp.Close();
            link.udp = null;
        }
        // Clearing the status makes SendRequest drop messages until the next connect.
        link.status = NetStatus.NotConnected;
    }

    Link Close(ConnectionType type)
    {
        Link link = links[(int)type];
        lock (link.sendLock)
        {
            // Bumped under the same lock that Connect and Lost use for their checks, so the check
            // and the socket swap stay atomic.
            link.generation++;
            CloseSockets(link);
            // A fresh stats object: references returned earlier by GetStats keep the old values.
            link.stats = new NetStats();
        }
        return link;
    }

    public void CloseConnections()
    {
        Close(ConnectionType.Tcp);
        Close(ConnectionType.Udp);
    }

    public bool IsConnected(ConnectionType type)
    {
        return links[(int)type].status == NetStatus.Connected;
    }

    public NetStatus GetConnectionStatus(ConnectionType type)
    {
        return links[(int)type].status;
    }

    public NetStats GetStats(ConnectionType type)
    {
        // Returns the live object, which is replaced on each Close.
        return links[(int)type].stats;
    }

    public void UpdateRTT(ConnectionType type, int rtt)
    {
        // Writes into whichever stats object is current; a later Close discards it.
        links[(int)type].stats.rtt = rtt;
    }

    #endregion

    #region Sending

    public void SendRequest(ConnectionType type, req r)
    {
        if (type == ConnectionType.Tcp)
        {
            // TCP gets the 4-byte length prefix from Frame.
            SendRequest(type, Frame(r));
            return;
        }
        // A datagram holds exactly one message, so it needs no length prefix.
        MemoryStream body = new MemoryStream();
        Serializer.Serialize(body, r);
        SendRequest(type, body.ToArray());
    }

    /// <summary>
    /// The bytes are sent unchanged, so TCP callers must pass an already framed message.
    /// </summary>
    public void SendRequest(ConnectionType type, byte[] data)
    {
        Link link = links[(int)type];
        try
        {
            // One lock per link keeps concurrent TCP frames from interleaving and keeps Close from
            // swapping the socket during a write.
            lock (link.sendLock)
            {
                if (link.status != NetStatus.Connected)
                {
                    Debug.LogWarning("NetworkManager: " + type + " not connected, message dropped");
                    return;
                }
                if (type == ConnectionType.Tcp)
                {
                    link.tcp.GetStream().Write(data, 0, data.Length);
                }
                else
                {
                    link.udp.Send(data, data.Length);
                }
            }
        }
        catch (Exception ex)
        {
            // A failed send only queues ExceptionCatched; the link stays open and its status
            // unchanged.
            Enqueue(EventType.ExceptionCatched, type, link.generation, ex.Message, null, null);
        }
    }

    #endregion

    #region Events

    public void RegisterToEvent(EventType type, NetworkEventHandler.EventHandler handler)
    {
        NetworkEventHandler.EventHandler current;
        // When the type is absent, current stays null. Registering A twice gives (A - A) + A = A.
        handlers.TryGetValue(type, out current);
        // Registering the same handler twice still calls it once.
        handlers[type] = (current - handler) + handler;
    }

    public void Unregister(EventType type, NetworkEventHandler.EventHandler handler)
    {
        NetworkEventHandler.EventHandler current;
        if (handlers.TryGetValue(type, out current))
        {
            // Removing the last handler leaves a null entry, which Raise skips.
            handlers[type] = current - handler;
        }
    }

    public void RegisterToEventByType(EventType type, req.type_enum messageType, NetworkEventHandler.EventHandler handler)
    {
        KeyValuePair<EventType, req.type_enum> key = new KeyValuePair<EventType, req.type_enum>(type, messageType);
        NetworkEventHandler.EventHandler current;
        messageHandlers.TryGetValue(key, out current);
        // The same subtract-then-add keeps a typed handler from being stored twice.
        messageHandlers[key] = (current - handler) + handler;
    }

    void Enqueue(EventType type, ConnectionType link, int generation, string message, req response, byte[] data)
    {
        QueuedEvent e = new QueuedEvent();
        e.type = type;
        e.link = link;
        e.generation = generation;
        // Each event gets its own args: message for status and error events, response for TCP
        // messages, byteArray for UDP datagrams.
        e.args = new NetworkEventHandler.OnMessageReceivedEventArgs();
        e.args.message = message;
        e.args.response = response;
        e.args.byteArray = data;
        // Called from socket threads and from senders, so the queue is always locked.
        lock (events)
        {
            events.Enqueue(e);
        }
    }

    /// <summary>
    /// Raises the queued events of the current links; called every frame on the main thread.
    /// </summary>
    public void DispatchEvents()
    {
        while (true)
        {
            QueuedEvent e;
            // The lock covers only the dequeue, so handlers run unlocked. Events they queue are
            // handled in the same pass, because the loop runs until the queue is empty.
            lock (events)
            {
                if (events.Count == 0)
                {
                    return;
                }
                e = events.Dequeue();
            }
            // Drops events of closed links, e.g. a message queued just before CloseConnections.
            if (e.generation != links[(int)e.link].generation)
            {
                continue;
            }
            NetworkEventHandler.EventHandler handler;
            if (handlers.TryGetValue(e.type, out handler))
            {
                Raise(handler, e.args);
            }
            // Only events with a response reach typed handlers. General handlers run first, and
            // both kinds can fire for one event.
            if (e.args.response != null && messageHandlers.TryGetValue(new KeyValuePair<EventType, req.type_enum>(e.type, e.args.response.type), out handler))
            {
                Raise(handler, e.args);
            }
        }
    }

    void Raise(NetworkEventHandler.EventHandler handler, NetworkEventHandler.OnMessageReceivedEventArgs args)
    {
        if (handler == null)
        {
            return;
        }
        // As in a frame update, a failing handler is logged and the others still run.
        try
        {
            handler(this, args);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    #endregion
}
