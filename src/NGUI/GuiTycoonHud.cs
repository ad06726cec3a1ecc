/*
 * Drives the in-game HUD: balance, ROI and clock labels, a per-player leaderboard of bars, a timed
 * info panel with a queue, a connection warning, the in-game menu, a confirm modal, cycle buttons
 * and overlays placed over world units. It registers itself with GuiLocator in Awake and
 * subscribes to the game-start event in Start, whose handler moves the local player's logo onto
 * that player's leaderboard row. Game code pushes values in through the public methods.
 * Leaderboard rows are ordered by keys written into their label names. Overlay instances are
 * created under unitOverlays, and some are kept in collections keyed by unit or transform so they
 * can be removed later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NGUI
{
	/// <summary>
	/// Live implementation for IGuiTycoonHud.
	/// </summary>
	public class GuiTycoonHud : MonoBehaviour, IGuiTycoonHud
	{
		#region private fields

		[SerializeField]
		private UILabel labelBalance;
		[SerializeField]
		private UILabel labelROI;
		[SerializeField]
		private UISprite playerLogo;
		[SerializeField]
		private UILabel labelOilReceived;
		[SerializeField]
		private UILabel[] labelPlayerNames;
		[SerializeField]
		private UILabel[] labelOil;
		[SerializeField]
		private RangeBar[] oilRangeBars;
		[SerializeField]

		private UIGrid leaderboardGrid;
		[SerializeField]
		private UISprite leaderboardBg;

		[SerializeField]
		private UILabel labelTime;

		[SerializeField]
		private TweenPosition panelInfo;
		[SerializeField]
		private UILabel labelInfo;

		[SerializeField]
		private GameObject unitOverlays;
		[SerializeField]
		private GuiBaseUnitLogo unitLogoPrefab;
		[SerializeField]
		private GuiUnitConstructingLabel unitConstructionPrefab;
		[SerializeField]
		private GuiBaseUnitBar unitSafetyBarPrefab;
		[SerializeField]
		private GuiBaseUnitBar unitReservoirBarPrefab;
		[SerializeField]
		private GuiBaseUnitBar unitBuildingProgressBarPrefab;
		[SerializeField]
		private GuiUnitMoveToLocation unitMoveToLocationPrefab;

		[SerializeField]
		private MiniMap miniMap;

		[SerializeField]
		private UICustomPopupList buttonMenu;

		[SerializeField]
		private UIButton buttonCycleExplore;
		[SerializeField]
		private UIButton buttonCycleMarker;
		[SerializeField]
		private UIButton buttonCycleRigs;

		[SerializeField]
		private GuiModalMessage modalMessage;

		/// <summary>
		/// Holds one logo per unit. AddUnitLogo checks this map, so a second call for the same unit
		/// creates nothing. RemoveUnit destroys the logo and drops the key.
		/// </summary>
		private Dictionary<BaseUnit, GuiBaseUnitLogo> unitLogos = new Dictionary<BaseUnit, GuiBaseUnitLogo>();
		#endregion

		#region IUITycoonHud implementation

		public ButtonClickedDelegate ModalPopupClosed
		{
			get;
			set;
		}

		public ButtonClickedDelegate PopupOnClose
		{
			get;
			set;
		}
		#endregion

		#region private InfoPanel stuff
		/// <summary>
		/// True from the moment a message is shown until HideInfoPanel starts the reverse tween;
		/// while it is true, new messages are queued instead of shown.
		/// </summary>
		private bool showingInfoPanel;
		/// <summary>
		/// Messages waiting to be shown, first in first out; InfoPanelTweenFinished takes index 0
		/// next.
		/// </summary>
		private List<string> infoPanelQueue;
		/// <summary>
		/// The move-to marker currently on screen; each AddUnitMoveToLocation call replaces it.
		/// </summary>
		private GuiUnitMoveToLocation lastMoveToLocation;
		#endregion

		#region UI unit bars
		/// <summary>
		/// Pairs a unit with one of its bars so RemoveUnit can find every entry for that unit.
		/// </summary>
		private struct UnitBar
		{
			public BaseUnit unit;
			public GuiBaseUnitBar bar;
		}

		private List<UnitBar> unitBars = new List<UnitBar>();
		private Dictionary<Transform, GuiBaseUnitBar> constructionBars = new Dictionary<Transform, GuiBaseUnitBar>();

		/// <summary>
		/// Last reported value per player slot, sized for four slots; the Timed and ROI branches of
		/// SetPlayerOil rescale all four bars from these whenever one player changes.
		/// </summary>
		int[] playerOils = new int[4];
		float[] playerROIs = new float[4];
		#endregion

		/// <summary>
		/// Largest oil any player has reported in Timed mode; each bar shows its player's oil
		/// divided by this.
		/// </summary>
		private float maxOil;

		/// <summary>
		/// Largest ROI reported in ROI mode, reset to zero when the game starts.
		/// </summary>
		private float maxROI;

		#region ImplementConnectionIssue

		/// <summary>
		/// Last seen value of Photon's resent reliable command counter; any change between frames
		/// is treated as lag.
		/// </summary>
		private int lastResilientCommandsPhoton;
		/// <summary>
		/// Time.time at which the warning was last raised, or 0 while no warning is shown.
		/// </summary>
		private float displayConnectionProblemStartTime;
		private float displayConnectionLength = 3.0f;
		[SerializeField]
		private UILabel connectionProblemLabel;
		#endregion

		#region Unity
		/// <summary>
		/// Registers with GuiLocator and resets the info panel so it starts hidden with an empty
		/// queue. The resend counter is sampled here, so Update only reacts to resends that happen
		/// after the HUD exists.
		/// </summary>
		private void Awake()
		{
			GuiLocator.Provide(this);
			panelInfo.gameObject.SetActive(false);
			showingInfoPanel = false;
			infoPanelQueue = new List<string>();
			lastMoveToLocation = null;

			// connection limit
			lastResilientCommandsPhoton = PhotonNetwork.ResentReliableCommands;
			displayConnectionProblemStartTime = 0;
		}

		private void Start()
		{
			EventManager.Instance.SubscribeTo(EventManager.Event.GameStarted, this.OnGameStarted);
			// The change handler is added last, so this initial reset of the value is not handled
			// as a menu choice.
			buttonMenu.GetComponentInChildren<UILabel>().text = GUIString.InGameMenu;
			buttonMenu.value = string.Empty;
			buttonMenu.onChange.Add(new EventDelegate(OnMenuClicked));
		}

		/// <summary>
		/// Example: the counter goes from 4 to 5 at time 10.0, so the label shows and the start
		/// time becomes 10.0; if the counter stays at 5, the label hides on the first frame at or
		/// after 13.0. Each new resend restarts the three seconds.
		/// </summary>
		private void Update()
		{
			// test for a connection limit
			// There is a lot of resent commands --> it's lagging
			if (lastResilientCommandsPhoton != PhotonNetwork.ResentReliableCommands)
			{
				lastResilientCommandsPhoton = PhotonNetwork.ResentReliableCommands;
				displayConnectionProblemStartTime = Time.time;
				this.connectionProblemLabel.gameObject.SetActive(true);
			}
			else if (displayConnectionProblemStartTime > 0 && displayConnectionProblemStartTime + displayConnectionLength <= Time.time)
			{
				// display connection warning is timed out --> remove it
				displayConnectionProblemStartTime = 0;
				connectionProblemLabel.gameObject.SetActive(false);
			}
		}

		private void OnDestroy()
		{
			// Checks Present first so that destroying the HUD after the manager is gone does not
			// touch Instance.
			if (EventManager.Present)
			{
				EventManager.Instance.UnSubscribeToAll(this);
			}
		}
		#endregion

		#region private UI menu

		void OnMenuClicked()
		{
			// ignore empty message
			if (string.IsNullOrEmpty(buttonMenu.value))
			{
				return;
			}

			// remove selections
			LocalPlayer.Instance.unitController.DeSelectUnit();

			// interpret result
			InGameMenu item = (InGameMenu)buttonMenu.data;
			switch (item)
			{
				case InGameMenu.InGameMenuToggleFullscreen:
					{
						SettingsManager.Instance.ToggleFullScreen();
						buttonMenu.value = string.Empty;
						break;
					}
				case InGameMenu.InGameMenuExitToMainMenu:
					{
						// The menu value is cleared when exit is confirmed and on cancel, so the
						// entry can be chosen again.
						ShowModal(Local.STR["ConfirmExitHeader"], Local.STR["ConfirmExitBody"], () =>
						{
							MainGame.Instance.GoToMainMenuViaExitButton();
							buttonMenu.value = string.Empty;
						}, () =>
						{
							buttonMenu.value = string.Empty;
						});
						break;
					}
				case InGameMenu.InGameMenuKnowledgeBase:
					{
						GuiKnowledgeBase.Instance.Show();
						buttonMenu.value = string.Empty;
						break;
					}
			}
		}
		#endregion

		#region Event handlers
		private void OnGameStarted()
		{
			// Without a local player there is no index to place the logo by, so the event is
			// logged and ignored.
			if (LocalPlayer.Instance == null)
			{
				Debug.LogError("Player null OnGameStarted");
				return;
			}

			// place local player icon
			int playerIndex = LocalPlayer.Instance.index;
			// An index past the oil labels, for example 4 with four labels, leaves the logo where
			// it is.
			if (playerIndex < labelOil.Length)
			{
				if (playerLogo != null)
				{
					// Setting transform.parent keeps the world position, so the local position is
					// saved first and restored afterwards, giving the logo the same offset inside
					// the player's row.
					Vector3 localPos = playerLogo.transform.localPosition;
					playerLogo.transform.parent = labelOil[playerIndex].transform.parent;
					playerLogo.transform.localPosition = localPos;
				}
			}

			maxROI = 0;
		}
		#endregion

		#region ITractorHud

		public void UpdateBalance(int balance, int index)
		{

			// Formats the balance with LannevoIntToStringConverter for the single balance label.
			string text = LannevoIntToStringConverter.IntToString(balance);


			labelBalance.text = text;

		}

		public void UpdateROI(float roi)
		{
			// Example: an ROI of 0.153 shows as 15%, and -0.25 shows as -25%.
			labelROI.text = ((roi * 100.0f).ToString("0")) + "%";
		}

		public void UpdateTime(System.TimeSpan time)
		{
			System.TimeSpan modTime = time;
			// In Timed and ROI modes the clock counts down: with a 600 s duration and 125 s
			// elapsed it shows 07:55. In other modes the given time is shown as it is.
			if (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.gameMode == MultiplayerGameMode.Timed ||
				SingletonMonoBehaviour<RoomSettingsComponent>.Instance.gameMode == MultiplayerGameMode.ROI)
			{
				System.TimeSpan startTime = System.TimeSpan.FromSeconds(SingletonMonoBehaviour<RoomSettingsComponent>.Instance.timedModeDurationInSeconds);
				modTime = startTime - time;
			}

			labelTime.text = modTime.Minutes.ToString("D2") + ":" + modTime.Seconds.ToString("D2");
		}
		#endregion

		#region ITractorHud InfoPanel

		public void ShowInfoPanel(string msg)
		{
			// Only one message shows at a time; later ones wait in infoPanelQueue until the panel
			// has tweened out.
			if (showingInfoPanel)
			{
				infoPanelQueue.Add(msg);
			}
			else
			{
				labelInfo.text = msg;
				showingInfoPanel = true;
				panelInfo.gameObject.SetActive(true);
				panelInfo.PlayForward();

				// Unity cannot start a coroutine on an inactive object, so the hide timer is
				// started only while the HUD is active.
				if (this.gameObject != null && this.gameObject.activeSelf)
				{
					StartCoroutine(HideInfoPanel());
				}
			}
		}

		/// <summary>
		/// Keeps each message up for ten seconds, then plays the tween backwards and clears
		/// showingInfoPanel so the tween-finished handler can show the next message.
		/// </summary>
		private IEnumerator HideInfoPanel()
		{
			yield return new WaitForSeconds(10f);

			panelInfo.PlayReverse();
			showingInfoPanel = false;
		}

		/// <summary>
		/// Handles the end of a panel tween. After the reverse tween showingInfoPanel is false, so
		/// the next queued message is shown, or the panel is deactivated if the queue is empty.
		/// After a forward tween the flag is still true and nothing happens.
		/// </summary>
		public void InfoPanelTweenFinished()
		{
			if (!showingInfoPanel && infoPanelQueue.Count > 0)
			{
				labelInfo.text = infoPanelQueue[0];
				infoPanelQueue.RemoveAt(0);
				showingInfoPanel = true;
				panelInfo.PlayForward();

				StartCoroutine("HideInfoPanel");
			}
			else
			{
				if (!showingInfoPanel)
				{
					panelInfo.gameObject.SetActive(false);
				}
			}
		}
		#endregion

		#region ITractryHud (Set PlayerOil)

		public void SetPlayerOil(string playerName, int playerIndex, int oil, float ROI, Color color)
		{
			//set player names
			if (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.gameMode == MultiplayerGameMode.ROI)
			{
				labelPlayerNames[playerIndex].name = (ROI + 1.0f).ToString("0.00");
			}
			else
			{
				labelPlayerNames[playerIndex].name = oil.ToString("000000000000");
			}
			labelPlayerNames[playerIndex].text = playerName;

			UILabel uiLabel = labelOil[playerIndex];
			if (uiLabel == null)
			{
				Debug.Log("uiLabel null for " + playerIndex);
				return;
			}

			// enable player slot                   
			GameObject parentContainer = labelPlayerNames[playerIndex].transform.parent.gameObject;
			if (!parentContainer.activeSelf ||
				!labelPlayerNames[playerIndex].gameObject.activeSelf)
			{
				parentContainer.SetActive(true);
				labelPlayerNames[playerIndex].gameObject.SetActive(true);
			}


			if (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.gameMode == MultiplayerGameMode.ROI)
			{
				uiLabel.text = (ROI * 100f).ToString("0") + "%";
			}
			else
			{
				uiLabel.text = LannevoIntToStringConverter.IntToString(oil);
			}

			// TargetOil: each bar is oil over the target, for example 2500 of 10000 gives 0.25 at
			// both ends of the range.
			if (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.gameMode == MultiplayerGameMode.TargetOil)
			{
				float percent = ((float)oil) / SingletonMonoBehaviour<RoomSettingsComponent>.Instance.targetOilAmount;
				oilRangeBars[playerIndex].MinMaxRange = (new Vector2(percent, percent));
			}
			else if (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.gameMode == MultiplayerGameMode.Timed)
			{
				// Timed: bars are relative to the best player so far. With maxOil at 2000, a
				// player at 500 gets 0.25 and the leader gets 1.0. All four slots are rewritten
				// because a new maximum changes every ratio.
				if (oil > maxOil)
				{
					maxOil = oil;
				}
				playerOils[playerIndex] = oil;



				// update all players
				for (int i = 0; i < playerOils.Length; i++)
				{
					float currentPercent = playerOils[i] / maxOil;
					oilRangeBars[i].MinMaxRange = (new Vector2(currentPercent, currentPercent));
				}
			}
			else if (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.gameMode == MultiplayerGameMode.ROI)
			{
				if (ROI > maxROI)
				{
					maxROI = ROI;
				}
				playerROIs[playerIndex] = ROI;

				// update all players
				for (int i = 0; i < playerROIs.Length; i++)
				{
					// ROI: adding 1 keeps the values non-negative for losses down to -100%. With
					// ROI 0.2 and maxROI 0.5, the bar range starts at 1.2 / 1.5 = 0.8 and ends at
					// 1.
					float currentPercent = (playerROIs[i] + 1.0f) / (maxROI + 1.0f);
					oilRangeBars[i].MinMaxRange = (new Vector2(currentPercent, 1));
				}
			}

			// update local oil
			if (LocalPlayer.Instance.index == playerIndex)
			{
				labelOilReceived.text = LannevoIntToStringConverter.IntToString(oil);
			}



			oilRangeBars[playerIndex].ColorTint = color;


			// to sort custom, therefore sorts by name
			leaderboardGrid.onCustomSort = OnCustomSort;

			// update layout as oil has changed
			leaderboardGrid.Reposition();

			// update size of bg
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(leaderboardGrid.transform);
			// The background grows with the grid: 24 plus the grid's height rounded down, for
			// example 24 + 96 = 120 for a grid 96.4 units tall.
			leaderboardBg.height = 24 + Mathf.FloorToInt(bounds.size.y);

		}

		private int OnCustomSort(Transform trans1, Transform trans2)
		{
			// Compares in reverse, so rows run from the largest key to the smallest and the leader
			// is on top.
			return trans2.name.CompareTo(trans1.name);
		}


		#endregion

		#region tooltip (not used atm)
		public void SetTooltip(string headline, string text)
		{
			Debug.Log("SetTooltip headline:" + headline + "\ntext:" + text);
		}
		public void SetTooltipIcon(TooltipIcon icon)
		{
			Debug.Log("SetTooltipIcon " + icon);
		}

		public void ShowTooltip()
		{
			Debug.Log("ShowTooltip");
		}

		public void HideTooltip()
		{
			Debug.Log("HideTooltip");
		}
		#endregion

		#region ITycoonHud Others / Game is paused
		public void GameIsPaused(bool state)
		{
			Debug.Log("GameIsPaused " + state);
			// Replaces the clock with the pause text until the next UpdateTime writes the time
			// again.
			labelTime.text = GUIString.GameHudPause;
		}

		public void ShowModal(string s)
		{
			Debug.Log("ShowModal " + s);
		}

		public void ShowModal(string header, string message, System.Action onButtonClick, System.Action onButtonCancelClick)
		{
			// Passes the confirm and cancel actions to GuiModalMessage unchanged.
			modalMessage.ShowModalMessage(header, message, onButtonClick, onButtonCancelClick);
		}

		public void HideModal()
		{
			Debug.Log("HideModal ");
		}
		#endregion

		#region ITycoonHud Unit Logo and Bars

		/// <summary>
		/// Creates the overlay logo once per unit under unitOverlays and records it. For a unit
		/// that already has a logo it returns null rather than the existing one.
		/// </summary>
		public IGuiBaseUnitLogo AddUnitLogo(BaseUnit baseUnit)
		{
			GuiBaseUnitLogo unitLogo = null;
			if (!unitLogos.ContainsKey(baseUnit))
			{
				// create logo instance
				GameObject go = NGUITools.AddChild(unitOverlays, unitLogoPrefab.gameObject);
				unitLogo = go.GetComponent<GuiBaseUnitLogo>();
				unitLogo.SetBaseUnit(baseUnit);
				// add logo to list
				unitLogos.Add(baseUnit, unitLogo);
			}

			return unitLogo;
		}

		/// <summary>
		/// Each call creates a new countdown label at a fixed offset for the unit; the label is not
		/// stored here.
		/// </summary>
		public void AddContructionGui(Transform contructionUnit, float buildTime)
		{
			// create building label
			GameObject go = NGUITools.AddChild(unitOverlays, unitConstructionPrefab.gameObject);
			GuiUnitConstructingLabel constructionLabel = go.GetComponent<GuiUnitConstructingLabel>();
			constructionLabel.Setup(contructionUnit, new Vector3(0, 40, 30), Vector3.zero);
			constructionLabel.SetTime(buildTime);
		}

		public void AddUnitMoveToLocation(Vector3 movePosition)
		{
			// if prefab is not destroyed
			if (this.lastMoveToLocation != null)
			{
				this.lastMoveToLocation.RemoveNow();
			}

			// create new visualization prefab instance and init
			GameObject go = NGUITools.AddChild(unitOverlays, unitMoveToLocationPrefab.gameObject);
			this.lastMoveToLocation = go.GetComponent<GuiUnitMoveToLocation>();
			this.lastMoveToLocation.SetLocation(movePosition);

			// init move to marker
			Vector2 markerPos = new Vector2((movePosition.x + (MainGame.Instance.size * 0.5f)) / MainGame.Instance.size, (movePosition.z + (MainGame.Instance.size * 0.5f)) / MainGame.Instance.size); // shifting range from -size/2..size/2 to 0..1
			miniMap.SpawnUnitMoveMarker(markerPos);
		}

		public void RemoveUnit(BaseUnit baseUnit)
		{
			// remove logo
			if (unitLogos.ContainsKey(baseUnit))
			{
				GuiBaseUnitLogo gui = unitLogos[baseUnit];
				Destroy(gui.gameObject);
				unitLogos.Remove(baseUnit);
			}

			// removed bars
			List<int> indexes = new List<int>();
			for (int i = 0; i < unitBars.Count; i++)
			{
				if (unitBars[i].unit == baseUnit)
				{
					indexes.Add(i);
				}
			}
			for (int i = indexes.Count - 1; i >= 0; i--)
			{
				unitBars.RemoveAt(indexes[i]);
			}
			indexes.Clear();
		}

		public void RemoveContructionBar(Transform transform)
		{
			// Destroys the bar stored for this transform and forgets it; an unknown transform is
			// ignored.
			if (constructionBars.ContainsKey(transform))
			{
				GuiBaseUnitBar gui = constructionBars[transform];
				Destroy(gui.gameObject);
				constructionBars.Remove(transform);
			}
		}
		#endregion

		#region ITycoonHud UI cycle

		public void SetCycleButton(Callback exploreCallback, Callback markerCallback, Callback rigsCallback)
		{
			SetButtonAndCallback(buttonCycleExplore, exploreCallback);
			SetButtonAndCallback(buttonCycleMarker, markerCallback);
			SetButtonAndCallback(buttonCycleRigs, rigsCallback);
		}
		#endregion

		public void HideAll()
		{
			// Deactivating the object also stops its coroutines, including a pending
			// HideInfoPanel.
			gameObject.SetActive(false);
		}

		#region private UI setups
		private void SetButtonAndCallback(UIButton button, Callback callback)
		{
			// Clearing first means repeated calls replace the handler instead of adding more; a
			// null callback hides the button.
			button.onClick.Clear();
			if (callback != null)
			{
				button.onClick.Add(new EventDelegate(callback.Invoke));
				button.gameObject.SetActive(true);
			}
			else
			{
				// hide unused buttons
				button.gameObject.SetActive(false);
			}
		}
		#endregion
	}
}
