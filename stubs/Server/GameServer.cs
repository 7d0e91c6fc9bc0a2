// Stand-in for the game server: golf.req over TCP and UDP on 127.0.0.1, configuration files over HTTP.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using golf;

namespace GolfServer
{
    public partial class GameServer
    {
        public const int DefaultTcpPort = 7777;
        public const int DefaultUdpPort = 7778;
        public const int DefaultHttpPort = 7780;
        // Seconds without any message after which a client with timeouts enabled is dropped.
        const float IdleTimeout = 30f;

        readonly Dictionary<req.type_enum, List<Action<ClientConnection, req>>> handlers = new Dictionary<req.type_enum, List<Action<ClientConnection, req>>>();
        readonly Dictionary<byte, Action<ClientConnection, byte[]>> udpHandlers = new Dictionary<byte, Action<ClientConnection, byte[]>>();
        readonly BlockingCollection<Action> inbox = new BlockingCollection<Action>();
        readonly List<KeyValuePair<DateTime, Action>> timers = new List<KeyValuePair<DateTime, Action>>();
        readonly List<ClientConnection> clients = new List<ClientConnection>();
        readonly Dictionary<string, IPEndPoint> pendingUdp = new Dictionary<string, IPEndPoint>();
        readonly string configFolder = Path.Combine(AppContext.BaseDirectory, "config");
        TcpListener tcpListener;
        UdpClient udp;
        HttpListener http;
        volatile bool running;
        int nextAccountId = 1000;
        int nextClientId;
        ulong nextSessionId = 1;

        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public string DataFolder;
        static readonly System.Text.Json.JsonSerializerOptions AccountsJson = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
        bool accountsChanged;
        Thread loop;
        public event Action<ClientConnection> ClientDisconnected;
        public int TcpPort { get; private set; }
        public int UdpPort { get; private set; }
        public int HttpPort { get; private set; }

        public IEnumerable<ClientConnection> Clients
        {
            get { return clients; }
        }

        partial void RegisterEconomyHandlers();
        partial void RegisterMatchHandlers();
        partial void RegisterSocialHandlers();
        partial void RegisterTutorialHandlers();
        partial void FillEconomySessionState(ClientConnection client, session_state state);
        partial void FillMatchSessionState(ClientConnection client, session_state state);
        partial void FillSocialSessionState(ClientConnection client, session_state state);
        partial void FillTutorialSessionState(ClientConnection client, session_state state);

        public GameServer()
        {
            Handle(req.type_enum.ET_CREATE_SESSION, OnCreateSession);
            Handle(req.type_enum.USER_INFO_REQUEST, OnUserInfoRequest);
            Handle(req.type_enum.PING_R, OnPing);
            Handle(req.type_enum.UDP_HANDSHAKE, OnUdpHandshake);
            Handle(req.type_enum.MINIMIZE_GAME, (c, r) => c.Minimized = r.minimize_game_data.pause);
            Handle(req.type_enum.GAME_TIMEOUT_EVENT, (c, r) => c.TimeoutEnabled = r.game_timeout_data.timer_state == game_timeout_state.time_enum.ENABLED);
            Handle(req.type_enum.UPDATE_SETTINGS_REQUEST, OnUpdateSettings);
            Handle(req.type_enum.UPDATE_EQUIPPED_ITEMS, OnUpdateEquippedItems);
            HandleUdp((byte)req.type_enum.ET_PING, OnUdpPing);
            RegisterEconomyHandlers();
            RegisterMatchHandlers();
            RegisterSocialHandlers();
            RegisterTutorialHandlers();
        }

        #region API

        public void Handle(req.type_enum type, Action<ClientConnection, req> handler)
        {
            List<Action<ClientConnection, req>> list;
            if (!handlers.TryGetValue(type, out list))
            {
                handlers[type] = list = new List<Action<ClientConnection, req>>();
            }
            list.Add(handler);
        }

        public void HandleUdp(byte type, Action<ClientConnection, byte[]> handler)
        {
            udpHandlers[type] = handler;
        }

        public void Send(ClientConnection client, req message)
        {
            byte[] frame = NetworkManager.Frame(message);
            try
            {
                lock (client)
                {
                    client.Tcp.GetStream().Write(frame, 0, frame.Length);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                Log("send to " + client + " failed: " + ex.Message);
            }
        }

        public void SendUdp(ClientConnection client, byte[] datagram)
        {
            if (client.UdpEndPoint != null)
            {
                udp.Send(datagram, datagram.Length, client.UdpEndPoint);
            }
        }

        public Account FindAccount(string id)
        {
            Account account;
            return id != null && Accounts.TryGetValue(id, out account) ? account : null;
        }

        public void After(float seconds, Action action)
        {
            timers.Add(new KeyValuePair<DateTime, Action>(DateTime.UtcNow.AddSeconds(seconds), action));
        }

        public static void Log(string message)
        {
            Console.WriteLine("[server] " + message);
        }

        #endregion

        #region Start / stop

        public void Start(int tcpPort, int udpPort, int httpPort)
        {
            if (DataFolder != null && File.Exists(AccountsFile))
            {
                foreach (Account account in System.Text.Json.JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(AccountsFile), AccountsJson))
                {
                    Accounts[account.Id] = account;
                    nextAccountId = Math.Max(nextAccountId, int.Parse(account.Id));
                }
            }
            running = true;
            tcpListener = new TcpListener(IPAddress.Loopback, tcpPort);
            tcpListener.Start();
            TcpPort = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, udpPort));
            UdpPort = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            HttpPort = StartHttp(httpPort);
            loop = StartThread(RunLoop, "server loop");
            StartThread(AcceptLoop, "server accept");
            StartThread(UdpLoop, "server udp");
            StartThread(HttpLoop, "server http");
        }

        public void Stop()
        {
            running = false;
            tcpListener.Stop();
            udp.Close();
            http.Close();
            inbox.Add(() =>
            {
                foreach (ClientConnection client in clients.ToList())
                {
                    client.Tcp.Close();
                }
                SaveAccounts();
            });
            inbox.CompleteAdding();
            loop.Join(2000);
        }

        string AccountsFile
        {
            get { return Path.Combine(DataFolder, "accounts.json"); }
        }

        void SaveAccounts()
        {
            if (DataFolder != null && accountsChanged)
            {
                accountsChanged = false;
                File.WriteAllText(AccountsFile + ".new", System.Text.Json.JsonSerializer.Serialize(Accounts.Values.ToList(), AccountsJson));
                File.Move(AccountsFile + ".new", AccountsFile, true);
            }
        }

        static Thread StartThread(ThreadStart body, string name)
        {
            Thread thread = new Thread(body) { IsBackground = true, Name = name };
            thread.Start();
            return thread;
        }

        // The single thread that runs every handler and timer.
        void RunLoop()
        {
            DateTime nextIdleCheck = DateTime.UtcNow;
            while (!inbox.IsCompleted)
            {
                Action action;
                if (inbox.TryTake(out action, 20))
                {
                    Run(action);
                    accountsChanged = true;
                }
                DateTime now = DateTime.UtcNow;
                foreach (KeyValuePair<DateTime, Action> due in timers.Where(t => t.Key <= now).ToList())
                {
                    timers.Remove(due);
                    Run(due.Value);
                }
                if (now >= nextIdleCheck)
                {
                    nextIdleCheck = now.AddSeconds(1);
                    SaveAccounts();
                    foreach (ClientConnection client in clients.Where(c => c.TimeoutEnabled && (now - c.LastMessage).TotalSeconds > IdleTimeout).ToList())
                    {
                        Log(client + " timed out");
                        client.Tcp.Close();
                    }
                }
            }
        }

        // Queues work for the server thread; dropped once the server stops.
        void Post(Action action)
        {
            try
            {
                inbox.Add(action);
            }
            catch (InvalidOperationException)
            {
            }
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Log("handler failed: " + ex);
            }
        }

        void AcceptLoop()
        {
            while (running)
            {
                TcpClient tcp;
                try
                {
                    tcp = tcpListener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                tcp.NoDelay = true;
                ClientConnection client = new ClientConnection(++nextClientId, tcp);
                Post(() => clients.Add(client));
                StartThread(() => ReadLoop(client), "server client " + client.Id);
            }
        }

        void ReadLoop(ClientConnection client)
        {
            try
            {
                NetworkStream stream = client.Tcp.GetStream();
                req message;
                while ((message = NetworkManager.ReadFrame(stream)) != null)
                {
                    req received = message;
                    Post(() => Dispatch(client, received));
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidDataException || ex is ProtoBuf.ProtoException)
            {
                Log(client + " read ended: " + ex.Message);
            }
            Post(() => Disconnect(client));
        }

        void Dispatch(ClientConnection client, req message)
        {
            client.LastMessage = DateTime.UtcNow;
            List<Action<ClientConnection, req>> list;
            if (!handlers.TryGetValue(message.type, out list))
            {
                Log(client + " sent " + message.type + ": no handler");
                return;
            }
            foreach (Action<ClientConnection, req> handler in list)
            {
                handler(client, message);
            }
        }

        void Disconnect(ClientConnection client)
        {
            if (clients.Remove(client))
            {
                client.Tcp.Close();
                if (ClientDisconnected != null)
                {
                    ClientDisconnected(client);
                }
            }
        }

        #endregion

        #region Session

        void OnCreateSession(ClientConnection client, req message)
        {
            create_session request = message.create_session_data;
            Account account = Accounts.Values.FirstOrDefault(a => !string.IsNullOrEmpty(request.authentication_token) && a.Token == request.authentication_token);
            bool facebook = request.realm == create_session.realm_enum.FACEBOOK;
            if (account == null && facebook && !string.IsNullOrEmpty(request.password))
            {
                account = Accounts.Values.FirstOrDefault(a => a.FacebookToken == request.password);
            }
            if (account == null)
            {
                string id = (++nextAccountId).ToString();
                account = new Account(id, Guid.NewGuid().ToString("N"));
                account.Name = "Guest" + id;
                account.GuestId = request.openuid;
                Accounts[id] = account;
                if (facebook)
                {
                    account.FacebookToken = request.password;
                }
            }
            if (facebook)
            {
                account.Realm = create_session.realm_enum.FACEBOOK;
                account.FacebookId = string.IsNullOrEmpty(request.username) ? account.FacebookId : request.username;
            }
            // A newer login of the same account replaces the older link.
            foreach (ClientConnection other in clients.Where(c => c != client && c.Account == account).ToList())
            {
                other.Tcp.Close();
            }
            client.Account = account;
            client.SessionId = nextSessionId++;
            client.ClientVersion = request.client_version;
            Log(client + " session " + client.SessionId + " for account " + account.Id + " (" + request.realm + ")");
            Send(client, new req { type = req.type_enum.SESSION_STATE, session_state_data = BuildSessionState(client) });
        }

        session_state BuildSessionState(ClientConnection client)
        {
            Account account = client.Account;
            session_state state = new session_state();
            state.user_id = account.Id;
            state.authentication_token = account.Token;
            state.user_display_name = account.Name;
            state.session_id = client.SessionId;
            state.user_data = BuildUserData(account);
            state.server_props = new server_props { version = "1", cluster = "local" };
            foreach (KeyValuePair<setting.setting_enum, bool> s in account.Settings)
            {
                state.settings.Add(new setting { name = s.Key, value = new setting_value { bool_value = s.Value } });
            }
            state.shop_deal_status = new shop_cards();
            state.latest_configuration = LatestConfigurationVersion();
            state.is_paying_customer = false;
            state.video_ads_status = new video_ads_data { video_progressive_reward_data = new video_progressive_reward_data() };
            state.tutorial_data = new tutorial_data { index = account.TutorialIndex };
            state.tutorial_data.completed_states.AddRange(account.TutorialCompletedStates);
            state.rate_it_enabled = account.RateItEnabled;
            state.subsystem_auth_token_data.Add(new subsystem_auth_token { type = subsystem_auth_token.subsystem_type.AD, token = account.AdToken });
            state.udp_port = UdpPort;
            FillEconomySessionState(client, state);
            FillMatchSessionState(client, state);
            FillSocialSessionState(client, state);
            FillTutorialSessionState(client, state);
            return state;
        }

        public user_data BuildUserData(Account account)
        {
            user_data data = new user_data();
            data.user_id = account.Id;
            data.display_name = account.Name;
            data.facebook_id = account.FacebookId;
            data.level = account.Level;
            data.xp = account.Xp;
            data.soft_currency = account.SoftCurrency;
            data.hard_currency = account.HardCurrency;
            data.country_code = account.CountryCode;
            data.products.AddRange(account.Products.Values);
            return data;
        }

        // The number in the version file at the top of the config folder; 0 when there is none.
        int LatestConfigurationVersion()
        {
            if (Directory.Exists(configFolder))
            {
                foreach (string file in Directory.GetFiles(configFolder))
                {
                    int version;
                    if (int.TryParse(File.ReadAllText(file).Trim(), out version))
                    {
                        return version;
                    }
                }
            }
            return 0;
        }

        void OnUserInfoRequest(ClientConnection client, req message)
        {
            Account account = FindAccount(message.user_info_request_data);
            user_info_result result = new user_info_result();
            result.result = account != null ? user_info_result.result_enum.SUCCESS : user_info_result.result_enum.NOT_FOUND;
            result.user_data = account != null ? BuildUserData(account) : new user_data { user_id = message.user_info_request_data };
            Send(client, new req { type = req.type_enum.USER_INFO_RESULT, user_info_response_data = result });
        }

        void OnPing(ClientConnection client, req message)
        {
            client.Rtt = message.rtt_data;
            Send(client, new req { type = req.type_enum.PANG, pang_data = new pang { id = message.ping_data.id } });
        }

        void OnUpdateSettings(ClientConnection client, req message)
        {
            foreach (setting s in message.update_settings_request_data.settings)
            {
                client.Account.Settings[s.name] = s.value != null && s.value.bool_value;
            }
        }

        void OnUpdateEquippedItems(ClientConnection client, req message)
        {
            client.Account.EquippedBalls = new List<int>(message.update_equipped_items_data.ball_items);
            client.Account.EquippedClubs = new List<int>(message.update_equipped_items_data.clubs);
        }

        #endregion

        #region UDP

        void UdpLoop()
        {
            while (running)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] datagram;
                try
                {
                    datagram = udp.Receive(ref from);
                }
                catch (SocketException ex) when (ex.SocketErrorCode == SocketError.ConnectionReset || ex.SocketErrorCode == SocketError.ConnectionRefused)
                {
                    continue;
                }
                catch (Exception)
                {
                    return;
                }
                if (datagram.Length > 0)
                {
                    IPEndPoint sender = from;
                    Post(() => OnDatagram(sender, datagram));
                }
            }
        }

        void OnDatagram(IPEndPoint from, byte[] datagram)
        {
            ClientConnection client = clients.FirstOrDefault(c => from.Equals(c.UdpEndPoint));
            Action<ClientConnection, byte[]> handler;
            if (udpHandlers.TryGetValue(datagram[0], out handler))
            {
                handler(client, datagram);
                return;
            }
            // Anything else is one unframed golf.req: the UDP handshake, answered with a token
            // that the client then confirms over TCP.
            req message;
            try
            {
                message = ProtoBuf.Serializer.Deserialize<req>(new MemoryStream(datagram));
            }
            catch (Exception)
            {
                Log("unknown datagram from " + from);
                return;
            }
            if (message.type == req.type_enum.UDP_HANDSHAKE)
            {
                string token = Guid.NewGuid().ToString("N");
                pendingUdp[token] = from;
                byte[] reply = new byte[] { (byte)req.type_enum.ET_UDP_HADSHAKE_TOKEN_REQUEST }.Concat(Encoding.ASCII.GetBytes(token)).ToArray();
                udp.Send(reply, reply.Length, from);
            }
        }

        void OnUdpHandshake(ClientConnection client, req message)
        {
            IPEndPoint endPoint;
            string token = message.udp_handshake_field.token;
            if (token != null && pendingUdp.TryGetValue(token, out endPoint))
            {
                pendingUdp.Remove(token);
                client.UdpEndPoint = endPoint;
                Send(client, message);
            }
        }

        void OnUdpPing(ClientConnection client, byte[] datagram)
        {
            if (client != null && datagram.Length >= 5)
            {
                byte[] pang = (byte[])datagram.Clone();
                pang[0] = (byte)req.type_enum.ET_PANG;
                SendUdp(client, pang);
            }
        }

        #endregion

        #region HTTP

        int StartHttp(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            return port;
        }

        // Serves the files of the config folder: the version file and <version>/<file>; takes the ad
        // network's callbacks.
        void HttpLoop()
        {
            while (running)
            {
                HttpListenerContext context;
                try
                {
                    context = http.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
                // The ad network's server-to-server callback of a rewarded video watched to its end.
                if (relative == "videoads/reward")
                {
                    string userId = context.Request.QueryString["user_id"], placement = context.Request.QueryString["placement"];
                    Post(() => OnRewardedVideoWatched(userId, placement));
                    context.Response.Close();
                    continue;
                }
                string path = Path.GetFullPath(Path.Combine(configFolder, relative));
                // Every player has an avatar picture (UserAvatar.AvatarBaseUrl): a blank one.
                bool avatar = relative.StartsWith("avatars/");
                bool found = avatar || path.StartsWith(configFolder + Path.DirectorySeparatorChar) && File.Exists(path);
                context.Response.StatusCode = found ? 200 : 404;
                if (found)
                {
                    byte[] body = avatar ? new byte[0] : File.ReadAllBytes(path);
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                context.Response.Close();
            }
        }

        #endregion
    }
}
