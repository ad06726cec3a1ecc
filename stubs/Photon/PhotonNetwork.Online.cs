// Stand-in for PUN classic's PhotonNetwork, online part: the operations sent to the local server stand-in
// and the handling of what it sends (on the main thread, each frame, while isMessageQueueRunning), with
// PUN's callbacks in PUN's order. The server address comes from PhotonServerSettings (see ServerSettings).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static partial class PhotonNetwork
{
    /// <summary>
    /// Observed views are serialized at a fixed ten times a second from this constant. PUN takes
    /// the rate from PhotonNetwork.sendRateOnSerialize, whose default is also 10.
    /// </summary>
    private const float SerializeInterval = 0.1f;

    private static RoomInfo[] roomList = new RoomInfo[0];
    private static ServerSettings serverSettings;
    private static float nextSerializeTime;
    private static readonly Dictionary<int, string> lastSerialized = new Dictionary<int, string>();

    /// <summary>Where ConnectUsingSettings connects (read from PhotonServerSettings.txt on first use).</summary>
    public static ServerSettings PhotonServerSettings
    {
        get
        {
            if (serverSettings == null)
            {
                serverSettings = ServerSettings.Load();
            }
            return serverSettings;
        }
        set { serverSettings = value; }
    }

    internal static bool IsOnlineInRoom
    {
        get { return !isOfflineMode && currentRoom != null && peer.Transport != null && peer.Connection == ConnectionState.Connected; }
    }

    private static bool CanMatchmake(string caller)
    {
        if (peer.Transport == null || peer.Connection != ConnectionState.Connected ||
            (peer.State != ClientState.JoinedLobby && peer.State != ClientState.ConnectedToMaster))
        {
            Debug.LogError(caller + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        if (currentRoom != null)
        {
            Debug.LogError(caller + " failed. Client is on GameServer (must be Master Server for matchmaking) and ready. Leave the room first.");
            return false;
        }
        return true;
    }

    // ------------------------------------------------------------------ operations

    private static void SendCreateRoom(string roomName, RoomOptions options)
    {
        JsonArray lobbyKeys = new JsonArray();
        foreach (string key in options.customRoomPropertiesForLobby ?? new string[0])
        {
            lobbyKeys.Add(key);
        }
        peer.State = ClientState.Joining;
        peer.Send(new JsonObject
        {
            ["op"] = "createRoom",
            ["name"] = roomName ?? string.Empty,
            ["maxPlayers"] = (int)options.maxPlayers,
            ["open"] = options.isOpen,
            ["visible"] = options.isVisible,
            // As PUN: the room's cache is cleaned of a leaving player's events when autoCleanUpPlayerObjects is on.
            ["cleanup"] = cleanUpPlayerObjects,
            ["props"] = PhotonWire.EncodeProperties(options.customRoomProperties),
            ["lobbyProps"] = lobbyKeys,
            ["playerName"] = localPlayer.name,
            ["playerProps"] = PhotonWire.EncodeProperties(localPlayer.customProperties),
        });
    }

    private static void SendJoinRoom(string roomName)
    {
        peer.State = ClientState.Joining;
        peer.Send(new JsonObject
        {
            ["op"] = "joinRoom",
            ["name"] = roomName,
            ["playerName"] = localPlayer.name,
            ["playerProps"] = PhotonWire.EncodeProperties(localPlayer.customProperties),
        });
    }

    /// <summary>Room (actor 0) or player properties set here: the server merges them and tells the others.</summary>
    internal static void SendProperties(int actor, Hashtable properties)
    {
        if (IsOnlineInRoom)
        {
            peer.Send(new JsonObject { ["op"] = "setProps", ["actor"] = actor, ["props"] = PhotonWire.EncodeProperties(properties) });
        }
    }

    /// <summary>The room's maxPlayers/open/visible changed here (the server checks joins against them).</summary>
    internal static void SendRoomFlag(Room room, string name, JsonNode value)
    {
        if (IsOnlineInRoom && ReferenceEquals(room, currentRoom))
        {
            peer.Send(new JsonObject { ["op"] = "setProps", ["actor"] = 0, ["props"] = new JsonObject(), [name] = value });
        }
    }

    internal static void SendPlayerName(PhotonPlayer player)
    {
        if (IsOnlineInRoom && player.isLocal)
        {
            peer.Send(new JsonObject { ["op"] = "setProps", ["actor"] = player.ID, ["props"] = new JsonObject(), ["name"] = player.name });
        }
    }

    internal static void SendOwnership(PhotonView view)
    {
        if (IsOnlineInRoom)
        {
            peer.Send(new JsonObject { ["op"] = "owner", ["view"] = view.viewID, ["owner"] = view.ownerId });
        }
    }

    private static void SendRpc(PhotonView view, string methodName, string target, int toActor, object[] parameters)
    {
        JsonObject message = new JsonObject
        {
            ["op"] = "rpc",
            ["view"] = view.viewID,
            ["method"] = methodName,
            ["args"] = PhotonWire.EncodeArgs(parameters),
        };
        if (target != null)
        {
            message["target"] = target;
        }
        else
        {
            message["to"] = toActor;
        }
        peer.Send(message);
    }

    private static void SendInstantiate(string prefabName, Vector3 position, Quaternion rotation, object[] data, int[] ids, int ownerId)
    {
        if (!IsOnlineInRoom)
        {
            return;
        }
        JsonArray idList = new JsonArray();
        foreach (int id in ids)
        {
            idList.Add(id);
        }
        peer.Send(new JsonObject
        {
            ["op"] = "instantiate",
            ["prefab"] = prefabName,
            ["pos"] = PhotonWire.Encode(position),
            ["rot"] = PhotonWire.Encode(rotation),
            ["ids"] = idList,
            ["owner"] = ownerId,
            ["scene"] = ownerId == 0,
            ["data"] = data == null ? null : PhotonWire.EncodeArgs(data),
        });
    }

    private static void SendDestroy(int instantiationId, PhotonView[] goViews)
    {
        if (!IsOnlineInRoom)
        {
            return;
        }
        JsonArray idList = new JsonArray();
        foreach (PhotonView view in goViews)
        {
            idList.Add(view.viewID);
        }
        peer.Send(new JsonObject { ["op"] = "destroy", ["inst"] = instantiationId, ["views"] = idList });
    }

    // ------------------------------------------------------------------ incoming

    /// <summary>Handles what the server sent, in order, while isMessageQueueRunning; then sends observed views' streams.</summary>
    internal static void DispatchIncoming()
    {
        PhotonTransport transport = peer.Transport;
        JsonObject message;
        while (transport != null && transport == peer.Transport && messageQueueRunning && transport.TryPeek(out message))
        {
            // As PUN: the master's answer to a join or create sends the client on to the game server, where the
            // room is entered in a later frame.
            if ((string)message["op"] == "joined" && peer.State == ClientState.Joining)
            {
                // Unlike PUN, which drops the master connection and opens a separate one to the
                // game server, this stub keeps the same transport and only leaves the "joined"
                // message queued, so EnterOnlineRoom runs when the next frame's DispatchIncoming
                // handles it.
                peer.State = ClientState.ConnectingToGameserver;
                break;
            }
            transport.TryReceive(out message);
            try
            {
                Handle(message);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        if (IsOnlineInRoom && Time.time >= nextSerializeTime)
        {
            nextSerializeTime = Time.time + SerializeInterval;
            SerializeViews();
        }
    }

    private static void Handle(JsonObject message)
    {
        switch ((string)message["op"])
        {
            case PhotonTransport.Opened:
                peer.Connection = ConnectionState.Connected;
                peer.State = ClientState.Authenticating;
                peer.Send(new JsonObject { ["op"] = "connect", ["version"] = peer.GameVersion, ["name"] = localPlayer.name });
                SendMonoMessage("OnConnectedToPhoton");
                break;
            case PhotonTransport.FailedToOpen:
                Debug.LogWarning("Photon: cannot connect to " + peer.ServerAddress + ": " + (string)message["message"]);
                peer.FailConnect(DisconnectCause.ExceptionOnConnect);
                break;
            case PhotonTransport.Lost:
                ConnectionLost(DisconnectCause.DisconnectByServer);
                break;
            case "welcome":
                OnMaster();
                break;
            case "joinedLobby":
                peer.InsideLobby = true;
                peer.State = ClientState.JoinedLobby;
                SendMonoMessage("OnJoinedLobby");
                break;
            case "leftLobby":
                peer.InsideLobby = false;
                peer.State = ClientState.ConnectedToMaster;
                SendMonoMessage("OnLeftLobby");
                break;
            case "roomList":
                ReadRoomList(message["rooms"] as JsonArray);
                SendMonoMessage("OnReceivedRoomListUpdate");
                break;
            case "joined":
                EnterOnlineRoom(message);
                break;
            case "createFailed":
            case "joinFailed":
                peer.State = peer.InsideLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMaster;
                Debug.LogWarning("Photon: " + (string)message["op"] + " " + (int)message["code"] + " " + (string)message["message"]);
                SendMonoMessage((string)message["op"] == "createFailed" ? "OnPhotonCreateRoomFailed" : "OnPhotonJoinRoomFailed",
                    new object[] { (short)(int)message["code"], (string)message["message"] });
                break;
            case "left":
                LeaveRoomLocally();
                SendMonoMessage("OnLeftRoom");
                OnMaster();
                break;
            case "playerJoined":
                PlayerJoined(message["player"] as JsonObject);
                break;
            case "playerLeft":
                PlayerLeft((int)message["actor"], (int)message["master"]);
                break;
            case "props":
                PropertiesChanged(message);
                break;
            case "rpc":
                {
                    int viewId = (int)message["view"];
                    ExecuteRpc(GetPhotonView(viewId), viewId, (string)message["method"], PhotonWire.DecodeArgs(message["args"]) ?? new object[0], Sender(message));
                    break;
                }
            case "instantiate":
                InstantiateFromServer(message);
                break;
            case "destroy":
                {
                    GameObject go;
                    if (instantiatedObjects.TryGetValue((int)message["inst"], out go) && go != null)
                    {
                        RemoveInstantiated(go, true);
                    }
                    break;
                }
            case "owner":
                {
                    PhotonView view = GetPhotonView((int)message["view"]);
                    if (view != null)
                    {
                        view.ownerId = (int)message["owner"];
                    }
                    break;
                }
            case "serialize":
                ReadSerialized(message);
                break;
        }
    }

    // Connected to the master (first time or after leaving a room): on into the lobby, as PUN's autoJoinLobby does.
    private static void OnMaster()
    {
        peer.Server = ServerConnection.MasterServer;
        peer.State = ClientState.Authenticated;
        peer.Send(new JsonObject { ["op"] = "joinLobby" });
    }

    /// <summary>The connection dropped: the room is gone locally; OnConnectionFail(cause), then OnDisconnectedFromPhoton.</summary>
    private static void ConnectionLost(DisconnectCause cause)
    {
        peer.CloseTransport();
        LeaveRoomLocally();
        localPlayer.ChangeID(-1);
        roomList = new RoomInfo[0];
        peer.Connection = ConnectionState.Disconnected;
        peer.InsideLobby = false;
        peer.State = ClientState.Disconnected;
        SendMonoMessage("OnConnectionFail", cause);
        SendMonoMessage("OnDisconnectedFromPhoton");
    }

    private static void ReadRoomList(JsonArray rooms)
    {
        List<RoomInfo> list = new List<RoomInfo>();
        foreach (JsonNode node in rooms ?? new JsonArray())
        {
            RoomInfo info = new RoomInfo((string)node["name"], PhotonWire.DecodeProperties(node["props"]));
            info.SetListing((int)node["playerCount"], (int)node["maxPlayers"], (bool)node["open"], (bool)node["visible"]);
            list.Add(info);
        }
        roomList = list.ToArray();
    }

    private static void EnterOnlineRoom(JsonObject message)
    {
        JsonObject room = (JsonObject)message["room"];
        List<string> lobbyKeys = new List<string>();
        foreach (JsonNode key in room["lobbyProps"] as JsonArray ?? new JsonArray())
        {
            lobbyKeys.Add((string)key);
        }
        RoomOptions options = new RoomOptions
        {
            isOpen = (bool)room["open"],
            isVisible = (bool)room["visible"],
            customRoomProperties = PhotonWire.DecodeProperties(room["props"]),
            customRoomPropertiesForLobby = lobbyKeys.ToArray(),
        };
        currentRoom = new Room((string)room["name"], options);
        currentRoom.SetListing(0, (int)room["maxPlayers"], options.isOpen, options.isVisible);
        int actor = (int)message["actor"];
        localPlayer.ChangeID(actor);
        otherPlayers.Clear();
        foreach (JsonNode node in message["players"] as JsonArray ?? new JsonArray())
        {
            if ((int)node["id"] != actor)
            {
                otherPlayers.Add(PlayerFromServer(node as JsonObject));
            }
        }
        masterClientId = (int)message["master"];
        lastSerialized.Clear();
        peer.InsideLobby = false;
        peer.Server = ServerConnection.GameServer;
        peer.State = ClientState.Joined;
        if ((bool)message["created"])
        {
            SendMonoMessage("OnCreatedRoom");
        }
        SendMonoMessage("OnJoinedRoom");
    }

    private static PhotonPlayer PlayerFromServer(JsonObject node)
    {
        PhotonPlayer player = new PhotonPlayer(false, (int)node["id"], (string)node["name"]);
        foreach (KeyValuePair<object, object> entry in PhotonWire.DecodeProperties(node["props"]))
        {
            player.customProperties[entry.Key] = entry.Value;
        }
        return player;
    }

    private static void PlayerJoined(JsonObject node)
    {
        if (currentRoom == null || node == null)
        {
            return;
        }
        PhotonPlayer player = PlayerFromServer(node);
        otherPlayers.Add(player);
        SendMonoMessage("OnPhotonPlayerConnected", player);
    }

    private static void PlayerLeft(int actor, int newMaster)
    {
        PhotonPlayer player = FindPlayer(actor);
        if (currentRoom == null || player == null || player.isLocal)
        {
            return;
        }
        if (cleanUpPlayerObjects)
        {
            // As PUN: what the leaving player owned goes with them.
            foreach (KeyValuePair<int, GameObject> entry in new List<KeyValuePair<int, GameObject>>(instantiatedObjects))
            {
                PhotonView view = entry.Value != null ? entry.Value.GetComponent<PhotonView>() : null;
                if (view != null && view.ownerId == actor)
                {
                    RemoveInstantiated(entry.Value, true);
                }
            }
        }
        otherPlayers.Remove(player);
        if (newMaster != masterClientId)
        {
            masterClientId = newMaster;
            SendMonoMessage("OnMasterClientSwitched", FindPlayer(newMaster));
        }
        SendMonoMessage("OnPhotonPlayerDisconnected", player);
    }

    private static void PropertiesChanged(JsonObject message)
    {
        if (currentRoom == null)
        {
            return;
        }
        int actor = (int)message["actor"];
        Hashtable properties = PhotonWire.DecodeProperties(message["props"]);
        if (actor == 0)
        {
            currentRoom.SetListing(0,
                message["maxPlayers"] != null ? (int)message["maxPlayers"] : currentRoom.maxPlayers,
                message["open"] != null ? (bool)message["open"] : currentRoom.open,
                message["visible"] != null ? (bool)message["visible"] : currentRoom.visible);
            SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", currentRoom.MergeProperties(properties));
            return;
        }
        PhotonPlayer player = FindPlayer(actor);
        if (player == null)
        {
            return;
        }
        if (message["name"] != null)
        {
            player.SetName((string)message["name"]);
        }
        Hashtable changed = new Hashtable();
        foreach (KeyValuePair<object, object> entry in properties)
        {
            if (entry.Value == null)
            {
                player.customProperties.Remove(entry.Key);
            }
            else
            {
                player.customProperties[entry.Key] = entry.Value;
            }
            changed[entry.Key] = entry.Value;
        }
        SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { player, changed });
    }

    private static PhotonPlayer Sender(JsonObject message)
    {
        int actor = message["sender"] != null ? (int)message["sender"] : 0;
        return FindPlayer(actor) ?? new PhotonPlayer(false, actor, string.Empty);
    }

    private static void InstantiateFromServer(JsonObject message)
    {
        JsonArray idList = message["ids"] as JsonArray ?? new JsonArray();
        int[] ids = new int[idList.Count];
        for (int i = 0; i < ids.Length; i++)
        {
            ids[i] = (int)idList[i];
        }
        // Made here already (e.g. the replay of a room rejoined); an object destroyed since (a level load) is made again.
        GameObject existing;
        if (ids.Length == 0 || (instantiatedObjects.TryGetValue(ids[0], out existing) && existing != null))
        {
            return;
        }
        object position = PhotonWire.Decode(message["pos"]);
        object rotation = PhotonWire.Decode(message["rot"]);
        InstantiateLocally((string)message["prefab"], position is Vector3 ? (Vector3)position : Vector3.zero,
            rotation is Quaternion ? (Quaternion)rotation : Quaternion.identity, PhotonWire.DecodeArgs(message["data"]),
            0, (int)message["owner"], ids, Sender(message));
    }

    // ------------------------------------------------------------------ observed views (OnPhotonSerializeView)

    private static void SerializeViews()
    {
        foreach (PhotonView view in new List<PhotonView>(views.Values))
        {
            if (view == null || view.observed == null || view.synchronization == ViewSynchronization.Off || !view.isMine)
            {
                continue;
            }
            PhotonStream stream = new PhotonStream(true, null);
            if (!CallSerialize(view, stream, localPlayer))
            {
                continue;
            }
            JsonArray data = PhotonWire.EncodeArgs(stream.ToArray());
            string text = data.ToJsonString();
            string last;
            if (stream.Count == 0 || (view.synchronization != ViewSynchronization.Unreliable && lastSerialized.TryGetValue(view.viewID, out last) && last == text))
            {
                continue;
            }
            lastSerialized[view.viewID] = text;
            peer.Send(new JsonObject { ["op"] = "serialize", ["view"] = view.viewID, ["data"] = data });
        }
    }

    private static void ReadSerialized(JsonObject message)
    {
        PhotonView view = GetPhotonView((int)message["view"]);
        if (view == null || view.observed == null)
        {
            return;
        }
        CallSerialize(view, new PhotonStream(false, PhotonWire.DecodeArgs(message["data"])), Sender(message));
    }

    private static bool CallSerialize(PhotonView view, PhotonStream stream, PhotonPlayer sender)
    {
        for (Type type = view.observed.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
        {
            MethodInfo method = type.GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                null, new[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
            if (method != null)
            {
                try
                {
                    method.Invoke(view.observed, new object[] { stream, new PhotonMessageInfo(sender, time) });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                    return false;
                }
                return true;
            }
        }
        return false;
    }
}
