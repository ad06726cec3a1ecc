/*
 * Fills and displays the end-of-game debrief: a first view with headline, score and message, and a
 * second view with a stats graph and per-player labels. Callers push text through the Set methods,
 * add one graph series per player with AddStats, assign button callbacks with the SetOnBtn
 * methods, and toggle visibility with Show and Hide, which only change the UIPanel alpha and
 * enabled flag. Start brings up the first view and wires the Next button to switch to the stats
 * view and play the graph animation. Start then leaves the panel hidden. The PreGameKilled event
 * destroys the graph object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiEndGameDebrief : MonoBehaviour, IDebriefGui, IGuiPanel
{
	[SerializeField]
	private UILabel labelHeadline;

	[SerializeField]
	private UILabel labelScore;

	[SerializeField]
	private UILabel labelMessage;

	[SerializeField]
	private UILabel labelTime;

	[SerializeField]
	private UILabel labelBalance;

	[SerializeField]
	private UILabel labelOil;

	[SerializeField]
	private UILabel labelROI;

	[SerializeField]
	private UIButton buttonNext;

	[SerializeField]
	private UISprite firstViewMain;

	[SerializeField]
	private UISprite secondViewStats;

	[SerializeField]
	private UILabel labelStatsHeadline;

	[SerializeField]
	private UILabel[] labelPlayers;

	[SerializeField]
	private UIButton buttonGoToMainMenu;

	[SerializeField]
	private UIButton buttonPostMyHighscore;

	[SerializeField]
	private UIButton buttonChallengeAFriend;

	[SerializeField]
	private UIButton buttonShareOnFacebook;

	[SerializeField]
	private WMG_Axis_Graph theGraph;

	private void Start()
	{
		// The game object is activated here while Hide at the end of Start makes the panel
		// invisible, so the panel stays active but unseen until Show is called.
		base.gameObject.SetActive(true);
		this.firstViewMain.gameObject.SetActive(true);
		this.secondViewStats.gameObject.SetActive(false);
		// Next switches to the stats view and starts the graph animation; the Return key in Update
		// starts the same animation without switching views.
		this.buttonNext.onClick.Add(new EventDelegate(delegate
		{
			this.firstViewMain.gameObject.SetActive(false);
			this.secondViewStats.gameObject.SetActive(true);
			base.StartCoroutine(this.PlayStatsAnimation());
		}));
		this.buttonNext.GetComponentInChildren<UILabel>().text = GUIString.EndScreenNext;
		// All player labels start inactive; SetPlayers turns on only as many labels as there are
		// players.
		foreach (UILabel uILabel in this.labelPlayers)
		{
			uILabel.gameObject.SetActive(false);
		}
		SingletonInstantiatingMonoBehaviour<EventManager>.Instance.SubscribeTo(EventManager.Event.PreGameKilled, new EventManager.OnEventCallback(this.OnPreGameKilled));
		this.Hide();
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Return))
		{
			base.StartCoroutine(this.PlayStatsAnimation());
		}
	}

	private void OnDestroy()
	{
		// Skips unsubscribing when no EventManager is present.
		if (!SingletonMonoBehaviour<EventManager>.Present)
		{
			return;
		}
		SingletonInstantiatingMonoBehaviour<EventManager>.Instance.UnSubscribeToAll(this);
	}

	private IEnumerator PlayStatsAnimation()
	{
		// Defers the rest of the work by one frame after the coroutine starts.
		yield return 0;
		Debug.Log("PlayStatsAnimation ");
		// The before and after scale sets for lines and for points are captured first, then the
		// line sets and the point sets are each animated with linear easing and their own timing
		// arguments.
		List<Vector3> beforeScaleLine = this.theGraph.getSeriesScaleVectors(true, -1f, 0f);
		List<Vector3> afterScaleLine = this.theGraph.getSeriesScaleVectors(true, -1f, 1f);
		List<Vector3> beforeScalePoint = this.theGraph.getSeriesScaleVectors(false, 0f, 0f);
		List<Vector3> afterScalePoint = this.theGraph.getSeriesScaleVectors(false, 1f, 1f);
		this.theGraph.changeAllLinePivots(WMG_GUI_Functions.WMGpivotTypes.Top);
		this.theGraph.animScaleOneByOne(false, 2f, 1f, global::Holoville.HOTween.EaseType.Linear, beforeScaleLine, afterScaleLine, 0);
		this.theGraph.animScaleOneByOne(true, 0f, 2f, global::Holoville.HOTween.EaseType.Linear, beforeScalePoint, afterScalePoint, 0);
	}

	private void OnPreGameKilled()
	{
		if (this.theGraph != null)
		{
			UnityEngine.Object.Destroy(this.theGraph.gameObject);
		}
	}

	public void SetButtonTexts(string goToMainMenu, string postMyHighscore, string challengeAFriend, string shareOnFacebook)
	{
		this.buttonGoToMainMenu.GetComponentsInChildren<UILabel>(true)[0].text = goToMainMenu;
		this.buttonPostMyHighscore.GetComponentsInChildren<UILabel>(true)[0].text = postMyHighscore;
		this.buttonChallengeAFriend.GetComponentsInChildren<UILabel>(true)[0].text = challengeAFriend;
		this.buttonShareOnFacebook.GetComponentsInChildren<UILabel>(true)[0].text = shareOnFacebook;
		// The post-highscore button is shown only when its text is non-empty; the child label
		// lookups above include inactive children.
		this.buttonPostMyHighscore.gameObject.SetActive(!string.IsNullOrEmpty(postMyHighscore));
	}

	public void SetStaticText(string timePlayed, string balance, string oil, string roi, string locationName)
	{
		this.labelTime.text = timePlayed;
		this.labelBalance.text = balance;
		this.labelOil.text = oil;
		this.labelROI.text = roi;
		// ROI games use their own headline template; in both branches @MAPNAME@ is replaced with
		// locationName.
		if (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.gameMode == MultiplayerGameMode.ROI)
		{
			this.labelStatsHeadline.text = GUIString.EndScreenStatisticsROIHeadline.Replace("@MAPNAME@", locationName);
		}
		else
		{
			this.labelStatsHeadline.text = GUIString.EndScreenStatisticsHeadline.Replace("@MAPNAME@", locationName);
		}
	}

	public void SetTextScoreVal(string text)
	{
		this.labelScore.text = text;
	}

	public void SetTextHeadline(string text)
	{
		this.labelHeadline.text = text;
	}

	public void SetTextMessage(string text)
	{
		this.labelMessage.text = text;
	}

	public void AddStats(List<Vector2> playerStat, Color color, float maxROI)
	{
		// Starts from zero, so negative coordinates never lower the maxima and an empty list gives
		// (0, 0); for points (1, 5) and (3, 2) v becomes (3, 5).
		Vector2 v = new Vector2(0f, 0f);
		foreach (Vector2 vector in playerStat)
		{
			v.x = Mathf.Max(v.x, vector.x);
			v.y = Mathf.Max(v.y, vector.y);
		}
		RoomSettingsComponent instance = SingletonMonoBehaviour<RoomSettingsComponent>.Instance;
		if (instance.gameMode == MultiplayerGameMode.TargetOil)
		{
			// TargetOil mode caps the y axis at the target oil amount whatever the data holds.
			this.theGraph.yAxisMaxValue = instance.targetOilAmount;
		}
		else if (instance.gameMode == MultiplayerGameMode.ROI)
		{
			// ROI mode fixes the floor at -100 and rounds maxROI up, so 2.3 gives a ceiling of 3.
			this.theGraph.yAxisMinValue = -100f;
			this.theGraph.yAxisMaxValue = Mathf.Ceil(maxROI);
		}
		else
		{
			// Other modes only ever raise the ceiling across calls: a current maximum of 10 and a
			// series peak of 12.4 gives 13.
			this.theGraph.yAxisMaxValue = Mathf.Ceil(Mathf.Max(this.theGraph.yAxisMaxValue, v.y));
		}
		// The x axis likewise only grows, to the widest series added so far.
		this.theGraph.xAxisMaxValue = Mathf.Max(this.theGraph.xAxisMaxValue, v.x);
		WMG_Series wmg_Series = this.theGraph.addSeries();
		wmg_Series.pointValues = playerStat;
		wmg_Series.lineColor = color;
		wmg_Series.linePadding = 0.5f;
		wmg_Series.AutoUpdateXDistBetween = true;
		wmg_Series.UseXDistBetweenToSpace = true;
		// The name is built from the line series count read after addSeries.
		wmg_Series.seriesName = "Series " + this.theGraph.lineSeries.Count;
		this.theGraph.xAxisLabelSpacingX = 0f;
	}

	public void SetPlayers(List<BasePlayer> basePlayers)
	{
		// Labels are filled from the end: with three players the first goes to label 2 and the
		// last to label 0, so labelPlayers must have at least as many entries as there are
		// players.
		int num = basePlayers.Count - 1;
		using (List<BasePlayer>.Enumerator enumerator = basePlayers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BasePlayer basePlayer = enumerator.Current;
				UILabel uILabel = this.labelPlayers[num];
				uILabel.gameObject.SetActive(true);
				uILabel.color = basePlayer.color;
				if (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.gameMode == MultiplayerGameMode.ROI)
				{
					// ROI is shown as a whole percentage, e.g. 0.256 becomes "26%".
					uILabel.text = basePlayer.GetPrettyName() + "\n" + (basePlayer.ROI * 100f).ToString("0") + "%";
				}
				else
				{
					uILabel.text = basePlayer.GetPrettyName() + "\n" + LannevoIntToStringConverter.IntToString(basePlayer.Oil);
				}
				num--;
			}
		}
	}

	/// <summary>
	/// Each call re-enables the button and appends another handler, so repeated calls keep all
	/// earlier callbacks; the other SetOnBtn methods follow the same pattern.
	/// </summary>
	public void SetOnBtnFacebookClicked(Action value)
	{
		this.buttonShareOnFacebook.enabled = true;
		this.buttonShareOnFacebook.onClick.Add(new EventDelegate(delegate()
		{
			value();
		}));
	}

	public void SetOnBtnHighscoreClicked(Action value)
	{
		this.buttonPostMyHighscore.enabled = true;
		this.buttonPostMyHighscore.onClick.Add(new EventDelegate(delegate()
		{
			value();
		}));
	}

	public void SetOnBtnChallengeClicked(Action value)
	{
		this.buttonChallengeAFriend.enabled = true;
		this.buttonChallengeAFriend.onClick.Add(new EventDelegate(delegate()
		{
			value();
		}));
	}

	public void HideFacebookButton()
	{
		// Hides the post-highscore button.
		this.buttonPostMyHighscore.gameObject.SetActive(false);
	}

	public void HideOnlineButtons()
	{
		this.buttonShareOnFacebook.gameObject.SetActive(false);
		this.buttonPostMyHighscore.gameObject.SetActive(false);
		this.buttonChallengeAFriend.gameObject.SetActive(false);
	}

	public void DisableFacebookButton()
	{
		// Disables the post-highscore button and halves the alpha of its first child label,
		// keeping the label's colour.
		this.buttonPostMyHighscore.enabled = false;
		UILabel uILabel = this.buttonPostMyHighscore.GetComponentInChildren<UILabel>();
		uILabel.color = new Color(uILabel.color.r, uILabel.color.g, uILabel.color.b, 0.5f);
	}

	public void SetOnBtnMenuClicked(Action value)
	{
		this.buttonGoToMainMenu.onClick.Add(new EventDelegate(delegate()
		{
			value();
		}));
	}

	public void Show()
	{
		// Show and Hide change both the alpha and the panel's enabled flag together.
		UIPanel component = base.GetComponent<UIPanel>();
		component.alpha = 1f;
		component.enabled = true;
	}

	public void Hide()
	{
		UIPanel component = base.GetComponent<UIPanel>();
		component.alpha = 0f;
		component.enabled = false;
	}
}
