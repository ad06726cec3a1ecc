using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The main menu as the start program brings it up (host/Program.cs), used through the host's own
/// commands (click, type, select, wait) as a player would.
/// </summary>
public class MainMenuTests
{
    // Starts the game as Program.Main does; passing the PlayerPrefs file of an earlier start starts again;
    // parameters as on the host's command line (--param key=value).
    internal static string StartGame(string prefsFile = null, params string[] parameters)
    {
        // A connection an earlier test left (or is still making) would keep offline mode from starting.
        if (PhotonNetwork.connectionState != ConnectionState.Disconnected)
        {
            PhotonNetwork.Disconnect();
        }
        EngineHost.Reset();
        EngineHost.PlayerPrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        EngineHost.ResourcesFolder = Path.Combine(World.RepoFolder(), "Resources");
        RequestParameters.Load(parameters);
        Scenes.RegisterAll();
        Prefabs.RegisterAll();
        Application.LoadLevel(LevelNames.MainMenu.ToString());
        EngineHost.Step();
        return EngineHost.PlayerPrefsFile;
    }

    // The web-files stand-in (stubs/Services: web files, tournament API, mail) started in this process on a free
    // port, which the game's domain then points at.
    internal static Services.WebFiles ServeWebFiles(out int port)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Services.WebFiles web = new Services.WebFiles(Path.Combine(AppContext.BaseDirectory, "web"), port);
        web.Start();
        return web;
    }

    // Command lines through the host's Commands; one it reports as failed ("! ...") fails the test.
    // Runs the commands as typed; returns what they printed.
    internal static string Do(params string[] lines)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            new Commands().Run(new StringReader(string.Join("\n", lines)));
        }
        finally
        {
            Console.SetOut(console);
        }
        foreach (string line in output.ToString().Split('\n'))
        {
            Assert.False(line.StartsWith("! "), line);
        }
        return output.ToString();
    }

    // The exceptions the game logs while the action runs.
    internal static System.Collections.Generic.List<string> ExceptionsDuring(Action action)
    {
        System.Collections.Generic.List<string> logged = new System.Collections.Generic.List<string>();
        Action<LogType, string> hook = (type, text) =>
        {
            if (type == LogType.Exception)
            {
                logged.Add(text);
            }
        };
        EngineHost.LogWritten += hook;
        try
        {
            action();
        }
        finally
        {
            EngineHost.LogWritten -= hook;
        }
        return logged;
    }

    internal static bool Shown(string name)
    {
        return View.Find(name, false) != null;
    }

    internal static string Text(string name)
    {
        return View.Find(name, false).GetComponent<UILabel>().text;
    }

    // Single player, then Campaign: MainMenu's handler runs when the menu has faded out.
    internal static void StartCampaign()
    {
        Do("click buttonSinglePlayerMenu", "wait 0.5", "click buttonSingleplayer", "wait 0.5");
    }

    [Fact]
    public void StartMenuButtonsReachMainMenusHandlers()
    {
        StartGame();
        foreach (UIButton button in View.Find("StartMenu", false).GetComponentsInChildren<UIButton>())
        {
            Assert.True(button.onClick.Count > 0, button.name + " has no click handler");
        }

        Do("click buttonKnowledgBase");
        Assert.True(Shown("GuiKnowledgeBase/Title"));
        Do("click GuiKnowledgeBase/buttonClose");
        Assert.False(Shown("GuiKnowledgeBase/Title"));

        // The education centre and the start menu take turns.
        Do("click buttonEducationCenter");
        Assert.True(Shown("GuiEducationCenter/welcomeText"));
        Assert.False(Shown("buttonSinglePlayerMenu"));
        Do("click GuiEducationCenter/buttonBack");
        Assert.False(Shown("GuiEducationCenter/welcomeText"));
        Assert.True(Shown("buttonSinglePlayerMenu"));

        Do("click buttonFullscreen");
        Assert.True(Screen.fullScreen);

        // Exit goes through the Exit scene, whose script ends the application.
        Do("click buttonExit", "wait 3");
        Assert.Equal(LevelNames.Exit.ToString(), Application.loadedLevelName);
        Assert.True(EngineHost.QuitRequested);
    }

    // The typed name is the player's, and the local id follows it; a saved name is offered at start.
    [Fact]
    public void TypedNameIsThePlayersAndASavedNameIsOfferedAtStart()
    {
        string prefs = StartGame();
        Assert.StartsWith("Guest", View.Find("inputPlayerName", false).GetComponent<UIInput>().value);
        Do("type inputPlayerName Alice");
        Assert.Equal("Alice", PhotonNetwork.player.name);
        Assert.Equal(NetworkConnect.GetUid("Alice"), NetworkConnect.Instance.localUid);

        // The key NetworkRoom.RpcStartGame saves the name under when a game starts.
        PlayerPrefs.SetString(SystemInfo.deviceUniqueIdentifier, "Bob");
        PlayerPrefs.Save();
        StartGame(prefs);
        Assert.Equal("Bob", View.Find("inputPlayerName", false).GetComponent<UIInput>().value);
        Assert.Equal("Bob", PhotonNetwork.player.name);
        Assert.Equal(NetworkConnect.GetUid("Bob"), NetworkConnect.Instance.localUid);
    }

    // With local.txt the game is in LAN mode, and the Multiplayer button opens the menu whose discovery
    // finds the server (only that menu sets its address, so the button can't wait for a connection).
    [Fact]
    public void InLanModeTheMultiplayerButtonOpensTheMenuThatFindsTheServer()
    {
        File.WriteAllText(LocalNetwork.LOCAL_MODE_FILE_PATH, string.Empty);
        FieldInfo localModeRead = typeof(LocalNetwork).GetField("_localModeSetup", BindingFlags.NonPublic | BindingFlags.Static);
        try
        {
            localModeRead.SetValue(null, false);
            StartGame();
            Do("click buttonMultiplayer", "wait 0.5");
            Assert.True(Shown("GuiMultiplayerMenu/localServerPanel/infoText"));
            Assert.False(Shown("buttonSinglePlayerMenu"));
        }
        finally
        {
            File.Delete(LocalNetwork.LOCAL_MODE_FILE_PATH);
            localModeRead.SetValue(null, false);
            LocalNetwork.HostString = string.Empty;
        }
    }

    // The campaign start makes the offline room named after the local id, NetworkRoom's
    // RequestPlayerIndex RPC gives the local player slot 0, and the globe follows the trailer.
    [Fact]
    public void CampaignStartJoinsTheOfflineRoomAsPlayerZeroAndOpensTheGlobe()
    {
        StartGame();
        Do("type inputPlayerName Alice");
        StartCampaign();

        Assert.True(PhotonNetwork.offlineMode);
        Assert.True(PhotonNetwork.inRoom);
        Assert.Equal("singleplayer:" + NetworkConnect.GetUid("Alice"), PhotonNetwork.room.name);
        Assert.Equal("Tordatra", PhotonNetwork.player.name);
        Do("wait 5");
        Assert.Equal(LevelNames.LevelSelect.ToString(), Application.loadedLevelName);
        PlayerContainer local = Build.Get<PlayerContainer>(NetworkRoom.Instance, "localPlayerContainer");
        Assert.NotNull(local);
        Assert.Equal(0, Build.Get<int>(local, "index"));
        Assert.Same(PhotonNetwork.player, Build.Get<PhotonPlayer>(local, "photonPlayer"));
        Assert.True(Shown("buttonMainMenu"));
    }

    // The globe's Main menu button leads back to a main menu that starts the campaign again.
    [Fact]
    public void GlobesMainMenuButtonLeadsBackToAWorkingMenu()
    {
        StartGame();
        StartCampaign();
        Assert.Empty(ExceptionsDuring(() => Do("wait 5", "click buttonMainMenu", "wait 3")));

        Assert.Equal(LevelNames.MainMenu.ToString(), Application.loadedLevelName);
        Assert.True(Shown("buttonSinglePlayerMenu"));
        Assert.False(PhotonNetwork.offlineMode);
        Assert.False(PhotonNetwork.inRoom);

        StartCampaign();
        Assert.True(PhotonNetwork.inRoom);
        Do("wait 5");
        Assert.Equal(LevelNames.LevelSelect.ToString(), Application.loadedLevelName);
    }

    // The first subject opens with the knowledge base; choosing one shows its text in the
    // layout its type names (Text or Video).
    [Fact]
    public void ChosenSubjectIsShownInTheLayoutOfItsType()
    {
        StartGame();
        Do("click buttonKnowledgBase");
        Assert.Equal(Local.STR["SubjectText0"], Text("templateContentText/labelText"));

        GameObject toggle = null;
        foreach (UIToggle t in View.Find("tableSubjectMenu", false).GetComponentsInChildren<UIToggle>())
        {
            if (t.GetComponentInChildren<UILabel>().text == Local.STR["SubjectHeadline1"])
            {
                toggle = t.gameObject;
            }
        }
        toggle.SendMessage("OnClick");
        EngineHost.Step();

        Assert.Equal("Video", Local.STR["SubjectType1"]);
        Assert.Equal(Local.STR["SubjectHeadline1"], Text("templateContentVideo/labelHeadline"));
        Assert.Equal(Local.STR["SubjectText1"], Text("templateContentVideo/labelText"));
        Assert.False(Shown("templateContentText/labelText"));
    }

    // The settings popups set the window mode and the music and effect volumes.
    [Fact]
    public void SettingsPopupsSetScreenModeAndVolumes()
    {
        StartGame();
        Do("select fullscreenModeList Full screen", "select musicModeList Music off", "select soundFxModeList Sound off");
        Assert.True(Screen.fullScreen);
        Assert.Equal(0f, SoundController.Instance.VolumeMusic);
        Assert.Equal(0f, SoundController.Instance.VolumeFx);

        Do("select musicModeList Music on");
        Assert.Equal(0.5f, SoundController.Instance.VolumeMusic);
    }
}
