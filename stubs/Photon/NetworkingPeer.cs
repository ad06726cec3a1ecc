// Stand-in for PUN classic's NetworkingPeer (the client's connection state and its transport to the local
// server stand-in) and PhotonHandler (the "PhotonMono" object: handles incoming messages each frame and
// notices the application quitting). While online (connected, or a connection sought: the game's retry timers
// run on real time), frames are paced to real time (the other players and the server run in real time; a
// simulated second is then a real one).
using UnityEngine;

public class NetworkingPeer
{
    private string serverAddress = string.Empty;
    private ClientState state = ClientState.PeerCreated;
    internal ConnectionState Connection = ConnectionState.Disconnected;
    internal ServerConnection Server = ServerConnection.MasterServer;
    internal bool InsideLobby;
    internal int ResentReliableCommands;

    /// <summary>The address of the last connection attempt ("host:port").</summary>
    public string ServerAddress
    {
        get { return serverAddress; }
        internal set { serverAddress = value ?? string.Empty; }
    }

    public ClientState State
    {
        get { return state; }
        internal set { state = value; }
    }

    /// <summary>Destroys every object made by PhotonNetwork.Instantiate/InstantiateSceneObject and forgets their views.</summary>
    public void DestroyAll(bool localOnly)
    {
        PhotonNetwork.DestroyAllInstantiated(localOnly);
    }

    /// <summary>The connection to the server while connecting or connected (null offline and disconnected).</summary>
    internal PhotonTransport Transport;

    /// <summary>The game version given to ConnectUsingSettings/ConnectToMaster: rooms are listed per version.</summary>
    internal string GameVersion = string.Empty;

    /// <summary>
    /// Starts connecting to the server at host:port on a background thread and returns true; the result
    /// comes as a message handled on the main thread (PhotonNetwork.DispatchIncoming).
    /// </summary>
    internal bool Connect(string host, int port, ServerConnection server, string version)
    {
        ServerAddress = host + ":" + port;
        Server = server;
        GameVersion = version ?? string.Empty;
        Connection = ConnectionState.Connecting;
        State = ClientState.ConnectingToMasterserver;
        if (string.IsNullOrEmpty(host))
        {
            FailConnect(DisconnectCause.ExceptionOnConnect);
            return false;
        }
        Transport = new PhotonTransport(host, port);
        Transport.Start();
        return true;
    }

    internal void Send(System.Text.Json.Nodes.JsonObject message)
    {
        if (Transport != null && Connection == ConnectionState.Connected)
        {
            Transport.Send(message);
        }
    }

    internal void CloseTransport()
    {
        if (Transport != null)
        {
            Transport.Close();
            Transport = null;
        }
    }

    /// <summary>The server could not be reached: OnFailedToConnectToPhoton(cause), then OnDisconnectedFromPhoton, as PUN.</summary>
    internal void FailConnect(DisconnectCause cause)
    {
        CloseTransport();
        Connection = ConnectionState.Disconnected;
        State = ClientState.Disconnected;
        InsideLobby = false;
        PhotonNetwork.SendMonoMessage("OnFailedToConnectToPhoton", cause);
        PhotonNetwork.SendMonoMessage("OnDisconnectedFromPhoton");
    }
}

public class PhotonHandler : MonoBehaviour
{
    /// <summary>Set when the application quits, so code can tell a quit from a lost connection.</summary>
    public static bool AppQuits;

    private static PhotonHandler instance;

    /// <summary>Creates the handler object on first network use (never before the game's own objects exist).</summary>
    internal static void Ensure()
    {
        if (instance != null)
        {
            return;
        }
        GameObject handlerObject = new GameObject("PhotonMono");
        DontDestroyOnLoad(handlerObject);
        instance = handlerObject.AddComponent<PhotonHandler>();
    }

    private readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
    private double lastFrame;

    private void Update()
    {
        PhotonNetwork.DispatchIncoming();
        if (!PhotonNetwork.offlineMode)
        {
            double wait = lastFrame + EngineHost.FrameTime - clock.Elapsed.TotalSeconds;
            if (wait > 0)
            {
                System.Threading.Thread.Sleep((int)(wait * 1000));
            }
        }
        lastFrame = clock.Elapsed.TotalSeconds;
    }

    private void OnApplicationQuit()
    {
        AppQuits = true;
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
    }
}
