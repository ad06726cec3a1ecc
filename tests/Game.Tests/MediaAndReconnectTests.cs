using System;
using System.IO;
using Host;
using Services;
using UnityEngine;
using Xunit;
using static MainMenuTests;

/// <summary>
/// The videos from the web-files stand-in (stubs/Services) started in this process on a free port,
/// with the request parameters' domain and the connection check pointed at it; and a lost connection in an
/// online match through the Photon server stand-in started in this process.
/// </summary>
public class MediaAndReconnectTests
{
    // Serves the video list and the placeholder videos, and starts the game pointed at them.
    private static Services.WebFiles StartWithVideos()
    {
        Services.WebFiles web = ServeWebFiles(out int port);
        StartGame(null, "--param", "domain=127.0.0.1:" + port);
        Do("wait 0.5");
        Assert.Equal(InternetReachabilityVerifier.Status.NetVerified, InternetReachabilityVerifier.Instance.status);
        Assert.NotNull(Local.GetVideo("Tordatra_MeldaTia In-game Trailer"));
        return web;
    }

    // The video shown on the video player's screen, or null.
    private static MovieTexture Playing()
    {
        VideoPlayerGUI gui = UnityEngine.Object.FindObjectOfType<VideoPlayerGUI>();
        if (gui == null || !gui.gameObject.activeInHierarchy)
        {
            return null;
        }
        MovieTexture movie = gui.movieTexture.mainTexture as MovieTexture;
        return movie != null && movie.isPlaying ? movie : null;
    }

    // The single-player start plays the trailer (a 10 s placeholder); when it ends, the globe loads.
    [Fact]
    public void TrailerPlaysAtTheSinglePlayerStartAndTheGlobeFollowsItsEnd()
    {
        Services.WebFiles web = StartWithVideos();
        try
        {
            Do("type inputPlayerName Alice");
            StartCampaign();
            Assert.Equal("Trailer", Playing().name);
            Do("wait 5");
            Assert.NotNull(Playing());
            Assert.Equal(LevelNames.MainMenu.ToString(), Application.loadedLevelName);
            Do("wait 10");
            Assert.Null(Playing());
            Assert.Equal(LevelNames.LevelSelect.ToString(), Application.loadedLevelName);
        }
        finally
        {
            web.Stop();
        }
    }

    // The knowledge base's video subject plays its video; any key skips it.
    [Fact]
    public void KnowledgeBaseSubjectPlaysItsVideoAndAKeySkipsIt()
    {
        Services.WebFiles web = StartWithVideos();
        try
        {
            Do("click buttonKnowledgBase", "click Seismic surveys", "click templateContentVideo/button", "wait 1");
            Assert.Equal(Local.STR["SubjectVideo1"], Playing().name);
            Do("key Escape", "wait 0.5");
            Assert.Null(Playing());
            Assert.True(Shown("GuiKnowledgeBase/Title"));
        }
        finally
        {
            web.Stop();
        }
    }

    // Alice creates a password room, adds a computer player, gets ready and starts; the match runs.
    private static void StartOnlineMatch(PhotonServer server)
    {
        if (PhotonNetwork.connectionState != ConnectionState.Disconnected)
        {
            PhotonNetwork.Disconnect();
        }
        PhotonNetwork.PhotonServerSettings = new ServerSettings { ServerAddress = "127.0.0.1", ServerPort = server.Port };
        StartGame();
        OnlineTests.StepUntil(() => PhotonNetwork.insideLobby);
        Do("type inputPlayerName Alice", "click buttonMultiplayer", "wait 1", "click buttonCreateGame", "wait 1",
            "type inputSimpleGameName Rig Race", "type inputSimpleGamePassword Secret", "click buttonMultiplayerSettingsSave");
        OnlineTests.StepUntil(() => PhotonNetwork.inRoom);
        Do("wait 2", "click Player1/button");
        OnlineTests.StepUntil(() => EnoughPlayers(), 30);
        Do("wait 2", "click Player0/readyToggle");
        OnlineTests.StepUntil(() => View.Find("buttonStartGame", false).GetComponent<UIButton>().isEnabled, 20);
        Do("click buttonStartGame");
        // The match runs once both players' objects are there and the clock goes.
        OnlineTests.StepUntil(() => Application.loadedLevelName == LevelNames.MainGame.ToString() && Time.timeScale > 0f
            && UnityEngine.Object.FindObjectsOfType<BasePlayer>().Length == 2, 60);
    }

    private static bool EnoughPlayers()
    {
        int n = 0;
        foreach (PlayerContainer p in Build.Get<PlayerContainer[]>(NetworkRoom.Instance, "allPlayers"))
        {
            n += p != null ? 1 : 0;
        }
        return n == 2;
    }

    private static void EndOnlineMatch(PhotonServer server)
    {
        PhotonNetwork.Disconnect();
        PhotonNetwork.PhotonServerSettings = null;
        ReconnectController.hasReconnected = false;
        server.Stop();
    }

    // In an online match against a computer player, Alice's connection drops: the game says so and its
    // button leads back to the main menu.
    [Fact]
    public void LostConnectionAgainstTheComputerLeadsBackToTheMainMenu()
    {
        PhotonServer server = new PhotonServer();
        server.Start(0, false);
        try
        {
            StartOnlineMatch(server);
            Assert.True(server.Drop("Alice"));
            OnlineTests.StepUntil(() => Shown("GuiModalMessage/labelHeadline"));
            Assert.Equal(Local.STR["MultiplayerGameDisconnectedHeader"], Text("GuiModalMessage/labelHeadline"));
            Do("click GuiModalMessage/grid/buttonConfirm");
            OnlineTests.StepUntil(() => Application.loadedLevelName == LevelNames.MainMenu.ToString() && Shown("buttonSinglePlayerMenu"), 30);
            Assert.Equal(string.Empty, PlayerPrefs.GetString("LastRoom"));
        }
        finally
        {
            EndOnlineMatch(server);
        }
    }
}
