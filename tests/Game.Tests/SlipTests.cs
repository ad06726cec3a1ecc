using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Setup shared by the tests: a fresh engine, Photon and PlayerPrefs, and the pieces of a match that
/// the game's loading reads (scene objects made as the scenes and prefabs hold them).
/// </summary>
internal static class World
{
    public static void Fresh()
    {
        // A connection an earlier test left (or is still making) would keep offline mode from starting.
        if (PhotonNetwork.connectionState != ConnectionState.Disconnected)
        {
            PhotonNetwork.Disconnect();
        }
        PhotonNetwork.offlineMode = false;
        EngineHost.Reset();
        PhotonNetwork.isMessageQueueRunning = true;
        EngineHost.PlayerPrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".prefs");
        ReadyGame.progress = 0f;
        EngineHost.ResourcesFolder = Path.Combine(RepoFolder(), "Resources");
        // The start's prefabs: the localisation (GUIString reads it once per run) and the singletons.
        Host.Prefabs.RegisterAll();
    }

    public static string RepoFolder()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.csproj")))
        {
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        }
        return dir;
    }

    /// <summary>A script that reads PhotonNetwork.Instantiate's data in its Awake, given that data.</summary>
    public static T Networked<T>(string name, object[] data, params Type[] before) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<PhotonView>().instantiationData = data;
        foreach (Type t in before)
        {
            go.AddComponent(t);
        }
        T c = go.AddComponent<T>();
        go.SetActive(true);
        return c;
    }

    /// <summary>The kept network object and room settings that ReadyGame's start reads (single player).</summary>
    public static NetworkConnect Match()
    {
        PhotonNetwork.offlineMode = true;
        GameObject network = new GameObject("Network", typeof(PhotonView), typeof(NetworkConnect));
        Networked<RoomSettingsComponent>("RoomSettings", new object[] { 0, 1000, 0, 0, 0, 0, 900, 500000, 0, -1, -1, -1, 7, 0, 0 });
        return network.GetComponent<NetworkConnect>();
    }

    /// <summary>What MainGame's scene adds: ReadyGame on the network object and the calendar.</summary>
    public static ReadyGame MainGameScene()
    {
        new GameObject("TimeCalendar", typeof(TimeCalendar));
        return NetworkConnect.Instance.gameObject.AddComponent<ReadyGame>();
    }
}

/// <summary>
/// Slips mended in the first commit's code: each of these fails there.
/// </summary>
public class SlipTests
{
    [Fact]
    public void ReadyGameProgressComesFromItsOwnLoadingAndTheStartWaitsForUnitCreation()
    {
        World.Fresh();
        World.Match();
        ReadyGame ready = World.MainGameScene();
        EngineHost.Run(0.2f);

        // The rest of the load needs the whole map; the master's start order arrives meanwhile.
        ready.StopAllCoroutines();
        ready.AllReadyStartGame(DateTime.UtcNow.Ticks);
        EngineHost.Run(0.5f);
        Assert.False(Host.Build.Get<bool>(TimeCalendar.Instance, "isTimeSet"));

        // The load reaches unit creation (UpdateProgress(0.75)): the start goes on and completes.
        ReadyGame.progress = 0.75f;
        EngineHost.Run(0.2f);
        Assert.True(Host.Build.Get<bool>(TimeCalendar.Instance, "isTimeSet"));
        Assert.Equal(1f, ReadyGame.progress);
    }

    [Fact]
    public void TheRoomSavedAtGameStartIsTheOneARejoinJoins()
    {
        World.Fresh();
        ReconnectController.hasReconnected = false;
        EngineHost.RegisterScene(LevelNames.LoadingLevel.ToString(), () => { });
        EngineHost.RegisterScene(LevelNames.MainGame.ToString(), () => { });
        new GameObject("TournamentController", typeof(TournamentController));
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom("match-7");
        NetworkRoom networkRoom = new GameObject("Network", typeof(PhotonView), typeof(NetworkRoom)).GetComponent<NetworkRoom>();

        networkRoom.RpcStartGame(0);
        EngineHost.Run(3f);
        Assert.Equal(LevelNames.MainGame.ToString(), Application.loadedLevelName);

        // The connection drops; the rejoin reads the saved room and joins it.
        PhotonNetwork.LeaveRoom();
        ReconnectGame reconnect = new GameObject("Network").AddComponent<ReconnectGame>();
        reconnect.ReconnectToGame();
        bool rejoined = ReconnectController.hasReconnected;
        ReconnectController.hasReconnected = false;
        Assert.True(rejoined);
        Assert.Equal("match-7", PhotonNetwork.room.name);
    }
}
