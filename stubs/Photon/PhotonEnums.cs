// Stand-in for PUN classic's enums PhotonTargets, DisconnectCause and ClientState (same names and values as
// the library's public API). The other PUN enums (ConnectionState, ServerConnection, LobbyType...) are in src/.

/// <summary>Who executes an RPC. Buffered targets are also kept for players who join later.</summary>
public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}

/// <summary>Why a connection failed or was lost (the values are the client's status codes).</summary>
public enum DisconnectCause
{
    ExceptionOnConnect = 1023,
    SecurityExceptionOnConnect = 1022,
    TimeoutDisconnect = 1040,
    InternalReceiveException = 1039,
    DisconnectByServer = 1041,
    DisconnectByServerUserLimit = 1042,
    DisconnectByServerLogic = 1043,
    Exception = 1026,
    InvalidRegion = 32756,
    MaxCcuReached = 32757,
    InvalidAuthentication = 32767,
    AuthenticationTicketExpired = 32753
}

/// <summary>Detailed state of the client's workflow (NetworkingPeer.State).</summary>
public enum ClientState
{
    Uninitialized,
    PeerCreated,
    Queued,
    Authenticated,
    JoinedLobby,
    DisconnectingFromMasterserver,
    ConnectingToGameserver,
    ConnectedToGameserver,
    Joining,
    Joined,
    Leaving,
    DisconnectingFromGameserver,
    ConnectingToMasterserver,
    QueuedComingFromGameserver,
    Disconnecting,
    Disconnected,
    ConnectedToMaster,
    ConnectingToNameServer,
    ConnectedToNameServer,
    DisconnectingFromNameServer,
    Authenticating
}
