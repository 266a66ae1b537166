/*
 * Keeps a two-player match in step over a SmartFox connection. Other code sets LocalState, and
 * each frame Update runs that state's handler and then SyncStates, which sends the local state to
 * the server once it has held for half a second. SyncStates also reacts when the opponent's state
 * reaches quitgame; that state arrives in "state" extension responses and is stored in
 * MultiplayerState. Heartbeat, state and transform responses refresh the time of the last remote
 * message, and a repeating check started in Start treats the opponent as gone when that time grows
 * too old. Transform payloads leave through SendPlayerUpdate and arrive at remotePlayer, while
 * time responses are passed to TimeManager.
 */
using UnityEngine;
using System;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Core;

public class MultiplayerController : MonoBehaviour
{
    public static MMResult MM_GAME_RESULT = MMResult.NoResult;

    public static MultiplayerController INSTANCE;

    /// <summary>
    /// Seconds a new local state must stay unchanged before SyncStates sends it.
    /// </summary>
    const float LOCAL_STATE_SEND_DELTA = 0.5f;
    /// <summary>
    /// Seconds with no remote message before the opponent counts as gone: this limit applies until
    /// UpdatePlaying first runs, and the next one applies after that.
    /// </summary>
    const float MAX_TRACKING_TIME_INTRO = 30;
    const float MAX_TRACKING_TIME_PLAYING = 10;
    public SkatingMMPlayer remotePlayer;

    public static long opponentScore = 0;
    public static int opponentLandedTricks = 0;

    /// <summary>
    /// States are sent and received as plain ints through casts, so this numbering must match the
    /// numbering used by the other side.
    /// </summary>
    public enum eMultiplayerState
    {
        none = -1,
        connecting = 0,
        intro = 1,
        introskip = 2,
        playing = 3,
        endgame = 4,
        quitgame = 5,

        qty = 6,
    }
        
    /// <summary>
    /// m_multiplayerState holds the opponent's state as the server last reported it, and
    /// m_localState holds this client's state. m_lastSentState keeps the same local state from
    /// being sent twice.
    /// </summary>
    static eMultiplayerState m_multiplayerState = eMultiplayerState.none;
    static eMultiplayerState m_localState = eMultiplayerState.none;
    eMultiplayerState m_lastSentState = eMultiplayerState.none;

    public static eMultiplayerState MultiplayerState
    {
        get { return m_multiplayerState; }
        set
        {
            Debug.Log("MultiplayerState=" + value);
            m_multiplayerState = value;
        }
    }

    public static eMultiplayerState LocalState
    {
        get { return m_localState; }
        set
        {
            // The change time is stamped only on a real change, so assigning the same value again
            // does not restart the send delay.
            if (m_localState != value)
            {
                Debug.Log("LocalState=" + value);
                m_localState = value;
                m_localStateChangeTime = Time.unscaledTime;
            }
        }
    }

    SmartFox smartFox;

    static float m_localStateChangeTime;
    float m_lastRemoteResponse;
    /// <summary>
    /// UpdatePlaying lowers this to the playing limit, and no shown code raises it again.
    /// </summary>
    float m_maxWaitedTime = MAX_TRACKING_TIME_INTRO;
    /// <summary>
    /// The first sanity check runs 10 seconds after Start, and later checks run every 10 seconds.
    /// </summary>
    float m_onlineMMCheckDelay = 10.0f;
    float m_onlineMMCheckInter = 10.0f;


    public static event Action OnConnectionLost;
    public static event Action OnOpponentDisconnect;

    /// <summary>
    /// This object is reused for every transform send, and SendPlayerUpdate swaps its payload.
    /// </summary>
    private ISFSObject syncData = new SFSObject();

    void Awake()
    {
        INSTANCE = this;
        gameObject.name = this.GetType().ToString();
    }

    void Start()
    {
        var timeMngerGameObject = new GameObject("NtTimer");
        TimeManager tManager = timeMngerGameObject.AddComponent(typeof(TimeManager)) as TimeManager;
        tManager.Init();
        StartTracking();
    }

    void OnEnable()
    {
        smartFox = SmartFoxConnection.Connection;
        RegisterSmartFoxEvent();
    }

    void OnDisable()
    {
        // RemoveAllEventListeners clears every listener on the shared connection object, not only
        // the two added in OnEnable.
        if (smartFox != null)
        {
            smartFox.RemoveAllEventListeners();
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateState();
    }

    void UpdateState()
    {
        switch (LocalState)
        {
            case eMultiplayerState.connecting:
                UpdateConnecting();
                break;
            case eMultiplayerState.intro:
                UpdateIntro();
                break;
            case eMultiplayerState.introskip:
                UpdateIntroSkip();
                break;
            case eMultiplayerState.playing:
                UpdatePlaying();
                break;
            case eMultiplayerState.endgame:
                UpdateEndGame();
                break;
            case eMultiplayerState.quitgame:
                UpdateQuitGame();
                break;
        }        
        // Runs after the handler, so a state change made inside a handler is considered in the
        // same frame.
        SyncStates();
    }

    void SyncStates()
    {
        if (LocalState != MultiplayerState)
        {
            // Example: LocalState becomes playing at t=12.0, so the first frame after t=12.5 sends
            // it and records it. Later frames skip it because m_lastSentState already matches. If
            // the state changes again before t=12.5, the setter restarts the wait and the earlier
            // state is never sent. Nothing is sent while the opponent already reports the same
            // state.
            if (m_lastSentState != LocalState && Time.unscaledTime > m_localStateChangeTime + LOCAL_STATE_SEND_DELTA)
            {
                m_localStateChangeTime = Time.unscaledTime;
                SendLocalState();
            }

            // While the opponent reports quitgame and the local state differs, this runs every
            // frame: it raises the disconnect event if anyone subscribes, and otherwise reloads
            // the multiplayer scene.
            if (MultiplayerState == eMultiplayerState.quitgame)
            {
                if (OnOpponentDisconnect != null)
                {
                    Debug.Log("disconectEvent ->");
                    OnOpponentDisconnect();
                }
                else
                {
                    RRPlugin.RRApplication.LoadScene(CONST.MULTI_PLAYER);
                }
            }
        }
    }

    void UpdateConnecting()
    {

    }

    void UpdateIntro()
    {
        // The local state is not changed here, so StartGame is called on every frame while the
        // opponent stays in introskip and this client stays in intro.
        if (MultiplayerState == eMultiplayerState.introskip)
        {
            Debug.Log("opponentSkipIntro");
            //Skip
            GameIntroHandler gameintrohandler = (GameIntroHandler)GameObject.FindObjectOfType(typeof(GameIntroHandler));
            if (gameintrohandler)
            {
                gameintrohandler.StartGame();
            }
        }
    }

    void UpdateIntroSkip()
    {
    }

    void UpdatePlaying()
    {
        m_maxWaitedTime = MAX_TRACKING_TIME_PLAYING;
    }

    void UpdateEndGame()
    {
        // Refreshing the time every frame keeps the sanity check from timing out after the match
        // has ended or been quit.
        m_lastRemoteResponse = Time.unscaledTime;
    }

    void UpdateQuitGame()
    {
        m_lastRemoteResponse = Time.unscaledTime;
    }

    void StartTracking()
    {
        InvokeRepeating("SanityCheckforOnlineMM", m_onlineMMCheckDelay, m_onlineMMCheckInter);
    }

    void CancelTracking()
    {
        CancelInvoke("SanityCheckforOnlineMM");
    }

    void SanityCheckforOnlineMM()
    {
        // Example: the last message arrived at t=40 and the check runs at t=55 while playing, so
        // the wait is 15, which exceeds 10 and leads to quitgame.
        float waitTime = Time.unscaledTime - m_lastRemoteResponse;
        Debug.Log("SanityCheckforOnlineMM ->" + (waitTime));

        if (waitTime > m_maxWaitedTime)
        {
            MultiplayerState = eMultiplayerState.quitgame;

            if (OnOpponentDisconnect != null)
            {
                Debug.Log("disconectEvent ->");
                OnOpponentDisconnect();
            }
        }
    }

    void RegisterSmartFoxEvent()
    {
        smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnSmartfoxConnectionLost);
        smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
    }

    void OnSmartfoxConnectionLost(BaseEvent evt)
    {
        Debug.Log("GC:OnConnectionLost");
        MultiplayerState = eMultiplayerState.quitgame;

        if (OnConnectionLost != null)
        {
            OnConnectionLost();
        }
    }

    void OnExtensionResponse(BaseEvent evt)
    {
        try
        {
            string cmd = (string)evt.Params["cmd"];
            ISFSObject dt = (SFSObject)evt.Params["params"];
            // Every command's params are read for an id before dispatch, and messages whose id is
            // this client's own user id are dropped as echoes.
            int id = dt.GetInt("id");

            if (smartFox != null && smartFox.IsConnected)
            {
                if (id == smartFox.MySelf.Id)
                {
                    return;
                }
                if (cmd == "heartbeat")
                {
                    HandleServerHeartbeat(dt);
                }
                else if (cmd == "transform")
                {
                    HandleServerTransform(dt);
                }
                else if (cmd == "time")
                {
                    HandleServerTime(dt);
                }
                else if (cmd == "state")
                {
                    HandleServerState(dt);
                }
            }
        }
        catch (Exception e)
        {
            // Any failure while reading or handling a message is logged and swallowed, so one bad
            // message does not break later ones.
            Debug.Log("Exception handling response: " + e.Message + " >>> " + e.StackTrace);
        }
    }

    void HandleServerState(ISFSObject dt)
    {
        m_lastRemoteResponse = Time.unscaledTime;

        var dataobj = dt.GetSFSObject("data");
        if (dataobj != null && dataobj.ContainsKey("state"))
        {
            // The received int is cast straight to the enum and stored only when it differs from
            // the current opponent state.
            eMultiplayerState state = (eMultiplayerState)dataobj.GetInt("state");
            if (state != MultiplayerState)
            {
                MultiplayerState = state;
            }
        }
        else
        {
            Debug.Log("data=" + dataobj);
            Debug.LogError("dt does not contain key state");
        }
    }

    void HandleServerHeartbeat(ISFSObject dt)
    {
        m_lastRemoteResponse = Time.unscaledTime;
    }

    void HandleServerTransform(ISFSObject dt)
    {
        m_lastRemoteResponse = Time.unscaledTime;

        // The payload string is handed to remotePlayer as received.
        ISFSObject data = dt.GetSFSObject("snapshot");
        string basicobj = data.GetUtfString("payload");
        remotePlayer.ReceiveMessageStr(basicobj);
    }

    public void SendPlayerUpdate(string serializedString)
    {
        if (syncData.ContainsKey("payload"))
        {
            // Removing the old value first leaves the reused object carrying only the newest
            // payload.
            syncData.RemoveElement("payload");
        }

        syncData.PutUtfString("payload", serializedString);
        ExtensionRequest request = new ExtensionRequest("sendTransform", syncData);
        smartFox.Send(request);
    }

    void SendLocalState()
    {
        Debug.Log("SendLocalState:" + LocalState);
        ISFSObject package = new SFSObject();
        package.PutInt("state", (int)LocalState);
        ExtensionRequest request = new ExtensionRequest("sendState", package);
        smartFox.Send(request);
        // Recording the state after sending is what keeps SyncStates from sending it again.
        m_lastSentState = LocalState;
    }

    public void TimeSyncRequest()
    {
        ExtensionRequest request = new ExtensionRequest("getTime", new SFSObject());
        smartFox.Send(request);
    }

    void HandleServerTime(ISFSObject dt)
    {
        // Time responses do not refresh m_lastRemoteResponse, so they never count as signs that
        // the opponent is alive.
        long time = dt.GetLong("t");
        TimeManager.Instance.Synchronize(Convert.ToDouble(time));
    }
}
