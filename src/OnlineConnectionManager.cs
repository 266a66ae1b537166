/*
 * Manages one persistent SmartFox client connection for two-player online matches, from connecting
 * and logging in through matchmaking to loading the shared level. Connect or SmartfoxConnect
 * creates the client, and its callbacks form a chain: a successful connection sends a login to the
 * zone, login starts UDP, UDP init joins the lobby, and joining the lobby starts hosting or
 * joining according to CONST.SESSION_MODE. Entering a game room sends the local profile. The
 * received opponent profile fills the static multiplayerOpponent, after which the host tells the
 * other side which level to load and both sides load it. Queued SmartFox events are dispatched
 * from FixedUpdate, and Update sends a heartbeat every two seconds while connected.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X.Logging;

public class OnlineConnectionManager : UIController
{
    /// <summary>
    /// Holds the opponent's name, match length and cosmetic and level indices as ReceivePlayerInfos
    /// fills them from the remote profile JSON. A field keeps its previous value when the remote
    /// side omits its key.
    /// </summary>
    public class MultiplayerOpponent
    {
        /// <summary>
        /// Cleared by RemoveRemotePlayers on disconnect, on reset and on a lost connection.
        /// </summary>
        public bool IsAvailable = false;
        public string OpponentName = "";
        public int GameTime = 0;
        public int CharacterId = 0;
        public int CharacterOutfit = 0;
        public int BoardIndex = 0;
        public int TruckIndex = 0;
        public int WheelIndex = 0;
        /// <summary>
        /// On the host side this is also the index of the level to host; HostGame and OnJoinRoom
        /// use it to look up the scene in LevelDefinitions.
        /// </summary>
        public int LevelIndex = 0;
        public int ShoeIndex = 0;
    }
    /// <summary>
    /// Static and shared by every instance, so opponent data survives scene loads and Cleanup.
    /// </summary>
    public static MultiplayerOpponent multiplayerOpponent = new MultiplayerOpponent();
    /// <summary>
    /// The host comes from the SFS_SERVER_HOST environment variable when it is set, otherwise the
    /// loopback address. The same host and port are used for the TCP connect, the UDP init and the
    /// web-player policy prefetch.
    /// </summary>
    private string serverName = Environment.GetEnvironmentVariable("SFS_SERVER_HOST") ?? "127.0.0.1";
    private int serverPort = 9933;
    /// <summary>
    /// Zone name sent in the LoginRequest that OnConnection issues.
    /// </summary>
    private string zone = "Skateparty3";
    /// <summary>
    /// When true, joining a non-game room (the lobby) immediately starts hosting or joining via
    /// InitiateMatchMaking. When false, the client stays in the lobby.
    /// </summary>
    public static bool SHOW_ACTIVITY = true;
    public static eNetworkMode BASE_MODE = eNetworkMode.Server;
    /// <summary>
    /// m_isPrivate is set by SmartfoxConnect and set again by JoinRoom from the UI handler's guest
    /// mode, which overwrites the earlier value before the request is sent.
    /// </summary>
    public bool m_isPrivate = false;
    public bool m_hostPrivate = false;
    /// <summary>
    /// Becomes Connecting when a connect is issued, Connected once a level load begins, and
    /// Disconnected on reset or a lost connection. While it is Disconnected, SendRemoteMessage
    /// sends nothing and OnExtensionResponse ignores incoming responses.
    /// </summary>
    public eConnectionState m_connection;
    /// <summary>
    /// The most recent opponent profile parsed from JSON in ReceivePlayerInfos.
    /// </summary>
    public Hashtable m_remoteUserData = null;
    private int m_countDown =0;
    private string m_currentText = string.Empty;
    private string m_levelToPlay = string.Empty;
    private string m_privateHostId = string.Empty;
    private string m_hostInfo = string.Empty;
    private LogLevel logLevel = LogLevel.DEBUG;
    private bool logNetworkTraffic = false;
    /// <summary>
    /// Key under which JSON text or a level name travels inside every outgoing SFSObject; responses
    /// are read back from this key inside their "data" object.
    /// </summary>
    public const string PAYLOAD_STRING = "payload";
    /// <summary>
    /// Command names sent as extension request commands.
    /// </summary>
    public const string SERVER_COMMAND_HOST = "host_game";
    public const string SERVER_COMMAND_JOIN = "join_game";
    public const string SERVER_COMMAND_LOADLEVEL = "loadLevel";
    public const string SERVER_COMMAND_SENDINFO = "sendUserInfo";
    public const string SERVER_COMMAND_SEND_TRANS = "sendTransform";
    public const string SERVER_COMMAND_SEND_STATE = "sendState";
    public const string SERVER_COMMAND_TIME = "getTime";
    public const string SERVER_COMMAND_HEARTBEAT = "heartbeat";
    public const string SERVER_COMMAND_DISCONNECT = "disconnect_user";
    /// <summary>
    /// Names matched against the "cmd" of extension responses in OnExtensionResponse. The switch
    /// compares case-sensitively, so loadlevel here is a different string from the loadLevel
    /// command.
    /// </summary>
    public const string SERVER_RESPONSE_LEVEL = "loadlevel";
    public const string SERVER_RESPONSE_INFO = "userinfo";
    public const string SERVER_RESPONSE_TIME = "time";
    public const string SERVER_RESPONSE_TRANS = "transform";
    public const string SERVER_RESPONSE_STATE = "state";

    private SmartFox smartFox = null;
    private static OnlineConnectionManager mInstance = null;
    /// <summary>
    /// Latest lag value stored by OnPingPongResponse and returned by GetMasterServerPing.
    /// </summary>
    private int masterServerPing;
    /// <summary>
    /// Guards RegisterSmartFoxEvent so handlers are added only once per client;
    /// UnRegisterSmartFoxEvent clears it.
    /// </summary>
    private bool eventRegistered;
    /// <summary>
    /// lastFrameCount is updated after each send. frameCountTime is only touched when
    /// logNetworkTraffic is on.
    /// </summary>
    private long lastFrameCount = 0;
    private float frameCountTime = 0f;
    private const float heartbeatTimeDelta = 2f;
    /// <summary>
    /// Static, so the two-second heartbeat spacing carries across instances; UpdateHeartbeat
    /// compares it against Time.time.
    /// </summary>
    public static float lastHeartbeatTime = 0f;
    #region custom event handles
    /// <summary>
    /// EventFrameworkEventReceived is raised by OnFrameworkEventReceived. While the component is
    /// enabled, FrameworkEventReceived relays it to EventClientFrameworkEventReceived.
    /// </summary>
    static public event Action<string> EventFrameworkEventReceived;
    static public event Action<string> EventClientFrameworkEventReceived;
    static public event Action<string> mmDisconnectedEvent;
    static public event Action EventLoadingMultiplayerLevel;
    static public event Action EventNetworkConnected;
    static public event Action EventNetworkDisconnected;

    /// <summary>
    /// Lazily creates a GameObject carrying this component the first time it is read with no
    /// instance present. Awake then marks that object DontDestroyOnLoad.
    /// </summary>
    static public OnlineConnectionManager INSTANCE
    {
        get
        {
            if (mInstance == null)
            {
                Debug.Log("Creating OnlineConnectionManager Instance.");
                mInstance = new GameObject("OnlineConnectionManager").AddComponent(typeof(OnlineConnectionManager)) as OnlineConnectionManager;
            }
            return mInstance;
        }
        // When no instance exists, the setter first creates one and then replaces the reference
        // with the assigned value.
        set
        {
            if (mInstance == null)
            {
                Debug.Log("Creating OnlineConnectionManager Instance.");
                mInstance = new GameObject("OnlineConnectionManager").AddComponent(typeof(OnlineConnectionManager)) as OnlineConnectionManager;
            }

            mInstance = value;
        }
    }
    #endregion
    public int GetMasterServerPing()
    {
        return masterServerPing;
    }

    protected static void OnFrameworkEventReceived(string aCommand)
    {
        if (EventFrameworkEventReceived != null)
        {
            EventFrameworkEventReceived(aCommand);
        }
    }

    public virtual void FrameworkEventReceived(string aCommand)
    {
        if (EventClientFrameworkEventReceived != null)
        {
            EventClientFrameworkEventReceived(aCommand);
        }
    }

    /// <summary>
    /// Moves both the local and the shared multiplayer state to connecting before telling listeners
    /// that a multiplayer level is about to load. The host calls it from ReceivePlayerInfos and the
    /// client from HandleLevelLoading.
    /// </summary>
    protected static void OnLoadMultiplayerLevel()
    {
        MultiplayerController.LocalState = MultiplayerController.eMultiplayerState.connecting;
        MultiplayerController.MultiplayerState = MultiplayerController.eMultiplayerState.connecting;
        if (EventLoadingMultiplayerLevel != null)
        {
            EventLoadingMultiplayerLevel();
        }
    }

    public override void Awake()
    {
        shouldHaveNameInput = false;
        // In the web player a socket policy is fetched from the server before any connection,
        // waiting up to 500 ms. Only a failure is logged, so startup continues either way.
        if (Application.isWebPlayer && !Security.PrefetchSocketPolicy(serverName, serverPort, 500))
            Debug.LogError("Security Exception. Policy file load failed!");
        // Keeps the connection object alive across scene loads, which the level loading at the end
        // of matchmaking relies on.
        DontDestroyOnLoad(this.gameObject);
    }

    override public void Start()
    {
    }

    /// <summary>
    /// With ThreadSafeMode on, SmartFox queues its events until ProcessEvents is called, so all the
    /// On... callbacks below run here on the main thread during FixedUpdate.
    /// </summary>
    private void FixedUpdate()
    {
        ProcessEvents();
    }

    public override void Update()
    {
        base.Update();
        UpdateHeartbeat();
    }

    /// <summary>
    /// Subscribes this instance to the static framework event only while it is enabled, so a
    /// disabled manager stops relaying it.
    /// </summary>
    protected override void OnEnableImpl()
    {
        EventFrameworkEventReceived += this.FrameworkEventReceived;
    }

    protected override void OnDisableImpl()
    {
        EventFrameworkEventReceived -= this.FrameworkEventReceived;
    }

    /// <summary>
    /// Fires at most once every two seconds of game time. The timestamp advances even when
    /// SendRemoteMessage drops the message for lack of a connection.
    /// </summary>
    private void UpdateHeartbeat()
    {
        if (Time.time >= lastHeartbeatTime + heartbeatTimeDelta )
        {
            lastHeartbeatTime = Time.time;
            Hashtable dt = new Hashtable();
            dt.Add("COMMAND", "Heartbeat");
            SendRemoteMessage(eMessageTag.heartbeat, dt,true);
        }
    }

    /// <summary>
    /// Removes the handlers and drops the client reference without calling Disconnect. The next
    /// InitializeSmartFox builds a fresh client.
    /// </summary>
    public void ShutDown()
    {
        UnRegisterSmartFoxEvent();
        smartFox = null;
    }

    public void DispatchHash(Hashtable aNetworkHash, bool isReliable)
    {
        SendRemoteMessage(eMessageTag.transform_update, aNetworkHash, isReliable);
    }

    /// <summary>
    /// Exceptions thrown by any callback that ProcessEvents dispatches are caught and logged here,
    /// so a failing handler does not propagate out of FixedUpdate.
    /// </summary>
    void ProcessEvents()
    {
        if (smartFox != null)
        {
            try
            {
                smartFox.ProcessEvents();
            }
            catch(Exception e)
            {
                Debug.Log("ProcessEventsException:" + e.Message);
            }
        }
    }
    
    /// <summary>
    /// These listeners are attached only when logNetworkTraffic is true. Each one prints the
    /// event's message parameter with its level tag.
    /// </summary>
    public void LogListenerDebug(BaseEvent evt)
    {
        Debug.Log("[DEBUG]" + (string)evt.Params["message"]);
    }

    public void LogListenerInfo(BaseEvent evt)
    {
        Debug.Log("[INFO]" + (string)evt.Params["message"]);
    }

    public void LogListenerWarn(BaseEvent evt)
    {
        Debug.Log("[WARN]" + (string)evt.Params["message"]);
    }

    public void LogListenerError(BaseEvent evt)
    {
       Debug.Log("[ERROR]" + (string)evt.Params["message"]);
    }

    /// <summary>
    /// Creates the client only when none exists, so repeated calls through Connection or
    /// SmartfoxConnect reuse it. The new client is also assigned to SmartFoxConnection.Connection.
    /// </summary>
    void InitializeSmartFox()
    {
        if (smartFox == null)
        {
            smartFox = new SmartFox(false);
            smartFox.ThreadSafeMode = true;
            SmartFoxConnection.Connection = smartFox;
            Debug.Log("Instantiating SmartFox!");
            if (logNetworkTraffic)
            {
                smartFox.AddLogListener(LogLevel.DEBUG, new EventListenerDelegate(LogListenerDebug));
                smartFox.AddLogListener(LogLevel.INFO, new EventListenerDelegate(LogListenerInfo));
                smartFox.AddLogListener(LogLevel.WARN, new EventListenerDelegate(LogListenerWarn));
                smartFox.AddLogListener(LogLevel.ERROR, new EventListenerDelegate(LogListenerError));
            }
            RegisterSmartFoxEvent();
        }
    }

    void RegisterSmartFoxEvent()
    {
        if (!eventRegistered)
        {
            eventRegistered = true;
            // Each handler is one step of the chain: connect, login, UDP, lobby, then game room.
            smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
            smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            smartFox.AddEventListener(SFSEvent.LOGIN, OnLogin);
            smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
            smartFox.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
            smartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnJoinRoomError);
            smartFox.AddEventListener(SFSEvent.UDP_INIT, OnUdpInit);
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
            smartFox.AddEventListener(SFSEvent.PING_PONG, OnPingPongResponse);
            Debug.Log("Registering Event!");
        }
    }

    public void RemoveRemotePlayers()
    {
        multiplayerOpponent.IsAvailable = false;
    }

    /// <summary>
    /// Does nothing when no client exists. Resetting eventRegistered lets a later
    /// RegisterSmartFoxEvent add the handlers again.
    /// </summary>
    void UnRegisterSmartFoxEvent()
    {
        if (smartFox != null)
        {
            eventRegistered = false;
            smartFox.RemoveAllEventListeners();
        }
    }

    /// <summary>
    /// Creates and registers the client on first access. GetSmartFox, by contrast, returns null
    /// when no client exists.
    /// </summary>
    public SmartFox Connection
    {
        get
        {
            InitializeSmartFox();
            return smartFox;
        }
    }

    public SmartFox GetSmartFox
    {
        get
        {
            return smartFox;
        }
    }

    /// <summary>
    /// Connects as a public session, using whatever session mode CONST currently holds.
    /// </summary>
    public void Connect()
    {
        SmartfoxConnect(CONST.SESSION_MODE, false);
    }

    /// <summary>
    /// Calls Disconnect on the client but keeps both the reference and the handlers. If SmartFox
    /// reports CONNECTION_LOST, OnConnectionLost carries out the rest of the teardown.
    /// </summary>
    public void Disconnect()
    {
        SmartfoxDisconnect();
        UIManager.instance.UnlockInput(false);
        RemoveRemotePlayers();
    }

    #region Smartfox Connection
    /// <summary>
    /// Returns 0 when there is no client, no connection or no joined room, or when reading the
    /// count throws.
    /// </summary>
    public int UserCount()
    {
        int UsersCount = 0;
        if (smartFox != null && smartFox.IsConnected && smartFox.LastJoinedRoom != null)
        {
            try
            {
                UsersCount = smartFox.LastJoinedRoom.UserCount;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }
        return UsersCount;
    }

    /// <summary>
    /// Mode and privacy are stored first so that every later callback in the chain reads them. If
    /// the client is not connected and idle, a TCP connect starts. A connect already in progress is
    /// left alone. An existing connection with a joined room skips straight to InitiateMatchMaking,
    /// while a connection without a zone or room only logs.
    /// </summary>
    public void SmartfoxConnect(eNetworkMode aMode, bool aIsPrivate)
    {
        CONST.SESSION_MODE = aMode;
        m_isPrivate = aIsPrivate;
        InitializeSmartFox();

        Debug.Log("Session: " + smartFox.SessionToken + " IsConnected->" + smartFox.IsConnected + " IsConnecting->" + smartFox.IsConnecting + " IsJoining->" + smartFox.IsJoining + " serverName: " + serverName + " serverPort:" + serverPort);
        Debug.Log("IsPrivate " + aIsPrivate);
        if (!smartFox.IsConnected)
        {
            if (!smartFox.IsConnecting)
            {
                try
                {
                    smartFox.Connect(serverName, serverPort);
                    m_connection = eConnectionState.Connecting;
                }
                catch (Exception e)
                {
                    Debug.LogError("Smartfox connection error:" + e.Message);
                    // A synchronous connect failure is treated like a lost connection. Passing
                    // null makes OnConnectionLost report NO_REASON.
                    OnConnectionLost(null);
                }
            }
            else
            {
                Debug.Log("Already Connecting!");
            }
        }
        else
        {
            Debug.Log("SmartFox Connected!");
            if (smartFox.CurrentZone != null)
            {
                Debug.Log("CurrentZone: " + smartFox.CurrentZone);
                if (smartFox.LastJoinedRoom != null)
                {
                    Debug.Log("Last Joined room: " + smartFox.LastJoinedRoom.Name);
                    InitiateMatchMaking();
                }
                else
                {
                    Debug.Log("No Joined room!");
                }
            }
            else
            {
                Debug.Log("Empty Zone!");
            }
        }
    }

    /// <summary>
    /// If Disconnect throws, the client reference is dropped so the next connect creates a new
    /// client; the handlers are not removed in that case.
    /// </summary>
    void SmartfoxDisconnect()
    {
        try
        {
            if (smartFox != null)
            {
                smartFox.Disconnect();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("SmartfoxDisconnect::CRASH:" + e.Message);
            smartFox = null;
        }
    }
    #endregion

    /// <summary>
    /// Builds the host request. Privacy comes from the UI's host mode and the host id is the
    /// current profile name. The level scene name is looked up from multiplayerOpponent.LevelIndex
    /// and kept in m_levelToPlay for the load that follows the profile exchange. An index outside
    /// LevelDefinitions throws before anything is sent.
    /// </summary>
    void HostGame()
    {
        m_hostPrivate = MultiPlayerUIHandler.HOST_CONNECTION_MODE == eConnectionMode.Private;
        m_hostInfo = SkateboardPlayerProfileManager.Instance.GetCurrentProfile().ProfileName;
        m_levelToPlay = SkateboardGameDatabase.Instance.LevelDefinitions[multiplayerOpponent.LevelIndex].LevelSceneName;
        SkateboardPlayerProfileManager.Instance.GetCurrentProfile().CurrentMultiplayerLevelIndex = multiplayerOpponent.LevelIndex;
        ISFSObject obj = new SFSObject();
        obj.PutBool("private", m_hostPrivate);
        obj.PutUtfString("host_id", m_hostInfo);
        ExtensionRequest request = new ExtensionRequest(SERVER_COMMAND_HOST, obj);
        smartFox.Send(request);
    }

    /// <summary>
    /// Builds the guest request from the UI's privacy mode and host name, so a private join names
    /// the host whose game it wants.
    /// </summary>
    void JoinRoom()
    {
        m_isPrivate = MultiPlayerUIHandler.GUEST_CONNECTION_MODE == eConnectionMode.Private;
        m_privateHostId = MultiPlayerUIHandler.HOST_NAME;
        Debug.Log("Join Info: " + m_isPrivate + " Host Name: " + m_privateHostId);
        ISFSObject obj = new SFSObject();
        obj.PutBool("private", m_isPrivate);
        obj.PutUtfString("host_id", m_privateHostId);
        ExtensionRequest request = new ExtensionRequest(SERVER_COMMAND_JOIN, obj);
        smartFox.Send(request);
    }

    /// <summary>
    /// Any mode other than Server or Client sends nothing.
    /// </summary>
    void InitiateMatchMaking()
    {
        switch (CONST.SESSION_MODE)
        {
            case eNetworkMode.Server:
                HostGame();
                break;
            case eNetworkMode.Client:
                JoinRoom();
                break;
        }
    }

    /// <summary>
    /// Unlocks input, detaches the handlers and drops the client without disconnecting it. It then
    /// marks the state Disconnected, so game messages are ignored in both directions.
    /// </summary>
    public void ResetSmartFox()
    {
        UIManager.instance.UnlockInput(false);
        ShutDown();
        m_connection = eConnectionState.Disconnected;
        RemoveRemotePlayers();
        Debug.Log("ResetSmartFox......");
    }

    /// <summary>
    /// Relies on Unity's object truthiness, so an instance Unity has already destroyed counts as
    /// absent. After this, the next INSTANCE read creates a new manager.
    /// </summary>
    public static void Cleanup()
    {
        if (mInstance)
        {
            mInstance.ResetSmartFox();
            Destroy(mInstance.gameObject);
            mInstance = null;
            Debug.Log("Online Connection Cleaned up");
        }
    }

    protected static void OnNetworkConnected()
    {
        if (EventNetworkConnected != null)
        {
            EventNetworkConnected();
        }
    }

    /// <summary>
    /// Connection Response Callback
    /// </summary>
    /// <param name="evt"></param>
    public void OnConnection(BaseEvent evt)
    {
        // A missing success or error parameter defaults to false or an empty string. A failed
        // connection only logs and leaves m_connection at Connecting.
        bool success = false;
        if (evt.Params.Contains("success"))
        {
            success = (bool)evt.Params["success"];
        }
        string error = string.Empty;
        if (evt.Params.Contains("error"))
        {
            error = (string)evt.Params["error"];
        }
        Debug.Log("On Connection callback got: " + success + " (error : <" + error + ">)");
        if (success)
        {
            // Logs in to the configured zone with an empty user name and password. OnLogin
            // continues the chain.
            smartFox.Send(new LoginRequest(string.Empty, string.Empty, zone));
            OnNetworkConnected();
        }
    }

    protected static void OnNetworkDisconnected()
    {
        if (EventNetworkDisconnected != null)
        {
            EventNetworkDisconnected();
        }
    }

    protected void CallDisconnectedEvent(string reason)
    {
        if (mmDisconnectedEvent != null)
        {
            mmDisconnectedEvent(reason);
        }
    }

    /// <summary>
    /// Order of teardown: the handlers are removed and the client dropped first, so ProcessEvents
    /// stops dispatching. Then come the state, the subscribers, the input lock, the disconnect
    /// event with its reason, and finally the opponent's availability flag.
    /// </summary>
    private void OnConnectionLost(BaseEvent evt)
    {
        Debug.Log("OnConnectionLost");
        UnRegisterSmartFoxEvent();
        smartFox = null;
        m_connection = eConnectionState.Disconnected;
        OnNetworkDisconnected();
        UIManager.instance.ClearInputLock();
        if (evt != null && evt.Params != null && evt.Params.Contains("reason"))
        {
         CallDisconnectedEvent((string)evt.Params["reason"]);
        }
        else
        {
         CallDisconnectedEvent("NO_REASON");
        }
        RemoveRemotePlayers();
    }

    public void OnLogin(BaseEvent evt)
    {
        Debug.Log("Logged in as " + CONST.SESSION_MODE);
        // UDP is initialised on the same host and port; OnUdpInit continues once it completes.
        smartFox.InitUDP(serverName, serverPort);
    }

    public void OnLoginError(BaseEvent evt)
    {
        if (evt.Params.Contains("errorMessage"))
        {
            string errMsg = (string)evt.Params["errorMessage"];
            Debug.Log("JOnLoginError: " + (string)evt.Params["errorMessage"]);
        }
    }

    /// <summary>
    /// Sends a client to The Lobby only when it is not yet in any room; otherwise it just logs the
    /// current room name.
    /// </summary>
    public void OnUdpInit(BaseEvent evt)
    {
        if (smartFox.LastJoinedRoom == null)
        {
            Debug.Log(this.GetType() + "-> Joining in The Lobby");
            smartFox.Send(new JoinRoomRequest("The Lobby"));
        }
        else
        {
            Debug.Log(this.GetType() + "-> " + smartFox.LastJoinedRoom.Name);
        }
    }

    /// <summary>
    /// A game room decides the session mode. If the room name contains this user's name, this side
    /// becomes Server and resolves the level to load; otherwise it becomes Client. Either way the
    /// local profile is sent at once, which starts the exchange that ReceivePlayerInfos handles.
    /// Any non-game room is treated as the lobby.
    /// </summary>
    void OnJoinRoom(BaseEvent evt)
    {
        if ((smartFox != null) && (evt != null) && (evt.Params != null) && evt.Params.Contains("room"))
        {
            Room room = (Room)evt.Params["room"];
            if (room != null)
            {
                if (room.IsGame)
                {
                    if (room.Name.Contains(smartFox.MySelf.Name))
                    {
                        CONST.SESSION_MODE = eNetworkMode.Server;
                        m_levelToPlay = SkateboardGameDatabase.Instance.LevelDefinitions[multiplayerOpponent.LevelIndex].LevelSceneName;
                    }
                    else
                    {
                        CONST.SESSION_MODE = eNetworkMode.Client;
                    }
                    Debug.Log("Mode: " + CONST.SESSION_MODE + " room: " + room.Name);
                    SendPlayerInfos();
                }
                else
                {
                    if (SHOW_ACTIVITY)
                    {
                        InitiateMatchMaking();
                    }
                    Debug.Log("Joined to The Lobby as " + CONST.SESSION_MODE);
                }
            }
            else
            {
                Debug.LogError("Room is null!");
            }
        }
    }

    void OnJoinRoomError(BaseEvent evt)
    {
        if (evt.Params.Contains("errorMessage"))
        {
            Debug.Log("Join Room Failure: " + (string)evt.Params["errorMessage"]);
        }
    }

    /// <summary>
    /// Drops everything while Disconnected, and drops any message whose id equals this user's id,
    /// so only the opponent's data is acted on. Only userinfo and loadlevel are handled; other
    /// commands fall through. Any exception, including a bad cast or a missing field, is logged
    /// rather than thrown back into ProcessEvents.
    /// </summary>
    void OnExtensionResponse(BaseEvent evt)
    {
        try
        {
            if (m_connection == eConnectionState.Disconnected)
            {
                Debug.Log("There shouldn't be any data as I'm disconnected!");
                return;
            }
            if (evt.Params.Contains("cmd") && evt.Params.Contains("params"))
            {
                string cmd = (string)evt.Params["cmd"];
                ISFSObject dt = (SFSObject)evt.Params["params"];
                int otherPlayerId = dt.GetInt("id");
                if (smartFox == null || smartFox.MySelf == null || otherPlayerId == smartFox.MySelf.Id)
                {
                    return;
                }
                if (logNetworkTraffic)
                {
                    Debug.Log("OnExtensionResponse: " + cmd);
                }
                switch (cmd)
                {
                    case SERVER_RESPONSE_INFO:
                        ReceivePlayerInfos(dt);
                        break;
                    case SERVER_RESPONSE_LEVEL:
                        HandleLevelLoading(dt);
                        break;
                }
            }
            else
            {
                Debug.Log("There shouldn't be any data as I'm disconnected!");
            }
        }
        catch (Exception e)
        {
            Debug.Log("Exception handling response: " + e.Message + " >>> " + e.StackTrace);
        }
    }

    /// <summary>
    /// Stores the latest lag value SmartFox reports; the cast expects lagValue to be present as an
    /// int.
    /// </summary>
    void OnPingPongResponse(BaseEvent evt)
    {
        int lagVal = (int)evt.Params["lagValue"];
        masterServerPing = lagVal;
    }

    /// <summary>
    /// Serialises the Hashtable to JSON under payload, adds a reliability flag and maps the tag to
    /// a command name. Tags missing from the switch are sent with an empty command name. Nothing is
    /// sent when there is no client or the state is Disconnected.
    /// </summary>
    public void SendRemoteMessage(eMessageTag type, Hashtable data, bool isReliable)
    {
        if (smartFox != null && m_connection != eConnectionState.Disconnected)
        {
            ISFSObject dt = new SFSObject();
            dt.PutUtfString(PAYLOAD_STRING, MiniJsonExtensions.toJson(data));
            dt.PutBool("isReliable", isReliable);
            string cmdName = string.Empty;
            switch (type)
            {
                case eMessageTag.timer_update:
                    cmdName = SERVER_COMMAND_TIME;
                    break;
                case eMessageTag.disconnect_user:
                    cmdName = SERVER_COMMAND_DISCONNECT;
                    break;
                case eMessageTag.heartbeat:
                    cmdName = SERVER_COMMAND_HEARTBEAT;
                    break;
                case eMessageTag.transform_update:
                    cmdName = SERVER_COMMAND_SEND_TRANS;
                    break;
            }
            if (logNetworkTraffic)
            {
                if (lastFrameCount != Time.frameCount)
                {
                    frameCountTime = Time.time;
                }
            }
            ExtensionRequest request = new ExtensionRequest(cmdName, dt);
            smartFox.Send(request);
            lastFrameCount = Time.frameCount;
        }
    }

    /// <summary>
    /// Adds the configured match length, as a string, to the profile's serialized data.
    /// Hashtable.Add throws if that data already contains game_time. The receiver parses the value
    /// back with int.Parse.
    /// </summary>
    private void SendPlayerInfos()
    {
        Hashtable userInfos = SkateboardPlayerProfileManager.Instance.GetCurrentProfile().GetMMSerializedData();
        userInfos.Add("game_time", CONST.MM_GAME_TIME.ToString());
        ISFSObject dt = new SFSObject();
        dt.PutUtfString(PAYLOAD_STRING, MiniJsonExtensions.toJson(userInfos));
        ExtensionRequest request = new ExtensionRequest(SERVER_COMMAND_SENDINFO, dt);
        smartFox.Send(request);
    }

    /// <summary>
    /// Reads the opponent JSON from the response's data object. Each numeric field is expected as a
    /// string, so char_board "3" sets BoardIndex to 3. A non-string value becomes null and
    /// int.Parse throws; that skips all the remaining fields and is caught in OnExtensionResponse.
    /// </summary>
    void ReceivePlayerInfos(ISFSObject dt)
    {
        ISFSObject dataObj = dt.GetSFSObject("data");
        string json = dataObj.GetUtfString(PAYLOAD_STRING);
        Debug.Log(json);
        m_remoteUserData = MiniJsonExtensions.hashtableFromJson(json);
        if (m_remoteUserData.Contains("name"))
        {
            multiplayerOpponent.OpponentName = m_remoteUserData["name"] as string;
        }
        if (m_remoteUserData.Contains("char_profile_index"))
        {
            multiplayerOpponent.CharacterId = int.Parse(m_remoteUserData["char_profile_index"] as string);
        }
        if (m_remoteUserData.Contains("char_outfit"))
        {
            multiplayerOpponent.CharacterOutfit = int.Parse(m_remoteUserData["char_outfit"] as string);
        }
        if (m_remoteUserData.Contains("char_board"))
        {
            multiplayerOpponent.BoardIndex = int.Parse(m_remoteUserData["char_board"] as string);
        }
        if (m_remoteUserData.Contains("char_truck"))
        {
            multiplayerOpponent.TruckIndex = int.Parse(m_remoteUserData["char_truck"] as string);
        }
        if (m_remoteUserData.Contains("char_wheel"))
        {
            multiplayerOpponent.WheelIndex = int.Parse(m_remoteUserData["char_wheel"] as string);
        }
        if (m_remoteUserData.Contains("char_shoe"))
        {
            multiplayerOpponent.ShoeIndex = int.Parse(m_remoteUserData["char_shoe"] as string);
        }
        if (m_remoteUserData.Contains("level_index"))
        {
            multiplayerOpponent.LevelIndex = int.Parse(m_remoteUserData["level_index"] as string);
        }
        if (m_remoteUserData.Contains("game_time"))
        {
            multiplayerOpponent.GameTime = int.Parse(m_remoteUserData["game_time"] as string);
        }
        // The host answers the profile by ordering the level load and then loads the level itself
        // after a short delay. The guest only records the level index and waits for loadlevel.
        if (CONST.SESSION_MODE == eNetworkMode.Server)
        {
            SendLevelLoadingRequest();
            OnLoadMultiplayerLevel();
            StartCoroutine(LoadLevelAfterWhile(m_levelToPlay));
        }
        else
        {
            SkateboardPlayerProfileManager.Instance.GetCurrentProfile().CurrentMultiplayerLevelIndex = multiplayerOpponent.LevelIndex;
        }
    }

    private void SendLevelLoadingRequest()
    {
        ISFSObject dt = new SFSObject();
        dt.PutUtfString(PAYLOAD_STRING, m_levelToPlay);
        ExtensionRequest request = new ExtensionRequest(SERVER_COMMAND_LOADLEVEL, dt);
        smartFox.Send(request);
    }

    /// <summary>
    /// The load runs only on the first loadlevel message, because switching to Connected sends any
    /// repeat to the duplicate branch. When the current quality setting wants low-res scenes for
    /// this game mode, the level name from the host gets the low-res suffix, but only if the name
    /// does not already contain it.
    /// </summary>
    private void HandleLevelLoading(ISFSObject dt)
    {
        if (m_connection != eConnectionState.Connected)
        {
            m_connection = eConnectionState.Connected;
            if (CONST.SESSION_MODE == eNetworkMode.Client)
            {
                Debug.Log(CONST.SESSION_MODE + " room: " + smartFox.LastJoinedRoom.Name);
                ISFSObject dataObj = dt.GetSFSObject("data");
                string levelName = dataObj.GetUtfString(PAYLOAD_STRING);
                if ((SkateboardQualitySettings.Instance.GetCurrentQuality().LowResScenes.GetValue(CONST.GAME_MODE)) && (!levelName.Contains(LevelGraphics.LOWRES_NAME_SUFFIX)))
                {
                    levelName += LevelGraphics.LOWRES_NAME_SUFFIX;
                }
                OnLoadMultiplayerLevel();
                StartCoroutine(LoadLevelByName(levelName));
            }
            else
            {
                Debug.Log("It should get call only for Client not for Server!");
            }
        }
        else
        {
            Debug.Log("Loading Bug due to dupe message token!");
        }
    }

    /// <summary>
    /// Host-side load. After half a second it marks the state Connected, hides the popup and
    /// removes all SmartFox handlers, so this manager handles no further callbacks, including
    /// connection loss. It then applies the same low-res suffix rule as HandleLevelLoading.
    /// </summary>
    private IEnumerator LoadLevelAfterWhile(string levelName)
    {
        yield return new WaitForSeconds(.5f);
        m_connection = eConnectionState.Connected;
        PopUpController.GetInstance().HidePopup();
        UnRegisterSmartFoxEvent();
        Debug.Log(CONST.SESSION_MODE + " room: " +smartFox.LastJoinedRoom.Name);
        if ((SkateboardQualitySettings.Instance.GetCurrentQuality().LowResScenes.GetValue(CONST.GAME_MODE)) && (!levelName.Contains(LevelGraphics.LOWRES_NAME_SUFFIX)))
        {
            levelName += LevelGraphics.LOWRES_NAME_SUFFIX;
        }
        StartCoroutine(LoadLevelByName(levelName));
    }
}
