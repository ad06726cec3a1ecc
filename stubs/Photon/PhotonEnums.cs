// Stand-in for PUN classic's enums PhotonTargets, DisconnectCause and ClientState: the members the game and the
// stand-ins use, with the library's names (DisconnectCause with its values; PhotonTargets goes to the server by
// name). The other PUN enums (ConnectionState, ServerConnection, LobbyType...) are in src/.

/// <summary>Who executes an RPC. Buffered targets are also kept for players who join later.</summary>
public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    AllViaServer,
    AllBufferedViaServer
}

/// <summary>Why a connection failed or was lost (the values are the client's status codes).</summary>
public enum DisconnectCause
{
    ExceptionOnConnect = 1023,
    DisconnectByServer = 1041
}

/// <summary>Detailed state of the client's workflow (NetworkingPeer.State).</summary>
public enum ClientState
{
    PeerCreated,
    Authenticated,
    JoinedLobby,
    ConnectingToGameserver,
    Joining,
    Joined,
    Leaving,
    ConnectingToMasterserver,
    Disconnected,
    ConnectedToMaster,
    Authenticating
}
