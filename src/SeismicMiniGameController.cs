/*
 * Runs the seismic minigame, which is shown through a render texture. StartMiniGame stores the
 * analysis and level data and calls InitMiniGame. InitMiniGame locks player movement, wires the
 * GUI buttons and tap gesture, and starts DelayedDisplayGame, which assigns the layer textures and
 * then sets isRunning, the flag that gates Update. Taps go through ClickMap to a strata layer and
 * a reservoir class read from the map's UV. Bought trap and cap analyses switch on overlay layers,
 * and Analyze builds a Reservoir. Proceed or Close hides the GUI, unlocks play and reaches
 * CleanUpAfterGame, which destroys this object.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System.Collections;
using UnityEngine;

/// <summary>
/// InitMiniGame fetches this component and subscribes ClickMap to its OnGesture event.
/// </summary>
[RequireComponent(typeof(TapRecognizer))]
public class SeismicMiniGameController : SingletonInstantiatingMonoBehaviour<SeismicMiniGameController>
{
    /// <summary>
    /// Renders the map into gameTexture; it stays off outside a running game except in export mode.
    /// </summary>
    public Camera cam;
    public RenderTexture gameTexture;
    public MeshRenderer baseLayer;
    public MeshRenderer lineLayer;
    /// <summary>
    /// Overlay renderer; like the trap and reservoir layers, it is enabled to match whether its
    /// analysis has been bought.
    /// </summary>
    public MeshRenderer capsLayer;
    public MeshRenderer trapLayer;
    public MeshRenderer reservoirLayer;
    public MeshRenderer CursorLayer;

    private SeismicLevelData seismicData;
    private SeismicAnalysis seismicAnalysis;

    private Rect imageRect;

    private SeismicLevelData.StrataLayer hoveredLayer;
    /// <summary>
    /// Reset to AlphaLayer.Nothing at start and set by each tap that hits the map; Analyze and
    /// Proceed read it.
    /// </summary>
    private SeismicLevelData.AlphaLayer reservoirClicked;

    /// <summary>
    /// Promoted from analysedReservoir when Proceed is pressed on a real reservoir.
    /// </summary>
    private Reservoir currentReservoir;
    /// <summary>
    /// Carries the best result between calls to UseBestReservoir, for example across RedoSeismic.
    /// </summary>
    private Reservoir previousReservoir;
    private Reservoir bestReservoir;
    /// <summary>
    /// Latest Analyze result; a new analysis removes the old one first.
    /// </summary>
    private Reservoir analysedReservoir;

    private ISeismicGameGui guiMinigame;
    private IGuiTycoonHud guiHud;
    private IGuiTycoon guiTycoon;

    /// <summary>
    /// Set by DelayedDisplayGame once the textures are in place; Update does nothing while this is
    /// false.
    /// </summary>
    private bool isRunning;
    private bool isZoomedIn;
    /// <summary>
    /// True when an ExportSeismicMap exists in the scene.
    /// </summary>
    private bool isExportTest;

    private TapRecognizer tapRecognizer;

    [SerializeField]
    private GameObject heatmap;
    [SerializeField]
    private GameObject heatmapCamera;
    
    /// <summary>
    /// Set by the purchase handlers so that UpdateGui runs on the next Update while the game is
    /// running.
    /// </summary>
    private bool updateGui;

    /// <summary>
    /// Frame number up to which TutorialDone calls are ignored.
    /// </summary>
    private int showTutorialAfter;

    private void Awake()
    {
        ExportSeismicMap exporter = FindObjectOfType(typeof(ExportSeismicMap)) as ExportSeismicMap;
        this.isExportTest = exporter != null;

        this.cam.depthTextureMode = DepthTextureMode.None;
        // Outside export mode the camera stays off until StartMiniGame enables it.
        this.cam.enabled = exporter != null;

        cam.renderingPath = RenderingPath.VertexLit;
        // The heatmap camera renders only during RunHeatMapCameraTour.
        heatmapCamera.camera.enabled = false;
    }

    private void Start()
    {
    }

    private void Update()
    {
        if (!this.isRunning)
            return;

        // With no GUI the rect is empty. In export mode it is the screen minus a 10-pixel border,
        // so 1920x1080 gives 1900x1060 at (10,10).
        this.imageRect = this.guiMinigame != null ? this.guiMinigame.RenderTextureDimensions() : default(Rect);
        if (this.isExportTest)
        {
            this.imageRect.x = 10;
            this.imageRect.y = 10;
            this.imageRect.width = Screen.width - 20;
            this.imageRect.height = Screen.height - 20;
        }

        #region Debug
        if (Input.GetKeyDown(KeyCode.Z))
            ZoomIn();

        if (Input.GetKeyDown(KeyCode.X))
            ZoomOut();
        #endregion

        // Cleared first, so several handlers setting the flag in one frame still cause a single
        // UpdateGui call.
        if (this.updateGui)
        {
            this.updateGui = false;
            UpdateGui();
        }
    }

    private void OnDestroy()
    {
        // Null when InitMiniGame never ran.
        if (this.tapRecognizer != null)
            this.tapRecognizer.OnGesture -= ClickMap;
    }

    private void OnEnable() { }

    private void OnDisable() { }

    /// <summary>
    /// CleanUpAfterGame destroys this object, but Destroy takes effect at frame end, so HideHover
    /// still runs; it returns early when no layer is hovered.
    /// </summary>
    public void ForceQuitGame()
    {
        Debug.Log("ForceQuitGame ");
        if (guiMinigame != null)
            guiMinigame.Hide();

        isRunning = false;
        CleanUpAfterGame();
        HideHover();
    }

    public void HideGame()
    {
        if(isRunning)
            guiMinigame.Hide();
    }

    public void ShowGame()
    {
        if (isRunning)
            return;

    }

    /// <summary>
    /// Undoes the locks set in InitMiniGame, and undoes the pause from StartMiniGame under the same
    /// offline, non-tournament test.
    /// </summary>
    public void OnGameClosed()
    {
        CleanUpAfterGame();

        TycoonMovementController.Instance.Unlock();
        LocalPlayer.Instance.unitController.UnLock();

        if (PhotonNetwork.offlineMode && !TournamentController.Instance.inTournament)
            MainGame.Instance.UnPauseGame();
    }

    /// <summary>
    /// The loop yields at least one frame and ends only when the data is prepared and the deadline
    /// has passed. A start at 10.00 s with waitTime 0.05 waits until at least 10.05 s.
    /// </summary>
    internal IEnumerator DelayedDisplayGame(SeismicLevelData aSeismicData, float waitTime)
    {
        float realtime = Time.realtimeSinceStartup + waitTime;
        do
        {
            yield return 0;
        }
        while (!aSeismicData.isPrepared || realtime > Time.realtimeSinceStartup);

        // Expects layerTextures to hold at least two entries.
        Debug.Log("DelayedDisplayGame prep:" + aSeismicData.isPrepared + " setting to '" + aSeismicData.layerTextures[0] + "'  '" + aSeismicData.layerTextures[1] + "'");
        // Setting textures on sharedMaterial changes the material asset itself, so every renderer
        // using it shows them.
        this.baseLayer.sharedMaterial.SetTexture("_Splat", aSeismicData.layerTextures[0]);
        this.baseLayer.sharedMaterial.SetTexture("_Splat2", aSeismicData.layerTextures[1]);

        this.lineLayer.sharedMaterial.mainTexture = aSeismicData.edgeTexture;
        this.capsLayer.sharedMaterial.mainTexture = aSeismicData.capTexture;
        this.trapLayer.sharedMaterial.mainTexture = aSeismicData.trapTexture;
        this.reservoirLayer.sharedMaterial.mainTexture = aSeismicData.reservoirTexture;

        // Set last, so Update starts working only after every texture is assigned.
        isRunning = true;
    }

    /// <summary>
    /// Resets the tapped class and the reservoir history, then computes layers before InitMiniGame
    /// starts the coroutine that waits for isPrepared. Overlay visibility then follows the analyses
    /// already bought.
    /// </summary>
    public void StartMiniGame(SeismicAnalysis analysis, SeismicLevelData aSeismicData)
    {
        Debug.Log("StartMiniGame");
        GA.API.Design.NewEvent("player:minigame:seismic");

        AudioVoiceController.StopAnyVoices();
        // The game pauses only offline and outside a tournament.
        if (PhotonNetwork.offlineMode && !TournamentController.Instance.inTournament)
            MainGame.Instance.PauseGame();

        SoundController.Instance.PlayMusic(SoundController.MusicSoundType.Seismic);

        this.cam.enabled = true;
        this.reservoirClicked = SeismicLevelData.AlphaLayer.Nothing;

        this.bestReservoir = null;
        this.previousReservoir = null;

        this.seismicData = aSeismicData;
        this.seismicAnalysis = analysis;

        this.seismicData.CalculateLayers();
        this.InitMiniGame();

        this.trapLayer.enabled = analysis.trapAnalysisBought;
        this.capsLayer.enabled = analysis.capAnalysisBought;
        this.reservoirLayer.enabled = analysis.reservoirAnalysisBought;
    }

    private void InitMiniGame()
    {
        Debug.Log("InitMiniGame");
        this.guiHud = GuiLocator.Instance.GuiTycoonHud;
        this.guiTycoon = GuiLocator.Instance.GuiTycoon;

        TycoonMovementController.Instance.Lock(true);
        LocalPlayer.Instance.unitController.Lock();

        // quick and dirty.. I avoid creating new widget for ClickController
        this.CursorLayer.transform.position += new Vector3(12, 0, 0);

        // Display waits for prepared data and 0.05 s of real time.
        StartCoroutine(DelayedDisplayGame(seismicData, 0.05f));

        // Must be assigned before the button wiring and the UpdateGui call below, since they all
        // go through it.
        this.guiMinigame = this.guiTycoon.SeismicGameGui;

        PreferencesManager.PLAYER_DESIRES_THE_SEISMIC_TUTORIAL = false;

        this.guiMinigame.SetOnButtonOnButtonLoadData(this.OnButtonLoadData);
        this.guiMinigame.SetOnButtonCloseClicked(this.OnButtonCloseClicked);
        this.guiMinigame.SetOnButtonProceedClicked(this.OnButtonProceedClicked);
        this.guiMinigame.SetOnButtonAnalyzeClicked(this.OnButtonAnalyzeClicked);

        string amountString = LannevoIntToStringConverter.IntToString(GameBalance.Instance.seismicAnalysisTrap);
        // @AMOUNT@ is replaced by the formatted trap-analysis price.
        string buttonAdvice = GUIString.ButtonAdvice.Replace("@AMOUNT@", "" + amountString);

        this.guiMinigame.SetButtonTextAdvice(buttonAdvice);
        UpdateGui();
        // The advice buttons re-check affordability whenever the owner's balance changes.
        seismicAnalysis.baseUnit.Owner.onBalanceChanged += UpdateGui;

        this.guiMinigame.SetOnButtonMinusClicked(this.ZoomOut);
        this.guiMinigame.SetOnButtonPlusClicked(this.ZoomIn);

        this.guiMinigame.SetAdviceText(GUIString.AdviceStart.Replace("@AMOUNT@", LannevoIntToStringConverter.IntToString(GameBalance.Instance.seismicAnalysisTrap)));
        this.guiMinigame.SetAdviceTextLevel(GUIString.AdviceLevel);
        // Advice buttons start disabled; OnButtonLoadData enables the affordable one.
        this.guiMinigame.SetAdviceButtonsState(false, string.Empty);

        this.guiMinigame.Show(GUIString.SeismicGame, this.seismicData.license.expectedSize);

        this.tapRecognizer = GetComponent<TapRecognizer>();
        // Unsubscribed in Proceed, in Close and in OnDestroy.
        this.tapRecognizer.OnGesture += ClickMap;

        if (!MainGame.Instance.hasSeismicVideoBeenPlayed)
            MainGame.Instance.hasSeismicVideoBeenPlayed = true;
    }

    /// <summary>
    /// Offers the first analysis not yet bought, in the order trap, trap plus cap, then reservoir.
    /// The advice button is enabled if the player can afford it and is bound to that tier's
    /// handler. The reservoir tier is always shown disabled. Once all three are bought, the advice
    /// buttons keep their last state. The redo price check runs in every case.
    /// </summary>
    private void UpdateGui()
    {
        if (this.seismicAnalysis == null)
            return;

        LocalPlayer player = LocalPlayer.Instance;
        GameBalance balance = GameBalance.Instance;

        if (this.seismicAnalysis.trapAnalysisBought == false)
        {
            this.guiMinigame.SetAdviceButtonsState(player.CanPurchase(balance.seismicAnalysisTrap), GUIString.InsufficientFunds);
            this.guiMinigame.SetOnButtonAdviceClicked(this.OnButtonAdviceTrapClicked);
        }
        else if (this.seismicAnalysis.capAnalysisBought == false)
        {
            this.guiMinigame.SetAdviceButtonsState(player.CanPurchase(balance.seismicAnalysisTrapCap), GUIString.InsufficientFunds);
            this.guiMinigame.SetOnButtonAdviceClicked(this.OnButtonAdviceTrapCapClicked);
        }
        else if (this.seismicAnalysis.reservoirAnalysisBought == false)
        {
            this.guiMinigame.SetAdviceButtonsState(false, GUIString.InsufficientFunds);
            this.guiMinigame.SetOnButtonAdviceClicked(this.OnButtonReservoirClicked);
        }

        this.guiMinigame.SetCanPurchaseAnalyze(player.CanPurchase(balance.seismicAnalysisRedo));
    }

    private void ClickMap(TapGesture gesture)
    {
        // Only taps made while the UI camera hovers the widget named gameTexture count;
        // fallThrough means no UI widget was hit.
        if (UICamera.hoveredObject == UICamera.fallThrough || UICamera.hoveredObject.name != "gameTexture")
            return;

        RaycastHit hit;
        // Turns a tap on the GUI widget into a ray from the minigame camera.
        Ray ray = this.GetRelativeMouseRay();

        if (Physics.Raycast(ray, out hit))
        {
            Vector3 pos = hit.point;
            // The cursor keeps its height and moves only in x and z.
            pos.y = this.CursorLayer.transform.position.y;
            this.CursorLayer.transform.position = pos;
            SoundController.Instance.PlaySeismicClickMapSound();
            
            // Unity fills textureCoord only when the hit collider is a MeshCollider.
            this.reservoirClicked = this.seismicData.GetReservoirLayerFromUv(hit.textureCoord);
            Debug.Log(this.reservoirClicked);
            
            SeismicLevelData.StrataLayer strataLayer = this.seismicData.GetLayerFromUv(hit.textureCoord);

            this.SetHover(strataLayer);
            this.guiMinigame.OnMapClicked(strataLayer);
        }
    }

    /// <summary>
    /// Moves the last UI hit into the widget's local space and divides it by the box size to get
    /// viewport coordinates. For example, local (100, 75) on a 400x300 box gives (0.25, 0.25).
    /// </summary>
    private Ray GetRelativeMouseRay()
    {
        Vector3 hit = UICamera.lastWorldPosition;

        // Collider bounds are in colliders local space. Transform the world hit position into local space of the collider
        BoxCollider box = UICamera.hoveredObject.collider as BoxCollider;
        hit = box.transform.InverseTransformPoint(hit);
        Vector3 t1 = box.size;

        Vector2 v = new Vector2(hit.x, hit.y);
        // Construct the 0..1 rect out of the world hit position 
        v.x = hit.x * (1f / t1.x);
        v.y = hit.y * (1f / t1.y);

        // The viewport z is 0; ViewportPointToRay uses x and y.
        return this.cam.ViewportPointToRay((Vector3)v);
    }

    /// <summary>
    /// Does nothing when no layer is hovered, so teardown can call it at any time.
    /// </summary>
    private void HideHover()
    {
        if (this.hoveredLayer == null)
            return;

        Debug.Log("HideHover");
        this.hoveredLayer = null;
        this.guiHud.HideTooltip();
    }

    private void SetHover(SeismicLevelData.StrataLayer strataLayer)
    {
        // The same layer object means the tooltip already shows it.
        if (this.hoveredLayer == strataLayer)
            return;

        string permabilityAmount = GUIString.PermeabilityAMOUNT.Replace("@AMOUNT@", strataLayer.permability);
        string perosityAmount = GUIString.PorosityAMOUNT.Replace("@AMOUNT@", strataLayer.perosity);
        string type = GUIString.SoilTypeAMOUNT.Replace("@AMOUNT@", strataLayer.name);
        string msg = type + "\n" + permabilityAmount + "\n" + perosityAmount;

        this.guiMinigame.SetTooltip(GUIString.CurrentSample, msg);
        this.guiMinigame.SetTooltipIcon(strataLayer.GetIcon());

        // The HUD tooltip opens only on the first hover; later hovers just rewrite its text and
        // icon.
        if(this.hoveredLayer == null)
            this.guiHud.ShowTooltip();

        this.hoveredLayer = strataLayer;
    }

    /// <summary>
    /// Enables the advice button for the first unbought tier, as UpdateGui does but without
    /// rebinding its handler, then starts the heatmap tour.
    /// </summary>
    private void OnButtonLoadData()
    {
        Debug.Log("OnButtonLoadData");
        this.guiMinigame.ShowData();
        LocalPlayer player = LocalPlayer.Instance;
        GameBalance balance = GameBalance.Instance;

        // Cleared first, so the buttons stay disabled when all analyses are bought.
        this.guiMinigame.SetAdviceButtonsState(false, string.Empty);

        if (this.seismicAnalysis.trapAnalysisBought == false)
            this.guiMinigame.SetAdviceButtonsState(player.CanPurchase(balance.seismicAnalysisTrap), GUIString.InsufficientFunds);
        else if (this.seismicAnalysis.capAnalysisBought == false)
            this.guiMinigame.SetAdviceButtonsState(player.CanPurchase(balance.seismicAnalysisTrapCap), GUIString.InsufficientFunds);
        else if (this.seismicAnalysis.reservoirAnalysisBought == false)
            this.guiMinigame.SetAdviceButtonsState(false, GUIString.InsufficientFunds);

        RunHeatMapCameraTour();
    }

    private void OnButtonAdviceTrapClicked()
    {
        Debug.Log("OnButtonAdviceTrapClicked");
        SoundController.Instance.PlaySeismicButtonSound();
        // Purchase returns false when the player cannot pay, and the analysis then stays unbought.
        if (LocalPlayer.Instance.Purchase(GameBalance.Instance.seismicAnalysisTrap))
        {
            this.seismicAnalysis.trapAnalysisBought = true;
            this.trapLayer.enabled = true;

            this.guiMinigame.SetAdviceButtonsState(false, string.Empty);
            this.guiMinigame.SetAdviceTextLevel(GUIString.AdviceTrapLevel);
            // The advice text now quotes the trap-plus-cap price, the next tier on offer.
            string amountString = LannevoIntToStringConverter.IntToString(GameBalance.Instance.seismicAnalysisTrapCap);
            string buttonAdvice = GUIString.ButtonAdvice;
            this.guiMinigame.SetButtonTextAdvice(buttonAdvice);
            this.guiMinigame.SetAdviceText(GUIString.AdviceTrap.Replace("@AMOUNT@", amountString));
        }

        // Set even after a failed purchase. After a successful one, the next Update rebinds the
        // advice button to the trap-plus-cap handler.
        this.updateGui = true;
    }

    private void OnButtonAdviceTrapCapClicked()
    {
        Debug.Log("OnButtonAdviceTrapCapClicked");
        SoundController.Instance.PlaySeismicButtonSound();
        if (LocalPlayer.Instance.Purchase(GameBalance.Instance.seismicAnalysisTrapCap))
        {
            // Marks trap as bought too, so both overlays show after this tier.
            this.seismicAnalysis.trapAnalysisBought = true;
            this.seismicAnalysis.capAnalysisBought = true;
            this.trapLayer.enabled = true;
            this.capsLayer.enabled = true;

            string buttonAdvice = GUIString.ButtonAdvice;
            this.guiMinigame.SetButtonTextAdvice(buttonAdvice);
            this.guiMinigame.SetAdviceText(GUIString.AdviceCap);
            this.guiMinigame.SetAdviceTextLevel(GUIString.AdviceCapLevel);
        }
        
        this.updateGui = true;
    }

    private void OnButtonReservoirClicked()
    {
        
    }

    /// <summary>
    /// Charges the redo price before anything else and returns silently if the player cannot pay.
    /// </summary>
    private void OnButtonAnalyzeClicked()
    {
        if (!LocalPlayer.Instance.Purchase(GameBalance.Instance.seismicAnalysisRedo))
            return;

        Debug.Log("OnButtonAnalyzeClicked");
        SoundController.Instance.PlaySeismicProceedButtonSound();
        
        // Keeps at most one analysed reservoir alive.
        if (this.analysedReservoir != null)
        {
            this.analysedReservoir.Remove();
            this.analysedReservoir = null;
        }

        // Built from the last tapped reservoir class, which is Nothing if no tap has hit the map.
        this.analysedReservoir = Reservoir.CreateReservoir(this.seismicData.license.expectedSize,
                               this.reservoirClicked, this.seismicData.license.deepWater, this.seismicData.license);

        this.guiMinigame.SetReservoirFound(this.analysedReservoir);
        this.guiMinigame.PlayRangeBarAnimation();
    }

    private void OnButtonProceedClicked()
    {
        Debug.Log("OnButtonProceedClicked");
        SoundController.Instance.PlaySeismicProceedButtonSound();

        // Only a tap on a real reservoir promotes the analysed reservoir and stores it on the
        // license.
        if (SeismicLevelData.IsRealReservoir(this.reservoirClicked))
        {
            this.currentReservoir = this.analysedReservoir;
            this.analysedReservoir = null;

            this.seismicAnalysis.reservoirFound = this.currentReservoir;
            this.seismicData.license.SetSeismicAnalysis(this.seismicAnalysis.baseUnit, this.seismicAnalysis);
        }
        else
        {
            Debug.LogWarning(" No Reservoir Found:" + this.reservoirClicked);
            // SaveSeismic below replaces reservoirFound again with the result of UseBestReservoir.
            this.seismicAnalysis.reservoirFound = null;
        }

        this.isRunning = false;
        this.ZoomOut();
        // Stops further taps before teardown.
        this.tapRecognizer.OnGesture -= this.ClickMap;

        if (this.guiMinigame != null)
            this.guiHud.HideModal();

        this.guiTycoon.HidePopup();
        this.guiTycoon.SeismicGameGui.Hide();

        this.SaveSeismic();
        this.ShowResultScreen();

        // OnGameClosed reaches CleanUpAfterGame, which nulls seismicAnalysis, so the reference is
        // kept in a local for MiniGameComplete.
        SeismicAnalysis seismicAnalysisCached = this.seismicAnalysis;
        this.OnGameClosed();
        seismicAnalysisCached.MiniGameComplete();
    }

    /// <summary>
    /// Ends without saving. MiniGameComplete runs before OnGameClosed because the cleanup nulls
    /// seismicAnalysis.
    /// </summary>
    private void OnButtonCloseClicked()
    {
        
        this.isRunning = false;
        this.ZoomOut();
        this.tapRecognizer.OnGesture -= this.ClickMap;

        if (this.guiMinigame != null)
            this.guiHud.HideModal();

        this.guiTycoon.HidePopup();
        this.guiTycoon.SeismicGameGui.Hide();

        this.ShowResultScreen();

        this.seismicAnalysis.MiniGameComplete();
        this.OnGameClosed();
    }

    private void ShowResultScreen()
    {
        
    }

    /// <summary>
    /// An orthographic size of 2.5 instead of 5 shows half the height, which doubles the
    /// magnification. The flag prevents repeated sounds and resets.
    /// </summary>
    private void ZoomIn()
    {
        if (isZoomedIn == false)
        {
            SoundController.Instance.PlaySeismicZoomSound();
            isZoomedIn = true;
            this.cam.orthographicSize = 2.5f;
        }
    }

    private void ZoomOut()
    {
        if (isZoomedIn == true)
        {
            SoundController.Instance.PlaySeismicZoomSound();
            isZoomedIn = false;
            this.cam.orthographicSize = 5;
        }
    }

    /// <summary>
    /// Returns with a warning when no analysis is active, such as after CleanUpAfterGame.
    /// </summary>
    internal void SaveSeismic()
    {
        if (this.seismicAnalysis == null)
        {
            Debug.LogWarning("SaveSeismic called out of context.");
            return;
        }

        Debug.Log("SaveSeismic");
        this.isRunning = false;
        SoundController.Instance.PlayMusic(SoundController.MusicSoundType.Tycoon);

        // Keeps the larger of this result and the previous one.
        this.UseBestReservoir();

        this.seismicAnalysis.reservoirFound = this.bestReservoir;
        
        this.seismicData.license.SetSeismicAnalysis(this.seismicAnalysis.baseUnit, this.seismicAnalysis);
        this.guiTycoon.HidePopup();
    }

    /// <summary>
    /// Releases the level data and turns the camera off. Destroy is deferred to frame end, so
    /// callers' remaining code still runs.
    /// </summary>
    public void CleanUpAfterGame()
    {
        if(this.seismicData != null)
            this.seismicData.CleanupData();

        this.seismicAnalysis = null;
        this.cam.enabled = false;
        Destroy(gameObject);

        ClearMemory.CreateClearAndUnloadMemory();
    }

    /// <summary>
    /// Charges the redo price, keeps the best result so far, and rebuilds the GUI and tap wiring
    /// through InitMiniGame.
    /// </summary>
    private void RedoSeismic()
    {
        Debug.Log("RedoSeismic");
        if (LocalPlayer.Instance.Purchase(GameBalance.Instance.seismicAnalysisRedo))
        {
            this.UseBestReservoir();
            this.InitMiniGame();
        }
    }

    /// <summary>
    /// Detaches the main camera from gameTexture and lets the heatmap camera draw into it while its
    /// parent turns 180 degrees about local Y over 5 s. SetUpdate(true) runs the tween on unscaled
    /// time, so it plays while the game is paused. On completion the main camera gets the texture
    /// back.
    /// </summary>
    private void RunHeatMapCameraTour()
    {
        cam.targetTexture = null;
        TweenCallback onComplete = delegate () {
            heatmapCamera.camera.targetTexture = null;
            cam.targetTexture = gameTexture;
            heatmapCamera.camera.enabled = false;
        };

        Vector3 rot = new Vector3(0, 180, 0);

        heatmapCamera.camera.targetTexture = gameTexture;
        heatmapCamera.camera.enabled = true;
        heatmapCamera.transform.parent.transform.DORotate(rot, 5f, RotateMode.LocalAxisAdd).SetUpdate(true).SetEase(Ease.Linear).OnComplete(onComplete);
    }

    /// <summary>
    /// Compares the upper size bounds (sizeRange.y), and a tie favours the current reservoir. For
    /// example, current 50 against previous 80 picks the previous one. With no current reservoir,
    /// both bestReservoir and then previousReservoir become null.
    /// </summary>
    private void UseBestReservoir()
    {
        this.bestReservoir = this.currentReservoir;

        if (this.currentReservoir != null && previousReservoir != null)
        {
            this.bestReservoir = this.currentReservoir.sizeRange.y >= this.previousReservoir.sizeRange.y ? 
                                this.currentReservoir : this.previousReservoir;
        }
        
        this.previousReservoir = this.bestReservoir;
    }

    /// <summary>
    /// Stops the game and subscribes TutorialDone to the HUD's modal-closed event, so only closes
    /// after the next frame are acted on.
    /// </summary>
    public void OnTutorialShown()
    {
        Debug.Log("OnTutorialShown");
        MainGame.Instance.StopGame();
        this.showTutorialAfter = Time.frameCount + 1;
        this.guiHud.ModalPopupClosed += this.TutorialDone;
    }

    public void TutorialDone()
    {
        // A tutorial shown at frame 100 stores 101, so calls in frames 100 and 101 are ignored and
        // frame 102 proceeds.
        if (this.showTutorialAfter >= Time.frameCount)
        {
            Debug.Log(" Ignoring MG TutorialDone");
            return;
        }

        Debug.Log("Seismic MG TutorialDone");
        // Unsubscribes so the handler acts once, then starts the tycoon game.
        this.guiHud.ModalPopupClosed -= this.TutorialDone;
        MainGame.Instance.StartTycoonGame();
    }
}
