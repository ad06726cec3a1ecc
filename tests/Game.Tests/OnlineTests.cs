using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using Services;
using UnityEngine;
using Xunit;
using static MainMenuTests;

/// <summary>
/// Multiplayer through the Photon server stand-in (stubs/Services), started in this process on a free port:
/// the game's own menu path creates a room there.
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
