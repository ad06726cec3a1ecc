// Stand-in for PUN classic's PhotonNetwork. Offline mode works in this process: a local room with the local
// player as master, network instantiation with view ids, RPCs executed on the [RPC] methods of the view's
// scripts, and PUN's callbacks sent to every active object. Online (PhotonNetwork.Online.cs) the same
// operations also go to the local server stand-in (stubs/Services) through NetworkingPeer's transport, and
// what other players do arrives from it: lobby, rooms, players, properties, RPCs, instantiations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class PhotonNetwork
{
    private static readonly NetworkingPeer peer = new NetworkingPeer();
    private static readonly PhotonPlayer localPlayer = new PhotonPlayer(true, -1, string.Empty);
    private static readonly List<PhotonPlayer> otherPlayers = new List<PhotonPlayer>();
    private static bool isOfflineMode;
    private static Room currentRoom;
    private static int masterClientId;
    private static bool cleanUpPlayerObjects = true;
    private static bool messageQueueRunning = true;
    private static bool flushingQueue;
    private static TypedLobby currentLobby = TypedLobby.Default;

    private static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    private static readonly HashSet<int> reservedViewIds = new HashSet<int>();
    private static readonly Dictionary<int, int> lastSubIds = new Dictionary<int, int>();
    private static readonly Dictionary<int, GameObject> instantiatedObjects = new Dictionary<int, GameObject>();
    private static readonly Dictionary<int, object[]> pendingInstantiationData = new Dictionary<int, object[]>();
    private static readonly Queue<RpcCall> queuedRpcs = new Queue<RpcCall>();
    private static readonly Dictionary<string, MethodInfo[]> rpcMethodCache = new Dictionary<string, MethodInfo[]>();

    internal const int MaxViewIds = 1000;

    private class RpcCall
    {
        public PhotonView View;
        public int ViewId;
        public string MethodName;
        public object[] Parameters;
        public PhotonPlayer Sender;
        public double Timestamp;
    }

    // ------------------------------------------------------------------ state

    public static NetworkingPeer networkingPeer
    {
        get { return peer; }
    }

    public static bool offlineMode
    {
        get { return isOfflineMode; }
        set
        {
            PhotonHandler.Ensure();
            if (value == isOfflineMode)
            {
                return;
            }
            if (value && peer.Connection != ConnectionState.Disconnected)
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            isOfflineMode = value;
            if (value)
            {
                PhotonHandler.Ensure();
                localPlayer.ChangeID(1);
                peer.State = ClientState.ConnectedToMaster;
                SendMonoMessage("OnConnectedToMaster");
            }
            else
            {
                // Switching offline mode off drops the offline room without callbacks, as PUN does.
                currentRoom = null;
                masterClientId = 0;
                otherPlayers.Clear();
                localPlayer.ChangeID(-1);
                peer.State = ClientState.Disconnected;
            }
        }
    }

    public static bool connected
    {
        get { return isOfflineMode || peer.Connection == ConnectionState.Connected; }
    }

    public static ConnectionState connectionState
    {
        get { return isOfflineMode ? ConnectionState.Connected : peer.Connection; }
    }

    public static ServerConnection Server
    {
        get { return peer.Server; }
    }

    public static bool insideLobby
    {
        get { return !isOfflineMode && peer.InsideLobby; }
    }

    public static TypedLobby lobby
    {
        get { return currentLobby; }
        set { currentLobby = value ?? TypedLobby.Default; }
    }

    public static bool inRoom
    {
        get { return currentRoom != null; }
    }

    public static Room room
    {
        get { return currentRoom; }
    }

    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    internal static int MasterClientId
    {
        get { return masterClientId; }
    }

    /// <summary>Offline the local player is always master; online, when the room's master is the local player.</summary>
    public static bool isMasterClient
    {
        get { return isOfflineMode || (currentRoom != null && masterClientId == localPlayer.ID); }
    }

    /// <summary>The players of the current room, the local one first; empty outside a room.</summary>
    public static PhotonPlayer[] playerList
    {
        get
        {
            if (currentRoom == null)
            {
                return new PhotonPlayer[0];
            }
            List<PhotonPlayer> list = new List<PhotonPlayer>(otherPlayers.Count + 1);
            list.Add(localPlayer);
            list.AddRange(otherPlayers);
            return list.ToArray();
        }
    }

    public static bool autoCleanUpPlayerObjects
    {
        get { return cleanUpPlayerObjects; }
        set
        {
            if (currentRoom != null)
            {
                Debug.LogError("Setting autoCleanUpPlayerObjects while in a room is not supported.");
                return;
            }
            cleanUpPlayerObjects = value;
        }
    }

    /// <summary>
    /// While false, RPCs from other players are queued (nothing is applied to a half-loaded scene); setting
    /// it true delivers the queue in order, until something turns it off again. The local player's own RPCs
    /// run at once, as PUN executes them locally without going through the queue.
    /// </summary>
    public static bool isMessageQueueRunning
    {
        get { return messageQueueRunning; }
        set
        {
            messageQueueRunning = value;
            FlushQueuedRpcs();
        }
    }

    private static void FlushQueuedRpcs()
    {
        if (flushingQueue)
        {
            return;
        }
        flushingQueue = true;
        try
        {
            while (messageQueueRunning && queuedRpcs.Count > 0)
            {
                DeliverRpc(queuedRpcs.Dequeue());
            }
        }
        finally
        {
            flushingQueue = false;
        }
    }

    /// <summary>Reliable commands that had to be repeated (no connection: none).</summary>
    public static int ResentReliableCommands
    {
        get { return peer.ResentReliableCommands; }
    }

    /// <summary>Network time in seconds; offline it is the game time.</summary>
    public static double time
    {
        // Returns Time.time online as well, which each client counts from its own start. In PUN,
        // only offline mode uses Time.time; online, PhotonNetwork.time is the server timestamp in
        // seconds, which all clients share.
        get { return Time.time; }
    }

    internal static PhotonPlayer FindPlayer(int id)
    {
        if (localPlayer.ID == id)
        {
            return localPlayer;
        }
        foreach (PhotonPlayer other in otherPlayers)
        {
            if (other.ID == id)
            {
                return other;
            }
        }
        return null;
    }

    // ------------------------------------------------------------------ connection

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (!CanConnect("ConnectUsingSettings"))
        {
            return false;
        }
        // Self-hosted: straight to the master server named by the settings (never the cloud).
        ServerSettings settings = PhotonServerSettings;
        return peer.Connect(settings.ServerAddress, settings.ServerPort, ServerConnection.MasterServer, gameVersion);
    }

    public static bool ConnectToMaster(string masterServerAddress, int port, string appID, string gameVersion)
    {
        if (!CanConnect("ConnectToMaster"))
        {
            return false;
        }
        // appID is ignored here. PUN uses it as the application id when authenticating with the
        // server.
        return peer.Connect(masterServerAddress, port, ServerConnection.MasterServer, gameVersion);
    }

    private static bool CanConnect(string caller)
    {
        if (peer.Connection != ConnectionState.Disconnected)
        {
            Debug.LogWarning(caller + "() failed. Can only connect while in state 'Disconnected'. Current state: " + peer.State);
            return false;
        }
        if (isOfflineMode)
        {
            offlineMode = false;
            Debug.LogWarning(caller + "() disabled the offline mode. No longer offline.");
        }
        PhotonHandler.Ensure();
        return true;
    }

    /// <summary>Offline: leaves the room (cleaning up as PUN does), leaves offline mode, OnDisconnectedFromPhoton.</summary>
    public static void Disconnect()
    {
        if (isOfflineMode)
        {
            LeaveRoomLocally();
            isOfflineMode = false;
            localPlayer.ChangeID(-1);
            peer.State = ClientState.Disconnected;
            SendMonoMessage("OnDisconnectedFromPhoton");
            return;
        }
        if (peer.Connection == ConnectionState.Disconnected)
        {
            if (!PhotonHandler.AppQuits)
            {
                Debug.LogWarning("Can't execute Disconnect() while not connected. Nothing changed. State: " + peer.State);
            }
            return;
        }
        // Online: the connection is closed, then the same cleanup and callback.
        peer.CloseTransport();
        LeaveRoomLocally();
        localPlayer.ChangeID(-1);
        peer.Connection = ConnectionState.Disconnected;
        peer.InsideLobby = false;
        peer.State = ClientState.Disconnected;
        SendMonoMessage("OnDisconnectedFromPhoton");
    }

    public static RoomInfo[] GetRoomList()
    {
        // Offline there is no lobby; online, the list the server sent last.
        return isOfflineMode ? new RoomInfo[0] : (RoomInfo[])roomList.Clone();
    }

    // ------------------------------------------------------------------ rooms

    public static bool CreateRoom(string roomName)
    {
        return CreateRoom(roomName, null, null);
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (isOfflineMode)
        {
            if (currentRoom != null)
            {
                Debug.LogError("CreateRoom failed. In offline mode you still have to leave a room to enter another.");
                return false;
            }
            EnterOfflineRoom(string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName, roomOptions, true);
            return true;
        }
        if (!CanMatchmake("CreateRoom"))
        {
            return false;
        }
        SendCreateRoom(roomName, roomOptions ?? new RoomOptions());
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (isOfflineMode)
        {
            if (currentRoom != null)
            {
                Debug.LogError("JoinRoom failed. In offline mode you still have to leave a room to enter another.");
                return false;
            }
            EnterOfflineRoom(roomName, null, false);
            return true;
        }
        if (string.IsNullOrEmpty(roomName))
        {
            Debug.LogError("JoinRoom failed. A roomname is required. If you don't know one, how will you join?");
            return false;
        }
        if (!CanMatchmake("JoinRoom"))
        {
            return false;
        }
        SendJoinRoom(roomName);
        return true;
    }

    public static bool LeaveRoom()
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + peer.State);
            return false;
        }
        if (!isOfflineMode && peer.Transport != null)
        {
            // The server confirms ("left"); then the room is dropped and OnLeftRoom sent.
            peer.State = ClientState.Leaving;
            peer.Send(new System.Text.Json.Nodes.JsonObject { ["op"] = "leaveRoom" });
            return true;
        }
        LeaveRoomLocally();
        SendMonoMessage("OnLeftRoom");
        return true;
    }

    private static void EnterOfflineRoom(string roomName, RoomOptions roomOptions, bool createdRoom)
    {
        currentRoom = new Room(roomName, roomOptions);
        otherPlayers.Clear();
        masterClientId = localPlayer.ID;
        peer.State = ClientState.Joined;
        if (createdRoom)
        {
            SendMonoMessage("OnCreatedRoom");
        }
        SendMonoMessage("OnJoinedRoom");
    }

    /// <summary>Leaves the current room: with autoCleanUpPlayerObjects, destroys what was instantiated in it.</summary>
    internal static void LeaveRoomLocally()
    {
        if (currentRoom == null)
        {
            return;
        }
        if (cleanUpPlayerObjects)
        {
            DestroyAllInstantiated(true);
        }
        foreach (PhotonView view in views.Values)
        {
            if (view != null)
            {
                view.ClearBufferedRpcs();
            }
        }
        currentRoom = null;
        masterClientId = 0;
        otherPlayers.Clear();
        peer.State = isOfflineMode || peer.Transport != null ? ClientState.ConnectedToMaster : ClientState.Disconnected;
        peer.Server = ServerConnection.MasterServer;
    }

    // ------------------------------------------------------------------ callbacks

    /// <summary>
    /// Sends a PUN callback (OnJoinedRoom, OnPhotonPlayerConnected(player)...) to every component of every
    /// active object, as GameObject.SendMessage does; objects made or destroyed meanwhile are handled.
    /// </summary>
    internal static void SendMonoMessage(string methodName, params object[] parameters)
    {
        List<GameObject> targets = new List<GameObject>(EngineHost.AllObjects());
        foreach (GameObject target in targets)
        {
            if (target == null || !target.activeInHierarchy)
            {
                continue;
            }
            if (parameters == null || parameters.Length == 0)
            {
                target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
            }
            else if (parameters.Length == 1)
            {
                target.SendMessage(methodName, parameters[0], SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                target.SendMessage(methodName, parameters, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // ------------------------------------------------------------------ views and instantiation

    internal static void RegisterView(PhotonView view)
    {
        int id = view.viewID;
        if (id <= 0)
        {
            return;
        }
        PhotonView existing;
        if (views.TryGetValue(id, out existing) && !ReferenceEquals(existing, view) && existing != null)
        {
            Debug.LogError("PhotonView ID duplicate found: " + id + ". New: " + view.gameObject.name + " old: " + existing.gameObject.name);
        }
        views[id] = view;
    }

    internal static void UnregisterView(PhotonView view)
    {
        PhotonView existing;
        if (views.TryGetValue(view.viewID, out existing) && ReferenceEquals(existing, view))
        {
            views.Remove(view.viewID);
        }
    }

    public static PhotonView GetPhotonView(int viewID)
    {
        PhotonView view;
        if (views.TryGetValue(viewID, out view))
        {
            if (view != null)
            {
                return view;
            }
            views.Remove(viewID);
        }
        return null;
    }

    /// <summary>Next free id: 1..999 for scene views (actor 0), actor * 1000 + 1..999 for a player's.</summary>
    internal static int AllocateViewId(int actor)
    {
        int last;
        lastSubIds.TryGetValue(actor, out last);
        for (int tries = 1; tries < MaxViewIds; tries++)
        {
            last = last % (MaxViewIds - 1) + 1;
            int id = actor * MaxViewIds + last;
            if (!reservedViewIds.Contains(id) && GetPhotonView(id) == null)
            {
                lastSubIds[actor] = last;
                return id;
            }
        }
        Debug.LogError("AllocateViewID() failed. Actor " + actor + " has no free view ids left.");
        return 0;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        return Instantiate(prefabName, position, rotation, group, null);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!connected || currentRoom == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + peer.State);
            return null;
        }
        // The group argument is not used. In PUN, it becomes the group of the new object's
        // PhotonViews and is sent along with the instantiation.
        return InstantiateLocally(prefabName, position, rotation, data, localPlayer.ID, localPlayer.ID, null, localPlayer);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!connected || currentRoom == null)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + peer.State);
            return null;
        }
        if (!isMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
            return null;
        }
        // As with Instantiate, group is ignored here. PUN assigns it to the scene object's
        // PhotonViews.
        return InstantiateLocally(prefabName, position, rotation, data, 0, 0, null, localPlayer);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        return InstantiateSceneObject(prefabName, position, rotation, group, null);
    }

    /// <summary>
    /// Copies the prefab with fresh view ids, owner and instantiation data. The ids go on the prefab's views
    /// for the copy (and are set back afterwards) and the data waits under the instantiation id, so that the
    /// copy's Awake already sees them; then OnPhotonInstantiate(info) goes to the new object. Online, the
    /// local player's instantiation goes to the others (givenIds null); another's arrives with its ids.
    /// </summary>
    private static GameObject InstantiateLocally(string prefabName, Vector3 position, Quaternion rotation, object[] data, int idActor, int ownerId, int[] givenIds, PhotonPlayer sender)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
        if (prefabViews.Length == 0)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Prefab must have a PhotonView component.");
            return null;
        }

        int[] ids = new int[prefabViews.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            ids[i] = givenIds != null && i < givenIds.Length ? givenIds[i] : AllocateViewId(idActor);
            reservedViewIds.Add(ids[i]);
        }

        if (givenIds == null)
        {
            // As PUN: the others get the instantiation before anything the new object's Awake sends.
            SendInstantiate(prefabName, position, rotation, data, ids, ownerId);
        }

        int[] oldViewIds = new int[prefabViews.Length];
        int[] oldOwnerIds = new int[prefabViews.Length];
        int[] oldInstantiationIds = new int[prefabViews.Length];
        object[][] oldData = new object[prefabViews.Length][];
        GameObject go;
        try
        {
            for (int i = 0; i < prefabViews.Length; i++)
            {
                oldViewIds[i] = prefabViews[i].viewID;
                oldOwnerIds[i] = prefabViews[i].ownerId;
                oldInstantiationIds[i] = prefabViews[i].instantiationId;
                oldData[i] = prefabViews[i].instantiationData;
                prefabViews[i].SetInstantiation(ids[i], ownerId, ids[0], null);
            }
            pendingInstantiationData[ids[0]] = data;
            go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        }
        finally
        {
            for (int i = 0; i < prefabViews.Length; i++)
            {
                prefabViews[i].SetInstantiation(oldViewIds[i], oldOwnerIds[i], oldInstantiationIds[i], oldData[i]);
            }
            foreach (int id in ids)
            {
                reservedViewIds.Remove(id);
            }
            pendingInstantiationData.Remove(ids[0]);
        }

        PhotonView[] newViews = go.GetComponentsInChildren<PhotonView>(true);
        for (int i = 0; i < newViews.Length && i < ids.Length; i++)
        {
            newViews[i].SetInstantiation(ids[i], ownerId, ids[0], data);
        }
        instantiatedObjects[ids[0]] = go;

        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(sender, time), SendMessageOptions.DontRequireReceiver);
        return go;
    }

    internal static object[] FetchInstantiationData(int instantiationId)
    {
        object[] data;
        pendingInstantiationData.TryGetValue(instantiationId, out data);
        return data;
    }

    public static void Destroy(PhotonView targetView)
    {
        if (targetView == null)
        {
            Debug.LogError("Destroy(targetPhotonView) failed, cause targetPhotonView is null.");
            return;
        }
        RemoveInstantiated(targetView.gameObject, !inRoom);
    }

    public static void Destroy(GameObject targetGo)
    {
        RemoveInstantiated(targetGo, !inRoom);
    }

    private static void RemoveInstantiated(GameObject go, bool localOnly)
    {
        if (go == null)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because it's null.");
            return;
        }
        PhotonView[] goViews = go.GetComponentsInChildren<PhotonView>(true);
        if (goViews.Length == 0)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + go.name);
            return;
        }
        PhotonView first = goViews[0];
        if (!localOnly)
        {
            if (!first.isMine)
            {
                Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + first);
                return;
            }
            if (first.instantiationId < 1)
            {
                Debug.LogError("Failed to 'network-remove' GameObject because it is missing a valid InstantiationId on view: " + first + ". Not Destroying GameObject or PhotonViews!");
                return;
            }
            SendDestroy(first.instantiationId, goViews);
        }
        instantiatedObjects.Remove(first.instantiationId);
        foreach (PhotonView view in goViews)
        {
            view.ClearBufferedRpcs();
            UnregisterView(view);
        }
        UnityEngine.Object.Destroy(go);
    }

    internal static void DestroyAllInstantiated(bool localOnly)
    {
        List<GameObject> objects = new List<GameObject>(instantiatedObjects.Values);
        instantiatedObjects.Clear();
        foreach (GameObject go in objects)
        {
            if (go != null)
            {
                RemoveInstantiated(go, true);
            }
        }
        lastSubIds.Clear();
    }

    // ------------------------------------------------------------------ RPCs

    /// <summary>
    /// Routes an RPC: targets that include the local player execute it here (offline: All, the buffered and
    /// via-server forms and MasterClient; Others nowhere). Buffered RPCs are kept on the view.
    /// </summary>
    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (!CanSendRpc(view, methodName))
        {
            return;
        }
        if (parameters == null)
        {
            parameters = new object[0];
        }
        bool local;
        switch (target)
        {
            case PhotonTargets.Others:
                local = false;
                break;
            case PhotonTargets.MasterClient:
                local = isMasterClient;
                break;
            case PhotonTargets.AllViaServer:
            case PhotonTargets.AllBufferedViaServer:
                // Online the server sends it back to the sender too, in its order among the others' calls.
                local = !IsOnlineInRoom;
                break;
            default:
                local = true;
                break;
        }
        if (target == PhotonTargets.AllBuffered || target == PhotonTargets.AllBufferedViaServer)
        {
            view.BufferedRpcs.Add(new KeyValuePair<string, object[]>(methodName, parameters));
        }
        if (IsOnlineInRoom && !(target == PhotonTargets.MasterClient && isMasterClient))
        {
            SendRpc(view, methodName, target.ToString(), 0, parameters);
        }
        if (local)
        {
            ExecuteRpc(view, view.viewID, methodName, parameters, localPlayer);
        }
    }

    internal static void RPC(PhotonView view, string methodName, PhotonPlayer targetPlayer, object[] parameters)
    {
        if (!CanSendRpc(view, methodName))
        {
            return;
        }
        if (targetPlayer == null)
        {
            Debug.LogError("RPC \"" + methodName + "\" failed: the target player is null.");
            return;
        }
        if (targetPlayer.ID == localPlayer.ID)
        {
            ExecuteRpc(view, view.viewID, methodName, parameters ?? new object[0], localPlayer);
        }
        else if (IsOnlineInRoom)
        {
            SendRpc(view, methodName, null, targetPlayer.ID, parameters ?? new object[0]);
        }
    }

    private static bool CanSendRpc(PhotonView view, string methodName)
    {
        if (view == null)
        {
            Debug.LogError("RPC \"" + methodName + "\" failed: the PhotonView is null or destroyed.");
            return false;
        }
        if (!connected)
        {
            Debug.LogError("Could not execute RPC " + methodName + ". Need to connect first (or use offline mode).");
            return false;
        }
        if (currentRoom == null)
        {
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
        }
        return true;
    }

    /// <summary>The single delivery point of RPCs: another player's are queued while isMessageQueueRunning is false.</summary>
    private static void ExecuteRpc(PhotonView view, int viewId, string methodName, object[] parameters, PhotonPlayer sender)
    {
        RpcCall call = new RpcCall
        {
            View = view,
            ViewId = viewId,
            MethodName = methodName,
            Parameters = parameters,
            Sender = sender,
            Timestamp = time
        };
        if (!sender.isLocal && (!messageQueueRunning || queuedRpcs.Count > 0))
        {
            // Keeps the order: behind what is still waiting (delivered by the running flush, if any).
            queuedRpcs.Enqueue(call);
            FlushQueuedRpcs();
            return;
        }
        DeliverRpc(call);
    }

    /// <summary>Calls the [RPC] method of that name on each script of the view's object whose parameters fit.</summary>
    private static void DeliverRpc(RpcCall call)
    {
        PhotonView view = call.View ?? GetPhotonView(call.ViewId);
        if (view == null)
        {
            Debug.LogWarning("Received RPC \"" + call.MethodName + "\" for viewID " + call.ViewId + " but this PhotonView does not exist!");
            return;
        }
        object[] args = call.Parameters;
        bool found = false;
        foreach (UnityEngine.MonoBehaviour script in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            if (script == null)
            {
                continue;
            }
            foreach (MethodInfo method in FindRpcMethods(script.GetType(), call.MethodName))
            {
                object[] callArgs = FitArguments(method.GetParameters(), args, call, view);
                if (callArgs == null)
                {
                    continue;
                }
                found = true;
                try
                {
                    IEnumerator routine = method.Invoke(script, callArgs) as IEnumerator;
                    if (routine != null)
                    {
                        script.StartCoroutine(routine);
                    }
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                break;
            }
        }
        if (!found)
        {
            string types = string.Empty;
            foreach (object arg in args)
            {
                types += (types.Length > 0 ? ", " : string.Empty) + (arg == null ? "null" : arg.GetType().Name);
            }
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + call.MethodName + "\" marked with the [RPC](C#) or @RPC(JS) property! Args: " + types);
        }
    }

    /// <summary>The call's arguments for that method, plus a PhotonMessageInfo if it takes one last; null if they don't fit.</summary>
    private static object[] FitArguments(ParameterInfo[] parameters, object[] args, RpcCall call, PhotonView view)
    {
        bool withInfo = parameters.Length == args.Length + 1 && parameters[parameters.Length - 1].ParameterType == typeof(PhotonMessageInfo);
        if (parameters.Length != args.Length && !withInfo)
        {
            return null;
        }
        object[] callArgs = new object[parameters.Length];
        for (int i = 0; i < args.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            object arg = args[i];
            if (arg == null)
            {
                if (type.IsValueType)
                {
                    return null;
                }
            }
            else if (!type.IsInstanceOfType(arg))
            {
                if (type.IsEnum && Enum.GetUnderlyingType(type) == arg.GetType())
                {
                    arg = Enum.ToObject(type, arg);
                }
                else
                {
                    return null;
                }
            }
            callArgs[i] = arg;
        }
        if (withInfo)
        {
            callArgs[args.Length] = new PhotonMessageInfo(call.Sender, call.Timestamp);
        }
        return callArgs;
    }

    /// <summary>Methods named so and marked [RPC] (UnityEngine.RPC) on the type or its bases, the most derived first.</summary>
    private static MethodInfo[] FindRpcMethods(Type type, string methodName)
    {
        string key = type.AssemblyQualifiedName + ":" + methodName;
        MethodInfo[] methods;
        if (rpcMethodCache.TryGetValue(key, out methods))
        {
            return methods;
        }
        List<MethodInfo> found = new List<MethodInfo>();
        for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (method.Name == methodName && IsRpcMethod(method))
                {
                    found.Add(method);
                }
            }
        }
        methods = found.ToArray();
        rpcMethodCache[key] = methods;
        return methods;
    }

    private static bool IsRpcMethod(MethodInfo method)
    {
        foreach (object attribute in method.GetCustomAttributes(true))
        {
            string name = attribute.GetType().Name;
            if (name == "RPC" || name == "RPCAttribute" || name == "PunRPC")
            {
                return true;
            }
        }
        return false;
    }
}
