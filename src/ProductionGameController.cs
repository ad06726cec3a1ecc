/*
 * Runs the production minigame and ties its camera, heatmap, particles, pumping animation, audio
 * and GUI together. BeginGame switches the scene on, locks player movement, builds a
 * ProductionGameMecanics from the barrel total and gives the GUI its callbacks. The GUI then
 * drives OnGameStarted, the slider handlers and the done callback. GameDidComplete turns the
 * precision score and the last slider value into barrel figures and reports them through the
 * stored completion callback. ForceQuitGame tears the scene down without a score. Awake caches the
 * child components before Start and BeginGame use them.
 */
using System;
using System.Collections;
using Pathfinding;
using UnityEngine;
using Random = UnityEngine.Random;

public class ProductionGameController : SingletonMonoBehaviour<ProductionGameController>
{
    internal const double StartSliderValue = 0.50;
    
    /// <summary>
    /// True from OnGameStarted until the game ends or is force-quit, and Update only advances the
    /// camera while it is set.
    /// </summary>
    bool isRunning;
    bool isHidden;

    /// <summary>
    /// Holds the last slider position so that GameDidComplete can score it after the slider stops
    /// moving.
    /// </summary>
    double currentSliderValue = StartSliderValue;
    
    // Aniamtion
    Heatmap heatmap;
    ProductionGameCameraController cameraController;
    ParticleSystem[] particleSystems;
    ProductionMiniGameGui guiController;
	
	private PumpingPibeController pibeController;
    
	// Audio
	private ProductionGameAudioController audioController;
    
    // Mechanics
    ProductionGameMecanics gameMechanics;
    /// <summary>
    /// Frame count before which TutorialDone ignores popup-close events.
    /// </summary>
    int showTutorialAfter;
    
    /// <summary>
    /// Receives total barrels and barrels per minute, or (0, 0) on a forced quit with callback.
    /// </summary>
    Action<float, float> gameDidCompleteCallback;

    IGuiTycoonHud guiHud;
	
    void Awake()
    {
        heatmap = GetComponentInChildren<Heatmap>();
        cameraController = GetComponentInChildren<ProductionGameCameraController>();
		pibeController = GetComponentInChildren<PumpingPibeController>();
		audioController = GetComponent<ProductionGameAudioController>();
        // Passing true includes inactive children, so particle systems that start switched off are
        // still found and can be switched on later.
        particleSystems = GetComponentsInChildren<ParticleSystem>(true);
        
        // Minigame is off by default
        SetParticleState(false);
    }
    
    void Start()
    {
        guiHud = GuiLocator.Instance.GuiTycoonHud;
        guiController = GuiLocator.Instance.GuiTycoon.ProductionGameGui as ProductionMiniGameGui;
		guiController.SetTexture( cameraController.camera.targetTexture);
        guiController.SetButtonOnClose(OnForceClose);
    }
    
    void Update()
    {
        // The camera controller is advanced by hand from here, only while the game runs.
        if (isRunning)
            cameraController.Update();
    }
    
    private void SetParticleState(bool state)
    {
        foreach (var ps in particleSystems)
            ps.gameObject.SetActive(state);
        
		// The pumping rig is switched on and off together with the particles, so pibeController
		// must already be cached.
		pibeController.gameObject.SetActive(state);
    }

    private void OnForceClose()
    {
        // Passing false skips the (0, 0) completion report and unpauses instead, and the movement
        // unlock below is needed because ForceQuitGame does not unlock.
        ForceQuitGame(false);
        TycoonMovementController.Instance.Unlock();
        LocalPlayer.Instance.unitController.UnLock();
    }
	
	public void ToogleHideGame() 
	{
		if (isRunning) 
		{
			// Only the switch to hidden acts here. Toggling back to not hidden changes the flag
			// but calls nothing on the GUI.
			isHidden = !isHidden;
			if (isHidden) 
			{
				guiController.Hide();
			}
		}
	}

    public void BeginGame(float totalBarrels, Action<float,float> gameDidCompleteCallback)
    {
        if (PreferencesManager.PLAYER_DESIRES_THE_PRODUCTION_TUTORIAL)
        {
        }
        
        StartCoroutine(ClearMemory.ClearAndUnloadMemory());//Minigame is heavy prepare allot of memory
        
        SetParticleState(true);
        
        cameraController.camera.enabled = true;
        TycoonMovementController.Instance.Lock(true);
        LocalPlayer.Instance.unitController.Lock();
        guiController.Reset();
		
		
		GA.API.Design.NewEvent("player:minigame:production");
        
		// The main game is paused only in offline play outside a tournament. GameDidComplete uses
		// the same test to unpause.
		if (PhotonNetwork.offlineMode && !TournamentController.Instance.inTournament) 
		{
			MainGame.Instance.PauseGame();
		}
        SoundController.Instance.PlayProductionAmbient();
        SoundController.Instance.PlayMusic(SoundController.MusicSoundType.Production);
        
        // A new mechanics object is made for each run, so barrel ranges follow this run's
        // totalBarrels.
        gameMechanics = new ProductionGameMecanics(totalBarrels);
        this.gameDidCompleteCallback = gameDidCompleteCallback;
        
        cameraController.SyncToRenderTextureDimension( guiController.GameWindowPosition(false) );
		
		// audio
		audioController.StartAmbient();
        // When the GUI reports a precision score, audio is told the game is over and scoring waits
        // 2.5 s so the end camera move can play.
        Action<double> gameDoneCallback = (double precisionScore) =>
        {
			audioController.GameCompleted();
            StartCoroutine(GameDidComplete(precisionScore, 2.5f));
        }; 
                                           
        
        guiController.ShowGame(
            gameMechanics.OilBarrelsCalculator,
            OnSliderUp,
            OnSliderValueChanged,
            gameDoneCallback,
            () => { ForceQuitGame(); },
            OnGameStarted                   
        );
    }
	
	private void OnSliderUp() 
	{
		cameraController.OnSliderUp();
		audioController.PibesDidStiop();
	}
    
    private void OnGameStarted()
    {
        // isRunning is set before the intro animation so that Update advances the camera during
        // the zoom.
        isRunning = true;
        cameraController.DoIntroAnimation(0.5f);//Show the rig growing while zooming
        heatmap.Unfold(0.1f,2f);
        StartCoroutine(DelayedBegin());
    }
    
    private void OnSliderValueChanged(float sliderValue)
    {
        currentSliderValue = sliderValue;
        
        cameraController.OnSliderMoved(sliderValue);
        
		// The slider is inverted for the pipes: a slider of 0.25 gives a rotation factor of 0.75,
		// and a slider of 1 leaves the pipes flat.
		pibeController.SetPibeRotationRelative(1 - sliderValue);
		audioController.PibesAreMoving();
    }
	
    public void ForceQuitGame(bool doCallback = true)
    {
        guiController.Hide();
        
		audioController.StopAmbient(0);
        isRunning = false;
        if (doCallback)
        {            
            // Reports zero barrels to the caller. This branch does not unpause the main game.
            gameDidCompleteCallback(0,0);
        }
        else
	    {
			MainGame.Instance.UnPauseGame();
	    }
        
        
        // Unloading runs after the particles and camera are switched off in the same frame, since
        // the coroutine starts now but continues later.
        StartCoroutine(ClearMemory.ClearAndUnloadMemory());//Unload our stuff
        
        SetParticleState(false);
        cameraController.camera.enabled = false;
    }
    
    
	// The delayy is due to not having a watertube yet
    IEnumerator DelayedBegin()
    {
        // Begin effects follow the 2.4 s intro, and motion audio and camera start 0.3 s after
        // that, 2.7 s after OnGameStarted.
        yield return StartCoroutine(this.WaitInRealTime(2.4f)); 
        
        cameraController.OnBeginGame();
        heatmap.OnBeginGame();

        yield return StartCoroutine(this.WaitInRealTime(0.3f));

        audioController.GameInMotion();
        
        cameraController.OnGameStarted();
    }

    public void OnTutorialShown()
    {
        MainGame.Instance.StopGame();
        // The event that opened the tutorial can also fire ModalPopupClosed in this frame or the
        // next. Setting the guard to one past the current frame makes TutorialDone ignore both.
        showTutorialAfter = Time.frameCount + 1;
        guiHud.ModalPopupClosed += TutorialDone;
    }

    public void TutorialDone()
	{
	    // An ignored call keeps the handler subscribed, so the next real close is still caught.
	    if (showTutorialAfter >= Time.frameCount)
	    {
            Debug.Log(" Ignoring MG TutorialDone");
            return;
	    }
        
        guiHud.ModalPopupClosed -= TutorialDone;
        MainGame.Instance.StartTycoonGame();
    }

	IEnumerator GameDidComplete(double score, float delay)
	{    
        // isRunning stays true during the delay, so Update keeps driving the camera's end
        // animation.
        cameraController.OnGameEnded();
		yield return StartCoroutine(this.WaitInRealTime(delay));
        

        TycoonMovementController.Instance.Unlock();
        LocalPlayer.Instance.unitController.UnLock();
		
		if (PhotonNetwork.offlineMode && !TournamentController.Instance.inTournament) 
		{
			MainGame.Instance.UnPauseGame();
		}
        SoundController.Instance.PlayMusic(SoundController.MusicSoundType.Tycoon);
        
		audioController.GameDidStop();
        
        // With score 0.2 and slider 0.5 on 1000 barrels, the score is raised to the 0.3 floor and
        // the total is 665 × 0.3 = 199.5.
        float totalBarrels = gameMechanics.GetBarrelsFromScore((float)score, currentSliderValue);
        float barrelsPrMinute = gameMechanics.GetBarrelsPrMinuteFromScore((float)score,currentSliderValue);
        Debug.Log("Production game did finish with score: " + score + " slide:" + currentSliderValue + " barrels total: " + 	totalBarrels + " pr. minute :" + barrelsPrMinute);
        
		
        // The completion callback is handed to the score screen and is also invoked directly on
        // the next line.
        guiController.ShowScore(totalBarrels, barrelsPrMinute, gameDidCompleteCallback);
        gameDidCompleteCallback(totalBarrels, barrelsPrMinute);
        isRunning = false;
	}

    void CalculateScreenSpace()
    {
    }
}
