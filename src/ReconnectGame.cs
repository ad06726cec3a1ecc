/*
 * Rejoins a saved game room and offers that rejoin from the main menu, using the room name stored
 * in the "LastRoom" player preference. ShowReconnectGameWhenReady waits until the client is
 * connected and in the lobby, looks the room up, and adds a ReconnectGame component to the
 * NetworkConnect object, either directly or once the player accepts a modal. That component
 * survives scene loads, checks the connection once per second and then joins the room. ReadyGame
 * later runs TakeOwnership, which hands this client's player and owned objects back to it and
 * removes the component. A failed join or an empty room name clears the preference and removes the
 * component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ReconnectController
{
    /// <summary>
    /// Set to true by ReconnectToGame just before the join attempt; nothing here sets it back.
    /// </summary>
    public static bool hasReconnected = false;
}

public class ReconnectGame : MonoBehaviour
{
    Action onConnectCallback;
    /// <summary>
    /// Static, so a reference found once is reused by the static checks and by later instances.
    /// </summary>
    static NetworkConnect networkConnect;

    private void Awake()
    {
        Debug.Log(" ReconnectGame.Awake");

        // Kept across scene loads, so the polling in Start keeps running.
        DontDestroyOnLoad(this);

        networkConnect = GetComponentInChildren<NetworkConnect>();

        if (SingletonMonoBehaviour<EventManager>.Present)
        {
            // Drops every event subscription before the reconnect begins.
            EventManager.Instance.ClearAllSubscribers();
        }

        // Outside the main game scene, networked objects and player containers are destroyed and
        // the main menu is loaded. Inside it, the check runs once for its side effect of
        // reconnecting when disconnected.
        if (Application.loadedLevelName != LevelNames.MainGame.ToString())
        {
            CleanupAndGoToMenu();
        }
        else
        {
            CheckAllBeforReconnect();
        }
    }

    /// <summary>
    /// Polls once per real-time second until every connection condition holds, then joins the saved
    /// room once and stops.
    /// </summary>
    IEnumerator Start()
    {
        while (true)
        {
            if (CheckAllBeforReconnect())
            {
                ReconnectToGame();
                yield break;
            }

            yield return StartCoroutine(MonoBehaviourExtension.WaitInRealTime(this, 1.0f));
        }
    }

    private void Update()
    {
    }

    /// <summary>
    /// Each time the main menu loads while this component exists, the rejoin offer is scheduled
    /// again.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        if (Application.loadedLevelName == LevelNames.MainMenu.ToString())
        {
            ShowReconnectGameWhenReady();
        }
    }

    static void CleanupAndGoToMenu()
    {
        PhotonNetwork.networkingPeer.DestroyAll(true);

        if (SingletonMonoBehaviour<NetworkRoom>.Present)
        {
            PlayerContainer[] allPlayers = SingletonMonoBehaviour<NetworkRoom>.Instance.allPlayers;

            foreach (PlayerContainer playerContainer in allPlayers)
            {
                Destroy(playerContainer);
            }
        }

        // Restores normal time before the menu is loaded.
        Time.timeScale = 1.0F;
        LoadingController.Instance.LoadLevel(LevelNames.MainMenu, true, true, 1);
    }

    /// <summary>
    /// Returns true only when the KillAll or LoadingLevel scene is not loaded, the app is not
    /// quitting, a NetworkConnect exists, the connection is Connected, the client is in the lobby
    /// and it is not on a game server. When fully disconnected, it also starts a new connection and
    /// returns false, so a later poll or callback sees the result.
    /// </summary>
    static bool CheckAllBeforReconnect()
    {
        if (Application.loadedLevelName == LevelNames.KillAll.ToString() ||
            Application.loadedLevelName == LevelNames.LoadingLevel.ToString())
        {
            return false;
        }

        if (PhotonHandler.AppQuits)
        {
            Debug.Log("PhotonHandler.AppQuits");
            return false;
        }

        if (networkConnect == null)
        {
            networkConnect = FindObjectOfType<NetworkConnect>();

            if (networkConnect == null)
            {
                Debug.Log("no networkConnect");
                return false;
            }
        }

        if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
        {
            Debug.Log(" CheckAllBeforReconnect ConnectToBestCloudServer");
            networkConnect.Connect();
            return false;
        }

        if (PhotonNetwork.connectionState != ConnectionState.Connected)
        {
            Debug.Log(" CheckAllBeforReconnect " + PhotonNetwork.connectionState);
            return false;
        }

        if (PhotonNetwork.insideLobby == false)
        {
            return false;
        }

        if (PhotonNetwork.Server == ServerConnection.GameServer)
        {
            return false;
        }

        return true;
    }

    public void ReconnectToGame()
    {
        // A missing or empty name removes this component without trying to join.
        string roomToJoin = PlayerPrefs.GetString("LastRoom");

        if (string.IsNullOrEmpty(roomToJoin))
        {
            Kill();
            return;
        }

        ReconnectController.hasReconnected = true;

        Debug.Log("ReconnectToGame " + roomToJoin + " " + PhotonNetwork.connectionState);

        // A false return means the join request was not queued. The saved room is then cleared, so
        // the offer does not come back.
        if (PhotonNetwork.JoinRoom(roomToJoin) == false)
        {
            ClearRoom();
            Kill();
        }
    }

    /// <summary>
    /// Called from ReadyGame's loading. It polls each frame until it finds a BasePlayer with the
    /// local uid, and the last match in the array wins if several match. It then moves that
    /// player's view, and the views of the objects this uid owns, to the local Photon player.
    /// </summary>
    internal IEnumerator TakeOwnership()
    {
        yield return 0;

        int uid = NetworkConnect.Instance.localUid;

        BasePlayer foundPlayer = null;

        while (foundPlayer == null)
        {
            BasePlayer[] allPlayers = FindObjectsOfType<BasePlayer>();
            Debug.Log("found " + allPlayers.Length + " / " + PhotonNetwork.room.maxPlayers + " basePlayers uid:" + uid);

            for (int i = 0; i < allPlayers.Length; i++)
            {
                BasePlayer player = allPlayers[i];
                Debug.Log(i + "  '" + player.uid + "' " + player);
                if (player.uid == uid)
                {
                    foundPlayer = player;
                }
            }

            yield return 0;
        }

        Debug.Log("Found " + foundPlayer);
        foundPlayer.photonView.TransferOwnership(PhotonNetwork.player);

        // Each of the four object types is handed over only where ownerUid equals the local uid;
        // objects owned by anyone else are left alone.
        List<BaseUnit> allBaseUnits = this.FindList<BaseUnit>(typeof(BaseUnit));

        foreach (BaseUnit baseUnit in allBaseUnits)
        {
            if (baseUnit.ownerUid != uid)
            {
                continue;
            }

            baseUnit.photonView.TransferOwnership(PhotonNetwork.player);
        }

        List<SafetyMaintenance> allSafetyMaintenance = this.FindList<SafetyMaintenance>(typeof(SafetyMaintenance));

        foreach (SafetyMaintenance safetyMaintenance in allSafetyMaintenance)
        {
            if (safetyMaintenance.ownerUid != uid)
            {
                continue;
            }

            safetyMaintenance.photonView.TransferOwnership(PhotonNetwork.player);
        }

        List<TaxiOil> allTaxiOil = this.FindList<TaxiOil>(typeof(TaxiOil));

        foreach (TaxiOil taxiOil in allTaxiOil)
        {
            if (taxiOil.ownerUid != uid)
            {
                continue;
            }

            taxiOil.photonView.TransferOwnership(PhotonNetwork.player);
        }

        List<ProductionUpgradeSatelite> allProductionUpgradeSatelites =
            this.FindList<ProductionUpgradeSatelite>(typeof(ProductionUpgradeSatelite));

        foreach (ProductionUpgradeSatelite productionUpgradeSatelite in allProductionUpgradeSatelites)
        {
            if (productionUpgradeSatelite.ownerUid != uid)
            {
                continue;
            }

            productionUpgradeSatelite.photonView.TransferOwnership(PhotonNetwork.player);
        }

        // The master sends back the balance, cost and income it kept for this player.
        foundPlayer.photonView.RPC(new Action(foundPlayer.MasterReconnectPlayer).Method.Name, PhotonTargets.MasterClient);

        // The component is removed before GameReady fires, so later connection callbacks no longer
        // try to rejoin. GameReady comes from the master's AllReadyStartGame, buffered for later joiners.
        Kill();

        yield break;
    }

    /// <summary>
    /// Also passed as the decline action of the reconnect modal, so declining forgets the room.
    /// </summary>
    internal static void ClearRoom()
    {
        PlayerPrefs.SetString("LastRoom", string.Empty);
    }

    void Kill()
    {
        Debug.Log(" ReconnectGame.Kill");
        Destroy(this);
    }

    public void OnConnectedToPhoton()
    {

        // The connection callbacks rerun the check only for its reconnect side effect. Their
        // result is ignored, and the join itself is left to the polling in Start.
        CheckAllBeforReconnect();
    }

    public void OnJoinedLobby()
    {
        CheckAllBeforReconnect();
    }

    public void OnConnectedToMaster()
    {
        CheckAllBeforReconnect();
    }

    /// <summary>
    /// Checks every 0.1 s of scaled time, so it pauses while Time.timeScale is zero, until every
    /// connection condition holds.
    /// </summary>
    static IEnumerator WaitToShowReconnect()
    {
        Debug.Log("WaitToShowReconnect");
        do
        {
            yield return new WaitForSeconds(0.1f);
        } while (CheckAllBeforReconnect() == false);

        ShowReconnect();
    }

    static void ShowReconnect()
    {
        Debug.Log("ShowReconnect?");

        // If the saved room is not found or not eligible, the client cleans up and loads the main
        // menu instead of offering the rejoin.
        string roomNameToShow = PlayerPrefs.GetString("LastRoom");
        RoomInfo room = FindRoom(roomNameToShow);

        if (room == null)
        {
            CleanupAndGoToMenu();
            Debug.Log("No room found :" + roomNameToShow);
            return;
        }

        Debug.Log("Room found" + room);

        IMainMenu mainMenu = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiMainMenu;

        GameObject go = NetworkConnect.Instance.gameObject;

        if (mainMenu != null)
        {
            mainMenu.ShowModal(GUIString.ReconnectTitle, GUIString.ReconnectBody,
                () => { go.AddComponent<ReconnectGame>(); }, ClearRoom);
        }
        else
        {
            go.AddComponent<ReconnectGame>();
        }
    }

    /// <summary>
    /// Only the first listed room with exactly this name decides the result. That room is rejected
    /// if it has a GameOver property, or if its Organizations value is anything other than "None"
    /// while inTournament is false; in either case the result is null.
    /// </summary>
    static RoomInfo FindRoom(string roomName)
    {
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();

        RoomInfo result = null;

        foreach (RoomInfo room in rooms)
        {
            Debug.Log(" " + room);

            if (room.name != roomName)
            {
                continue;
            }

            if (room.customProperties.ContainsKey("GameOver"))
            {
                break;
            }

            if (!"None".Equals(room.customProperties["Organizations"]) &&
                !(SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.inTournament))
            {
                break;
            }

            result = room;
            break;
        }

        Debug.Log("FindRoom: '" + roomName + "' from " + rooms.Length + " rooms\nfound:" + result);
        return result;
    }

    public void OnPhotonJoinRoomFailed()
    {
        ClearRoom();
        Kill();
    }

    /// <summary>
    /// Returns false when no room is saved, in offline mode, when the room is no longer listed or
    /// eligible, or when NetworkConnect already has a ReconnectGame attached.
    /// </summary>
    static public bool CanShowReconnect()
    {
        string roomNameToShow = PlayerPrefs.GetString("LastRoom");
        if (string.IsNullOrEmpty(roomNameToShow))
        {
            return false;
        }

        if (PhotonNetwork.offlineMode)
        {
            return false;
        }

        RoomInfo room = FindRoom(roomNameToShow);
        if (room == null)
        {
            return false;
        }

        if (NetworkConnect.Instance.GetComponent<ReconnectGame>() != null)
        {
            return false;
        }

        return true;
    }

    public static void ShowReconnectGameWhenReady()
    {
        Debug.Log("ShowReconnectGameWhenReady");

        // Runs WaitToShowReconnect on the NetworkConnect instance, because this static method has
        // no component of its own to start coroutines on.
        NetworkConnect.Instance.StopCoroutine(WaitToShowReconnect());
        NetworkConnect.Instance.StartCoroutine(WaitToShowReconnect());
    }
}
