using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using Services;
using UnityEngine;
using Xunit;
using static MainMenuTests;

/// <summary>
/// Multiplayer through the Photon server stand-in (stubs/Services), started in this process on a free port:
/// the game's own menu path creates a room there; and a rejoining player's state and id.
/// </summary>
public class OnlineTests
{
    // J6, J7: Multiplayer → Create game → name and password → Save makes the room on the server, listed
    // in the lobby with the game's lobby properties.
    [Fact]
    public void RoomCreatedFromTheMenuIsListedByTheServer()
    {
        PhotonServer server = new PhotonServer();
        server.Start(0, false);
        try
        {
            if (PhotonNetwork.connectionState != ConnectionState.Disconnected)
            {
                PhotonNetwork.Disconnect();
            }
            PhotonNetwork.PhotonServerSettings = new ServerSettings { ServerAddress = "127.0.0.1", ServerPort = server.Port };
            StartGame();
            StepUntil(() => PhotonNetwork.insideLobby);
            Do("click buttonMultiplayer", "wait 1", "click buttonCreateGame", "wait 1",
                "type inputSimpleGameName Rig Race", "type inputSimpleGamePassword Secret",
                "click buttonMultiplayerSettingsSave");
            // The room is listed at once; the master's settings RPCs then add the location.
            StepUntil(() => PhotonNetwork.inRoom && ListedRoom(server) != null && ListedRoom(server)["props"]["Location"] != null);
            Do("wait 1");

            JsonObject room = ListedRoom(server);
            Assert.StartsWith("Rig Race;", (string)room["name"]);
            Assert.Equal(1, (int)room["playerCount"]);
            Assert.Equal(4, (int)room["maxPlayers"]);
            Assert.Equal("secret", (string)room["props"]["Password"]);
            Assert.Equal("None", (string)room["props"]["Organizations"]);
            Assert.Equal("NorthSea", (string)room["props"]["Location"]);
            Assert.True(PhotonNetwork.isMasterClient);
            Assert.True(Shown("GuiLobbyRoom/rootLobbyRoom/labelRoomName"));
        }
        finally
        {
            PhotonNetwork.Disconnect();
            PhotonNetwork.PhotonServerSettings = null;
            server.Stop();
        }
    }

    // J17: a player back in a running match takes its player back (ReconnectGame.TakeOwnership, as the rejoin's
    // ReadyGame runs it) and asks the master, which kept the player's balance, cost and income; the master's
    // answer (BasePlayer.MasterReconnectPlayer: GetReconnectValues to all) restores them.
    [Fact]
    public void TheMasterRestoresAReconnectedPlayer()
    {
        PhotonServer server = new PhotonServer();
        server.Start(0, false);
        try
        {
            using (Wire master = new Wire(server.Port))
            {
                master.Send("{\"op\":\"connect\",\"version\":\"" + NetworkConnect.Version + "\",\"name\":\"Alice\"}");
                master.Receive();
                master.Send("{\"op\":\"createRoom\",\"name\":\"Rig Race\",\"maxPlayers\":4,\"props\":{}}");
                master.Receive();

                World.Fresh();
                PhotonNetwork.PhotonServerSettings = new ServerSettings { ServerAddress = "127.0.0.1", ServerPort = server.Port };
                PhotonNetwork.ConnectUsingSettings(NetworkConnect.Version);
                StepUntil(() => PhotonNetwork.insideLobby);
                PhotonNetwork.JoinRoom("Rig Race");
                StepUntil(() => PhotonNetwork.inRoom);

                // The rejoining client's player as the room's replay makes it: made by its old actor (5); its
                // match-scene part (Start) is not here.
                ReconnectController.hasReconnected = true;
                NetworkConnect network = new GameObject("Network", typeof(PhotonView), typeof(NetworkConnect)).GetComponent<NetworkConnect>();
                GameObject go = new GameObject("Bob", typeof(PhotonView));
                go.GetComponent<PhotonView>().viewID = 5001;
                go.GetComponent<PhotonView>().ownerId = 5;
                BasePlayer bob = go.AddComponent<BasePlayer>();
                bob.enabled = false;
                bob.uid = network.localUid;
                GameObject rejoin = new GameObject("Rejoin");
                rejoin.SetActive(false);
                ReconnectGame reconnect = rejoin.AddComponent<ReconnectGame>();
                network.StartCoroutine((IEnumerator)typeof(ReconnectGame).GetMethod("TakeOwnership", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(reconnect, null));
                StepUntil(() => reconnect == null);
                Assert.True(bob.photonView.isMine);

                JsonObject request;
                do
                {
                    request = master.Receive();
                }
                while ((string)request["op"] != "rpc");
                Assert.Equal("MasterReconnectPlayer", (string)request["method"]);
                Assert.Equal(5001, (int)request["view"]);
                master.Send("{\"op\":\"rpc\",\"view\":5001,\"method\":\"GetReconnectValues\",\"args\":[12500000,300000,0],\"target\":\"All\"}");
                StepUntil(() => bob.Balance == 12500000, 10);
            }
        }
        finally
        {
            PhotonNetwork.Disconnect();
            PhotonNetwork.PhotonServerSettings = null;
            ReconnectController.hasReconnected = false;
            server.Stop();
        }
    }

    // J17: the room's replay makes a rejoining player's units right after his player, before its first frame, and
    // no creator adds them to his UnitController: it holds them as his again (the HUD's cycle buttons read it).
    [Fact]
    public void UnitsTheReplayMakesAreTheRejoinedPlayersAgain()
    {
        UnitController units = UnitTests.NewOwner();
        Building marker = UnitTests.NewUnit<Building>(UnitType.LicenseMarker, Vector3.zero);
        EngineHost.Step();
        Assert.Same(marker, units.GetFirstBuilding(UnitType.LicenseMarker));
    }

    // J17: the local id (NetworkConnect.GetUid) that seats a rejoining player is the same in another run of the
    // program: the start program, as another process, names the custom game's room after it.
    [Fact]
    public void TheLocalIdIsTheSameInAnotherProcess()
    {
        string folder = Path.Combine(Path.GetTempPath(), "uid-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
        {
            WorkingDirectory = folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using (Process host = Process.Start(start))
        {
            host.StandardInput.Write("type inputPlayerName Alice\nclick buttonSinglePlayerMenu\nwait 0.5\nclick buttonCustomGame\nwait 1\nquit\n");
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            Assert.Contains("'Singleplayer:" + NetworkConnect.GetUid("Alice") + "'", output);
        }
        Directory.Delete(folder, true);
    }

    private static JsonObject ListedRoom(PhotonServer server)
    {
        foreach (JsonObject room in server.ListRooms().Values)
        {
            return room;
        }
        return null;
    }

    // Frames run (paced to real time while connected) until the condition holds; at most 60 s (or the given time).
    internal static void StepUntil(Func<bool> condition, double seconds = 60)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out waiting for the server");
            EngineHost.Step();
        }
    }

    private sealed class Wire : IDisposable
    {
        private readonly TcpClient client;
        private readonly StreamReader reader;
        private readonly StreamWriter writer;

        public Wire(int port)
        {
            client = new TcpClient("127.0.0.1", port);
            client.ReceiveTimeout = 5000;
            reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
        }

        public void Send(string line)
        {
            writer.WriteLine(line);
        }

        public JsonObject Receive()
        {
            return JsonNode.Parse(reader.ReadLine()).AsObject();
        }

        public void Dispose()
        {
            client.Close();
        }
    }
}
