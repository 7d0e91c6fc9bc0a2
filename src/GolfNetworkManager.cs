using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using golf;

public class GolfNetworkManager:MonoBehaviour
{
		/// <summary>
		/// Set in Awake; the last instance to wake replaces any earlier one.
		/// </summary>
		public static GolfNetworkManager Instance;

		public ServerData.ServerCategory defaultServerCategory = ServerData.ServerCategory.Development;
		[SerializeField]
		public List<ServerData> serverDataList;

		private NetworkManager networkMng;
		private Dictionary<ServerData.ServerCategory, ServerData> serverDataDictionary;
		private Dictionary<string, BaseCallbackHandler> callbacksDataList;
		private float lastApplicationPauseTime = -1;
		private bool exceptionCatched;

		//PING/PANG
		private int pingId_RTT = 0;
		private long pingSentTimer_RTT = -1;
		private int pingResponseNotArrived = 0;
		private bool problemsWithNetwork = false;
		private float pingFrequency = 1.0f;
		private float lerpRTTFactor = 0.5f;
		private float lastRTT_LERP;
		private float lastRTT_Raw;
		private float lastRTT_MAX;

		public static int CLIENT_VERSION = 1;
        public static int CLIENT_VERSION_IOS = 1;
        public static int CLIENT_VERSION_ANDROID = 1;

		public bool networkPopupActive = false;
		[NonSerialized]
		public int iOSFirstTimeCounter;

		//CONNECTION RETRY VARIABLE
		float[] retryTimer = new float[] {0.5f, 0.75f, 1f, 1.25f, 1.5f };
		const int maxRetryCounter = 4;
		int retryCounter = 0;
		bool isTryToLoginWaiting = false;
		Coroutine tryToConnectCoroutine;
		bool tryToConnectPaused = false;

		//CURRENT SERVER
		public ServerData CurrentServerData {
				get;
				internal set;
		}
		public NetworkManager NetworkManager {
				get { return networkMng; }
		}
		public uint ClientID {
				get;
				set;
		}
		public string UdpToken {
				get;
				set;
		}

		public void Log(object message)
		{
				string col = "yellow";
				Debug.Log("<color=" + col + ">***NetworkManager*** </color>" + message);
		}
		public void RegisterToEventByType(NetworkManager.EventType type, req.type_enum messageType, NetworkEventHandler.EventHandler subscribeHandler)
		{
				networkMng.RegisterToEventByType(type, messageType, subscribeHandler);
		}

		public void SendRequest(NetworkManager.ConnectionType connectionType, byte[] byteArray)
		{
				networkMng.SendRequest(connectionType, byteArray);
		}
		public void SendRequest(NetworkManager.ConnectionType connectionType, req r)
		{
				networkMng.SendRequest(connectionType, r);
		}

		public bool IsConnected()
		{
						if (networkMng == null) {
								return false;	
						}
						return networkMng.IsConnected(NetworkManager.ConnectionType.Tcp);
		}

		public bool IsPlaying()
		{
				return (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.Playing
						|| GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard
						|| GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush);
		}

		public bool IsInMatchmakingAndNotStartedPlaying()
		{
				// True only while the matchmaking screen is visible and play has not begun.
				return UIManager.Instance.Get<UIMatchmaking>().gameObject.activeInHierarchy
						&& !GameManager.Instance.IsStartedPlaying;
		}


		private void Awake()
		{
				Instance = this;
				BuildConfigurationHandling.SetupConfigs();
				SetupClientVersionNumber();

				String custConfigurationFile = BuildConfigurationHandling.ServerData.GetCurrentKey();
				if (!String.IsNullOrEmpty(custConfigurationFile))
					defaultServerCategory = (ServerData.ServerCategory)Enum.Parse(typeof(ServerData.ServerCategory), custConfigurationFile);

				// The case order must match the positions in serverDataList (indices 0 to 7). The
				// list needs an entry at each index the chosen category uses.
				switch (defaultServerCategory)
				{
						case ServerData.ServerCategory.Staging:
								CurrentServerData = serverDataList[0];
								break;
						case ServerData.ServerCategory.Jaldetec:
								CurrentServerData = serverDataList[1];
								break;
						case ServerData.ServerCategory.Development:
								CurrentServerData = serverDataList[2];
								break;
						case ServerData.ServerCategory.Local:
								CurrentServerData = serverDataList[3];
								break;
						case ServerData.ServerCategory.Renvedex:
								CurrentServerData = serverDataList[4];
								break;
						case ServerData.ServerCategory.Gentile:
								CurrentServerData = serverDataList[5];
								break;
						case ServerData.ServerCategory.Live:
								CurrentServerData = serverDataList[6];
								break;
                        case ServerData.ServerCategory.Lorledor:
                                CurrentServerData = serverDataList[7];
                                break;
						// Unlisted categories fall back to the entry at index 2, and
						// defaultServerCategory is rewritten to that entry's category.
						default:
								defaultServerCategory = serverDataList[2].Category;
								CurrentServerData = serverDataList[2];
								break;
				}
				networkMng = new NetworkManager();
		}

		private void SetupClientVersionNumber()
		{
				// Development builds use the Android constant. Other builds parse the native
				// version code, which throws if it is not an integer.
				if (PluginsUtils.IsDevelopmentBuild())
				{
						CLIENT_VERSION = CLIENT_VERSION_ANDROID;
				}
				else
				{
					CLIENT_VERSION = Int32.Parse(PluginsUtils.GetVersionCode());
				}
		}

		public void LoginToServer()
		{
                Debug.LogWarning("**** CONNECTION - GolfNetworkManager LoginToServer");

                // The handler table is built only on the first login. Keys are simple type names,
                // so two handler types with the same Name make Dictionary.Add throw.
                if (callbacksDataList == null) {
						callbacksDataList = new Dictionary<string, BaseCallbackHandler>();
						Type[] callbackList = AppDomain.CurrentDomain.GetAssemblies().SelectMany(domainAssembly => domainAssembly.GetTypes(), (domainAssembly, assemblyType) => new {assemblyType, domainAssembly}).Where(a => typeof(BaseCallbackHandler).IsAssignableFrom(a.assemblyType)).Select(a => a.assemblyType).ToArray();
						for (int i = 0; i < callbackList.Length; i++) {
								string name = callbackList[i].Name;
								// CreateInstance searches only the executing assembly by this name
								// and gives null when nothing matches.
								callbacksDataList.Add(name, (BaseCallbackHandler)System.Reflection.Assembly.GetExecutingAssembly().CreateInstance(name));
						}
				}

				// These registrations pair with the Unregister calls in DisconnectFromServer. Each
				// login adds them again after a disconnect has removed them.
				networkMng.RegisterToEvent(NetworkManager.EventType.ConnectionSuccess, OnConnectSuccessful);
				networkMng.RegisterToEvent(NetworkManager.EventType.ConnectionFail, OnConnectFail);
				networkMng.RegisterToEvent(NetworkManager.EventType.ConnectionLost, OnConnectLost);
				networkMng.RegisterToEvent(NetworkManager.EventType.ExceptionCatched, OnExceptionCatched);
				networkMng.RegisterToEvent(NetworkManager.EventType.UdpMessage, OnUdpMessageReceived);
				networkMng.RegisterToEvent(NetworkManager.EventType.Message, OnGenericMessageReceived);

                networkMng.InitializeConnection(NetworkManager.ConnectionType.Tcp, CurrentServerData.ServerPort, CurrentServerData.Url, true);
		}

		public void StartUdpConnection(int port, string address)
		{
				// Only a Connected UDP link is skipped. Any other status starts a new UDP
				// connection.
				bool isConnecting = networkMng.GetConnectionStatus(NetworkManager.ConnectionType.Udp) == NetStatus.Connected;
				if (!isConnecting)
				{
						// An empty or null address falls back to the current server's host.
						string url = string.IsNullOrEmpty(address) ? CurrentServerData.Url : address;

						networkMng.InitializeConnection(NetworkManager.ConnectionType.Udp, port, url, true);
				}
				else
				{
						Log("UDP CONNECTION ALREADY ALIVE");	
				}
		}

		public void CreateSession()
		{
				if (!networkMng.IsConnected(NetworkManager.ConnectionType.Tcp))
				{
						Log("CLIENT NOT CONNECTED WITH SERVER :" + CurrentServerData.DisplayName);
						return;
				}
				LoginData loginData = LoginManager.Instance.PlayerLoginData;

				create_session createSessionData = new create_session();
				createSessionData.realm = loginData.realm;
				createSessionData.push_notification_token = PluginsUtils.GetRemoteNotificationToken();
				createSessionData.authentication_token = loginData.authentication_token;
				createSessionData.username = loginData.username;
				createSessionData.password = loginData.password;
				createSessionData.client_version = CLIENT_VERSION;
				DateTime foo = DateTime.UtcNow;
				// Seconds from 1970 in UTC. The uint cast drops the fraction.
				double unixTime = (foo.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
				createSessionData.client_timestamp = (uint)(unixTime);
				

				String os = string.Empty;
#if UNITY_IOS
				createSessionData.device_platform = (int)enums.DEVICE_PLATFORM.DEVICE_PLATFORM_IOS;
				os = "iOS";
#else
				createSessionData.device_platform = (int)enums.DEVICE_PLATFORM.DEVICE_PLATFORM_ANDROID;
				os = "Android";
#endif

				createSessionData.openuid = PluginsUtils.GetUserId();

				string deviceName = os + "+" + SystemInfo.deviceModel + "+" + SystemInfo.operatingSystem;
				createSessionData.device_name = deviceName;

				createSessionData.iad = PluginsUtils.GetUserId();
				locale_info locale = new locale_info();
				locale.language_code = PluginsUtils.GetLocale();
				locale.region_code = PluginsUtils.GetLocale();
				createSessionData.locale = locale;

				login_context context = new login_context();

				String notificationType = PluginsUtils.GetStartNotificationType();
				String notificationId = PluginsUtils.GetStartNotificationMessageId();
				// Only the four known notification types record an entry point. Null or any other
				// value is a default entry.
				switch (notificationType) {

				case "reminders":
				case "special_offers":
						context.entry = login_context.type_entry.ENTRY_NOTIFICATION;
						context.type = login_context.notification_type.NOTIFICATION_TYPE_MARKETING;
						context.entry_point = notificationId;
						break;
				case "friends_updates":
				case "gifts_rewards":
						context.entry = login_context.type_entry.ENTRY_NOTIFICATION;
						context.type = login_context.notification_type.NOTIFICATION_TYPE_REWARD;
						context.entry_point = notificationId;
						break;
				default:
						context.entry = login_context.type_entry.ENTRY_DEFAULT;
						break;
				}

				createSessionData.context = context;
				req r = new req();
				r.type = req.type_enum.ET_CREATE_SESSION;
				r.create_session_data = createSessionData;

				networkMng.SendRequest(NetworkManager.ConnectionType.Tcp, r);
				// These are cleared only after the request is queued, so they reflect replies to
				// this session request.
				GameManager.Instance.SessionStateArrived = false;
				GameManager.Instance.UserInfoArrived = false;
		}

		public float GetRawRTT()
		{
				return lastRTT_Raw;
		}

		public float GetRTTLERP()
		{
				return lastRTT_LERP;
		}

		public float GetRTTMax()
		{
				return lastRTT_MAX;
		}

		public float ComputeSyncWaitTime()
		{
				// Half the gap between the match's max RTT and the smoothed RTT, turned from
				// milliseconds into seconds. For example, a max of 300 and a smoothed 100 give
				// (150 - 50) * 0.001 = 0.1 s.
				float sw = ( (lastRTT_MAX * 0.5f - lastRTT_LERP * 0.5f) * 0.001f);
				return sw;
		}				

		public void UpdateMAXRTT(game_starting gameStartingData)
		{
				lastRTT_MAX = gameStartingData.max_rtt;
		}

		public void StartTcpPingPangLogic()
		{
				// CancelInvoke with no argument stops every Invoke on this behaviour, the UDP ping
				// loop included, before the TCP loop restarts.
				CancelInvoke();
				InvokeRepeating("TcpPingPangLogic", 0.0f, pingFrequency);
		}

		public void UpdateRTT(pang pangData)
		{
				pingResponseNotArrived = 0;

				long now = DateTime.Now.Ticks;
				// Ticks are 100-nanosecond units, so dividing by 10000 gives milliseconds. For
				// example, 2,500,000 ticks between ping and pang is 250 ms.
				float lastRTT = (float)((float)(now - pingSentTimer_RTT) / (float)(10000));

				lastRTT_Raw = lastRTT;
				// With a factor of 0.5 the smoothed value is the mean of the old value and the new
				// sample. For example, 100 ms smoothed and a 200 ms sample give 150 ms.
				lastRTT_LERP = Mathf.Lerp(lastRTT_LERP, lastRTT, lerpRTTFactor);

				networkMng.UpdateRTT(NetworkManager.ConnectionType.Tcp, (int)lastRTT_Raw);
		}

		public void StartUdpPingPangLogic()
		{
				InvokeRepeating("UdpPingPangLogic", 0.0f, pingFrequency);
		}

		void TcpPingPangLogic()
		{
				if (networkMng.IsConnected(NetworkManager.ConnectionType.Tcp))
				{
						// While timeouts are disabled no pings go out, so the missing-reply
						// counter cannot grow.
						if (!OnTimeOutState.ConnectionTimeoutIsEnabled)
						{
								return;
						}

						// Only the latest send time is kept, so a pang is measured against the
						// most recent ping, whatever its id.
						pingSentTimer_RTT = DateTime.Now.Ticks;
						pingResponseNotArrived++;

						OnPing.Send(NetworkManager.ConnectionType.Tcp, pingId_RTT, lastRTT_Raw);

						pingId_RTT++;
						if (problemsWithNetwork)
						{
								problemsWithNetwork = false;
						}
						// UpdateRTT resets the counter on every pang. At one ping per second, more
						// than 10 unanswered pings (about 11 s) count as a timeout.
						if (pingResponseNotArrived > 10)
						{
								CatchExceptionEvent("PING : " + pingResponseNotArrived.ToString(), "ping_timeout");
								pingResponseNotArrived = 0;
						}
				}
		}

		void UdpPingPangLogic()
		{
				if (networkMng.IsConnected(NetworkManager.ConnectionType.Udp))
				{
						OnPing.Send(NetworkManager.ConnectionType.Udp, pingId_RTT, lastRTT_Raw);
				}
		}

		void OnApplicationPause(bool paused)
		{
				if (LoginManager.Instance != null && LoginManager.Instance.GetState() == LoginManager.State.Disconnected)
					return;
			
				// lastApplicationPauseTime stays -1 until the first pause. A resume with no
				// earlier pause skips the inactivity check.
				bool firstPause = (lastApplicationPauseTime < 0);
				if (paused) {
						lastApplicationPauseTime = PluginsUtils.GetNativeRealtimeSinceStartup();

						if (IsInMatchmakingAndNotStartedPlaying()) {
								GameManager.Instance.LeaveMatch();
								UIManager.Instance.Hide<UIMatchmaking>();
								UIManager.Instance.HideAll<UIPage>();
								UIManager.Instance.Show<UIMain>();
						}
									// A waiting reconnect is stopped, and started again on resume.
									tryToConnectPaused = isTryToLoginWaiting;
									if (tryToConnectPaused)
											StopCoroutine(tryToConnectCoroutine);
									// Retry state is cleared while paused so that any later retry
									// starts from the first delay.
									retryCounter = 0;
									isTryToLoginWaiting = false;
						} else {
								float dT = PluginsUtils.GetNativeRealtimeSinceStartup() - lastApplicationPauseTime;

								if (!firstPause && OnTimeOutState.ConnectionTimeoutIsEnabled) {

										// The limit comes from configuration with a default of 0.
										// If the key is missing, any pause longer than zero forces
										// a full reconnect.
										if (GameManager.Instance != null && dT > ConfigurationManager.Instance.GeneralConfigs.GetIntValue("maxPingInactivityTime", 0)) {
												if (IsPlaying()) {
														GameManager.Instance.QuitGame(false, false);
												}

												DisconnectFromServer();
												GameManager.Instance.ResetAll();
												TryToLoginToServer();
										}
								}

								// The reconnect the pause stopped starts again, unless one was started above.
								if (tryToConnectPaused) {
										tryToConnectPaused = false;
										TryToLoginToServer();
								}
						}

						// Bots are only disabled on pause, never on resume. The minimize message
						// goes out both ways once play has started.
						if ((GameManager.Instance != null) && GameManager.Instance.SessionStateArrived)
						{
								if (paused)
								{
										GameManager.Instance.DisableAllBotAi();
								}

								if (GameManager.Instance.IsStartedPlaying) {
										OnMinimizeGame.Send(paused);
								}
						}
				}

		void OnApplicationQuit()
		{
				// A match in progress is quit before the sockets close on exit.
				if (IsPlaying())
				{
						GameManager.Instance.QuitGame(false, false);
				}

				networkMng.CloseConnections();
		}

		// === EVENTI GENERICI
		public void OnUdpMessageReceived(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
		{
				// The first byte holds the numeric message type. Enum.Parse accepts any number, so
				// unknown values fall through to the default branch. An empty array throws here.
				req.type_enum type = (req.type_enum)Enum.Parse(typeof(req.type_enum), e.byteArray[0].ToString());
				switch (type)
				{
						case req.type_enum.ET_UDP_HADSHAKE_TOKEN_REQUEST:
							// Everything after the type byte is read as an ASCII token and echoed
							// back over TCP.
							UdpToken = System.Text.Encoding.ASCII.GetString(e.byteArray, 1, e.byteArray.Length - 1);
							OnUdpHandshake.Send(NetworkManager.ConnectionType.Tcp, UdpToken);
							StartUdpPingPangLogic();
							GolfAnalytics.Instance.OnUdpConnectionStarted();
							break;
						case req.type_enum.ET_PANG:
							OnPang.ReceiveUdp(e.byteArray);
							break;
						case req.type_enum.ET_MOVE:
							OnMove.ReceiveUdp(e.byteArray);
							break;
						default:
						// skip
							break;
				}
		}

		public void OnGenericMessageReceived(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
		{
				Log("*****OnGenericMessageReceived: " + e.response.type);
		}

		public void OnConnectSuccessful(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
		{
				Log("*****OnConnectSuccessful: " + e.message);
				UIManager.Instance.Hide<UILoginPage>();

				// The event message tells the transports apart. "tcp" goes on to create the
				// session, and anything else is taken as the UDP link.
				if (e.message == "tcp")
				{			
						retryCounter = 0;
						// LoginManager logic
						Debug.LogWarning("**** CONNECTION - GolfNetworkManager CreateSession");
						CreateSession();
				}
				else
				{

						// LoginManager logic
						NetStats stats = networkMng.GetStats(NetworkManager.ConnectionType.Udp);
						Debug.LogWarning("--> " + stats.address + " " + stats.port);
						OnUdpHandshake.Send(NetworkManager.ConnectionType.Udp, stats.address, stats.port);

				}
		}

		public void OnConnectFail(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
		{
				NetStatus connStatus = networkMng.GetConnectionStatus(NetworkManager.ConnectionType.Tcp);
				Log("*****OnConnectFail and networkPopupActive: " + networkPopupActive);
					TryToLoginToServer();
			}

		public void OnConnectLost(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
		{
				NetStatus connStatus = networkMng.GetConnectionStatus(NetworkManager.ConnectionType.Tcp);
				Log("*****OnConnectLost while in " + connStatus + " and networkPopupActive: " + networkPopupActive);

					// Losing the connection during play or matchmaking ends that activity and
					// shows a popup instead of retrying. Elsewhere it retries silently.
					if (IsPlaying())
					{
							GameManager.Instance.QuitGame(false, false);
							DisconnectFromServer();
							networkPopupActive = true;
							UINetworkPopup.mex = LocalizationManager.Instance.GetLocaleString("network_error_descr");
							UIManager.Instance.Show<UINetworkPopup>();
					}
					else if (IsInMatchmakingAndNotStartedPlaying())
					{
									GameManager.Instance.LeaveMatch();
									UIManager.Instance.Hide<UIMatchmaking>();
									UIManager.Instance.HideAll<UIPage>();
									UIManager.Instance.Show<UIMain>();

									DisconnectFromServer();
									networkPopupActive = true;
									UINetworkPopup.mex = LocalizationManager.Instance.GetLocaleString("network_error_descr");
									UIManager.Instance.Show<UINetworkPopup>();

							}
						else
						{
								TryToLoginToServer();
						}
		}

		public void OnExceptionCatched(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
		{
				Log("*****OnExceptionCatched from TCP: " + e.message);
				Log("*****iOSFirstTimeCounter: " + Instance.iOSFirstTimeCounter);
		}

		IEnumerator ReconnectDelayed(float timer)
		{
				yield return new WaitForSeconds(timer);
				DisconnectFromServer();
				Debug.LogWarning("**** CONNECTION - GolfNetworkManager ReconnectDelayed");
				// Marks the retry as coming from a delayed reconnect before logging in again.
				Instance.iOSFirstTimeCounter = 2;
				TryToLoginToServer();
		}

		public void CatchExceptionEvent(string motivation, string messageType = "")
		{
				// A latch, so several failures on one connection lead to only one disconnect and
				// one retry or popup.
				if (exceptionCatched) {
						return;
				}
				exceptionCatched = true;
				DisconnectFromServer();

				// A ping timeout retries silently. Any other reason stops and shows the error text
				// in a popup.
				if (messageType == "ping_timeout") {
						TryToLoginToServer();	
				} else {
						UINetworkPopup.mex = "Exception caught: " + motivation;
						networkPopupActive = true;
						UIManager.Instance.Show<UINetworkPopup>();
				}
		}

		public void DisconnectFromServer()
		{
				networkMng.Unregister(NetworkManager.EventType.ConnectionSuccess, OnConnectSuccessful);
				networkMng.Unregister(NetworkManager.EventType.ConnectionFail, OnConnectFail);
				networkMng.Unregister(NetworkManager.EventType.ConnectionLost, OnConnectLost);
				networkMng.Unregister(NetworkManager.EventType.ExceptionCatched, OnExceptionCatched);
				networkMng.Unregister(NetworkManager.EventType.UdpMessage, OnUdpMessageReceived);
				networkMng.Unregister(NetworkManager.EventType.Message, OnGenericMessageReceived);

				// Stage and analytics are told before the sockets close. The login state is set to
				// Disconnected, which OnApplicationPause checks to ignore pauses.
				StageManager.Instance.OnClientDisconnected();

				GolfAnalytics.Instance.OnDisconnetingFromServer();
				LoginManager.Instance.SetState(LoginManager.State.Disconnected);

				networkMng.CloseConnections();
		}

		public void ChangeHost(ServerData.ServerCategory category)
		{
					// Disconnects before resetting game state, so no callbacks from the old server
					// run against the reset state.
					DisconnectFromServer();
					GameManager.Instance.ResetAll();
					defaultServerCategory = category;

						switch (defaultServerCategory)
						{
								case ServerData.ServerCategory.Staging:
										CurrentServerData = serverDataList[0];
										break;
								case ServerData.ServerCategory.Jaldetec:
										CurrentServerData = serverDataList[1];
										break;
								case ServerData.ServerCategory.Development:
										CurrentServerData = serverDataList[2];
										break;
								case ServerData.ServerCategory.Local:
										CurrentServerData = serverDataList[3];
										break;
								case ServerData.ServerCategory.Renvedex:
										CurrentServerData = serverDataList[4];
										break;
								case ServerData.ServerCategory.Gentile:
										CurrentServerData = serverDataList[5];
										break;
								case ServerData.ServerCategory.Live:
										CurrentServerData = serverDataList[6];
										break;
                                case ServerData.ServerCategory.Lorledor:
                                    CurrentServerData = serverDataList[7];
                                break;
								default:
										defaultServerCategory = serverDataList[2].Category;
										CurrentServerData = serverDataList[2];
										break;
						}
					// Changing host gives the new server a full set of retry attempts.
					TryToLoginToServer(true);
		}

		//CONNECTION SERVICE
		public void TryToLoginToServer(bool resetCounter = false) {
				Debug.LogWarning("**** CONNECTION - GolfNetworkManager TryToLoginToServer (" + retryCounter + ")");

				if (resetCounter) {
						retryCounter = 0;
				} 

				// Banned players get the ban popup, and no reconnect is attempted.
				if (LoginManager.Instance.PlayerLoginData.banned)
				{
					UIManager.Instance.HideAll<UIPopup>();
					UIManager.Instance.Show<UINetworkPopup>().SetupForBanned();
				}
				else if (!isTryToLoginWaiting)
				{
						// Popups are cleared and the game returns to the Login state before the
						// retry begins.
						UIManager.Instance.HideAll<UIPopup>();
						GameManager.Instance.State.ChangeState(GameState.GameStateTypes.Login);
						if (UIManager.Instance.Get<UINetworkPopup>().gameObject.activeInHierarchy) {
								UIManager.Instance.Hide<UINetworkPopup>();
						}
						UIConnectingPage.ShowConnectingMessage();
						tryToConnectCoroutine = StartCoroutine(TryToConnect());
				}

		}

		IEnumerator TryToConnect()
		{
				// This flag stops TryToLoginToServer from starting a second coroutine while this
				// one waits. It is cleared on both exits below.
				isTryToLoginWaiting  = true;
				// Reconnecting only starts once TCP reports NotConnected, so a new connection is
				// never opened over one that is still closing.
				while (networkMng.GetConnectionStatus(NetworkManager.ConnectionType.Tcp) != NetStatus.NotConnected) {
						yield return new WaitForEndOfFrame();
				}

				// retryCounter runs from 0 to maxRetryCounter and indexes retryTimer, so there are
				// five attempts waiting 0.5 to 1.5 s (5 s in all) before the unable-to-connect
				// popup. maxRetryCounter must stay below retryTimer.Length.
				if (retryCounter <= maxRetryCounter) {
						float waitToReconnect = retryTimer[retryCounter];
						retryCounter++;

						yield return new WaitForSeconds(waitToReconnect);

						isTryToLoginWaiting = false;
						// Re-arms CatchExceptionEvent just before a fresh login, so each
						// connection can raise at most one exception event.
						exceptionCatched = false;

						LoginManager.Instance.SetState(LoginManager.State.Connecting);
						LoginToServer();
				} else {
						isTryToLoginWaiting = false;
						DisconnectFromServer();
						networkPopupActive = true;
						UINetworkPopup.mex = LocalizationManager.Instance.GetLocaleString("feedback_connection_unabletoconnect");
						UIManager.Instance.Show<UINetworkPopup>();
				}
		}

		public string GetGameVersionString()
		{
				String strVersion = string.Empty;
				strVersion += ConfigurationManager.Instance.GetClientVersionId(CLIENT_VERSION);
				string version = PluginsUtils.GetVersionString() + " - " + CLIENT_VERSION + " - ("+ PluginsUtils.GetVersionType() +"-M" + strVersion + ") - " + CurrentServerData.DisplayName + CurrentServerData.Id
						+ " - " + SystemInfo.processorType + " (CFG:" + ConfigurationManager.Instance.GetUsedConfigurationVersion() + ")";

				return version;
		}
}
