/*
 * Runs the production mini-game screen, where the player sets a target rate on a slider and then
 * stops an oscillating marker as close to it as possible. ShowGame wires the caller's callbacks
 * and calls Show. The start-game button runs OnBeginGame, which fades in the render texture and
 * unlocks the slider. The start/stop button first launches the RunMiniGame coroutine, and on its
 * second click it stops the marker and scores 1 minus the gap between target and marker. The
 * proceed button then hands that score to the completion callback and disables itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ProductionMiniGameGui : MonoBehaviour, IProductionGameGui
{
	[SerializeField] private UIPanel panel;
	[SerializeField] private UILabel labelTitel;
	[SerializeField] private UILabel labelStartText;
	[SerializeField] private UIButton buttonViewVideo;
	[SerializeField] private UILabel labelViewVideo;
	[SerializeField] private UIButton buttonClose;
	[SerializeField] private UIButton buttonStartGame;
	[SerializeField] private UILabel labelButtonStart;
    [SerializeField] private UISprite spriteOverlay;


	[SerializeField] private UISprite spriteBlackFade;
	[SerializeField] private UITexture drawTexture;


    [SerializeField] private UILabel labelLeftTip;
    [SerializeField] private UILabel labelRightTip;
    [SerializeField] private UILabel labelMainTip;
    [SerializeField] private UISlider gameSlider;
    [SerializeField] private UISlider gameSliderMovingValue;
    [SerializeField] private UIScrollBar gameBarrelGoal;


    [SerializeField] private UISprite slideIndicator;

    [SerializeField] private UILabel labelBarrelsTotal;
    [SerializeField] private UILabel labelBarrelsPrDay;

    [SerializeField] private UIButton buttonStart;
    [SerializeField] private UILabel labelStartStop;
    [SerializeField] private UIButton buttonProceed;
	[SerializeField] private Animation sliderThumb;

	/// <summary>
	/// Scales real time in the marker's sine wave; at 2, one full back-and-forth takes pi, about
	/// 3.14, seconds.
	/// </summary>
	private const float Difficulty = 2f;

	private bool running;
	/// <summary>
	/// Returned by GetGameResult until a stop click computes a real score.
	/// </summary>
	private float gameScoreResult = 0.85f;
    /// <summary>
    /// Caches the game window rect; null means it has not been measured yet.
    /// </summary>
    private Rect? gameWindowPosition;
    /// <summary>
    /// Stored by ShowGame and invoked by PopupClosed.
    /// </summary>
    private Action popupClosedCallback;


	private void Start()
	{
        gameObject.SetActive(false);
		panel.enabled = false;

		labelTitel.text = GUIString.ProdMainHeadline;
		labelStartText.text = GUIString.ProdStartingText;
		labelButtonStart.text = GUIString.StimulateReservoir;

		// Handlers are added once in Start; ShowGame and SetGameCompleted set the game's own on every call.
		buttonStart.onClick.Add(new EventDelegate(OnMiniGameStartedStopped));
		buttonStartGame.onClick.Add(new EventDelegate(OnBeginGame));

        buttonViewVideo.onClick.Add(new EventDelegate(() => SingletonInstantiatingMonoBehaviour<VideoPlayer>.Instance.PlayVideo(Local.GetVideo("Production"), null)));
		labelViewVideo.text = GUIString.ViewTutorialVideo;

        labelLeftTip.text = string.Empty;
        labelRightTip.text = string.Empty;
        labelMainTip.text = string.Empty;
	}

	private void Update()
	{
	}

	#region IProductionGameGui Members

	public SliderMovedDelegate OnSliderMoved { get; set; }
	public ButtonClickedDelegate OnSliderUp { get; set; }
	public ButtonClickedDelegate GameStarted { get; set; }
	public ButtonClickedDelegate OnClose { get; set; }

	public void Show()
	{
		gameObject.SetActive(true);
		// Puts the screen back into its pre-game state: render texture off, overlay on, start/stop
		// button hidden, and slider colliders off until OnBeginGame.
		drawTexture.gameObject.SetActive(false);
        spriteOverlay.gameObject.SetActive(true);
		buttonStart.gameObject.SetActive(false);
		labelStartStop.text = GUIString.StartProductionGame;
		panel.enabled = true;
		panel.alpha = 1f;
		spriteBlackFade.gameObject.SetActive(true);
		spriteBlackFade.enabled = true;
        buttonProceed.gameObject.SetActive(false);
	    // Re-enables proceed, which DisableProceedButton switched off after the previous
	    // submission.
	    buttonProceed.isEnabled = true;
		buttonStartGame.animation.Play();

		labelTitel.text = GUIString.ProdMainHeadline;
		labelButtonStart.text = GUIString.ProdStartingHeadline;
		labelStartText.text = GUIString.ProdStartingText;
	    labelLeftTip.text = GUIString.ProdLeftTip;
	    labelRightTip.text = GUIString.ProdRightTip;
	    labelMainTip.text = string.Empty;
        buttonStart.normalSprite = SpriteString.waterInjectionStart;
		slideIndicator.spriteName = SpriteString.productionRateUnavailable;
        SetAllColliderStates(gameSlider.gameObject, false);
    }

	public void Hide()
	{
		gameObject.SetActive(false);
		panel.enabled = false;
		panel.alpha = 0f;
		spriteBlackFade.gameObject.SetActive(false);
	}

	public float GetGameResult()
	{
		return gameScoreResult;
	}

	/// <summary>
	/// Replaces the completion callback of an earlier game. Proceed then disables itself to prevent
	/// a second submission.
	/// </summary>
	public void SetGameCompleted(ButtonClickedDelegate value)
	{
		buttonProceed.onClick.Clear();
		buttonProceed.onClick.Add(new EventDelegate(new EventDelegate.Callback(value)));
        buttonProceed.onClick.Add(new EventDelegate(DisableProceedButton));
	}

    public void SetGameHelp(string value)
	{}

	public void SetBarrelsPrDay(string value)
	{
		labelBarrelsPrDay.text = value;
	}

	public void SetBarrelsTotal(string value)
	{
		labelBarrelsTotal.text = value;
	}

	public void SetBarrelsPrDayVal(string value)
	{
        //Not used
	}

	public void SetBarrelsTotalVal(string value)
	{
        //Not used
    }

	public Rect GetGameWindowPosition()
	{
		// Built from the fade sprite's world position plus its widget width and height.
		return new Rect(spriteBlackFade.transform.position.x, spriteBlackFade.transform.position.y, spriteBlackFade.width, spriteBlackFade.height);
	}

	public void SetTexture(RenderTexture rt)
	{
		drawTexture.mainTexture = rt;
	}

    #endregion

    private void DisableProceedButton()
    {
        buttonProceed.isEnabled = false;
    }

    private void OnMiniGameStartedStopped()
    {
        // running is both the toggle state and the loop condition of RunMiniGame, so setting it
        // false ends the coroutine on its next frame.
        if (!running)
        {
			running = true;
			StartCoroutine(RunMiniGame());

            buttonStart.normalSprite = SpriteString.waterInjectionStop;
			labelStartStop.text = GUIString.Stop;
			labelMainTip.text = GUIString.ProdStartedGameTip;
        }
        else
        {
            running = false;
			buttonStart.gameObject.SetActive(false);

			buttonProceed.gameObject.SetActive(true);

			//Calc result
			buttonStart.isEnabled = false;

            SetAllColliderStates(gameSlider.gameObject, false);
			var barrelVal = gameBarrelGoal.value;
			var slideValue = gameSliderMovingValue.value;
            // Example: a target of 0.5 and a marker of 0.3 give 1 - 0.2 = 0.8, which is above 0.75
            // and shows the good-result tip; a target of 0.7 and a marker of 0.2 give 0.5 and show
            // the bad tip.
            var result = 1 - Mathf.Abs(barrelVal - slideValue);

            gameScoreResult = result;

			Debug.Log("OnMiniGameStartedStopped " + barrelVal + " " + slideValue + " " + result.ToString("R"));

			labelMainTip.text = result > 0.75f ? GUIString.ProdGoodResultTip : GUIString.ProdBadResultTip;
        }
    }

	private IEnumerator RunMiniGame()
	{
		gameSliderMovingValue.thumb.gameObject.SetActive(true);
        SetAllColliderStates(gameSlider.gameObject, false);


        buttonStart.animation.Rewind();
		buttonStart.animation.Play();

		yield return 0;

		var t = 0f;
		var sin = 0f;

		do
		{
			// Uses unscaled real time, so the marker moves regardless of timeScale. sin maps
			// sin(t) from -1..1 into 0..1; for example, sin(t) = 0 gives 0.5.
			t = Time.realtimeSinceStartup * Difficulty;
			sin = (Mathf.Sin(t) + 1f) / 2f;
			gameSliderMovingValue.value = sin;
			yield return 0;
		}
		while (running);

		buttonProceed.animation.Play();
	}

	public void Reset()
	{
		// Marks the production tutorial as no longer wanted, relabels the first UILabel under the
		// start button, and restores the slider defaults: target 0.5, goal bar at 0.5 with width
		// 0.1, and marker at 0.
		PreferencesManager.PLAYER_DESIRES_THE_PRODUCTION_TUTORIAL = false;
		buttonStart.GetComponentsInChildren<UILabel>(true)[0].text = GUIString.Start;
		buttonStart.isEnabled = true;
		
		gameSliderMovingValue.value = 0f;
        gameBarrelGoal.value = 0.5f;
        gameBarrelGoal.barSize = 0.1f;
        gameSlider.value = 0.5f;
	}

    /// <summary>
    /// Sets the delegates for this game, replacing an earlier game's.
    /// </summary>
    public void ShowGame(Action<double, IProductionGameGui> oilBarrelsCalculator, Action sliderUpCallback, Action<float> sliderMovedCallback, Action<double> gameDidCompleteCallback, Action aPopupClosedCallback, Action gameStarted)
    {
		gameSliderMovingValue.thumb.gameObject.SetActive(false);
        // Each slider change runs the caller's move callback, then the barrel calculator with this
        // screen, then SliderMoved, which sets the goal bar and the tip.
        OnSliderMoved = val =>
        {
            sliderMovedCallback((float)val);
            oilBarrelsCalculator(val, this);
            SliderMoved((float)val);
        };

        gameSlider.onChange.Clear();
        gameSlider.onChange.Add(new EventDelegate(() => OnSliderMoved(gameSlider.value)));
        // Both value changes and drag release call OnSliderMoved, so a drag may report the same
        // value more than once.
        gameSlider.onDragFinished = () => OnSliderMoved(gameSlider.value);

        // Seeds the barrel display with the slider's middle value before any move.
        oilBarrelsCalculator(0.5, this);

        OnSliderUp = () => sliderUpCallback();
        GameStarted = () => gameStarted();

        popupClosedCallback = aPopupClosedCallback;
        Show();
        
        // PopupClosed stays subscribed until it runs or the game completes; completion
        // unsubscribes it, so a later close does not report a closed popup.
        OnClose += PopupClosed;
        SetGameCompleted(() =>
        {
            OnClose -= PopupClosed;
            var gameResultValue = GetGameResult();
            gameDidCompleteCallback(gameResultValue);
        });
    }

	private void OnBeginGame()
	{
		Debug.Log("OnBeginGame");

		// Fades the render texture's alpha from 0 to 1 over 0.5 seconds, ignoring timeScale, then
		// plays the slider thumb animation.
		DOTween.To(value => drawTexture.alpha = value, 0f, 1f, 0.5f).SetUpdate(true).OnComplete(GameStartAnimationDone);

		drawTexture.gameObject.SetActive(true);
        spriteOverlay.gameObject.SetActive(false);
		labelMainTip.text = GUIString.ProdStartingTip;
		slideIndicator.spriteName = SpriteString.productionRateTaget;
        SetAllColliderStates(gameSlider.gameObject, true);
        buttonStart.gameObject.SetActive(true);

		// Notifies the caller through the delegate that ShowGame assigned.
		GameStarted();
	}
	
	private void GameStartAnimationDone()
	{
		sliderThumb.Play();
	}

	private void SliderMoved(float value)
	{
		buttonStart.animation.Rewind();
		buttonStart.animation.Play();
		// The player's slider sets the target bar that the marker is scored against.
		gameBarrelGoal.value = value;

		// Above 0.6 shows the fast tip, below 0.4 the slow tip, and anything between shows the
		// starting tip; for example, 0.65 is fast and 0.5 is neither.
		if (value > 0.6)
		{
			labelMainTip.text = GUIString.ProdFastTip;
		}
		else if (value < 0.4)
		{
			labelMainTip.text = GUIString.ProdSlowTip;
		}
		else
		{
			labelMainTip.text = GUIString.ProdStartingTip;
		}
	}

	public Rect GameWindowPosition(bool forceRecal = false)
	{
		// Measures once and reuses the cached rect unless forceRecal asks for a new measurement.
		if (forceRecal || gameWindowPosition == null)
		{
			gameWindowPosition = GetGameWindowPosition();
		}
		return gameWindowPosition.Value;
	}

	private void PopupClosed()
	{
		// Unsubscribes itself before calling back, so it runs once per subscription.
		OnClose -= PopupClosed;
		popupClosedCallback();
	}

    public void ShowScore(float barrels, float barrelsPrMinute, Action<float, float> proceedCallback)
    {
        Hide();
    }

    public void SetAllColliderStates(GameObject go, bool state)
    {
        // Includes colliders on inactive children, so hidden parts of the slider are switched as
        // well.
        Collider[] colliders = go.GetComponentsInChildren<Collider>(true);

        foreach (Collider c in colliders)
        {
            c.enabled = state;
        }

    }

	public void SetButtonOnClose(Action action)
	{
		// Unlike the other setters, this adds without clearing, so each call adds one more close
		// handler.
		buttonClose.onClick.Add(new EventDelegate(new EventDelegate.Callback(action)));
	}
}
