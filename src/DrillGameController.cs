/*
 * Runs the drill game's round cycle: an idle screen-saver drill behind the highscores, a timed
 * join window in which a second joystick can opt in, a single or split-screen round, then
 * highscore entry and a return to the screen saver. In the event version, Update polls input and
 * timers for the current GameState. GoToState applies each state's scene setup (map, lights, fog,
 * background) before storing the new state. Spawn methods create a drill and camera per player for
 * the shared players list, which DestroyPlayers empties and StartGame, CheckForGameEnd and
 * FinishGame iterate. Scores wait in drillScores, keyed by DrillController, until EnterHighscore
 * reads them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DrillGameController : MonoBehaviour 
{
    public Transform drill;
    public Transform drillGhost;
    /// <summary>
    /// Index 0 is the single-player and screen-saver slot, and indices 1 and 2 are the split-screen
    /// players. The camera spawn points, start pipe renderers and both color arrays follow the same
    /// numbering.
    /// </summary>
    public Transform[] drillSpawnPoints;
    public Transform drillCamera;
    public Transform[] drillCameraSpawnPoints;

    public GameObject startPipeSingle;
    public GameObject startPipesSplit;
    public GameObject startPipeMini;

    public DrillGameGUI drillGUI;
    public Color[] playerDrillColors;
    public Color[] playerPipeColors;
    public LineRenderer[] startPipeRenderers;
    public GameObject[] drillMaps;
    public GameObject[] underwaterLights;

    public GameObject adminPanel;
    public Camera miniMapCam;

    private EventHighscores highscoreController;
    /// <summary>
    /// A value of 0 means no round countdown is running. StartGame sets it to the current time and
    /// FinishGame clears it again.
    /// </summary>
    private float startTime = 0;
    /// <summary>
    /// Round length in seconds, counted down in the InGame branch of Update.
    /// </summary>
    private float timerStartValue = 45;
    private float timeRemaining = 0;
    
    private float joinStartTime = 0;
    /// <summary>
    /// Length of the join window in seconds, counted from joinStartTime.
    /// </summary>
    private float joinTimerStartValue = 10;

    public EventHighscores HighscoreController
    {
        get { return highscoreController; }
    }

    private Camera main;

    //The game state
    public GameState state = GameState.Highscore;
    public static bool isShowingKnowledgeBase = false;

    //Current players
    private List<DrillPlayer> players;
    private GameObject currentDrillMap;

    //Current color of background camera
    private Color cameraBackgroundBlue;

    //Player 2 joined or not
    private bool player2Joined = false;

    //The score that the drill has gotten in this event game so far
    private Dictionary<DrillController, int> drillScores;

    //The start values for the inputs so that they can be compared to when starting the game
    private float startVerticalAxis1Value;
    private float startHorizontallAxis1Value;
    private float startVerticalAxis2Value;
    private float startHorizontallAxis2Value;

    /*MiniGame*/
    private Vector2 reservoirSize = Vector2.zero;
    private Vector2 procentRange = Vector2.zero;
    /// <summary>
    /// Ghost drills and pipe copies made for a split-screen round, kept so EnterHighscore can
    /// destroy them. Only the event branch of Start creates this list.
    /// </summary>
    private List<GameObject> spawnedSplitscreenObjects;
    /// <summary>
    /// Callback stored by StartMiniGame and invoked by BuyMiniGameRetry.
    /// </summary>
    private Action miniGameBuyRetry;

    /// <summary>
    /// Read by Start, Update, DestroyPlayers and SpawnPlayer. Update does nothing unless this is
    /// EventGame.
    /// </summary>
    public static GameVersion version = GameVersion.EventGame;

    public enum GameState
    {
        Highscore = 0,
        PlayerJoin,
        StartTutorial,
        InGame,
        GameResult
    }

    public enum GameVersion
    {
        EventGame = 0,
        MiniGame,
        NewShader
    }

    private void Awake()
    {
        // Cached here so that GoToState can change the background color of this camera.
        main = Camera.main;
    }

    /// <summary>
    /// Gets called right after setting the Controller active, setup for next start of game
    /// </summary>
    private void Start()
    {
        //Score dictionary
        drillScores = new Dictionary<DrillController, int>();

        //Minimap camera
        miniMapCam.aspect = 0.25f;

        //Players
        players = new List<DrillPlayer>();
        endHighscoresShown = false;

        if (version == GameVersion.MiniGame)
        {
            StartCoroutine(DoStartMiniGame());
        }
        else
        {
            highscoreController = GetComponent<EventHighscores>();
            // The scene's starting background color, restored when the join window opens after
            // Highscore or StartTutorial has set it to black.
            cameraBackgroundBlue = Camera.main.backgroundColor;
            spawnedSplitscreenObjects = new List<GameObject>();
            ShowScreenSaver();
        }
    }

    private void Update()
    {
        // Only the event version has per-frame logic. MiniGame is driven through StartMiniGame and
        // the public calls.
        if (version == GameVersion.EventGame)
        {
            switch (state)
            {
                case GameState.InGame:
                    //Count down timer
                    if (startTime != 0)
                    {
                        // Example: 30 seconds after StartGame, 45 - 30 leaves 15, so the label
                        // shows "15" and the fill is 15 / 45 ≈ 0.33.
                        timeRemaining = timerStartValue - (Time.time - startTime);
                        drillGUI.gameCountDown.text = timeRemaining.ToString("0");
                        drillGUI.gameCountDownTimer.fillAmount = timeRemaining / timerStartValue;
                        // FinishGame resets startTime to 0, which stops this branch, so the round
                        // ends only once.
                        if (timeRemaining < 0)
                            FinishGame();
                    }
                    break;
                case GameState.Highscore:
                    // While the admin panel is open, no input can start the join window.
                    if (Input.GetKeyUp(KeyCode.Escape))
                        adminPanel.SetActive(!adminPanel.activeSelf);

                    if (!adminPanel.activeSelf)
                    {
                        bool verticalInput = true;
                        bool horizontalInput = true;
                        // An axis counts only when it is nonzero and differs from the value
                        // captured in ShowScreenSaver. For example, a stick resting at 0.2 at
                        // capture time stays 0.2 and does not trigger a join.
                        if (Input.GetAxis("Vertical1") == 0)
                            verticalInput = false;
                        if (Input.GetAxis("Vertical1") == startVerticalAxis1Value)
                            verticalInput = false;
                        if (Input.GetAxis("Horizontal1") == 0)
                            horizontalInput = false;
                        if (Input.GetAxis("Horizontal1") == startHorizontallAxis1Value)
                            horizontalInput = false;

                        if (verticalInput || horizontalInput || Input.GetButton("Fire1Joystick1") || Input.GetButton("Fire2Joystick1") || Input.GetButton("Fire3Joystick1"))
                        {
                            // Restores the sound in case M muted it during the screen saver.
                            AudioListener.volume = 1;
                            GoToState(GameState.PlayerJoin);
                            DrillGameSoundController.PlayJoinSound();
                        }

                        if (Input.GetKeyDown(KeyCode.M))
                        {
                            if (AudioListener.volume == 0)
                                AudioListener.volume = 1;
                            else
                                AudioListener.volume = 0;
                        }
                    }

                    break;
                case GameState.PlayerJoin:
                    // Seconds left in the join window, counted from joinStartTime, which
                    // GoToState(PlayerJoin) set.
                    timeRemaining = joinTimerStartValue - (Time.time - joinStartTime);
                    bool verticalInput2 = true;
                    bool horizontalInput2 = true;
                    if (Input.GetAxis("Vertical2") == 0)
                        verticalInput2 = false;
                    if (Input.GetAxis("Vertical2") == startVerticalAxis2Value)
                        verticalInput2 = false;
                    if (Input.GetAxis("Horizontal2") == 0)
                        horizontalInput2 = false;
                    if (Input.GetAxis("Horizontal2") == startHorizontallAxis2Value)
                        horizontalInput2 = false;

                    if (verticalInput2 || horizontalInput2 || Input.GetButton("Fire1Joystick2") || Input.GetButton("Fire2Joystick2") || Input.GetButton("Fire3Joystick2"))
                    {
                        //Don't ready player two if already joined
                        if (!player2Joined)
                        {
                            //Shorten timer to 3 seconds if more is left
                            if (timeRemaining > 3)
                            {
                                // Moving the start back shortens the window to 3 seconds. With
                                // joinTimerStartValue 10, the next line gives 10 - (10 - 3) = 3. A
                                // window with 3 or fewer seconds left is not extended.
                                joinStartTime = Time.time - joinTimerStartValue + 3;
                                timeRemaining = joinTimerStartValue - (Time.time - joinStartTime);
                            }
                            // Later input from the second stick is ignored because of the guard
                            // above.
                            player2Joined = true;
                            DrillGameSoundController.PlayJoinSound();
                            drillGUI.eventStartGameGUI.ReadyPlayerTwo(drillGUI.player2Color);
                        }
                    }
                    drillGUI.joinGameTimerLabel.text = timeRemaining.ToString("0");
                    drillGUI.eventStartGameGUI.joinGameCountDownTimer.fillAmount = timeRemaining / joinTimerStartValue;

                    if (timeRemaining < 0)
                    {
                        //Go to next state
                        drillGUI.EnableWhiteSprite();
                        // player2Joined chooses between the split-screen and the single-player
                        // setup.
                        if (player2Joined)
                            StartCoroutine(DoStartSplitScreenGame());
                        else
                            StartCoroutine(DoStartSinglePlayerGame());
                        // The state is assigned directly so that the PlayerJoin branch does not
                        // run again next frame and start a second coroutine. The coroutine calls
                        // GoToState(StartTutorial) itself after spawning, and that call applies
                        // the state's scene changes.
                        state = GameState.StartTutorial;
                        TerrainController.LoadLevel(0);
                    }
                    break;
            }
        }
    }

    private void OnDestroy()
    {
        DestroyScene();
    }

    /// <summary>
    /// All preconditions for other scene loaders and main method to go to a new state of the game.
    /// </summary>
    public void GoToState(GameState newState)
    {
        // Each case prepares the scene for the target state. The state field is only written after
        // the switch.
        switch (newState)
        {
            case GameState.Highscore:
                TerrainController.LoadLevel(0);
                highscoreController.DisplayHighscores();
                main.backgroundColor = Color.black;
                RenderSettings.fog = false;
                break;

            case GameState.PlayerJoin:
                // Reset for every join window, so the split-screen decision depends only on input
                // during this window.
                player2Joined = false;
                highscoreController.scoreGUI.gameObject.SetActive(false);
                // Removes the screen-saver drill before the round's players are spawned.
                DestroyPlayers();
                drillGUI.startMenu.gameObject.SetActive(true);

                // The fade-in is rewound each time, so it replays from its first frame on every
                // join.
                TweenAlpha fadeInAnim = drillGUI.startMenu.gameObject.transform.FindChild("StartFadeInSprite").GetComponent<TweenAlpha>();
                fadeInAnim.ResetToBeginning();
                fadeInAnim.PlayForward();

                main.backgroundColor = cameraBackgroundBlue;

                // The integer overload of Random.Range excludes its upper bound, so any index from
                // 0 to Length - 1 can be picked.
                currentDrillMap = drillMaps[UnityEngine.Random.Range(0, drillMaps.Length)];
                currentDrillMap.SetActive(true);
                foreach (GameObject go in underwaterLights)
                {
                    go.SetActive(true);
                }

                RenderSettings.fog = true;
                // Starts the 10-second join countdown that Update reads.
                joinStartTime = Time.time;
                break;

            case GameState.StartTutorial:
                // These null checks let the call run when some lights or the map are already gone.
                foreach (GameObject go in underwaterLights)
                {
                    if (go != null)
                        go.SetActive(false);
                }
                main.backgroundColor = Color.black;
                if (currentDrillMap != null)
                    currentDrillMap.SetActive(false);
                RenderSettings.fog = false;
                break;

            case GameState.InGame:
                // Allows EnterHighscore to run once for the new round.
                endHighscoresShown = false;
                break;
        }

        state = newState;
    }

    public void DestroyScene()
    {
        //Destroy the players
        DestroyPlayers();
        //Stop the underground
        TerrainController.UnLoad();
    }

    private void DestroyPlayers()
    {
        if (players != null)
        {
            foreach (DrillPlayer player in players)
            {
                if (player.angleGUI != null && player.angleGUI.gameObject != null)
                    DestroyImmediate(player.angleGUI.gameObject);
                if (player.oilAngleGUI != null && player.oilAngleGUI.gameObject != null)
                    DestroyImmediate(player.oilAngleGUI.gameObject);
                if (player.playerGUI != null && player.playerGUI.gameObject != null)
                {
                    // In the event version, player 1's GUI is kept and only its end screen is
                    // hidden. Every other player GUI is destroyed.
                    if (player.isPlayer1 && version == GameVersion.EventGame)
                    {
                        player.playerGUI.endGUI.gameObject.SetActive(false);
                    }
                    else
                    {
                        DestroyImmediate(player.playerGUI.gameObject);
                    }
                }
                if (player.drill != null && player.drill.gameObject != null)
                    DestroyImmediate(player.drill.gameObject);
                if (player.camera != null && player.camera.gameObject != null)
                    DestroyImmediate(player.camera.gameObject);
            }
            // The list is emptied even when some entries had already-destroyed objects.
            players.Clear();
        }
    }

    /// <summary>
    /// Stores the licence values that FinishGame passes to each end screen. In the event version
    /// they stay Vector2.zero.
    /// </summary>
    public void StartMiniGame(Vector2 licenceReserviorSize, Vector2 licenceProcentRange, Action buyDrillCallback)
    {
        reservoirSize = licenceReserviorSize;
        procentRange = licenceProcentRange;
        miniGameBuyRetry = buyDrillCallback;
        drillGUI.EnableWhiteSprite();
    }

    private IEnumerator DoStartMiniGame()
    {
        // Wait some time to let the 3D camera desolve/fade to black
        yield return StartCoroutine(this.WaitInRealTime(0.4f));

        // The minigame uses its own start pipe and a single player in slot 0.
        startPipeMini.SetActive(true);
        DrillPlayer player = SpawnPlayer(0);
        drillGUI.StartMiniGame(player);

        players.Clear();
        players.Add(player);

        // Called only after the player exists, so the scene teardown for StartTutorial follows the
        // spawn.
        GoToState(GameState.StartTutorial);
    }

    private IEnumerator DoStartSinglePlayerGame()
    {
        // Wait some time to let the 3D camera desolve/fade to black
        yield return StartCoroutine(this.WaitInRealTime(0.4f));

        drillScores.Clear();

        startPipeSingle.SetActive(true);
        startPipesSplit.SetActive(false);
        DrillPlayer player = SpawnPlayer(0);
        // Normalized viewport rect: full width, with the lower 60% of the screen height.
        player.camera.camera.rect = new Rect(0, 0, 1, 0.6f);
        drillGUI.StartSinglePlayerGame(player);

        // Resets the list to exactly the new player.
        players.Clear();
        players.Add(player);

        GoToState(GameState.StartTutorial);
    }

    private IEnumerator DoStartSplitScreenGame()
    {
        yield return StartCoroutine(this.WaitInRealTime(0.4f));

        drillScores.Clear();

        startPipeSingle.SetActive(false);
        startPipesSplit.SetActive(true);
        players.Clear();

        // Player 1 must be in players before player 2 is spawned, because SpawnPlayer(2) gives a
        // ghost to players[0].drill.
        DrillPlayer player1 = SpawnPlayer(1);
        players.Add(player1);
        DrillPlayer player2 = SpawnPlayer(2);
        players.Add(player2);

        drillGUI.StartSplitScreenGame(player1, player2);

        GoToState(GameState.StartTutorial);
    }

    public void ShowScreenSaver()
    {
        // Rest values of all four axes, used by Update to ignore sticks that were already
        // off-center at this moment.
        startVerticalAxis1Value = Input.GetAxis("Vertical1");
        startHorizontallAxis1Value = Input.GetAxis("Horizontal1");
        startVerticalAxis2Value = Input.GetAxis("Vertical2");
        startHorizontallAxis2Value = Input.GetAxis("Horizontal2");

        // The true argument is passed to the camera as showDrillOnRightSide. After a round,
        // EnterHighscore spawns with false instead.
        DrillPlayer player = SpawnScreenSaverPlayer(true);
        drillGUI.ShowScreenSaver(player);

        GoToState(GameState.Highscore);
    }

    /// <summary>
    /// Spawns a single player to start the screen saver as well as the scene.
    /// </summary>
    private DrillPlayer SpawnScreenSaverPlayer(bool showDrillOnRightSide)
    {
        startPipeSingle.SetActive(true);
        startPipesSplit.SetActive(false);

        Transform drillGO = (Transform) Instantiate(drill, drillSpawnPoints[0].position, drill.rotation);
        DrillController drillController = drillGO.GetComponent<DrillController>();
        Transform cameraGO = (Transform) Instantiate(drillCamera, drillCameraSpawnPoints[0].position, drillCamera.rotation);
        DrillCamera camera = cameraGO.GetComponent<DrillCamera>();

        drillController.Setup(this, camera.camera, "Vertical1", "Horizontal1", playerDrillColors[0], playerPipeColors[0], true);
        startPipeRenderers[0].material.color = playerPipeColors[0];

        DrillPlayer player = new DrillPlayer(drillController, camera, false);
        camera.Setup(player, showDrillOnRightSide);
        players.Add(player);

        return player;
    }

    public void StartGame()
    {
        GoToState(GameState.InGame);
        //Let all drills start
        foreach (DrillPlayer player in players)
        {
            // Every player's drill and GUI start together, after the state switches to InGame.
            player.drill.StartDrilling();
            player.drill.PlayerGUI.StartGame();
        }

        // Setting this makes the InGame countdown in Update start counting.
        startTime = Time.time;
    }

    public void CheckForGameEnd()
    {
        // The round ends once every player's drill has hit oil. With an empty players list, 0 == 0
        // also ends it.
        int countHitOil = 0;
        foreach (DrillPlayer player in players)
        {
            if (player.drill.HasHitOil)
                countHitOil++;
        }

        if (countHitOil == players.Count)
            FinishGame();
    }

    private void FinishGame()
    {
        startTime = 0;
        foreach (DrillPlayer player in players)
        {
            // Each drill is forced to end and shows its end screen, whether or not it hit oil.
            player.drill.ForceEnd();
            player.drill.PlayerGUI.HideWaitGui();
            player.drill.PlayerGUI.ShowEndGameGUI(reservoirSize, procentRange);
        }
    }

    //Save it for a later moment
    public void TempSavePlayerScore(DrillController drill, int score)
    {
        // Replaces the 0 that SpawnPlayer seeded, or adds an entry for a drill not yet in the
        // dictionary.
        drillScores[drill] = score;
    }

    //The end score is different from the just finished game, it might be better as well as worse
    private bool endHighscoresShown = false;
    /// <summary>
    /// Shows the entry screen once per round. GoToState(InGame) and Start reset the guard.
    /// </summary>
    public void EnterHighscore()
    {
        if (!endHighscoresShown)
        {
            if (!player2Joined)
            {
                // In a single-player round, the second score is passed as 0 with the split-screen
                // flag false.
                drillGUI.enterHighscoreGUI.ShowHighscores(highscoreController, drillScores[players[0].drill], 0, false);
            }
            else
            {
                // Both lookups rely on the entries that SpawnPlayer created for these drills.
                drillGUI.enterHighscoreGUI.ShowHighscores(highscoreController, drillScores[players[0].drill],
                    drillScores[players[1].drill], true);

                // The ghosts and pipe copies exist only in split screen, so they are removed here.
                foreach (GameObject spawnedSplitscreenObject in spawnedSplitscreenObjects)
                {
                    Destroy(spawnedSplitscreenObject);
                }
                spawnedSplitscreenObjects.Clear();
            }

            drillGUI.EndGame(player2Joined);
            // Players are destroyed only after their scores have been read. A new screen-saver
            // drill then appears behind the highscore end screen.
            DestroyPlayers();
            DrillPlayer screensaverPlayer = SpawnScreenSaverPlayer(false);
            players.Add(screensaverPlayer);

            drillGUI.ShowHighscoreEndScreen(screensaverPlayer);
            endHighscoresShown = true;

        }
    }

    private DrillPlayer SpawnPlayer(int playerNum)
    {
        // Spawn points, colors and start pipe renderers are all indexed by playerNum, so it must
        // be 0, 1 or 2.
        Transform drillGO = (Transform)Instantiate(drill, drillSpawnPoints[playerNum].position, drill.rotation);
        DrillController drillController = drillGO.GetComponent<DrillController>();
        Transform cameraGO = (Transform)Instantiate(drillCamera, drillCameraSpawnPoints[playerNum].position, drillCamera.rotation);
        DrillCamera camera = cameraGO.GetComponent<DrillCamera>();

        // Player 0 and player 1 both read the "1" axes. Player n otherwise reads "Vertical" + n,
        // so player 2 uses "Vertical2".
        if (playerNum == 0)
        {
            drillController.Setup(this, camera.camera, "Vertical1", "Horizontal1", playerDrillColors[playerNum], playerPipeColors[playerNum], false);
        }
        else
        {
            drillController.Setup(this, camera.camera, "Vertical" + playerNum, "Horizontal" + playerNum, playerDrillColors[playerNum], playerPipeColors[playerNum], false);
            //Setup split screen layers
            if (playerNum == 1)
            {
                // Each split-screen player's objects go to their own layer, 26 or 27, including
                // all children.
                SetLayerRecursively(drillController.gameObject, 26);
            }
            else if (playerNum == 2)
            {
                SetLayerRecursively(drillController.gameObject, 27);

                // Each ghost copies one player's drill onto the other player's layer. Layer 26
                // then holds player 1's drill and player 2's ghost, and layer 27 holds the
                // reverse.
                Transform drillGhost1 = (Transform)Instantiate(drillGhost, drillSpawnPoints[1].position, drillGhost.rotation);
                DrillGhost ghost1 = drillGhost1.GetComponent<DrillGhost>();
                Transform drillGhost2 = (Transform)Instantiate(drillGhost, drillSpawnPoints[2].position, drillGhost.rotation);
                DrillGhost ghost2 = drillGhost2.GetComponent<DrillGhost>();

                SetLayerRecursively(ghost1.gameObject, 27);
                SetLayerRecursively(ghost2.gameObject, 26);

                ghost1.Setup(players[0].drill, playerDrillColors[1], playerPipeColors[1]);
                ghost2.Setup(drillController, playerDrillColors[2], playerPipeColors[2]);

                //Setup start pipes
                SetLayerRecursively(startPipeRenderers[1].gameObject, 26);
                SetLayerRecursively(startPipeRenderers[2].gameObject, 27);
                // The pipe copies also swap layers and get a translucent shader with alpha 0.4,
                // matching the ghosts.
                GameObject pipe1 = (GameObject) Instantiate(startPipeRenderers[1].gameObject, startPipeRenderers[1].transform.position, startPipeRenderers[1].transform.rotation);
                GameObject pipe2 = (GameObject) Instantiate(startPipeRenderers[2].gameObject, startPipeRenderers[2].transform.position, startPipeRenderers[2].transform.rotation);
                SetLayerRecursively(pipe1, 27);
                SetLayerRecursively(pipe2, 26);

                pipe1.renderer.material.shader = Shader.Find("Custom/TransparentPipe");
                pipe2.renderer.material.shader = Shader.Find("Custom/TransparentPipe");

                pipe1.renderer.material.color = new Color(playerDrillColors[1].r, playerDrillColors[1].g, playerDrillColors[1].b, 0.4f);
                pipe2.renderer.material.color = new Color(playerDrillColors[2].r, playerDrillColors[2].g, playerDrillColors[2].b, 0.4f);

                startPipeRenderers[playerNum].material.color = playerPipeColors[playerNum];

                // Tracked so EnterHighscore can destroy them at the end of the round.
                spawnedSplitscreenObjects.Add(ghost1.gameObject);
                spawnedSplitscreenObjects.Add(ghost2.gameObject);
                spawnedSplitscreenObjects.Add(pipe1);
                spawnedSplitscreenObjects.Add(pipe2);
            }
        }
        startPipeRenderers[playerNum].material.color = playerPipeColors[playerNum];
        DrillPlayer player = new DrillPlayer(drillController, camera, playerNum == 0 || playerNum == 1);
        camera.Setup(player, false);

        // Seeds a score of 0 so that EnterHighscore can look this drill up even if no score was
        // saved.
        if (version == GameVersion.EventGame)
            drillScores[drillController] = 0;

        return player;
    }

    /// <summary>
    /// Walks the transform hierarchy depth-first and sets the same layer on the object and every
    /// descendant. A null object is ignored.
    /// </summary>
    private void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }

        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }

            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    /// <summary>
    /// Forwards the change only to the player owning this drill, and only if that player has a GUI.
    /// </summary>
    public void TerrainLayerChanged(DrillController drill, TerrainLayer newLayer)
    {
        foreach (DrillPlayer player in players)
        {
            if (player.drill == drill && player.playerGUI != null)
                player.playerGUI.TerrainLayerChanged(newLayer);
        }
    }

    /// <summary>
    /// Needs StartMiniGame to have stored a callback first.
    /// </summary>
    public void BuyMiniGameRetry()
    {
        miniGameBuyRetry();
    }
}
