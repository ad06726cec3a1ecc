using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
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
    // Multiplayer → Create game → name and password → Save makes the room on the server, listed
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

    // A player back in a running match asks the master (ReconnectGame.TakeOwnership's RPC, sent here by a
    // second client on the wire) for what it kept of his player: the master's BasePlayer.MasterReconnectPlayer
    // sends back that player's balance, cost and income.
    [Fact]
    public void TheMasterSendsBackWhatItKeptOfARejoinedPlayer()
    {
        PhotonServer server = new PhotonServer();
        server.Start(0, false);
        try
        {
            World.Fresh();
            PhotonNetwork.PhotonServerSettings = new ServerSettings { ServerAddress = "127.0.0.1", ServerPort = server.Port };
            PhotonNetwork.ConnectUsingSettings(NetworkConnect.Version);
            StepUntil(() => PhotonNetwork.insideLobby);
            PhotonNetwork.CreateRoom("Rig Race");
            StepUntil(() => PhotonNetwork.inRoom);
            using (Wire bob = new Wire(server.Port))
            {
                bob.Send("{\"op\":\"connect\",\"version\":\"" + NetworkConnect.Version + "\",\"name\":\"Bob\"}");
                bob.Receive();
                bob.Send("{\"op\":\"joinRoom\",\"name\":\"Rig Race\"}");
                JsonObject joined;
                do
                {
                    joined = bob.Receive();
                }
                while ((string)joined["op"] != "joined");

                // Bob's player as the master kept it: made by Bob's actor, 300,000 spent.
                GameObject go = new GameObject("Bob", typeof(PhotonView));
                go.GetComponent<PhotonView>().viewID = 5001;
                go.GetComponent<PhotonView>().ownerId = (int)joined["actor"];
                BasePlayer kept = go.AddComponent<BasePlayer>();
                kept.enabled = false;
                kept.ForcePurchase(300000);

                bob.Send("{\"op\":\"rpc\",\"view\":5001,\"method\":\"MasterReconnectPlayer\",\"args\":[],\"target\":\"MasterClient\"}");
                System.Threading.Tasks.Task<JsonObject> answer = System.Threading.Tasks.Task.Run(() =>
                {
                    JsonObject message;
                    do
                    {
                        message = bob.Receive();
                    }
                    while ((string)message["op"] != "rpc");
                    return message;
                });
                StepUntil(() => answer.IsCompleted, 10);
                Assert.Equal("GetReconnectValues", (string)answer.Result["method"]);
                Assert.Equal(new[] { kept.Balance, 300000, 0 }, answer.Result["args"].AsArray().Select(a => (int)a));
            }
        }
        finally
        {
            PhotonNetwork.Disconnect();
            PhotonNetwork.PhotonServerSettings = null;
            server.Stop();
        }
    }

    // The room's replay makes a rejoining player's units right after his player, before its first frame, and
    // no creator adds them to his UnitController: it holds them as his again (the HUD's cycle buttons read it).
    [Fact]
    public void UnitsTheReplayMakesAreTheRejoinedPlayersAgain()
    {
        UnitController units = UnitTests.NewOwner();
        Building marker = UnitTests.NewUnit<Building>(UnitType.LicenseMarker, Vector3.zero);
        EngineHost.Step();
        Assert.Same(marker, units.GetFirstBuilding(UnitType.LicenseMarker));
    }

    // The local id (NetworkConnect.GetUid) that seats a rejoining player is the same in another run of the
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
