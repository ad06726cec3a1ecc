/*
 * Runs one match of the tycoon game. Awake freezes time and subscribes to the EventManager chain,
 * and Start flattens the terrain and runs the seeded map generators for the room's location. The
 * events GameReady, GamePreStarted and GameStarted then each raise the next one a frame later,
 * until StartTycoonGame unfreezes time. While running, Update checks the win rule of the room's
 * game mode every frame, using the players array filled through AddPlayer and the time pushed in
 * through currentTime. A win ranks the players, reports analytics, flags the room as over when
 * this client is the online master, builds the debrief screen (tournament points and Facebook
 * links included) and stops the game; isStopped, gameEnded and Time.timeScale are the state that
 * gates all of this.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ExitGames.Client.Photon;
using Pathfinding.Serialization.JsonFx;
using Service.Support;
using Helpers;
using UnityEngine;

/// <summary>
/// Other scripts reach the one scene copy through the static Instance property, which finds it on
/// first use and caches it.
/// </summary>
public class MainGame : Photon.MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Depth of the flat sea floor in terrain world units; Start divides it by the terrain's height
    /// to get the normalized heightmap value, e.g. 130 / 600 gives about 0.217 on a 600-unit-tall
    /// terrain.
    /// </summary>
    private const float NormalSeaBottomHeight = 130.0f;
    /// <summary>
    /// Compared against roomSettings.seed at the end of a game: only an offline game on this seed
    /// shows the score line and keeps the Facebook share button.
    /// </summary>
    private const int TutorialSeed = 3106815;
    #endregion


    #region Serialized
    public RoomSettingsComponent roomSettings;
    public TerrainToolkit gameTerrainToolkit;
    public MapGenerator manySmallIslandsMap;
    public MapGenerator fewBigIslandsNearMiddleMap;   // North Sea
    public MapGenerator fewSmallIslandsNearEdgesMap;
    /// <summary>
    /// Must hold exactly two generators; OneBigIslandNearMiddleMapCoroutine runs them in order and
    /// stops with an error on any other count.
    /// </summary>
    public MapGenerator[] oneBigIslandNearMiddleMap;   // Qatar
    /// <summary>
    /// Must hold exactly five generators, run in order by FourBigIslandsNearEdgesMapCoroutine.
    /// </summary>
    public MapGenerator[] fourBigIslandsNearEdgesMap;     // Fifth Location 

    public Camera miniMapCamera;
    public MeshRenderer miniMapRenderer;
    public Material waves;
    public Material oceanBottom;

    public bool hasSeismicVideoBeenPlayed = false;
    public bool hasDrillingVideoBeenPlayed = false;
    public bool hasProductionVideoBeenPlayed = false;
    public MeshRenderer fakeWater;
    #endregion


    #region bool
    /// <summary>
    /// Only together with running in the editor does this enable the debug keys handled in Update.
    /// </summary>
    public bool canCheat;
    /// <summary>
    /// Reset in OnGameStarted and set by DisableFacebookButtons, so PostHighscore opens its window
    /// at most once per game.
    /// </summary>
    private bool hasPostedToFacebook;
    /// <summary>
    /// Stays null when the fetch is skipped in local mode or fails; ShowEndGameGui then hides the
    /// online buttons instead of building the share link.
    /// </summary>
    public FacebookJSONConfig facebookConfig;
    /// <summary>
    /// True from Awake until StartTycoonGame, and again after StopGame; while set, Update does
    /// nothing and UnPauseGame keeps time frozen.
    /// </summary>
    internal bool isStopped;
    #endregion


    #region float
    /// <summary>
    /// Edge length of the play area; halfSize is derived from it once in Awake, so later changes to
    /// size are not reflected in halfSize.
    /// </summary>
    public float size = 4000;
    public float moveableV = 0.85f;
    public float moveableH = 0.75f;

    internal float halfSize;
    #endregion


    #region string
    /// <summary>
    /// Default address of the Facebook JSON config; FetchFacebookConfig replaces it when the page
    /// was given a domain request parameter.
    /// </summary>
    private string facebookConfigURL = "http://www.oilgame-host.example/~/media/Hardware/files/quest-for-oil/game/facebookConfig.json";
    #endregion


    #region Others
    /// <summary>
    /// Set by GameWon; afterwards CheckGameConditions returns at once, so a win is declared only
    /// once per game.
    /// </summary>
    private bool gameEnded;
    /// <summary>
    /// Four slots indexed by PlayerContainer.index through AddPlayer; empty slots stay null and the
    /// loops over this array skip them.
    /// </summary>
    internal BasePlayer[] players;
    /// <summary>
    /// Rebuilt every frame by CheckGameConditions and keyed by oil amount, so its last entry is the
    /// qualifying player with the most oil.
    /// </summary>
    readonly SortedList<int, BasePlayer> winPlayers = new SortedList<int, BasePlayer>();
    private List<BasePlayer> sortedPlayers;
    private string linkToFbConnect;
    private IGuiTycoon guiTycoon;
    private IGuiTycoonHud guiHud;
    /// <summary>
    /// Becomes true at the end of OnGameStarted; the Timed and ROI win checks require it, so the
    /// clock cannot end a game before it has started.
    /// </summary>
    private bool gameHasStarted;
    private ReadyGame readyGame;
    #endregion


    #region Setter/Getter
    /// <summary>
    /// Write-only: the elapsed game time is pushed in from outside and read only by the Timed and
    /// ROI checks in CheckGameConditions.
    /// </summary>
    public TimeSpan currentTime
    {
        set { _currentTime = value; }
    }


    /// <summary>
    /// Finds the scene's MainGame on first access and caches it; when none exists it logs an error
    /// and returns null, and the next access searches again.
    /// </summary>
    public static MainGame Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(MainGame)) as MainGame;
                if (instance == null)
                {
                    Debug.LogError(String.Format("No MainGame found in scene, make sure it's added from the prefabs folder."));
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Only tests the cached reference, so it stays false until something has read Instance; it
    /// never searches the scene.
    /// </summary>
    public static bool Present
    {
        get { return instance != null; }
    }
    #endregion

    /// <summary>
    /// Holds 30 seconds until the currentTime setter supplies the real game time.
    /// </summary>
    TimeSpan _currentTime = new TimeSpan(0, 0, 30);
    private static MainGame instance;


    #region Startup
    /// <summary>
    /// Runs before Start: time and isStopped are frozen so nothing advances while the terrain is
    /// built, then the startup chain is subscribed and its first event, GameAwake, fires on the
    /// next frame.
    /// </summary>
    void Awake()
    {
        roomSettings = RoomSettingsComponent.Instance;
        // In a tournament every game uses the same fixed seed, so every tournament game is
        // generated from the same seed value.
        if (TournamentController.Instance.inTournament)
        {
            roomSettings.seed = 12345;
        }

        players = new BasePlayer[4];
        sortedPlayers = new List<BasePlayer>(players.Length);

        halfSize = size * 0.5f;
        // Time stays at zero until StartTycoonGame calls UnPauseGame after GameStarted.
        Time.timeScale = 0.0f;
        isStopped = true;
        miniMapCamera.enabled = false;

        // ReadyGame is attached to the persistent network object, not to this one; OnDestroy
        // removes it again, and its TerrainLoadProgress is the progress callback handed to the map
        // generators.
        readyGame = NetworkConnect.Instance.gameObject.AddComponent<ReadyGame>();
        EventManager.Instance.SubscribeTo(EventManager.Event.GameReady, OnGameReady);
        MainMenu.Instance.Touch();
        LicenseMap.Instance.Touch();
        // GamePreStarted is subscribed as a coroutine because its handler waits several frames
        // before raising GameStarted.
        EventManager.Instance.SubscribeToAsync(EventManager.Event.GamePreStarted, OnGamePreStarted);
        EventManager.Instance.SubscribeTo(EventManager.Event.GameStarted, OnGameStarted);
        EventManager.Instance.SubscribeTo(EventManager.Event.GameKilled, OnGameKilled);
        EventManager.Instance.TriggerEventNextFrame(EventManager.Event.GameAwake);

        // Initialises DOTween and pre-sizes its pools to 4000 tweeners and 50 sequences up front.
        DG.Tweening.DOTween.Init(true, true);
        DG.Tweening.DOTween.SetTweensCapacity(4000, 50);
    }

    /// <summary>
    /// Prepares the terrain for the room's location and then generates the map; the coroutine ends
    /// only when terrain creation has finished.
    /// </summary>
    IEnumerator Start()
    {
        guiTycoon = GuiLocator.Instance.GuiTycoon;
        guiHud = GuiLocator.Instance.GuiTycoonHud;

        // The asset is looked up by the location enum's name under Resources/LocationSettings; if
        // no such asset exists the result is null and the next line fails with a null reference.
        LocationSettings locationSettings = Resources.Load<LocationSettings>("LocationSettings/" + roomSettings.location);
        locationSettings.AddSplatPrototypes2Terrain(gameTerrainToolkit.Terrain.terrainData);
        locationSettings.AddTreePrototypes2Terrain(gameTerrainToolkit.Terrain.terrainData);

        gameTerrainToolkit.slopeBlendMinAngle = locationSettings.slopeStops[0];
        gameTerrainToolkit.slopeBlendMaxAngle = locationSettings.slopeStops[1];
        gameTerrainToolkit.heightBlendPoints = new List<float>(locationSettings.heightStops);
        // Splat prototype 2 also textures the sea floor material; the tiling is 500 divided by the
        // tile size, e.g. a 50 x 25 tile gives a scale of 10 x 20.
        oceanBottom.SetTexture("_MainTex2", locationSettings.splatPrototypes[2].texture);
        oceanBottom.SetTextureScale("_MainTex2", new Vector2(500.0f / locationSettings.splatPrototypes[2].tileSize.x, 500.0f / locationSettings.splatPrototypes[2].tileSize.y));

        TerrainData terrainData = gameTerrainToolkit.Terrain.terrainData;
        // Every heightmap sample gets the same normalized value, giving a flat sea floor at
        // NormalSeaBottomHeight before any island generator runs.
        float[,] heights = gameTerrainToolkit.Terrain.terrainData.GetHeights(0, 0, terrainData.heightmapWidth, terrainData.heightmapHeight);
        for (int x = 0; x < terrainData.heightmapWidth; ++x)
        {
            for (int y = 0; y < terrainData.heightmapHeight; ++y)
            {
                heights[x, y] = MainGame.NormalSeaBottomHeight / terrainData.size.y;
            }
        }
        terrainData.SetHeights(0, 0, heights);
        // Sets 1024 detail samples per side, grouped 32 per patch.
        terrainData.SetDetailResolution(1024, 32);
        // Flush pushes the flattened heights and the new detail resolution to the live terrain.
        gameTerrainToolkit.Terrain.Flush();
        Debug.LogWarning("terrainData: " +
            terrainData.heightmapResolution + " " +
            terrainData.detailResolution + " " +
            terrainData.heightmapHeight + " " +
            terrainData.heightmapWidth + " " +
            terrainData.heightmapScale
            );

        // The frame breaks spread the work; the Facebook config download then runs alongside
        // terrain generation rather than before it.
        yield return 0;

        StartCoroutine(FetchFacebookConfig());
        
        yield return 0;

        {
            // Waiting on this nested coroutine keeps Start alive until the last generator is done.
            yield return StartCoroutine(StartTerrainCreation(locationSettings, terrainData));
        }
    }
    #endregion


    #region Update
    private void Update()
    {
        // Nothing runs while stopped: before GameStarted, and after a win or StopGame.
        if (isStopped)
        {
            return;
        }

        CheckGameConditions();

        // Debug keys, only in the editor and with canCheat set: P makes the local player win, F3
        // disconnects, and keypad * and / change timeScale by 4 per press.
        if (canCheat && Application.isEditor)
        {
            if (Input.GetKeyUp(KeyCode.P))
            {
                GameWon(LocalPlayer.Instance);
            }
            if (Input.GetKeyUp(KeyCode.F3))
            {
                PhotonNetwork.Disconnect();
            }
            if (Input.GetKeyUp(KeyCode.KeypadMultiply))
            {
                Time.timeScale += 4.0f;
                Debug.Log("Timescale " + Time.timeScale);
            }
            if (Input.GetKeyUp(KeyCode.KeypadDivide))
            {
                Time.timeScale -= 4.0f;
                Debug.Log("Timescale " + Time.timeScale);
            }
        }
    }
    #endregion


    #region Cleanup
    private void OnDestroy()
    {
        // The network object is kept across loads: a rejoin's MainGame adds a ReadyGame of its own.
        Destroy(readyGame);
        // Unsubscribing is skipped entirely when no EventManager is present.
        if (EventManager.Present)
        {
            EventManager.Instance.UnSubscribeToNow(EventManager.Event.GameReady, OnGameReady);
            EventManager.Instance.UnSubscribeToNow(EventManager.Event.GamePreStarted, this);
            EventManager.Instance.UnSubscribeToNow(EventManager.Event.GameStarted, OnGameStarted);
            EventManager.Instance.UnSubscribeToNow(EventManager.Event.GameKilled, OnGameKilled);
            EventManager.Instance.UnSubscribeToNow(EventManager.Event.GuiStarted, GuiStarted);
            EventManager.Instance.UnSubscribeToAll(this);
        }
    }
    #endregion


    #region Custom Methods
    /// <summary>
    /// Picks the generator set for the room's location: the single-generator maps get the location
    /// settings and the progress callback directly, while the two multi-generator maps go through
    /// their own coroutines. A location not listed gets nothing beyond the flat sea floor from
    /// Start.
    /// </summary>
    private IEnumerator StartTerrainCreation(LocationSettings locationSettings, TerrainData terrainData)
    {
        // Tree placement is switched off on devices rated Low.
        bool addTrees = SingletonMonoBehaviour<DevicePerformance>.Instance.level > PerformanceLevel.Low;

        switch (roomSettings.location)
        {
            case Location.NorthSea:
                fewBigIslandsNearMiddleMap.locationSettings = locationSettings;
                yield return StartCoroutine(fewBigIslandsNearMiddleMap.Go(roomSettings.seed, roomSettings.variant, true, addTrees, true, readyGame.TerrainLoadProgress));
                break;
            case Location.Qatar:
                yield return StartCoroutine(OneBigIslandNearMiddleMapCoroutine(locationSettings, addTrees));
                break;
            case Location.WestAfrica:
                fewSmallIslandsNearEdgesMap.locationSettings = locationSettings;
                yield return StartCoroutine(fewSmallIslandsNearEdgesMap.Go(roomSettings.seed, roomSettings.variant, true, addTrees, true, readyGame.TerrainLoadProgress));
                break;
            case Location.GulfOfMexico:
                manySmallIslandsMap.locationSettings = locationSettings;
                yield return StartCoroutine(manySmallIslandsMap.Go(roomSettings.seed, roomSettings.variant, true, addTrees, true, readyGame.TerrainLoadProgress));
                break;
            case Location.FifthLocation:
                yield return StartCoroutine(FourBigIslandsNearEdgesMapCoroutine(locationSettings, addTrees));
                break;
        }
    }

    /// <summary>
    /// Each generator's two numbers come from a System.Random seeded with the room seed, so every
    /// client with the same seed draws the same sequence. Draws happen in call order, so reordering
    /// or adding a call changes the input of every later generator. Only the second generator
    /// receives the location settings and reports load progress.
    /// </summary>
    private IEnumerator OneBigIslandNearMiddleMapCoroutine(LocationSettings locationSettings, bool addTrees)
    {
        if (oneBigIslandNearMiddleMap.Length != 2)
        {
            Debug.LogError("OneBigIslandNearMiddleMapCoroutine needs 2 map generators " + oneBigIslandNearMiddleMap.Length);
            yield break;
        }

        System.Random random = new System.Random(roomSettings.seed);

        oneBigIslandNearMiddleMap[0].locationSettings = null;
        yield return StartCoroutine(oneBigIslandNearMiddleMap[0].Go(random.Next(0, int.MaxValue), random.Next(0, int.MaxValue), false, addTrees, true, null));
        
        oneBigIslandNearMiddleMap[1].locationSettings = locationSettings;
        yield return StartCoroutine(oneBigIslandNearMiddleMap[1].Go(random.Next(0, int.MaxValue), random.Next(0, int.MaxValue), true, false, true, readyGame.TerrainLoadProgress));
    }

    
    /// <summary>
    /// Same seeding scheme as the two-generator map, with five steps; only the last generator
    /// receives the location settings and the progress callback, so only that step reports
    /// progress.
    /// </summary>
    private IEnumerator FourBigIslandsNearEdgesMapCoroutine(LocationSettings locationSettings, bool addTrees)
    {
        if (fourBigIslandsNearEdgesMap.Length != 5)
        {
            Debug.LogError("fourBigIslandsNearEdgesMap needs 5 map generators " + oneBigIslandNearMiddleMap.Length);
            yield break;
        }

        System.Random random = new System.Random(roomSettings.seed);

        fourBigIslandsNearEdgesMap[0].locationSettings = null;
        yield return StartCoroutine(fourBigIslandsNearEdgesMap[0].Go(random.Next(0, int.MaxValue), random.Next(0, int.MaxValue), true, false, true, null));

        fourBigIslandsNearEdgesMap[1].locationSettings = null;
        yield return StartCoroutine(fourBigIslandsNearEdgesMap[1].Go(random.Next(0, int.MaxValue), random.Next(0, int.MaxValue), false, addTrees, true, null));
        
        fourBigIslandsNearEdgesMap[2].locationSettings = null;
        yield return StartCoroutine(fourBigIslandsNearEdgesMap[2].Go(random.Next(0, int.MaxValue), random.Next(0, int.MaxValue), false, addTrees, false, null));
        
        fourBigIslandsNearEdgesMap[3].locationSettings = null;
        yield return StartCoroutine(fourBigIslandsNearEdgesMap[3].Go(random.Next(0, int.MaxValue), random.Next(0, int.MaxValue), false, addTrees, false, null));

        fourBigIslandsNearEdgesMap[4].locationSettings = locationSettings;
        yield return StartCoroutine(fourBigIslandsNearEdgesMap[4].Go(random.Next(0, int.MaxValue), random.Next(0, int.MaxValue), false, addTrees, false, readyGame.TerrainLoadProgress));
    }
    #endregion


    #region Network
    /// <summary>
    /// Loads the Facebook settings used on the end screen; in local mode nothing is fetched and
    /// facebookConfig keeps its current value.
    /// </summary>
    private IEnumerator FetchFacebookConfig()
    {
        if (RequestParameters.HasKey("domain"))
        {
            // A domain request parameter points the fetch at that host's root instead of the
            // default address.
            facebookConfigURL = "http://" + RequestParameters.GetValue("domain") + "/facebookConfig.json";
        }

        if (!LocalNetwork.IsLocalMode())
        {
            Debug.Log("WWW:" + facebookConfigURL);
            WWW www = new WWW(facebookConfigURL);
            yield return www;
            // An error, a missing body or an empty body leaves facebookConfig unchanged and ends
            // the coroutine.
            if (!string.IsNullOrEmpty(www.error) || www.bytes == null || www.bytes.Length == 0)
            {
                Debug.LogWarning("Could not load facebook config: " + www.error);
                yield break;
            }
            string jsonData = string.Empty;
            // The body may be Base64-encoded JSON or plain JSON: decoding is tried first, and the
            // raw text is the fallback.
            if (!Base64.TryParseBase64(Encoding.UTF8, Encoding.UTF8.GetString(www.bytes), out jsonData))
            {
                jsonData = Encoding.UTF8.GetString(www.bytes);
            }
            facebookConfig = JsonReader.Deserialize<FacebookJSONConfig>(jsonData);
        }
    }
    #endregion


    #region EventManager Methods
    /// <summary>
    /// Maps every player component by uid, logs any room player that has no component without
    /// stopping, then raises GamePreStarted on the next frame.
    /// </summary>
    private void OnGameReady()
    {
        Debug.Log(Time.frameCount + " OnGameReady");
        // Get all the component that are a BasePlayer in the children (at 0 or depth)
        List<BasePlayer> components = this.FindList<BasePlayer>(typeof(LocalPlayer), typeof(AiPlayer), typeof(NetworkPlayer));
        // Make a lookup table
        Dictionary<int, BasePlayer> uidToComponentMap = new Dictionary<int, BasePlayer>();
        foreach (BasePlayer component in components)
        {
            // Dictionary.Add throws on a repeated uid, which would end this handler before
            // GamePreStarted is raised.
            uidToComponentMap.Add(component.uid, component);
        }

        // Check if all players have a basePlayer filled in
        foreach (PlayerContainer p in NetworkRoom.Instance.allPlayers)
        {
            if (p == null)
            {
                Debug.Log("PlayerContainer was null ");
            }
            else
            {
                if (!uidToComponentMap.ContainsKey(p.uid))
                {
                    Debug.LogWarning("Could not find player who had uid " + p);
                }
            }
        }

        EventManager.Instance.TriggerEventNextFrame(EventManager.Event.GamePreStarted);
    }


    /// <summary>
    /// Both branches yield the same four frames, so master and other clients raise GameStarted the
    /// same number of frames after GamePreStarted.
    /// </summary>
    IEnumerator OnGamePreStarted()
    {
        Debug.Log(Time.frameCount + " OnGamePreStarted");

        if (PhotonNetwork.isMasterClient)
        {
            // NOTE: Wait a frame for rpc buffering to work correctly
            yield return 0;
            // Scene objects belong to the room rather than to a player, and Photon lets only the
            // master client create them; other clients receive them over the network.
            PhotonNetwork.InstantiateSceneObject("Network/FeedbackManager", Vector3.zero, Quaternion.identity, 0);
            yield return 0;
            PhotonNetwork.InstantiateSceneObject("Network/GlobalEventController", Vector3.zero, Quaternion.identity, 0);
            yield return 0;
            PhotonNetwork.InstantiateSceneObject("Network/AvailabilityManager", Vector3.zero, Quaternion.identity, 0);
            yield return 0;
        }
        else
        {
            // Wait the same number of frames as above
            yield return 0;
            yield return 0;
            yield return 0;
            yield return 0;
        }

        EventManager.Instance.TriggerEventNextFrame(EventManager.Event.GameStarted);
    }


    /// <summary>
    /// Unfreezes the game: clears memory in the background, sends start analytics split by
    /// tournament, by offline or online and by mode, enables the minimap, calls StartTycoonGame,
    /// then listens for GuiStarted and raises TycoonViewStarted on the next frame.
    /// </summary>
    private void OnGameStarted()
    {
        Debug.Log(Time.frameCount + " OnGameStarted " + Application.loadedLevelName);

        StartCoroutine(ClearMemory.ClearAndUnloadMemory());

        GA.API.Design.NewEvent("game:start:" + GetLevelNameShortHand());
        if (TournamentController.Instance.inTournament)
        {
            GA.API.Design.NewEvent("tournament game:start:" + GetLevelNameShortHand());
        }
        else
        {
            GA.API.Design.NewEvent("normal game:start:" + GetLevelNameShortHand());
        }

        // offlineMode counts as single-player; for TargetOil the event carries the target oil
        // amount, and for any other mode the timed duration in seconds.
        if (PhotonNetwork.offlineMode)
        {
            if (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.gameMode == MultiplayerGameMode.TargetOil)
            {
                GA.API.Design.NewEvent("game:singleplayer start:target oil:" + SingletonMonoBehaviour<RoomSettingsComponent>.Instance.targetOilAmount);
            }
            else
            {
                GA.API.Design.NewEvent("game:singleplayer start:timed:" + SingletonMonoBehaviour<RoomSettingsComponent>.Instance.timedModeDurationInSeconds);
            }
        }
        else
        {
            if (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.gameMode == MultiplayerGameMode.TargetOil)
            {
                GA.API.Design.NewEvent("game:multiplayer start:target oil:" + SingletonMonoBehaviour<RoomSettingsComponent>.Instance.targetOilAmount);
            }
            else
            {
                GA.API.Design.NewEvent("game:multiplayer start:timed:" + SingletonMonoBehaviour<RoomSettingsComponent>.Instance.timedModeDurationInSeconds);
            }
        }

        miniMapCamera.enabled = true;
        hasPostedToFacebook = false;
        StartTycoonGame();
        EventManager.Instance.SubscribeTo(EventManager.Event.GuiStarted, GuiStarted);
        EventManager.Instance.TriggerEventNextFrame(EventManager.Event.TycoonViewStarted);
        // Set last, so the Timed and ROI checks can fire from the next Update on.
        gameHasStarted = true;
    }


    /// <summary>
    /// Kills every running tween when the game is torn down; the count is only logged.
    /// </summary>
    private void OnGameKilled()
    {
        int tweensKilled = DG.Tweening.DOTween.Kill();

        Debug.Log("GoToMainMenu.\nkilled " + tweensKilled + " tweens");
    }

    /// <summary>
    /// Places the player at the container's index; an index outside 0 to 3 throws, and a second
    /// call with the same index replaces the earlier player.
    /// </summary>
    public void AddPlayer(PlayerContainer playerContainer)
    {
        players[playerContainer.index] = playerContainer.player;
    }
    #endregion


    #region Game Methods
    /// <summary>
    /// isStopped is set before pausing, so Update stops checking at once.
    /// </summary>
    public void StopGame()
    {
        Debug.Log("StopGame");
        isStopped = true;
        PauseGame();
    }


    /// <summary>
    /// isStopped must be cleared before UnPauseGame, because UnPauseGame keeps time frozen while it
    /// is set.
    /// </summary>
    public void StartTycoonGame()
    {
        Debug.Log("StartTycoonGame");
        isStopped = false;
        UnPauseGame();
    }


    /// <summary>
    /// Raises Paused, tells the HUD if it exists (it is null until Start has run) and freezes time;
    /// with no EventManager nothing happens, not even the freeze.
    /// </summary>
    public void PauseGame()
    {
        Debug.Log("PauseGame");

        if (EventManager.Instance == null)
        {
            Debug.LogWarning("Could not pause game");
            return;
        }

        EventManager.Instance.TriggerEvent(EventManager.Event.Paused);
        if (guiHud != null)
        {
            guiHud.GameIsPaused(true);
        }
        Time.timeScale = 0.0f;
    }


    public void UnPauseGame()
    {
        Debug.Log("UnPauseGame");
        if (EventManager.Instance == null)
        {
            Debug.LogWarning("EventManager was null");
            return;
        }

        // UnPaused is raised even when the game is stopped; in that case listeners get the event,
        // but timeScale stays at zero and the HUD keeps its paused state.
        EventManager.Instance.TriggerEvent(EventManager.Event.UnPaused);
        if (isStopped)
        {
            Debug.Log(" Don't UnPauseGame! isStopped:" + isStopped);
            return;
        }
        if (guiHud != null)
        {
            guiHud.GameIsPaused(false);
        }
        Time.timeScale = 1.0f;
    }


    private void GuiStarted()
    {
        string objective = string.Empty;
        if (Application.loadedLevelName.StartsWith("Qatar"))
        {
            objective = GUIString.GameObjectiveQatarAmountBarrelse;
        }
        else
        {
            objective = GUIString.GameObjectiveNorthSeaAmountBarrelse;
        }

        objective = objective.Replace("@AMOUNT@", GameBalance.Instance.endGameOil.IntToString());
        guiTycoon.ObjectiveText = objective;
    }


    /// <summary>
    /// Decides each frame whether someone has won. TargetOil takes anyone at or above the end-game
    /// oil. Timed takes every player, one per oil amount, once the time limit is reached. ROI takes
    /// the single player with the highest ROI once the limit is reached. The winner is the last
    /// entry in winPlayers.
    /// </summary>
    private void CheckGameConditions()
    {
        if (gameEnded)
        {
            return;
        }

        // Check win only
        if (isStopped)
        {
            return;
        }

        if (!RoomSettingsComponent.Present)
        {
            return;
        }

        winPlayers.Clear();

        // Starts from slot 0 and replaces on >=, so with equal ROI the later slot wins.
        BasePlayer highestRoiPlayer = players[0];
        foreach (BasePlayer p in players)
        {
            if (p == null)
            {
                continue;
            }

            switch (RoomSettingsComponent.Instance.gameMode)
            {
                case MultiplayerGameMode.TargetOil:
                    if (p.Oil >= GameBalance.Instance.endGameOil)
                    {
                        winPlayers.Add(p.Oil, p);
                    }
                    break;
                case MultiplayerGameMode.Timed:
                    // Example: limit 600 s and players with 500, 800 and 800 oil: keys 500 and 800
                    // are added, the second 800 is skipped as a duplicate key, and the first 800
                    // player in slot order wins.
                    if (gameHasStarted && _currentTime.TotalSeconds >= RoomSettingsComponent.Instance.timedModeDurationInSeconds && !winPlayers.ContainsKey(p.Oil))
                    {
                        winPlayers.Add(p.Oil, p);
                    }
                    break;
                case MultiplayerGameMode.ROI:
                    if (gameHasStarted && _currentTime.TotalSeconds >= RoomSettingsComponent.Instance.timedModeDurationInSeconds)
                    {
                        if (p.ROI >= highestRoiPlayer.ROI)
                        {
                            highestRoiPlayer = p;
                        }
                    }
                    break;
                default:
                    Debug.LogError("Unsupported game mode: " + RoomSettingsComponent.Instance.gameMode);
                    break;
            }
        }

        // ROI mode adds its single candidate after the loop, keyed by its oil, so the same
        // last-entry rule picks it.
        if (RoomSettingsComponent.Instance.gameMode == MultiplayerGameMode.ROI && gameHasStarted && _currentTime.TotalSeconds >= RoomSettingsComponent.Instance.timedModeDurationInSeconds && !winPlayers.ContainsKey(highestRoiPlayer.Oil))
        {
            winPlayers.Add(highestRoiPlayer.Oil, highestRoiPlayer);
        }



        if (winPlayers.Count > 0)
        {
            Debug.Log("basePlayer in order");
            for (int i = 0; i < winPlayers.Values.Count; i++)
            {
                BasePlayer basePlayer = winPlayers.Values[i];
                Debug.Log(" " + i + ", " + winPlayers.Keys[i] + ":" + basePlayer);
            }
            // SortedList orders keys ascending, so the last value is the candidate with the most
            // oil.
            GameWon(winPlayers.Values[winPlayers.Count - 1]);
        }
    }


    /// <summary>
    /// Closes popups and selection, ranks players and marks gameEnded. It then flags GameOver on
    /// the room when this is the online master, logs analytics, raises GameEnded with the winner,
    /// shows the debrief and stops the game.
    /// </summary>
    private void GameWon(BasePlayer playerWon)
    {
        Debug.Log("GameWon" + playerWon);
        guiTycoon.HidePopup();
        LocalPlayer.Instance.unitController.DeSelectUnit();
        sortedPlayers = CalculateSortedPlayers();
        gameEnded = true;
        // Compares against this client's own player, so on each client only the actual winner sees
        // the win texts.
        bool won = (LocalPlayer.Instance == playerWon);

        // Update masters room's gameOver bool
        if (!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient)
        {
            ExitGames.Client.Photon.Hashtable newProps = new ExitGames.Client.Photon.Hashtable();
            newProps["GameOver"] = true;
            // Photon shares room custom properties with everyone in the room.
            PhotonNetwork.room.SetCustomProperties(newProps);
        }

        GA.API.Design.NewEvent("game:completed:" + GetLevelNameShortHand());
        if (won)
        {
            GA.API.Design.NewEvent("player:completed result:won:" + GetLevelNameShortHand());
        }
        else
        {
            GA.API.Design.NewEvent("player:completed result:lost:" + GetLevelNameShortHand());
        }
        GA.API.Design.NewEvent("player:completed result:duration", Time.timeSinceLevelLoad);
        GA.API.Design.NewEvent("player:completed result:oil produced", LocalPlayer.Instance.Oil);

        EventManager.Instance.TriggerEvent(EventManager.Event.GameEnded, playerWon);
        ShowEndGameGui(sortedPlayers, playerWon, won);

        // Print debug information
        Debug.Log("GAME OVER " + new TimeSpan(0, 0, (int)Time.time));

        StopGame();
    }


    /// <summary>
    /// Returns the non-null players ordered by oil ascending, with balance breaking ties, so the
    /// richest player comes last.
    /// </summary>
    private List<BasePlayer> CalculateSortedPlayers()
    {
        List<BasePlayer> basePlayers = new List<BasePlayer>();

        foreach (BasePlayer player in players)
        {
            if (player == null)
            {
                continue;
            }
            basePlayers.Add(player);
        }
        basePlayers.Sort((p1, p2) =>
        {
            int compare = p1.Oil.CompareTo(p2.Oil);
            if (compare == 0)
            {
                compare = p1.Balance.CompareTo(p2.Balance);
            }
            return compare;
        });

        return basePlayers;
    }


    /// <summary>
    /// Builds and shows the debrief screen, computes and submits tournament points when in a
    /// tournament, then ends every mini game and freezes time.
    /// </summary>
    private void ShowEndGameGui(List<BasePlayer> basePlayers, BasePlayer playerWon, bool won)
    {
        // parse duration
        TimeSpan duration = TimeCalendar.Instance.currentGameUtcTime - TimeCalendar.Instance.startUtcTime;
        // Uses only the Minutes and Seconds parts, padded to two digits: 5 min 7 s shows as 05:07,
        // and whole hours are not shown.
        string durationString = duration.Minutes.ToString("0#") + ":" + duration.Seconds.ToString("0#");

        // prepare GUI
        bool localGame = PhotonNetwork.offlineMode;
        // The high-score button text is only set offline; online the second button gets null.
        string secondButtonText = localGame ? GUIString.PostMyHighscore : null;
        IDebriefGui debriefGui = guiTycoon.DebriefGui;
        debriefGui.SetButtonTexts(GUIString.GoToMainMenu, secondButtonText, GUIString.ChallengeAFriend, GUIString.ShareOnFacebook);
        debriefGui.SetPlayers(basePlayers);

        List<Vector2>[] stats;
        float maxAmount = 0;
        // Only ROI mode computes a graph maximum, the highest y over all players' points; for oil
        // stats maxAmount stays 0.
        if (RoomSettingsComponent.Instance.gameMode == MultiplayerGameMode.ROI)
        {
            stats = GameStatistics.Instance.playerROIStats;

            for (int i = 0; i < stats.Length; i++)
            {
                if (stats[i] == null)
                {
                    continue;
                }

                for (int j = 0; j < stats[i].Count; j++)
                {
                    maxAmount = Mathf.Max(stats[i][j].y, maxAmount);
                }
            }
        }
        else
        {
            stats = GameStatistics.Instance.playerOilStats;
        }

        for (int i = 0; i < stats.Length; i++)
        {
            if (stats[i] == null)
            {
                continue;
            }
            List<Vector2> stat = stats[i];
            // Stat rows are matched to players by array index, and each player's colour comes from
            // its container.
            PlayerContainer playerContainer = NetworkRoom.Instance.PlayerContainerFromIndex(i);
            Color playerColor = PlayerColorController.Instance.availableColors[playerContainer.playerColorIndex].primaryColor;
            debriefGui.AddStats(stat, playerColor, maxAmount);
        }

        // Tournament point calculation
        float tournamentPoints = 0.0f;
        // Position starts at last place and moves up one for every opponent whose ROI the local
        // player matches or beats.
        int position = basePlayers.Count;
        if (TournamentController.Instance.inTournament)
        {
            // Points per opponent whose ROI is at or below the local player's: easy AI 1, normal
            // AI 2, hard AI 3, any non-AI player 5. Example: four players, local beats a hard AI
            // and a human but not an easy AI: 3 + 5 = 8 points and position 4 - 2 = 2.
            for (int i = 0; i < basePlayers.Count; i++)
            {
                if (basePlayers[i].uid != LocalPlayer.Instance.uid)
                {
                    if (basePlayers[i].type == BasePlayer.Type.Ai)
                    {
                        if (LocalPlayer.Instance.ROI >= basePlayers[i].ROI)
                        {
                            AiPlayer aiPlayer = basePlayers[i] as AiPlayer;
                            switch (aiPlayer.difficulty)
                            {
                                case AiPlayer.Difficulty.DifficultyEasy:
                                    tournamentPoints += 1f;
                                    break;

                                case AiPlayer.Difficulty.DifficultyNormal:
                                    tournamentPoints += 2f;
                                    break;

                                case AiPlayer.Difficulty.DifficultyHard:
                                    tournamentPoints += 3f;
                                    break;
                            }
                            position--;
                        }
                    }
                    else
                    {
                        if (LocalPlayer.Instance.ROI >= basePlayers[i].ROI)
                        {
                            tournamentPoints += 5.0f;    // for beating a player
                            position--;
                        }
                    }
                }
            }
            Debug.LogError("Calculated Tournament Points: " + tournamentPoints.ToString("0.0"));
            Debug.LogError("Calculated Tournament Position: " + (position).ToString() + " of " + basePlayers.Count.ToString());

            if (LocalPlayer.Instance.Oil > 100000)
            {
                // Integer division counts whole 100000s: 350000 oil gives 3, adding 0.3 points.
                int val = LocalPlayer.Instance.Oil / 100000;    // 0.1 points for every 100.000 in oil
                tournamentPoints += val * 0.1f;
            }

            // Points are kept between 0.3 and 100, so even a last place submits 0.3.
            tournamentPoints = Mathf.Clamp(tournamentPoints, 0.3f, 100.0f);

            // Submits the points together with ROI as a percentage and the oil total.
            StartCoroutine(TournamentController.Instance.SubmitPoints(tournamentPoints, LocalPlayer.Instance.ROI * 100, LocalPlayer.Instance.Oil));
        }
        // END Tournament point calculation


        string balanceText = LocalPlayer.Instance.Balance.IntToString();
        string oilText = LocalPlayer.Instance.Oil.IntToString();
        string roiText = (LocalPlayer.Instance.ROI * 100).ToString("0") + "%";
        string playerName = NetworkRoom.Instance.localPlayerContainer.photonPlayer.name;
        RoomSettingsComponent roomSettings = RoomSettingsComponent.Instance;
        string locationText = Local.STR[roomSettings.location.ToString()];

        // show GUI
        debriefGui.SetStaticText(durationString, balanceText, oilText, roiText, locationText);

        // The score line needs an offline game on the tutorial seed; a tournament replaces it with
        // the points text.
        string scoreText = localGame ? GUIString.EndScreenScore.Replace("@AMOUNT@", CalculatePlayerScore(LocalPlayer.Instance.Balance).ToString()) : string.Empty;
        if (roomSettings.seed != TutorialSeed)
        {
            scoreText = string.Empty;
        }

        if (TournamentController.Instance.inTournament)
        {
            scoreText = GUIString.TournamentScoreText.Replace("@AMOUNT@", tournamentPoints.ToString("0.0"));
        }
        debriefGui.SetTextScoreVal(scoreText);

        // Win and loss differ only in headline and advisor text; a tournament shows the finishing
        // position as the headline in both cases, e.g. 2 of 4.
        if (won)
        {
            if (TournamentController.Instance.inTournament)
            {
                debriefGui.SetTextHeadline(GUIString.TournamentFinishedPosition.Replace("@POSITION@", position.ToString()).Replace("@TOTALPLAYERS@", basePlayers.Count.ToString()));
            }
            else
            {
                debriefGui.SetTextHeadline(GUIString.EndScreenWinHeadline);
            }
            string endScreenWinAdvisor = GUIString.EndScreenWinAdvisor.Replace("@USER_NAME@", playerName);
            endScreenWinAdvisor = endScreenWinAdvisor.Replace("@MAP_NAME@", locationText);
            debriefGui.SetTextMessage(endScreenWinAdvisor);
        }
        else
        {
            if (TournamentController.Instance.inTournament)
            {
                debriefGui.SetTextHeadline(GUIString.TournamentFinishedPosition.Replace("@POSITION@", position.ToString()).Replace("@TOTALPLAYERS@", basePlayers.Count.ToString()));
            }
            else
            {
                debriefGui.SetTextHeadline(GUIString.EndScreenLossHeadline);
            }
            string endScreenLossAdvisor = GUIString.EndScreenLossAdvisor.Replace("@USER_NAME@", playerName);
            endScreenLossAdvisor = endScreenLossAdvisor.Replace("@MAP_NAME@", locationText);
            debriefGui.SetTextMessage(endScreenLossAdvisor);
        }

        // Fetch variables for website compatible facebook post
        float timeInSeconds = Convert.ToSingle(TimeCalendar.Instance.currentGameUtcTime.Subtract(TimeCalendar.Instance.startUtcTime).TotalSeconds);
        int score = CalculatePlayerScore(LocalPlayer.Instance.Balance);

        // Online buttons are wired only outside local mode and with a loaded config; the highscore
        // link packs score, seconds and map name into the redirect URI.
        if (!LocalNetwork.IsLocalMode() && facebookConfig != null)
        {
            string mapName = GetLevelNameShortHand();
            linkToFbConnect = facebookConfig.facebookURL +
            "client_id=" + facebookConfig.client_id +
            "&redirect_uri=" + facebookConfig.redirect_uri +
            score + "-" + timeInSeconds + "-" + mapName.Replace(" ", "%20") + "-" + WWW.EscapeURL(facebookConfig.quest_for_oil_page) +
            "&scope=" + facebookConfig.scope +
            "&response_type=" + facebookConfig.response_type;
            Debug.Log("New website facebook link:" + linkToFbConnect);
            debriefGui.SetOnBtnFacebookClicked(PostToFacebook);
            debriefGui.SetOnBtnHighscoreClicked(PostHighscore);
            debriefGui.SetOnBtnChallengeClicked(ChallengeFriend);
        }
        else
        {
            debriefGui.HideOnlineButtons();
        }

        debriefGui.SetOnBtnMenuClicked(GoToMainMenu);
        // The share button stays only in an offline game on the tutorial seed.
        if (!PhotonNetwork.offlineMode || roomSettings.seed != TutorialSeed)
        {
            debriefGui.HideFacebookButton();
        }

        guiTycoon.ShowModal(debriefGui as IGuiPanel);
        guiHud.HideAll();

        // Every running mini game is ended before the pause; the seismic controller only when one
        // exists.
        SingletonMonoBehaviour<ProductionGameController>.Instance.ForceQuitGame(false);
        if (SingletonMonoBehaviour<SeismicMiniGameController>.Present)
        {
            SeismicMiniGameController.Instance.ForceQuitGame();
        }
        DrillMiniGameController.get.ForceQuit();
        PauseGame();
        TycoonMovementController.Instance.Lock(false);
    }


    /// <summary>
    /// Score is 100,000,000 divided by elapsed seconds plus funds / 1,000,000 x 5000, so shorter
    /// games and more money both raise it. Example: 1000 s and 2,000,000 funds give 100000 + 10000
    /// = 110000.
    /// </summary>
    public int CalculatePlayerScore(int funds)
    {
        float timeInSeconds = Convert.ToSingle(TimeCalendar.Instance.currentGameUtcTime.Subtract(TimeCalendar.Instance.startUtcTime).TotalSeconds);
        float score = 100000000 / timeInSeconds + Convert.ToSingle(funds) / 1000000 * 5000;
        return Convert.ToInt32(score);
    }


    /// <summary>
    /// Leaves from the debrief: destroys all network objects, clears the saved room and runs the
    /// shared exit sequence.
    /// </summary>
    private void GoToMainMenu()
    {
        PhotonNetwork.networkingPeer.DestroyAll(true);
        ReconnectGame.ClearRoom();
        StartCoroutine(CommonToMainMenu());
    }


    /// <summary>
    /// Hides the modal, raises PreGameKilled, fades to black and waits one second. It then starts
    /// the loading bar, disconnects, restores timeScale, raises GameKilled and loads the KillAll
    /// level.
    /// </summary>
    private IEnumerator CommonToMainMenu()
    {
        guiHud.HideModal();
        EventManager.Instance.TriggerEvent(EventManager.Event.PreGameKilled);
        GA.API.Design.NewEvent("player:go to main menu");

        MainGameFade.Instance.FadeToBlack();
        // timeScale is usually zero here after the end screen or StopGame, so a wait in scaled
        // time would never finish.
        yield return StartCoroutine(this.WaitInRealTime(1.0f));

        Loadingbar.Instance.StartFadeIn(0.5f);
        PhotonNetwork.Disconnect();
        Time.timeScale = 1.0f; // Hack to stop the modal guis from fading out underneath the fade texture and thus getting missed.
        EventManager.Instance.TriggerEvent(EventManager.Event.GameKilled);
        LoadingController.Instance.LoadLevel(LevelNames.KillAll, true, true, 1);
    }


    /// <summary>
    /// Photon callback on a lost connection: the disconnect modal appears only online and only when
    /// no slot holds a Network-type player, and both of its callbacks lead to the main menu.
    /// </summary>
    public void OnConnectionFail(DisconnectCause cause)
    {
        bool isOnlyAiPlayers = true;
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] != null && players[i].type == BasePlayer.Type.Network)
            {
                isOnlyAiPlayers = false;
            }
        }

        if (isOnlyAiPlayers && !PhotonNetwork.offlineMode)
        {
            guiHud.ShowModal(Local.STR["MultiplayerGameDisconnectedHeader"],
                            Local.STR["MultiplayerGameDisconnectedBody"],
                            GoToMainMenuViaExitButton,
                            GoToMainMenuViaExitButton);
        }
    }


    /// <summary>
    /// Unlike GoToMainMenu it stops the game first and does not destroy the network objects.
    /// </summary>
    public void GoToMainMenuViaExitButton()
    {
        Instance.StopGame();
        ReconnectGame.ClearRoom();
        StartCoroutine(CommonToMainMenu());
    }
    #endregion


    #region FacebookLinks
    /// <summary>
    /// Opens the share page through JavaScript only after checking that the link is an absolute
    /// http or https URL, and escapes it for the single-quoted string.
    /// </summary>
    private void PostToFacebook()
    {
        string linkToFacebook = "http://www.facebook.com/share.php?u=" + facebookConfig.quest_for_oil_page;
        GA.API.Design.NewEvent("viral:share on facebook");
        if (IsWebUrl(linkToFacebook))
        {
            Application.ExternalEval("window.open('" + EscapeForJs(linkToFacebook) + "','Share with a friend on Facebook')");
        }
    }


    private void ChallengeFriend()
    {
        Debug.Log("ChallengeFriend:\n" + facebookConfigURL + "\n" + facebookConfig.challenge_a_friend_link);
        GA.API.Design.NewEvent("viral:challenge a friend");
        if (IsWebUrl(facebookConfig.challenge_a_friend_link))
        {
            Application.ExternalEval("window.open('" + EscapeForJs(facebookConfig.challenge_a_friend_link) + "','Challenge a friend')");
        }
        else
        {
            Debug.LogWarning("Challenge link is not an http(s) URL");
        }
    }


    /// <summary>
    /// Opens the high-score post only the first time; the Facebook button is disabled after every
    /// click.
    /// </summary>
    private void PostHighscore()
    {
        if (!hasPostedToFacebook)
        {
            GA.API.Design.NewEvent("viral:post highscore");
            if (IsWebUrl(linkToFbConnect))
            {
                Application.ExternalEval("window.open('" + EscapeForJs(linkToFbConnect) + "','Post your highscore on Facebook')");
            }
            else
            {
                Debug.LogWarning("Highscore link is not an http(s) URL");
            }
        }
        DisableFacebookButtons();
    }


    private void DisableFacebookButtons()
    {
        hasPostedToFacebook = true;
        guiTycoon.DebriefGui.DisableFacebookButton();
    }


    /// <summary>
    /// True only for a non-empty absolute URI with an http or https scheme; relative paths and
    /// other schemes return false.
    /// </summary>
    private static bool IsWebUrl(string value)
    {
        Uri uri;
        return !string.IsNullOrEmpty(value)
            && Uri.TryCreate(value, UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }


    private static string EscapeForJs(string value)
    {
        if (value == null)
        {
            return string.Empty;
        }
        // Backslashes are escaped first, so the backslashes added for quotes and line breaks are
        // not doubled; e.g. a'b becomes a\'b.
        return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
    }
    #endregion


    /// <summary>
    /// Fades out, disables the network component, attaches ExitScript to the persistent network
    /// object and loads the Exit level.
    /// </summary>
    public static void QuitFromMenu()
    {
        Debug.Log("Application.Quit");
        MainGameFade.Instance.FadeToBlack();
        PlayerPrefs.SetString(string.Empty, string.Empty);
        NetworkConnect.Instance.enabled = false;
        NetworkConnect.Instance.gameObject.AddComponent<ExitScript>();
        Application.LoadLevel(LevelNames.Exit.ToString());
    }

    /// <summary>
    /// Name used in analytics events and in the Facebook link; any location not listed, Qatar
    /// included, maps to Qatar.
    /// </summary>
    private static string GetLevelNameShortHand()
    {
        string mapName;
        if (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.location == Location.FifthLocation)
        {
            mapName = "Southeast Asia";
        }
        else if (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.location == Location.NorthSea)
        {
            mapName = "North Sea";
        }
        else if (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.location == Location.WestAfrica)
        {
            mapName = "West Africa";
        }
        else if (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.location == Location.GulfOfMexico)
        {
            mapName = "Gulf Of Mexico";
        }
        else
        {
            mapName = "Qatar";
        }
        return mapName;
    }
}
