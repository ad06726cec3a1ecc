/*
 * Keeps one persistent object that connects the game to Photon, either the cloud or a LAN server,
 * and keeps retrying while disconnected. Awake enforces a single instance, restores a saved player
 * name keyed by device and runtime, and derives a numeric id from it; the object then survives
 * scene loads. On entering the main menu, and every two seconds while disconnected, Connect
 * chooses LAN or cloud mode. The Photon callbacks mostly log, offer a game reconnect after
 * connecting, after a room list update or after a drop in the main game, and pass failures to the
 * multiplayer menu.
 */
using UnityEngine;

using System;
using System.Net.Sockets;
using System.Text;

public class NetworkConnect : Photon.MonoBehaviour {
    public const string Version = "0.0.5";
    public int localUid;
    
    DateTime lastUpdate;
    /// <summary>
    /// Set by the first Awake; later copies destroy themselves, so only this one reacts to
    /// callbacks and scene loads.
    /// </summary>
    static NetworkConnect instance;
    
    public static NetworkConnect Instance {
        get{
           return instance;
        }
    }
    
    void Awake () {
        if(instance != null){
            DestroyImmediate (gameObject);
            return;
        }
        
        instance = this;
        
        
        // The suffixes keep the editor and web player from sharing a saved name with other
        // platforms on the same device.
        String id = SystemInfo.deviceUniqueIdentifier;
        if(Application.isEditor){
            id += "_isEditor";
        }else if(Application.isWebPlayer ) {
            id += "_isWebPlayer";
        }
        string name = PlayerPrefs.GetString( id );
        if(!string.IsNullOrEmpty(name)){
            PhotonNetwork.player.name = name;
        }
        
        if (LocalNetwork.IsLocalMode()) {
            GA.SettingsGA.DelayQuitToSendData = false; // DO NOT delay quit while sending analytics in LAN mode
        }

        // Computed after the saved name is applied, so the id matches the name other code sees.
        SetLocalUid(PhotonNetwork.player.name);

        DontDestroyOnLoad(gameObject);
    }
    
    
    void Start(){
        // Runs the scene-load logic for the first scene, which gets no OnLevelWasLoaded call; the
        // number is only logged.
        OnLevelWasLoaded(3);
        
        GA.API.Design.NewEvent("game:opened");
    }
    
    void Update(){
        // retry connection if it fails
        if(PhotonNetwork.connectionState==ConnectionState.Disconnected && DateTime.Now>lastUpdate){
            lastUpdate = System.DateTime.Now + new System.TimeSpan( 0, 0, 0, 2);
            bool connecting = Connect();
            Debug.Log("ConnectToBestCloudServer "+connecting+ " "+PhotonNetwork.Server);
        }
    }


    void OnLevelWasLoaded (int level) {
        Debug.Log("OnLevelWasLoaded " + level + " " + Application.loadedLevelName + " " + PhotonNetwork.connectionState);
        if (Application.loadedLevelName == LevelNames.MainMenu.ToString()) {
            PhotonNetwork.offlineMode = false;
            // Avoids starting a second connection while one is open or in progress.
            if(PhotonNetwork.connectionState != ConnectionState.Connected && PhotonNetwork.connectionState != ConnectionState.Connecting) {
                bool connecting = Connect();
                Debug.Log("ConnectToBestCloudServer " + connecting + " " + PhotonNetwork.Server);
            }else{
                Debug.Log("Not connecting because state " + PhotonNetwork.connectionState);
            }
        }else{
            Debug.Log(" "+Application.loadedLevelName);
        }
    }

    void OnApplicationQuit() {
        Debug.Log("OnApplicationQuit");
    }

    public bool Connect() {

        if (LocalNetwork.IsLocalMode()) {			
            Debug.Log("LAN network mode");
            return LocalNetwork.Connect();
        } else {
            Debug.Log("Cloud network mode");
            return PhotonNetwork.ConnectUsingSettings(Version);
        }
    }

    public void SetLocalUid(string playerName) {
        localUid = GetUid(playerName);
    }

    public static int GetUid(string playerName) {
        // Platform, device id and name together, so the same name on another device or platform
        // yields a different id.
        string temp = Application.platform + SystemInfo.deviceUniqueIdentifier + playerName;
        // Not string.GetHashCode: that differs in every .NET process, and the id must hold across runs (rejoin).
        int uid = 0;
        foreach (char c in temp) {
            // Polynomial hash; int overflow wraps in C#'s default unchecked context. For the
            // string "ab": 0*31+97 = 97, then 97*31+98 = 3105.
            uid = uid * 31 + c;
        }
        return uid;
    }
    
	public static int GetMaxPlayers() {
		int players = 1;

		Room r = PhotonNetwork.room;
		if(PhotonNetwork.offlineMode) {			
			RoomSettingsComponent settings = SingletonMonoBehaviour<RoomSettingsComponent>.Instance;			
			// Offline counts this player plus the AIs, e.g. 3 AIs give 4.
			players = 1 + settings.numberOfAis;
		} else if(r != null){
			RoomSettingsComponent settings = SingletonMonoBehaviour<RoomSettingsComponent>.Instance;			
			players = r.maxPlayers + settings.numberOfAis;
		} else {
			Debug.LogError("No room or offlinemode, don't know maxPlayers :s");
			// -1 tells callers the count is unknown.
			players = -1;
		}
		
		return players;
	}

    public void OnConnectedToMaster() {
        Debug.Log("OnConnectedToMaster " + PhotonNetwork.lobby + " ");
    }

    public void OnConnectedToPhoton() {
        Debug.Log("OnConnectedToMaster " + PhotonNetwork.lobby + " ");
        if (PhotonNetwork.offlineMode) {
            Debug.Log("offlineMode " + PhotonNetwork.connected + " " + PhotonNetwork.networkingPeer.State);
        } else {
            Debug.Log("OnConnectedToPhoton room saved? " + PlayerPrefs.GetString(string.Empty));

            PhotonNetwork.autoCleanUpPlayerObjects = false;
            if (ReconnectGame.CanShowReconnect()) {
                ReconnectGame.ShowReconnectGameWhenReady();
            }
        }
    }

    public void OnConnectionFail() {
        Debug.Log("OnConnectionFail");
        if (Application.loadedLevelName == LevelNames.MainMenu.ToString()) {			
            GuiLocator.Instance.GuiMultiplayerMenu.HandleConnectionFail();
        }
    }

    public void OnDisconnectedFromPhoton() {
        Debug.Log("OnDisconnectedFromPhoton " + Application.loadedLevelName + " " + PhotonNetwork.player + " " + PhotonNetwork.room);
        // Offers a reconnect only in the main game and only while this object carries no
        // ReconnectGame component yet.
        if (Application.loadedLevelName == LevelNames.MainGame.ToString() && gameObject.GetComponent<ReconnectGame>() == null) {
            ReconnectGame.ShowReconnectGameWhenReady();
        }
    }

    /// <summary>Callback when a new room has been created just now.</summary>
    /// <remarks>This callback is only executed on creation of a room, not when joining one.</remarks>
    public void OnCreatedRoom() {
    }

    /// <summary>Callback when a room has been joined just now.</summary>
    public void OnJoinedRoom() {
    }

    /// <summary>Callback when we (actively) left a room.</summary>
    public void OnLeftRoom() {
    }

    public void OnReceivedRoomListUpdate() {
        if (ReconnectGame.CanShowReconnect()) {
            ReconnectGame.ShowReconnectGameWhenReady();
        }
    }

    public void OnFailedToConnectToPhoton() {
        Debug.Log("OnFailedToConnectToPhoton");
    }

    public void OnFailedToConnectToPhoton(object parameters) {
        Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters + " ServerAddress: " + PhotonNetwork.networkingPeer.ServerAddress);
    }

    public void OnPhotonInstantiate(PhotonMessageInfo info) {
        Debug.Log("OnPhotonInstantiate " + info.sender);
    }

    public void OnPhotonPlayerConnected(PhotonPlayer player) {
        Debug.Log("OnPhotonPlayerConnected: " + player + " " + player.ID); 
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer player) {
    }

}
