/*
 * Drives one client's loading from scene start to a synchronised game start, and reports it as a
 * single 0..1 value through UpdateProgress. CheckForReady runs the steps in order: it seeds the
 * random generator, waits for the terrain, loads the license map, resumes Photon message dispatch,
 * renders the minimap, and builds and scans a navigation graph. It then either reclaims this
 * client's objects after a reconnect, or creates the AI and local players and spawns their units.
 * Each client then reports PlayerReady to the master. The master polls all player containers in
 * CheckForAllReady and broadcasts AllReadyStartGame, which every client applies in
 * DoStartGameAllReady to fire GameReady and align its game clock.
 */
using System;
using System.Collections;
using ExitGames.Client.Photon;
using Pathfinding;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class ReadyGame : Photon.MonoBehaviour
{
    /// <summary>
    /// Raised once by LoadTerrain after terrainProgress reaches 1.0, before the license map starts
    /// loading.
    /// </summary>
    public delegate void TerrainLoaded();

    public static event TerrainLoaded OnTerrainLoaded;
    /// <summary>
    /// Receives the same 0..1 value that is stored in progress, plus a status text; UpdateProgress
    /// is the only place here that raises it.
    /// </summary>
    public static event Action<float, string> OnCheckForReadyProgress;

    /// <summary>
    /// Static, so it is shared by every instance. DoStartGameAllReady polls it and holds the game
    /// start until this client's own loading has got far enough. The values set here run 0..0.2 for
    /// terrain, 0.25 after terrain, 0.2..0.7 for the navigation scan, 0.75 for units, 0.8 or 0.85
    /// while waiting, and 1.0 once started.
    /// </summary>
    public static float progress = 0.0f;

    private PhotonPlayer[] readyPlayers;
    /// <summary>
    /// Set from outside through TerrainLoadProgress. LoadTerrain loops until this reaches 1.0, so
    /// loading waits here until something reports completion.
    /// </summary>
    private float terrainProgress = 0.0f;

    private void Awake()
    {
    }

    private void Start()
    {
        StartCoroutine(CheckForReady());
    }

    /// <summary>
    /// The parameter shadows the static progress field. Only the terrain fraction is stored here;
    /// LoadTerrain maps it onto the overall bar.
    /// </summary>
    public void TerrainLoadProgress(float progress)
    {
        this.terrainProgress = progress;
    }

    /// <summary>
    /// Each yield return 0 lets one frame pass between stages, so the work is spread over frames.
    /// Nested StartCoroutine yields make each stage finish before the next one begins.
    /// </summary>
    private IEnumerator CheckForReady()
    {
        yield return 0;

        int uid = NetworkConnect.Instance.localUid;
        int photonId = PhotonNetwork.player.ID;
        RoomSettingsComponent currentSettings = SingletonMonoBehaviour<RoomSettingsComponent>.Instance;

        // Every client uses the room's shared seed, so clients that make the same Random calls in
        // the same order draw the same values.
        Random.seed = currentSettings.seed;

        Debug.Log("LoadTerrain " + Time.frameCount + " " + Time.realtimeSinceStartup);
        yield return 0;
        yield return StartCoroutine(LoadTerrain());

        Debug.Log("LoadLicenseMap " + Time.frameCount + " " + Time.realtimeSinceStartup);
        yield return 0;
        yield return StartCoroutine(LicenseMap.Instance.LoadLicenseMap(currentSettings.location));

        Debug.Log("Turn on MessageQueueRunning " + Time.frameCount + " " + Time.realtimeSinceStartup);
        yield return 0;

        // From here on Photon dispatches incoming messages and RPCs to this client. Because this
        // comes after the terrain and license map steps, anything received is handled only once
        // those are loaded.
        PhotonNetwork.isMessageQueueRunning = true;

        yield return 0;
        Debug.Log("SetupAndRenderVisuals " + Time.frameCount + " " + Time.realtimeSinceStartup);
        yield return 0;
        yield return StartCoroutine(SetupAndRenderVisuals());

        yield return 0;
        string touchAstar = AstarPath.active.ToString();
        Debug.Log(touchAstar);

        RecastGraph recastGraph = AstarPath.active.astarData.CreateGraph(typeof(RecastGraph)) as RecastGraph;

        if (recastGraph != null)
        {
            // Tiles are 20 by 20 cells of size 20, so each tile covers 400 by 400 world units. The
            // forced 4000 by 4000 bounds centred on the origin therefore split into 10 by 10
            // tiles.
            recastGraph.cellSize = 20;
            recastGraph.cellHeight = 1;
            recastGraph.useTiles = true;
            recastGraph.tileSizeX = 20;
            recastGraph.tileSizeZ = 20;
            recastGraph.minRegionSize = 100000;
            recastGraph.walkableClimb = 0;
            recastGraph.characterRadius = 60;
            recastGraph.maxSlope = 0;
            recastGraph.maxEdgeLength = 201;
            recastGraph.contourMaxError = 4;
            recastGraph.rasterizeTerrain = true;
            recastGraph.rasterizeMeshes = true;
            recastGraph.rasterizeColliders = true;
            recastGraph.colliderRasterizeDetail = 2;
            recastGraph.forcedBoundsCenter = new Vector3(0, 0, 0);
            recastGraph.forcedBoundsSize = new Vector3(4000, 1, 4000);

            // Only objects on layers 0, 4, 18 and 20 are rasterised into the graph. The mask value
            // is 1 + 16 + 262144 + 1048576 = 1310737.
            int unitAndBaseMask = 1 << 0;
            unitAndBaseMask |= 1 << 4;
            unitAndBaseMask |= 1 << 18;
            unitAndBaseMask |= 1 << 20;

            recastGraph.mask = unitAndBaseMask;
        }

        OnScanStatus statusEvent = (Progress p) =>
        {
            // Maps the scan's own 0..1 progress onto 0.2..0.7 of the overall bar; halfway through
            // the scan gives 0.2 + 0.5 × 0.5 = 0.45.
            UpdateProgress(Mathf.Lerp(0.2f, 0.7f, p.progress), GUIString.LoadingNavigation);
            System.Console.WriteLine("Scanning:" + p.description + " " + p.progress);
        };

        AstarPath.active.ScanLoop(statusEvent);

        yield return 0;

        // A ReconnectGame in the scene marks a rejoin. This client then skips player creation,
        // reclaims the objects it owned and jumps to 1.0, and it never sends PlayerReady or starts
        // CheckForAllReady.
        ReconnectGame reconnectGame = FindObjectOfType<ReconnectGame>();
        if (reconnectGame != null)
        {
            UpdateProgress(0.5f, GUIString.CreatingUnits);
            yield return reconnectGame.StartCoroutine(reconnectGame.TakeOwnership());
            UpdateProgress(1.0f, GUIString.WaitingForPlayers);
            yield break;
        }

        UpdateProgress(0.75f, GUIString.CreatingUnits);
        yield return 0;

        System.GC.Collect();

        //override default yield to keep framerate while ingame
        yield return 0;

        string hexColor = RoomSettingsComponent.localPlayerHexColour;
        PlayerContainer localPlayerContainer = SingletonMonoBehaviour<NetworkRoom>.Instance.localPlayerContainer;

        yield return 0;

        // Every client creates its local player, the master included, and does so before any AI
        // players are created.
        LocalPlayer localPlayer = LocalPlayer.CreatePlayer(uid, localPlayerContainer.index, hexColor);

        yield return 0;

        // Only the master creates AI players, one for each non-null container flagged isAi. Other
        // clients wait 0.3 s of real time instead.
        if (PhotonNetwork.isMasterClient)
        {
            foreach (var playerContainer in SingletonMonoBehaviour<NetworkRoom>.Instance.allPlayers)
            {
                if (playerContainer == null || playerContainer.isAi == false)
                {
                    continue;
                }

                yield return 0;
                AiPlayer.CreatePlayer(playerContainer.uid, playerContainer.index);
                yield return 0;
            }
        }
        else
        {
            // Wait In case were still loading
            yield return StartCoroutine(MonoBehaviourExtension.WaitInRealTime(this, 0.3f));
        }

        // Wait a bit to make sure all the AI players are set
        yield return StartCoroutine(MonoBehaviourExtension.WaitInRealTime(this, 0.1f));

        if (PhotonNetwork.isMasterClient)
        {
            // Finds every AiPlayer now in the scene, including those just created, and spawns
            // their units one player at a time with 0.2 s between them.
            BasePlayer[] aiPlayers = FindObjectsOfType(typeof(AiPlayer)) as BasePlayer[];

            foreach (BasePlayer player in aiPlayers)
            {
                player.SpawnUnits();

                // Wait for this player ...
                yield return StartCoroutine(MonoBehaviourExtension.WaitInRealTime(this, 0.2f));
            }
        }
        else
        {
            // Wait for all AI players ...
            yield return StartCoroutine(MonoBehaviourExtension.WaitInRealTime(this, 0.2f));
        }

        // Wait for clients to stabelize ...
        yield return StartCoroutine(MonoBehaviourExtension.WaitInRealTime(this, 0.2f));

        // Local units are spawned after the AI units on the master. On other clients they are
        // spawned after fixed waits of 0.3 + 0.1 + 0.2 + 0.2 = 0.8 s.
        localPlayer.SpawnUnits();

        // wait for my player to load
        yield return StartCoroutine(MonoBehaviourExtension.WaitInRealTime(this, 0.2f));

        // Taking the name from a delegate ties the RPC string to the PlayerReady method, so
        // renaming the method cannot silently break this call.
        string methodPlayerReady = ((Action<int, int, int>)PlayerReady).Method.Name;
        Debug.Log("send PlayerReady RPC " + photonId + "\nframe:" + Time.frameCount + " " + PhotonNetwork.isMasterClient);
        // Sent only to the master, which marks the container at localPlayer.index as loaded;
        // photonId and uid are only logged there.
        photonView.RPC(methodPlayerReady, PhotonTargets.MasterClient, localPlayer.index, photonId, uid);

        // Non-master clients stop here at 0.8 and wait for the master's AllReadyStartGame.
        if (!PhotonNetwork.isMasterClient)
        {
            UpdateProgress(0.8f, GUIString.WaitingForPlayers);

            yield break;
        }

        // Polling starts before the AI RPCs below are sent. CheckForAllReady counts AI containers
        // as ready whatever their isLoaded value.
        StartCoroutine(CheckForAllReady());

        // Handle ai players

        foreach (PlayerContainer playerContainer in SingletonMonoBehaviour<NetworkRoom>.Instance.allPlayers)
        {
            if (playerContainer == null || playerContainer.isAi == false)
            {
                continue;
            }

            // AI containers that have no player object are logged and skipped, so no PlayerReady
            // is sent for them.
            if (playerContainer.player == null)
            {
                Debug.Log("aiPlayer was null aiUid:" + playerContainer.uid + " from index:" + playerContainer.index);
                continue;
            }

            photonView.RPC(methodPlayerReady, PhotonTargets.MasterClient, playerContainer.index, photonId, playerContainer.uid);
        }

        UpdateProgress(0.85f, GUIString.WaitingForPlayers);

        yield break;
    }

    /// <summary>
    /// Polls the terrain fraction every 0.2 s of real time. The do-while waits at least once, even
    /// if the terrain is already done. A terrain fraction of 0.5 shows as 0.1 on the overall bar.
    /// </summary>
    private IEnumerator LoadTerrain()
    {
        DateTime start = DateTime.Now;

        do
        {
            yield return StartCoroutine(MonoBehaviourExtension.WaitInRealTime(this, 0.2f));
            UpdateProgress(Mathf.Lerp(0, 0.2f, terrainProgress), GUIString.LoadingTerrain);
        }
        while (terrainProgress < 1.0f);

        DateTime end = DateTime.Now;

        // duration measures the terrain wait. start is then reset, so the second logged value is
        // the time the OnTerrainLoaded handlers took.
        TimeSpan duration = end - start;
        start = DateTime.Now;

        if (OnTerrainLoaded != null)
        {
            OnTerrainLoaded();
        }

        UpdateProgress(0.25f, GUIString.LoadingLicenseMap);

        Debug.Log("OnTerrainLoaded: " + duration.TotalSeconds + " OnTerrainLoaded " + (DateTime.Now - start));
    }

    /// <summary>
    /// Renders the minimap once into the camera's target texture using a temporary camera setup. It
    /// then copies the pixels into a new texture on a private copy of the minimap material and
    /// restores the camera.
    /// </summary>
    private IEnumerator SetupAndRenderVisuals()
    {
        yield return StartCoroutine(MirrorReflection.Instance.ResetShoreLine());

        yield return 0;
        yield return new WaitForEndOfFrame();

        Camera miniMapCamera = MainGame.Instance.miniMapCamera;
        int oldMiniMapCullingMask = miniMapCamera.cullingMask;
        // While rendering, the camera sees only the Terrain and LicenseMap layers and sits at
        // height 160. Both the mask and the position are saved first and restored afterwards.
        miniMapCamera.cullingMask = LayerMask.GetMask("Terrain", "LicenseMap");
        Vector3 oldMiniMapCameraPos = miniMapCamera.transform.position;
        Vector3 tmpMiniMapCameraPos = miniMapCamera.transform.position;
        tmpMiniMapCameraPos.y = 160;
        miniMapCamera.transform.position = tmpMiniMapCameraPos;

        Color waterTopColor = MainGame.Instance.waves.GetColor("_TopColor");
        MeshRenderer fakeWater = MainGame.Instance.fakeWater;
        float waterAlpha = fakeWater.material.color.a;

        // The fake water takes the first weather setting's top colour and alpha. With no weather
        // settings, it keeps the waves material colour and the fake water's current alpha, and a
        // warning is logged.
        if (WeatherSystem.Instance != null && WeatherSystem.Instance.weatherSettings.Length > 0)
        {
            waterTopColor = WeatherSystem.Instance.weatherSettings[0].waterTopColor;
            waterAlpha = WeatherSystem.Instance.weatherSettings[0].waterAlpha;
        }
        else
        {
            Debug.LogWarning("Minimap water color error. WeatherSystem present? " + WeatherSystem.Present);
        }

        waterTopColor.a = waterAlpha;
        fakeWater.material.color = waterTopColor;

        fakeWater.gameObject.SetActive(true);

        miniMapCamera.renderingPath = RenderingPath.UsePlayerSettings;
        yield return 0;

        yield return new WaitForEndOfFrame();

        // Rendered after the end of the frame using the player-settings path. Afterwards the path
        // is set to VertexLit, not back to its earlier value.
        miniMapCamera.Render();

        yield return 0;

        miniMapCamera.renderingPath = RenderingPath.VertexLit;

        fakeWater.gameObject.SetActive(false);

        miniMapCamera.transform.position = oldMiniMapCameraPos;

        // ReadPixels reads from RenderTexture.active, so the camera's target is made active for
        // the copy and cleared afterwards; Apply uploads the pixels.
        RenderTexture.active = MainGame.Instance.miniMapCamera.targetTexture;
        Texture2D miniMapTexture = new Texture2D(MainGame.Instance.miniMapCamera.targetTexture.width, MainGame.Instance.miniMapCamera.targetTexture.height, TextureFormat.ARGB32, false);
        miniMapTexture.ReadPixels(new Rect(0, 0, MainGame.Instance.miniMapCamera.targetTexture.width, MainGame.Instance.miniMapCamera.targetTexture.height), 0, 0);
        RenderTexture.active = null;
        miniMapTexture.Apply();

        // The copy is assigned in place of the shared material, so the original material asset
        // keeps its own texture.
        Material m = new Material(MainGame.Instance.miniMapRenderer.sharedMaterial);
        m.mainTexture = miniMapTexture;

        MainGame.Instance.miniMapRenderer.sharedMaterial = m;
        miniMapCamera.cullingMask = oldMiniMapCullingMask;
    }

    /// <summary>
    /// Runs only on the master. Every 0.4 s of real time it counts the non-null containers and
    /// treats one as ready if it is an AI or was marked loaded by PlayerReady; for example, 4
    /// containers with 1 AI and 2 loaded humans give 3/4 and another wait. Once no container is
    /// still loading, it waits 1 s and broadcasts the start time.
    /// </summary>
    private IEnumerator CheckForAllReady()
    {
        Debug.Log("CheckForAllReady wait set to " + 0.4f);

        bool playerLoading;
        do
        {
            yield return StartCoroutine(MonoBehaviourExtension.WaitInRealTime(this, 0.4f));

            playerLoading = false;

            int playerCount = 0;
            int readyCount = 0;

            string debugPlayersLoaded = String.Empty;

            foreach (PlayerContainer playerContainer in SingletonMonoBehaviour<NetworkRoom>.Instance.allPlayers)
            {
                if (playerContainer == null)
                {
                    continue;
                }

                playerCount++;

                debugPlayersLoaded += playerContainer + "\n";

                if (playerContainer.isLoaded || playerContainer.isAi)
                {
                    readyCount++;
                    continue;
                }

                playerLoading = true;
            }

            Debug.Log("Players ready and loaded:" + readyCount + "/" + playerCount +
                      " detailed info:\n" + debugPlayersLoaded);
        } while (playerLoading);

        Debug.Log("allReady ");

        yield return StartCoroutine(MonoBehaviourExtension.WaitInRealTime(this, 1.0f));

        string methodNameStartGame = ((Action<long>)AllReadyStartGame).Method.Name;

        // AllBuffered makes Photon keep this call for players who join later, so they also receive
        // the original start ticks.
        photonView.RPC(methodNameStartGame, PhotonTargets.AllBuffered, DateTime.UtcNow.Ticks);

        yield break;
    }

    /// <summary>
    /// Subscribed in DoStartGameAllReady. Destroy takes effect only at the end of the frame, so the
    /// unsubscribe after it still runs.
    /// </summary>
    private void OnGameKilled()
    {
        Destroy(this);

        if (SingletonMonoBehaviour<EventManager>.Present)
        {
            EventManager.Instance.UnSubscribeToNow(EventManager.Event.GameKilled, OnGameKilled);
        }
    }

    /// <summary>
    /// Stores overall progress in 0..1 (read by DoStartGameAllReady) and reports it with a status
    /// text to any subscribers.
    /// </summary>
    private void UpdateProgress(float progress, string text)
    {
        ReadyGame.progress = progress;
        if (OnCheckForReadyProgress != null)
        {
            OnCheckForReadyProgress(progress, text);
        }
    }

    [RPC]
    public void PlayerReady(int playerIndex, int playerId, int playerUid)
    {
        Debug.Log("PlayerReady index:" + playerIndex + " id:" + playerId + " Uid:" + playerUid + "\nframe:" + Time.frameCount + " " );

        PlayerContainer[] allPlayers = SingletonMonoBehaviour<NetworkRoom>.Instance.allPlayers;

        // Indexes outside allPlayers and empty slots are logged and ignored. A repeated call for
        // the same index simply sets isLoaded again.
        if (playerIndex < 0 || playerIndex >= allPlayers.Length || allPlayers[playerIndex] == null)
        {
            Debug.LogWarning("PlayerReady null playerIndex:" + playerIndex + " photonId:" + playerId + "playerUid:" + playerUid + "\nframe:" + Time.frameCount);
            return;
        }

        allPlayers[playerIndex].isLoaded = true;
    }

    [RPC]
    public void AllReadyStartGame(long utcTimeTicks)
    {
        StartCoroutine(DoStartGameAllReady(utcTimeTicks));
    }

    /// <summary>
    /// Treats the master's ticks as UTC. It sets the game start to that moment, then advances
    /// currentGameUtcTime by the time between sending and now. For example, ticks sent 0.3 s before
    /// this point move the clock forward 0.3 s, and that delay includes any time spent in the wait
    /// loop below.
    /// </summary>
    IEnumerator DoStartGameAllReady(long utcTimeTicks)
    {

        // Waits until this client's own loading, written by UpdateProgress, has reached the unit
        // creation step (0.75; on the two-stage loading bar that shows as 0.875).
        while (progress < 0.75f)
        {
            yield return null;
        }

        Debug.Log(Time.frameCount + " " + "AllReadyStartGame timeSinceLevelLoad:" + Time.timeSinceLevelLoad + " seconds. DateTime.Now:" + DateTime.Now);

        // GameReady fires on the next frame, so its handlers run after the clock below has been
        // set.
        EventManager.Instance.TriggerEventNextFrame(EventManager.Event.GameReady);

        DateTime utcTime = new DateTime(utcTimeTicks);
        DateTime utcTimeNow = DateTime.UtcNow;

        TimeSpan delta = utcTimeNow - utcTime;
        Debug.Log("AllReadyStartGame: " + delta.TotalSeconds);

        // Subscribed only here, so GameKilled is handled only once this client has started the
        // game.
        EventManager.Instance.SubscribeTo(EventManager.Event.GameKilled, OnGameKilled);

        TimeCalendar.Instance.SetStartTime(utcTime);
        TimeCalendar.Instance.currentGameUtcTime = TimeCalendar.Instance.currentGameUtcTime.AddSeconds(delta.TotalSeconds);

        UpdateProgress(1.0f, String.Empty);
    }
}
