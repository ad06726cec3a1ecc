// Stand-in for PUN classic's NetworkingPeer (the client's connection state) and PhotonHandler (the
// "PhotonMono" object that notices the application quitting). No transport exists yet: connecting fails
// and is reported; offline mode needs none.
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

    /// <summary>
    /// Starts a connection to a Photon server. There is no transport yet (a later issue adds the local
    /// server), so the attempt fails at once: OnFailedToConnectToPhoton(ExceptionOnConnect), back to
    /// Disconnected, false.
    /// </summary>
    internal bool Connect(string address, ServerConnection server)
    {
        if (address != null)
        {
            ServerAddress = address;
        }
        Server = server;
        Connection = ConnectionState.Connecting;
        State = server == ServerConnection.NameServer ? ClientState.ConnectingToNameServer : ClientState.ConnectingToMasterserver;
        FailConnect(DisconnectCause.ExceptionOnConnect);
        return false;
    }

    private void FailConnect(DisconnectCause cause)
    {
        Connection = ConnectionState.Disconnected;
        State = ClientState.Disconnected;
        InsideLobby = false;
        PhotonNetwork.SendMonoMessage("OnFailedToConnectToPhoton", cause);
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

    private void OnApplicationQuit()
    {
        AppQuits = true;
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
    }
}
