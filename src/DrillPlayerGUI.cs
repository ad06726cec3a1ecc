/*
 * Drives one player's drilling HUD. SetPlayer binds a DrillPlayer, picks the full or split-screen
 * bit bar and wires the player's camera render texture into the game view. Update mirrors the
 * drill's angles, distance, bit integrity and expenses every frame and latches an out-of-bounds
 * warning. StartIntro, StartGame and SkipTutorial step through the intro and begin a slower RPM
 * refresh. ShowEndGameGUI hands the drill to the event or mini game end screen. SetPlayer must run
 * before StartGame, RetryMiniGame or ShowEndGameGUI, since they use the player.
 */
using UnityEngine;
using System.Collections;


public class DrillPlayerGUI : MonoBehaviour
{
	public UILabel				playerName;

	public UILabel				rpmLabel;
	public UILabel				rpmValue;

	public UILabel				distanceLabel;
	public UILabel				distanceValue;

	public UILabel				expensesLabel;
	public UILabel				expensesValue;

	public UISlider				bitSlider;
	public UISlider				bitSliderSplitScreen;

	public UILabel				layerValue;
	public UILabel				hardnessValue;

	public UILabel				drillBitReplace;

	public GameObject			gasWarningSprite;

	public GameObject			waitGUI;
	public DrillPlayerEndGUI	endGUI;
	public DrillMiniGameEndGUI	miniGameEndGUI;

	public UITweener			shortDrillStop;
	public UITweener			longDrillStop;

	public UITweener			outsideBoundsWarning;

	public UITweener			introScreen;	// tween for mini game intro screen

	public UITexture			gameView;
	public Transform			gameViewLeftAnchor;
	public Transform			gameViewRightAnchor;

	public UITweener[]			introTweens;
	public UITweener[]			finalIntroTweens;

	public Transform 			drillPosition;

	private bool				useShortBitProgress				= false;

	private UIPanel				mDrillPanel;
	private UIWidget			mWidget;

	private DrillPlayer			player							= null;

	/// <summary>
	/// Play area limits in drill world units: the drill is outside when y drops below -62 or |x|
	/// exceeds 20.
	/// </summary>
	private int					xBound = 20;
	private int					yBound = -62;

	private UITweener[]			layerTweeners;

	/// <summary>
	/// Smoothed copy of the drill's oil angle, fed to the oil angle display.
	/// </summary>
	private float				oilAngle						= 0;
	/// <summary>
	/// Latch for the bounds warning, so its tween and sound state change only on crossing a limit,
	/// not every frame.
	/// </summary>
	private bool				outsideBounds					= false;

	#region Properties

	public UIPanel drillPanel
	{
		get { return mDrillPanel; }
	}

	public UIWidget widget
	{
		get { return mWidget; }
	}

	public void SetPlayer (DrillPlayer drillPlayer, bool isSplitScreen)
	{
		player = drillPlayer;
		player.drill.SetGUI(this);
		this.useShortBitProgress = isSplitScreen;

		if (this.useShortBitProgress)
		{
			bitSlider.gameObject.SetActive(false);
			bitSliderSplitScreen.gameObject.SetActive(true);
		}
		else
		{
			bitSlider.gameObject.SetActive(true);
			if(bitSliderSplitScreen != null)
			{
				bitSliderSplitScreen.gameObject.SetActive(false);
			}
		}

		StartCoroutine(AssignGameViewTexture(drillPlayer, isSplitScreen));
	}

	#endregion

	/// <summary>
	/// Polls every 0.1 s of real time until the render texture exists, and only then points the
	/// camera and the game view at it.
	/// </summary>
	private IEnumerator AssignGameViewTexture (DrillPlayer drillPlayer, bool isSplitScreen)
	{
		drillPlayer.camera.CreateTexture(isSplitScreen);

		while (!drillPlayer.camera.renderTexture.IsCreated())
		{
			yield return StartCoroutine(this.WaitInRealTime(0.1f));
		}

		drillPlayer.camera.camera.targetTexture = drillPlayer.camera.renderTexture;
		gameView.mainTexture = drillPlayer.camera.camera.targetTexture;
	}


	void Awake ()
	{
		mWidget = GetComponent<UIWidget>();
		// Expects a child named WarningPanel with a UIPanel beneath it.
		mDrillPanel = transform.FindChild("WarningPanel").GetComponentInChildren<UIPanel>();

		// Layer and hardness stay hidden until StartGame has filled them in.
		layerValue.gameObject.SetActive(false);
		hardnessValue.gameObject.SetActive(false);
	}

	void Start ()
	{
		if (player != null)
		{
			oilAngle = player.drill.OilAngle;
		}
		else
		{
			oilAngle = 0f;
		}
	}

	void OnEnable () 
	{
		rpmLabel.gameObject.SetActive(true);
		rpmValue.gameObject.SetActive(true);
		distanceLabel.gameObject.SetActive(true);
		distanceValue.gameObject.SetActive(true);
	}

	
	void Update ()
	{
		if (player == null)
		{
			return;
		}

		player.angleGUI.DrillAngle = player.drill.DrillAngle;
		player.angleGUI.TargetAngle = player.drill.TargetAngle;

		// Lerp by the unscaled frame delta moves the display a fraction of the remaining gap each
		// frame, e.g. about 1.7% at 60 fps. It keeps moving even while time is scaled to zero.
		oilAngle = Mathf.Lerp(oilAngle, player.drill.OilAngle, Time.unscaledDeltaTime);
		player.oilAngleGUI.OilAngle = oilAngle;
		distanceValue.text = TerrainController.GetOilDistance(player.drill).ToString("0") + "m";

		if (useShortBitProgress)
		{
			bitSliderSplitScreen.value = player.drill.BitIntegrity;
		}
		else
		{
			bitSlider.value = player.drill.BitIntegrity;
		}
		
		expensesValue.text = "$ " + LannevoIntToStringConverter.IntToString((int)player.drill.Expenses);


		// Leaving needs only one limit crossed, while returning requires both strict tests. A
		// drill exactly on a limit, such as y = -62, therefore keeps its current state rather than
		// toggling.
		if (!outsideBounds && ((player.drill.transform.position.y < yBound) || (Mathf.Abs(player.drill.transform.position.x) > xBound)))
		{
			DrillGameSoundController.SetDrillState(player.isPlayer1,DrillGameSoundController.SoundState.OutsideBounds);
			outsideBounds = true;
			// PingPong makes the warning repeat for as long as the drill is outside. Switching
			// back to Once before PlayReverse lets it play back a single time and stop.
			outsideBoundsWarning.style = UITweener.Style.PingPong;
			outsideBoundsWarning.ResetToBeginning();
			outsideBoundsWarning.PlayForward();

		}
		else if (outsideBounds && (player.drill.transform.position.y > yBound) && (Mathf.Abs(player.drill.transform.position.x) < xBound))
		{
			DrillGameSoundController.SetDrillState(player.isPlayer1,DrillGameSoundController.SoundState.InsideBounds);
			outsideBounds = false;
			outsideBoundsWarning.style = UITweener.Style.Once;
			outsideBoundsWarning.PlayReverse();
		}
	}

	public void StartIntro()
	{
		if(DrillGameController.version == DrillGameController.GameVersion.EventGame)
		{
			for (int i = 0; i < this.introTweens.Length; i++)
			{
				this.introTweens[i].ResetToBeginning();
				this.introTweens[i].GetComponent<UILabel>().alpha = 0;
				this.introTweens[i].PlayForward();
			}
		}
		else if (DrillGameController.version == DrillGameController.GameVersion.MiniGame)
		{
			introScreen.PlayReverse();
		}
	}

	/// <summary>
	/// Called at the end of the tutorial
	/// </summary>
	public void StartGame()
	{
		// Needs SetPlayer first; shows the layer the drill starts in before any layer change
		// arrives.
		TerrainLayerChanged(TerrainController.CurrentTerrainLayer(player.drill));
		StartCoroutine(UpdateGUI());

		this.layerValue.gameObject.SetActive(true);
		this.hardnessValue.gameObject.SetActive(true);
	}

	public void SkipTutorial()
	{
		foreach (UITweener tween in this.introTweens)
		{
			// Only intro tweens still enabled are rewound and switched off, and the rest are left
			// as they are. Then every final intro tween plays from its start.
			if (tween.enabled)
			{
				tween.ResetToBeginning();
				tween.enabled = false;
			}
		}

		foreach (UITweener tween in this.finalIntroTweens)
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}

	public void GasPocketHit()
	{
		NGUITools.AddChild(gameObject, this.gasWarningSprite);
	}

	public void TerrainLayerChanged(TerrainLayer newLayer)
	{
		layerValue.text =	Local.STR["DrillLayer" + newLayer.name];

		// Hardness is matched by exact float equality: 0.1 is soft, 0.3 or 0.4 hard, and 0.7 very
		// hard in orange. Any other value, 0.5 included, is extremely hard.
		if (newLayer.hardness == 0.1f)
		{
			hardnessValue.text	=	Local.STR["DrillLayerSoft"];
			hardnessValue.color =	Color.green;
		}
		else if (newLayer.hardness == 0.3f || newLayer.hardness == 0.4f)
		{
			hardnessValue.text	=	Local.STR["DrillLayerHard"];
			hardnessValue.color =	Color.yellow;
		}
		else if (newLayer.hardness == 0.7f)
		{
			hardnessValue.text	=	Local.STR["DrillLayerVeryHard"];
			hardnessValue.color =	Color.Lerp(Color.yellow,Color.red, 0.5f);
		}
		else
		{
			hardnessValue.text	=	Local.STR["DrillLayerExtremelyHard"];
			hardnessValue.color =	Color.red;
		}
	}

	public void StopDrill(bool longStop)
	{
		if (longStop)
		{
			longDrillStop.ResetToBeginning();
			longDrillStop.PlayForward();
		}
		else
		{
			shortDrillStop.ResetToBeginning();
			shortDrillStop.PlayForward();
		}
	}

	/// <summary>
	/// This is a coroutine, so callers must run it through StartCoroutine. The bit integrity
	/// caption returns 0.1 s before waitTime has passed.
	/// </summary>
	public IEnumerator ReplaceDrillBit(float waitTime, int cost)
	{
		drillBitReplace.text = Local.STR["DrillGameReplacingBit"] + cost.ToString();
		drillBitReplace.GetComponent<UITweener>().ResetToBeginning();
		drillBitReplace.GetComponent<UITweener>().PlayForward();

		yield return StartCoroutine(this.WaitInRealTime(waitTime-0.1f));
		
		drillBitReplace.text = Local.STR["DrillGameBitIntegrity"];
	}

	public void ShowWaitGui()
	{
		Debug.Log(Time.frameCount + " ShowWaitGui");
		waitGUI.SetActive(true);
	}

	public void HideWaitGui()
	{
		Debug.Log(Time.frameCount + " HideWaitGui");
		waitGUI.SetActive(false);
	}


	public void ShowEndGameGUI(Vector2 reservoirSize, Vector2 reservoirPercentSize)
	{
		Debug.Log(Time.frameCount + " ShowEndGameGUI");

		if (player != null)
		{
			player.oilAngleGUI.Hide();
		}

		// The event game uses the scored tally; any other version uses the mini game end screen.
		if (DrillGameController.version == DrillGameController.GameVersion.EventGame)
		{
			endGUI.gameObject.SetActive(true);
			endGUI.ShowHighscore(player.drill);
		}
		else
		{
			miniGameEndGUI.gameObject.SetActive(true);
			miniGameEndGUI.ShowHighscore(player.drill, reservoirSize, reservoirPercentSize);
		}
	}

	public void RetryMiniGame()
	{
		miniGameEndGUI.gameObject.SetActive(false);
		player.oilAngleGUI.Show();
		StartIntro();
	}

	private IEnumerator UpdateGUI ()
	{
		while (true)
		{
			// Refreshes the RPM text every 0.2 s of real time rather than each frame, until the
			// GameObject is deactivated or destroyed.
			yield return StartCoroutine(this.WaitInRealTime(0.2f));
			rpmValue.text = player.drill.DrillRPM.ToString("0");
		}
	}
}
