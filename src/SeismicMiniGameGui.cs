/*
 * Screen for the seismic mini game: a panel that fades in, where the player loads seismic data,
 * reveals the game texture, picks a strata layer and then analyses, accepts or asks for advice.
 * The controlling code supplies click callbacks through the SetOn methods, which replace any
 * earlier handler, and pushes texts and reservoir results in. Analysis becomes clickable only
 * after a map click since Show and while purchase is allowed. Show must run before
 * RenderTextureDimensions, since it finds the UI camera. Tweens run on unscaled time, so they
 * continue while the game is paused.
 */
using DG.Tweening;
using UnityEngine;

public class SeismicMiniGameGui : MonoBehaviour, ISeismicGameGui {
	[SerializeField] private UIPanel panel = null;
	[SerializeField] private UIButton buttonLoadData = null;
	[SerializeField] private UIButton buttonPlayMovie = null;
	[SerializeField] private UIButton buttonAnalyze = null;
	[SerializeField] private UIButton buttonAdvice = null;
	[SerializeField] private UIButton buttonResetClicked = null;
	[SerializeField] private UIButton buttonClose = null;
	[SerializeField] private UIButton buttonPlusClicked = null;
	[SerializeField] private UIButton buttonMinusClicked = null;
	[SerializeField] private UIButton buttonAccept = null;
	[SerializeField] private UILabel labelPlay = null;

	[SerializeField] private UIWidget reservoirWidget = null;
	[SerializeField] private UILabel labelReservoirHeadline = null;
	[SerializeField] private UILabel labelReservoir = null;
	[SerializeField] private RangeBar reservoirRangeBar = null;
	[SerializeField] private Animation reservoirRangeBarAnimation = null;

	[SerializeField] private UILabel labelAnalyzeButtonText = null;
	[SerializeField] private UILabel labelAdviceButtonText = null;
	[SerializeField] private UILabel labelAdviceFakeButtonText = null;
	[SerializeField] private UISprite gameoverlay = null;
	[SerializeField] private UILabel labelStrataHeadline = null;
	[SerializeField] private UILabel labelTooltip = null;
	[SerializeField] private UILabel labelAdviceHeadline = null;
	[SerializeField] private UILabel labelAdviceText = null;
	[SerializeField] private UILabel labelAdviceLevel = null;
	[SerializeField] private UITexture gameTexture = null;
	[SerializeField] private UISprite foregroundCorners = null;

	[SerializeField] private TweenHeight tweenHeight = null;
	[SerializeField] private TweenAlpha tweenFade = null;

	[SerializeField] private Animation[] animateAdviseButtons = null;
	UISprite fadeWhiteSprite = null;

	[SerializeField] UIButton fakeAdviceButton = null;
	[SerializeField] private UISprite fakeAdviceOverlay = null;
	UICamera uiCamera = null;

	private ButtonClickedDelegate buttonClickedDelegate;
	/// <summary>
	/// Both flags must be true for the analyze button to be enabled; see UpdateButtonAnalyze.
	/// </summary>
	private bool canPurchaseAnalysis;
	private bool canArbitrarilyClickAnalysis;
	/// <summary>
	/// Captions built in Show, which SetReservoirFound and OnMapClicked swap onto the analyze
	/// label.
	/// </summary>
	string textAnalyze;
	string textAccept;

	public int width { get; private set; }

	/// <summary>
	/// Cached in Start and used to turn viewport points into screen pixels.
	/// </summary>
	UnityEngine.Camera mainCame;

	private void Start() {
		mainCame = Camera.main;
		// Starts hidden with the panel disabled, and Show turns both on. The fake advice button
		// and overlay hide on their first click and come back with each Show.
		gameObject.SetActive(false);
		panel.enabled = false;
		labelAdviceHeadline.text = GUIString.AdviceHeadline;
		labelReservoirHeadline.text = GUIString.SeismicReservoirHeadline;

		buttonPlayMovie.onClick.Add(new EventDelegate(delegate () {
			SingletonInstantiatingMonoBehaviour<VideoPlayer>.Instance.PlayVideo(Local.GetVideo("Seismic"), null);
		}));

		fakeAdviceButton.onClick.Add(new EventDelegate(delegate () {
			fakeAdviceButton.gameObject.SetActive(false);
			fakeAdviceOverlay.enabled = false;
		}));
	}

	private void Update() {
	}

	public int height { get; private set; }

	public void Show(string title, Reservoir.ExpectedSize expectedSize) {
		// Looked up again on every Show, and RenderTextureDimensions depends on it.
		uiCamera = FindObjectOfType<UICamera>();

		gameObject.SetActive(true);

		panel.enabled = true;
		fakeAdviceButton.gameObject.SetActive(true);
		fakeAdviceOverlay.enabled = true;

		// Clears the map-click gate, so UpdateButtonAnalyze keeps analysis disabled until
		// OnMapClicked sets it again.
		canArbitrarilyClickAnalysis = false;

		gameTexture.gameObject.SetActive(false);
		foregroundCorners.gameObject.SetActive(false);
		gameoverlay.gameObject.SetActive(true);
		buttonAccept.gameObject.SetActive(false);
		buttonAnalyze.gameObject.SetActive(true);


		string redos = LannevoIntToStringConverter.IntToString(SingletonMonoBehaviour<GameBalance>.Instance.seismicAnalysisRedo);
		textAnalyze = GUIString.ButtonAnalyze.Replace("@AMOUNT@", string.Empty + redos);
		textAccept = GUIString.SeismicAccept;
		labelAnalyzeButtonText.text = textAnalyze;

		reservoirRangeBar.MinMaxRange = Vector2.zero;

		string expectedSizeColorHex = HexConverter.ColorToHex(Reservoir.ExpectedSizeToColor(expectedSize));
		// Shows the expected size in its own colour, wrapped in an NGUI colour tag pair
		// [hex]...[-].
		labelReservoir.text = GUIString.SeismicReservoirSizeAMOUNT.Replace("@AMOUNT@", "[" + expectedSizeColorHex + "]" + expectedSize + "[-]");


		labelPlay.text = GUIString.ViewTutorialVideo;

		var tweenCall1 = new DG.Tweening.Core.DOSetter<float>((float value) => {
			this.panel.alpha = value;
		});
		// Fades the panel alpha from 0 to 1 over half a second, then plays the load-data button's
		// animation.
		DOTween.To(tweenCall1, 0f, 1, 0.5f).SetUpdate(true).OnComplete(AnimateLoadSeismicDataButton);
	}

	private void AnimateLoadSeismicDataButton() {
		buttonLoadData.animation.Play();
	}

	/// <summary>
	/// Deactivates the screen, stops the height and fade tweens, hides the reservoir readout and
	/// removes the click handlers of the reset, advice, close, accept, plus and minus buttons; the
	/// load-data and analyze handlers stay as set.
	/// </summary>
	public void Hide() {
		gameObject.SetActive(false);
		panel.enabled = false;

		var tweenCall1 = new DG.Tweening.Core.DOSetter<float>((float value) => {
			this.panel.alpha = value;
		});
		DOTween.To(tweenCall1, 0f, 1, 0.0f).SetUpdate(true);

		tweenHeight.enabled = false;
		tweenFade.enabled = false;
		reservoirWidget.alpha = 0;
		SetButtonEvent(buttonResetClicked, null);
		SetButtonEvent(buttonAdvice, null);
		SetButtonEvent(buttonResetClicked, null);
		SetButtonEvent(buttonClose, null);
		SetButtonEvent(buttonAccept, null);
		SetButtonEvent(buttonPlusClicked, null);
		SetButtonEvent(buttonMinusClicked, null);
		reservoirRangeBarAnimation.enabled = false;

    }

	/// <summary>
	/// Timeline from this call: the white overlay fades out over 1.8 s, the height tween restarts
	/// at once, the fade tween starts at 2 s and the advice buttons animate at 6 s.
	/// </summary>
	public void ShowData() {
		DOTween.To(DoTweenEmptyFunction, 0.0f, 1.0f, 6).SetUpdate(true).OnComplete(AnimateAdviceButton);
		DOTween.To(DoTweenEmptyFunction, 0.0f, 1.0f, 2).SetUpdate(true).OnComplete(DelayedFadeStart);


		fadeWhiteSprite = tweenFade.GetComponent<UISprite>();
        var tweenCall2 = new DG.Tweening.Core.DOSetter<float>((float value) => {
			this.fadeWhiteSprite.alpha = value;
		});
		DOTween.To(tweenCall2, 1.0f, 0.0f, 1.80f).SetUpdate(true);

		tweenHeight.ResetToBeginning();
		tweenHeight.PlayForward();

		reservoirWidget.alpha = 0;

		gameoverlay.gameObject.SetActive(false);

		gameTexture.gameObject.SetActive(true);
		gameTexture.enabled = true;

		foregroundCorners.gameObject.SetActive(true);
	}

	/// <summary>
	/// Setter that ignores its value, so tweens that use it act only as timers.
	/// </summary>
	void DoTweenEmptyFunction(float test) {
	}

	private void DelayedFadeStart() {
		tweenFade.ResetToBeginning();
		tweenFade.PlayForward();
	}

	private void AnimateAdviceButton() {
		foreach (Animation animation in animateAdviseButtons) {
			animation.Play();
		}
	}

	public void SetOnButtonOnButtonLoadData(ButtonClickedDelegate callback) {
		SetButtonEvent(buttonLoadData, callback);
	}

	public void SetOnButtonAdviceClicked(ButtonClickedDelegate callback) {
		SetButtonEvent(buttonAdvice, callback);
	}

	public void SetOnButtonCloseClicked(ButtonClickedDelegate callback) {
		SetButtonEvent(buttonClose, callback);
	}
	public void SetOnButtonResetClicked(ButtonClickedDelegate callback) {
		SetButtonEvent(buttonResetClicked, callback);
	}

	public void SetOnButtonProceedClicked(ButtonClickedDelegate callback) {
		SetButtonEvent(buttonAccept, callback);
	}

	public void SetOnButtonPlusClicked(ButtonClickedDelegate callback) {
		SetButtonEvent(buttonPlusClicked, callback);
	}

	public void SetOnButtonMinusClicked(ButtonClickedDelegate callback) {
		SetButtonEvent(buttonMinusClicked, callback);
	}

	public void SetOnButtonAnalyzeClicked(ButtonClickedDelegate callback) {
		SetButtonEvent(buttonAnalyze, callback);
	}

	public void PlayRangeBarAnimation() {
		// Turns the animation back on if Hide disabled it, then switches its object off and on
		// again.
		if (!reservoirRangeBarAnimation.enabled) {
			reservoirRangeBarAnimation.enabled = true;
		}
		reservoirRangeBarAnimation.gameObject.SetActive(false);
		reservoirRangeBarAnimation.gameObject.SetActive(true);
	}

	/// <summary>
	/// Maps the game texture's world bounds through the UI camera into viewport coordinates, then
	/// through the main camera into screen pixels. The min corner gives x, and y is that corner
	/// mirrored against the scaled screen height. Width and height are the pixel differences
	/// between the corners; for example, corners at x 100 and 500 give a width of 400.
	/// </summary>
	public Rect RenderTextureDimensions() {
		Rect rectangle = new Rect();

		Bounds gameTextureBounds = NGUIMath.CalculateAbsoluteWidgetBounds(gameTexture.transform);

		Vector3 topLeft = uiCamera.camera.WorldToViewportPoint(new Vector3(gameTextureBounds.min.x, gameTextureBounds.min.y));
		Vector3 topLeftInScreenPixels = mainCame.ViewportToScreenPoint(new Vector3(topLeft.x, topLeft.y));

		Vector3 bottomRight = uiCamera.camera.WorldToViewportPoint(new Vector3(gameTextureBounds.max.x, gameTextureBounds.max.y));
		Vector3 bottomRightInScreenPixels = mainCame.ViewportToScreenPoint(new Vector3(bottomRight.x, bottomRight.y));

		// Drawn only in the editor's scene view for one second; it does not change the result.
		Debug.DrawLine(topLeftInScreenPixels, bottomRightInScreenPixels, Color.red, 1);
		float bottomHeight = mainCame.ViewportToScreenPoint(new Vector3(0, 1)).y;

		//Fix for the fact that camera in the mobile version is not render the full screen for some reason.
		bottomHeight = bottomHeight * 0.321f;

		rectangle.x = topLeftInScreenPixels.x;
		rectangle.y = -(topLeftInScreenPixels.y) + bottomHeight;

		rectangle.width = bottomRightInScreenPixels.x - topLeftInScreenPixels.x;
		rectangle.height = bottomRightInScreenPixels.y - topLeftInScreenPixels.y;

		return rectangle;
	}


	public void SetCanPurchaseAnalyze(bool state) {
		canPurchaseAnalysis = state;
		UpdateButtonAnalyze();
	}

	private void UpdateButtonAnalyze() {
		// An enabled button also replays its animation, so every refresh that leaves it enabled
		// plays it again.
		buttonAnalyze.isEnabled = canArbitrarilyClickAnalysis && canPurchaseAnalysis;
		if (buttonAnalyze.isEnabled) {
			buttonAnalyze.animation.Play();
		}
	}

	public void SetAdviceButtonsState(bool state, string msg) {
		SetButtonState(buttonAdvice, state, msg);
	}

	/// <summary>
	/// Outcomes: state true enables and shows the button; state false with an empty msg disables
	/// and hides it; state false with a msg disables it but keeps it visible. The msg text itself
	/// is never displayed.
	/// </summary>
	void SetButtonState(UIButton button, bool state, string msg) {
		if (button.isEnabled != state) {
			button.isEnabled = state;
		}

		if (string.IsNullOrEmpty(msg)) {
			if (button.isEnabled != state) {
				button.isEnabled = state;
			}
			if (button.gameObject.activeSelf != state) {
				button.gameObject.SetActive(state);
			}

		} else {
			if (!button.gameObject.activeSelf) {
				button.gameObject.SetActive(true);
			}
		}
		if (state && !button.gameObject.activeSelf) {
			button.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Replaces all click handlers. A null callback only clears them, and a null button is ignored.
	/// </summary>
	private static void SetButtonEvent(UIButton button,  ButtonClickedDelegate value) {
		if (button != null) {
			button.onClick.Clear();
			if (value != null) {
				button.onClick.Add(new EventDelegate(value.Invoke));
			}
		}
	}

	public void SetTooltip(string strataHeadline, string tooltip) {
		labelStrataHeadline.text = strataHeadline;
		labelTooltip.text = tooltip;
	}

	public void SetTooltipIcon(TooltipIcon icon) {
	}

	public void SetAdviceText(string adviceStart) {
		labelAdviceText.enabled = true;
		labelAdviceText.text = adviceStart;
	}

	public void SetAdviceTextLevel(string adviceLevel) {
		labelAdviceLevel.text = adviceLevel;
	}

	public void SetButtonTextAdvice(string advice) {
		// The same caption goes on both the real and the fake advice button.
		labelAdviceButtonText.text = advice;
		labelAdviceFakeButtonText.text = advice;
	}


	public void SetReservoirFound(Reservoir currentReservoir) {
		reservoirRangeBar.MinMaxRange = currentReservoir.procentRange;
		Debug.Log("SetReservoirFound" + currentReservoir);
		labelReservoir.text = GUIString.SeismicReservoirSizeAMOUNT.Replace("@AMOUNT@", "" + currentReservoir.sizeRange.x + " - " + currentReservoir.sizeRange.y);

		// A size range of 0 to 0 means nothing was found, so analyze stays on offer; any other
		// range switches to the accept button and caption.
		if (Mathf.Approximately(currentReservoir.sizeRange.x, 0f) && Mathf.Approximately(currentReservoir.sizeRange.y, 0f)) {
			labelAnalyzeButtonText.text = textAnalyze;
			buttonAccept.gameObject.SetActive(false);
			buttonAnalyze.gameObject.SetActive(true);
		} else {
			labelAnalyzeButtonText.text = textAccept;
			buttonAccept.gameObject.SetActive(true);
			buttonAnalyze.gameObject.SetActive(false);
			buttonAccept.animation.Play();
		}

		reservoirWidget.alpha = 1;
	}

	public void OnMapClicked(SeismicLevelData.StrataLayer strataLayer) {
		// Opens the map-click gate and resets the button to analyze mode with accept hidden;
		// whether it can be clicked still depends on the purchase flag.
		canArbitrarilyClickAnalysis = true;
		buttonAnalyze.gameObject.SetActive(true);
		labelAnalyzeButtonText.text = textAnalyze;
		this.UpdateButtonAnalyze();
		buttonAccept.gameObject.SetActive(false);
	}
}
