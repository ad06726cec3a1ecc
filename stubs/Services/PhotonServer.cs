// Stand-in for the Photon server (master and game server in one) that the game's Photon client stand-in
// (stubs/Photon) talks to: TCP on 127.0.0.1 (port 5055, or --photon-port N), one JSON object a line each way.
// It keeps the lobby's room list, the rooms (players with actor numbers, master client, properties), relays
// RPCs, instantiations, destroys, ownership and serialize streams between the players of a room, and keeps
// the buffered ones for players who join later. It enforces only what the real server does: unique room
// names, full and closed rooms. Values inside properties and events are relayed as they came.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace Services
{
    public sealed class PhotonServer
    {
        public const int DefaultPort = 5055;

        // The error codes of the real server's operation responses.
        public const int GameDoesNotExist = 32758;
        public const int GameClosed = 32764;
        public const int GameFull = 32765;
        public const int GameIdAlreadyExists = 32766;

        private readonly object sync = new object();
        private readonly List<Peer> peers = new List<Peer>();
        private readonly Dictionary<string, GameRoom> rooms = new Dictionary<string, GameRoom>(StringComparer.Ordinal);
        private TcpListener listener;
        private LanDiscovery discovery;

        public int Port { get; private set; }

        /// <summary>Takes "--photon-port N" (and "--no-photon") out of the arguments, starts the server and the LAN answer, returns the rest.</summary>
        public static string[] StartFromArgs(string[] args)
        {
            List<string> rest = new List<string>();
            int port = DefaultPort;
            bool start = true;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--photon-port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port))
                {
                    i++;
                }
                else if (args[i] == "--no-photon")
                {
                    start = false;
                }
                else
                {
                    rest.Add(args[i]);
                }
            }
            if (start)
            {
                PhotonServer server = new PhotonServer();
                try
                {
                    server.Start(port);
                    Console.WriteLine("Photon server at 127.0.0.1:" + server.Port + " (TCP; LAN discovery answered on UDP " + server.Port + "); type \"drop NAME\" to cut a player's connection");
                    new Thread(() => server.ReadConsole(Console.In)) { IsBackground = true, Name = "PhotonConsole" }.Start();
                }
                catch (SocketException e)
                {
                    Console.Error.WriteLine("Photon server: cannot listen on 127.0.0.1:" + port + ": " + e.Message);
                }
            }
            return rest.ToArray();
        }

        /// <summary>Listens on 127.0.0.1:port (0 picks a free port, see Port); the LAN answer too unless lan is false.</summary>
        public void Start(int port, bool lan = true)
        {
            // Only loopback is bound, so no other machine can connect, and the transport is TCP,
            // so every message arrives reliably and in order, including serialize streams that PUN
            // sends unreliably; the real server takes clients from the network and by default on
            // UDP 5055.
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Thread thread = new Thread(Accept) { IsBackground = true, Name = "PhotonServer" };
            thread.Start();
            if (lan)
            {
                discovery = new LanDiscovery(Port);
                discovery.Start();
            }
        }

        public void Stop()
        {
            listener.Stop();
            if (discovery != null)
            {
                discovery.Stop();
            }
            lock (sync)
            {
                foreach (Peer peer in peers.ToArray())
                {
                    peer.Client.Close();
                }
            }
        }

        /// <summary>Closes the named client's connection from the server's side, as a network failure would (for checks).</summary>
        public bool Drop(string playerName)
        {
            lock (sync)
            {
                foreach (Peer peer in peers)
                {
                    if (peer.Name == playerName)
                    {
                        peer.Client.Client.Shutdown(SocketShutdown.Both);
                        peer.Client.Close();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>The console's commands, one a line: "drop NAME" cuts that player's connection (a network failure).</summary>
        public void ReadConsole(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (line.StartsWith("drop "))
                {
                    Console.WriteLine("Photon server: " + (Drop(line.Substring(5).Trim()) ? "dropped " : "no player named ") + line.Substring(5).Trim());
                }
            }
        }

        /// <summary>The rooms as the lobby lists them (for checks): name → the listed entry.</summary>
        public Dictionary<string, JsonObject> ListRooms()
        {
            lock (sync)
            {
                return rooms.Values.ToDictionary(r => r.Name, r => r.ListEntry());
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                client.NoDelay = true;
                Peer peer = new Peer(client);
                lock (sync)
                {
                    peers.Add(peer);
                }
                Thread thread = new Thread(() => Serve(peer)) { IsBackground = true, Name = "PhotonPeer" };
                thread.Start();
            }
        }

        private void Serve(Peer peer)
        {
            try
            {
                StreamReader reader = new StreamReader(peer.Client.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    JsonObject message;
                    try
                    {
                        message = JsonNode.Parse(line).AsObject();
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("Photon server: bad message from " + peer + ": " + e.Message);
                        continue;
                    }
                    lock (sync)
                    {
                        Handle(peer, message);
                    }
                }
            }
            catch (Exception)
            {
                // The connection dropped.
            }
            lock (sync)
            {
                if (peer.Room != null)
                {
                    LeaveRoom(peer);
                }
                peers.Remove(peer);
                Console.WriteLine("Photon server: " + peer + " disconnected");
            }
            peer.Client.Close();
        }

        private void Handle(Peer peer, JsonObject message)
        {
            string op = (string)message["op"];
            switch (op)
            {
                // Every connect is welcomed: no application id or authentication is checked here,
                // unlike Photon Cloud, which refuses a connection that gives an unknown AppId.
                case "connect":
                    peer.Version = (string)message["version"] ?? string.Empty;
                    peer.Name = (string)message["name"] ?? string.Empty;
                    Console.WriteLine("Photon server: " + peer + " connected (version " + peer.Version + ")");
                    peer.Send(new JsonObject { ["op"] = "welcome" });
                    break;
                case "joinLobby":
                    peer.InLobby = true;
                    peer.Send(new JsonObject { ["op"] = "joinedLobby" });
                    peer.Send(RoomList(peer.Version));
                    break;
                case "leaveLobby":
                    peer.InLobby = false;
                    peer.Send(new JsonObject { ["op"] = "leftLobby" });
                    break;
                case "createRoom":
                    CreateRoom(peer, message);
                    break;
                case "joinRoom":
                    JoinRoom(peer, message);
                    break;
                case "leaveRoom":
                    if (peer.Room != null)
                    {
                        LeaveRoom(peer);
                    }
                    peer.Send(new JsonObject { ["op"] = "left" });
                    break;
                case "setProps":
                    SetProperties(peer, message);
                    break;
                case "rpc":
                    Rpc(peer, message);
                    break;
                case "instantiate":
                    Instantiate(peer, message);
                    break;
                case "destroy":
                    Destroy(peer, message);
                    break;
                case "owner":
                case "serialize":
                    if (peer.Room != null)
                    {
                        message["sender"] = peer.Actor;
                        SendToOthers(peer, message);
                    }
                    break;
                default:
                    Console.Error.WriteLine("Photon server: unknown operation '" + op + "' from " + peer);
                    break;
            }
        }

        // ---------------------------------------------------------------- rooms

        private void CreateRoom(Peer peer, JsonObject message)
        {
            string name = (string)message["name"];
            if (string.IsNullOrEmpty(name))
            {
                name = Guid.NewGuid().ToString();
            }
            if (peer.Room != null || rooms.ContainsKey(name))
            {
                peer.Send(Failure("createFailed", GameIdAlreadyExists, "A game with the specified id already exist."));
                return;
            }
            GameRoom room = new GameRoom
            {
                Name = name,
                Version = peer.Version,
                MaxPlayers = (int?)message["maxPlayers"] ?? 0,
                Open = (bool?)message["open"] ?? true,
                Visible = (bool?)message["visible"] ?? true,
                CleanupCacheOnLeave = (bool?)message["cleanup"] ?? true,
                Props = Merge(new JsonObject(), message["props"] as JsonObject, null),
                LobbyKeys = (message["lobbyProps"] as JsonArray ?? new JsonArray()).Select(k => (string)k).ToArray(),
            };
            rooms[name] = room;
            Console.WriteLine("Photon server: room '" + name + "' created by " + peer);
            Enter(peer, room, message, true);
        }

        private void JoinRoom(Peer peer, JsonObject message)
        {
            string name = (string)message["name"] ?? string.Empty;
            GameRoom room;
            if (peer.Room != null || !rooms.TryGetValue(name, out room) || room.Version != peer.Version)
            {
                peer.Send(Failure("joinFailed", GameDoesNotExist, "Game does not exist"));
                return;
            }
            if (!room.Open)
            {
                peer.Send(Failure("joinFailed", GameClosed, "Game closed"));
                return;
            }
            if (room.MaxPlayers > 0 && room.Players.Count >= room.MaxPlayers)
            {
                peer.Send(Failure("joinFailed", GameFull, "Game full"));
                return;
            }
            Enter(peer, room, message, false);
        }

        private void Enter(Peer peer, GameRoom room, JsonObject message, bool created)
        {
            peer.InLobby = false;
            peer.Room = room;
            peer.Actor = room.NextActor++;
            peer.Name = (string)message["playerName"] ?? peer.Name;
            peer.Props = Merge(new JsonObject(), message["playerProps"] as JsonObject, null);
            if (room.Players.Count == 0)
            {
                room.Master = peer.Actor;
            }
            room.Players.Add(peer);

            JsonArray players = new JsonArray();
            foreach (Peer player in room.Players)
            {
                players.Add(player.Describe());
            }
            peer.Send(new JsonObject
            {
                ["op"] = "joined",
                ["created"] = created,
                ["actor"] = peer.Actor,
                ["master"] = room.Master,
                ["room"] = room.Describe(),
                ["players"] = players,
            });
            SendToOthers(peer, new JsonObject { ["op"] = "playerJoined", ["player"] = peer.Describe() });
            // The cached events, in the order they were sent.
            foreach (CachedEvent cached in room.Cache)
            {
                peer.Send(cached.Message);
            }
            Console.WriteLine("Photon server: " + peer + " entered '" + room.Name + "' as actor " + peer.Actor);
            LobbyChanged(room.Version);
        }

        private void LeaveRoom(Peer peer)
        {
            GameRoom room = peer.Room;
            room.Players.Remove(peer);
            peer.Room = null;
            if (room.CleanupCacheOnLeave)
            {
                room.Cache.RemoveAll(e => e.Actor == peer.Actor);
            }
            if (room.Players.Count == 0)
            {
                rooms.Remove(room.Name);
                Console.WriteLine("Photon server: room '" + room.Name + "' closed (empty)");
            }
            else
            {
                if (room.Master == peer.Actor)
                {
                    room.Master = room.Players.Min(p => p.Actor);
                }
                foreach (Peer other in room.Players)
                {
                    other.Send(new JsonObject { ["op"] = "playerLeft", ["actor"] = peer.Actor, ["master"] = room.Master });
                }
            }
            Console.WriteLine("Photon server: " + peer + " left '" + room.Name + "'");
            LobbyChanged(room.Version);
        }

        private void SetProperties(Peer peer, JsonObject message)
        {
            GameRoom room = peer.Room;
            if (room == null)
            {
                return;
            }
            int actor = (int?)message["actor"] ?? 0;
            JsonObject changed = new JsonObject();
            JsonObject props = message["props"] as JsonObject;
            JsonObject forward = new JsonObject { ["op"] = "props", ["actor"] = actor, ["sender"] = peer.Actor };
            bool listChanged = false;
            if (actor == 0)
            {
                Merge(room.Props, props, changed);
                listChanged = changed.Any(p => room.LobbyKeys.Contains(p.Key));
                if (message["maxPlayers"] != null)
                {
                    room.MaxPlayers = (int)message["maxPlayers"];
                    forward["maxPlayers"] = room.MaxPlayers;
                    listChanged = true;
                }
                if (message["open"] != null)
                {
                    room.Open = (bool)message["open"];
                    forward["open"] = room.Open;
                    listChanged = true;
                }
                if (message["visible"] != null)
                {
                    room.Visible = (bool)message["visible"];
                    forward["visible"] = room.Visible;
                    listChanged = true;
                }
            }
            else
            {
                Peer target = room.Players.FirstOrDefault(p => p.Actor == actor);
                if (target == null)
                {
                    return;
                }
                Merge(target.Props, props, changed);
                if (message["name"] != null)
                {
                    target.Name = (string)message["name"];
                    forward["name"] = target.Name;
                }
            }
            forward["props"] = changed;
            SendToOthers(peer, forward);
            if (listChanged)
            {
                LobbyChanged(room.Version);
            }
        }

        // ---------------------------------------------------------------- events

        private void Rpc(Peer peer, JsonObject message)
        {
            GameRoom room = peer.Room;
            if (room == null)
            {
                return;
            }
            message["sender"] = peer.Actor;
            string target = (string)message["target"] ?? "All";
            if (message["to"] != null)
            {
                int to = (int)message["to"];
                Peer receiver = room.Players.FirstOrDefault(p => p.Actor == to);
                if (receiver != null)
                {
                    receiver.Send(message);
                }
                return;
            }
            if (target.Contains("Buffered"))
            {
                room.Cache.Add(new CachedEvent { Actor = peer.Actor, ViewId = (int?)message["view"] ?? 0, Message = (JsonObject)message.DeepClone() });
            }
            switch (target)
            {
                case "MasterClient":
                    Peer master = room.Players.FirstOrDefault(p => p.Actor == room.Master);
                    if (master != null && master != peer)
                    {
                        master.Send(message);
                    }
                    break;
                case "AllViaServer":
                case "AllBufferedViaServer":
                    foreach (Peer player in room.Players)
                    {
                        player.Send(message);
                    }
                    break;
                default:
                    // All, Others and their buffered forms: the sender ran its own part already.
                    SendToOthers(peer, message);
                    break;
            }
        }

        private void Instantiate(Peer peer, JsonObject message)
        {
            GameRoom room = peer.Room;
            if (room == null)
            {
                return;
            }
            message["sender"] = peer.Actor;
            bool sceneObject = (bool?)message["scene"] ?? false;
            room.Cache.Add(new CachedEvent
            {
                Actor = sceneObject ? 0 : peer.Actor,
                InstantiationId = (int?)message["ids"]?[0] ?? 0,
                Message = (JsonObject)message.DeepClone()
            });
            SendToOthers(peer, message);
        }

        private void Destroy(Peer peer, JsonObject message)
        {
            GameRoom room = peer.Room;
            if (room == null)
            {
                return;
            }
            int instantiationId = (int?)message["inst"] ?? 0;
            HashSet<int> viewIds = new HashSet<int>((message["views"] as JsonArray ?? new JsonArray()).Select(v => (int)v));
            room.Cache.RemoveAll(e => (e.InstantiationId != 0 && e.InstantiationId == instantiationId) || (e.ViewId != 0 && viewIds.Contains(e.ViewId)));
            message["sender"] = peer.Actor;
            SendToOthers(peer, message);
        }

        // ---------------------------------------------------------------- helpers

        private static void SendToOthers(Peer sender, JsonObject message)
        {
            foreach (Peer player in sender.Room.Players)
            {
                if (player != sender)
                {
                    player.Send(message);
                }
            }
        }

        /// <summary>
        /// The whole room list goes out again, at once, on each change; the real master server
        /// sends the full list only when a client joins the lobby, and after that only the rooms
        /// that changed, in periodic updates.
        /// </summary>
        private void LobbyChanged(string version)
        {
            JsonObject list = RoomList(version);
            foreach (Peer peer in peers)
            {
                if (peer.InLobby && peer.Version == version)
                {
                    peer.Send(list);
                }
            }
        }

        private JsonObject RoomList(string version)
        {
            JsonArray list = new JsonArray();
            foreach (GameRoom room in rooms.Values)
            {
                if (room.Visible && room.Version == version && room.Players.Count > 0)
                {
                    list.Add(room.ListEntry());
                }
            }
            return new JsonObject { ["op"] = "roomList", ["rooms"] = list };
        }

        // Copies the entries of source into target (a null value removes the key); what changed goes into changed.
        private static JsonObject Merge(JsonObject target, JsonObject source, JsonObject changed)
        {
            if (source == null)
            {
                return target;
            }
            foreach (KeyValuePair<string, JsonNode> entry in source)
            {
                if (entry.Value == null)
                {
                    target.Remove(entry.Key);
                }
                else
                {
                    target[entry.Key] = entry.Value.DeepClone();
                }
                if (changed != null)
                {
                    changed[entry.Key] = entry.Value == null ? null : entry.Value.DeepClone();
                }
            }
            return target;
        }

        private static JsonObject Failure(string op, int code, string text)
        {
            return new JsonObject { ["op"] = op, ["code"] = code, ["message"] = text };
        }

        private sealed class Peer
        {
            private static int count;
            private readonly StreamWriter writer;
            private readonly int number = Interlocked.Increment(ref count);

            public Peer(TcpClient client)
            {
                Client = client;
                writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            }

            public TcpClient Client { get; private set; }
            public string Version = string.Empty;
            public string Name = string.Empty;
            public bool InLobby;
            public GameRoom Room;
            public int Actor;
            public JsonObject Props = new JsonObject();

            public void Send(JsonObject message)
            {
                try
                {
                    lock (writer)
                    {
                        writer.WriteLine(message.ToJsonString());
                    }
                }
                catch (Exception)
                {
                    // The reading side notices the drop and cleans up.
                }
            }

            public JsonObject Describe()
            {
                return new JsonObject { ["id"] = Actor, ["name"] = Name, ["props"] = Props.DeepClone() };
            }

            public override string ToString()
            {
                return "client " + number + " '" + Name + "'";
            }
        }

        private sealed class GameRoom
        {
            public string Name;
            public string Version;
            public int MaxPlayers;
            public bool Open = true;
            public bool Visible = true;
            public bool CleanupCacheOnLeave = true;
            public JsonObject Props = new JsonObject();
            public string[] LobbyKeys = new string[0];
            public readonly List<Peer> Players = new List<Peer>();
            public int NextActor = 1;
            public int Master;
            public readonly List<CachedEvent> Cache = new List<CachedEvent>();

            public JsonObject Describe()
            {
                JsonArray keys = new JsonArray();
                foreach (string key in LobbyKeys)
                {
                    keys.Add(key);
                }
                return new JsonObject
                {
                    ["name"] = Name, ["maxPlayers"] = MaxPlayers, ["open"] = Open, ["visible"] = Visible,
                    ["props"] = Props.DeepClone(), ["lobbyProps"] = keys,
                };
            }

            // What the lobby sees: counts, flags and only the properties listed for the lobby.
            public JsonObject ListEntry()
            {
                JsonObject listed = new JsonObject();
                foreach (string key in LobbyKeys)
                {
                    JsonNode value;
                    if (Props.TryGetPropertyValue(key, out value) && value != null)
                    {
                        listed[key] = value.DeepClone();
                    }
                }
                return new JsonObject
                {
                    ["name"] = Name, ["playerCount"] = Players.Count, ["maxPlayers"] = MaxPlayers,
                    ["open"] = Open, ["visible"] = Visible, ["props"] = listed,
                };
            }
        }

        private sealed class CachedEvent
        {
            public int Actor;
            public int InstantiationId;
            public int ViewId;
            public JsonObject Message;
        }
    }
}
