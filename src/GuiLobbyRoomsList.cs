/*
 * Lists multiplayer lobby rooms as toggle buttons, shows the settings of the selected room and
 * enables joining only when the room can be joined. UpdateRoomList rebuilds the list from the room
 * infos it is given and hides rooms by tournament organization. Each toggle's change handler fills
 * the detail labels and stores the selected room. The password input and the join button are both
 * checked against that stored room. The join callback receives the last selected room name and the
 * typed password.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Common;


public class GuiLobbyRoomsList : MonoBehaviour, ILobbyRoomsList {
	/// <summary>
	/// Filled in order from the room's "Opponents" array; every label is cleared first on each
	/// selection.
	/// </summary>
	[SerializeField] UILabel[] opponentLabels = new UILabel[3];

	[SerializeField] GameObject rootLobbyRoomsList;
	[SerializeField] UITable tableRooms;
	[SerializeField] GameObject prefabRoomButton;
	[SerializeField] UIInput inputGamePassword;
	[SerializeField] UIButton buttonJoinGame;
	[SerializeField] UILabel locationLabel;
	[SerializeField] UILabel locationDescriptionLabel;
	[SerializeField] UILabel gameModeLabel;
	[SerializeField] UILabel targetOilLabel;
	[SerializeField] UILabel timeDurationLabel;
	[SerializeField] UILabel resourcesLabel;
	[SerializeField] UILabel startingFundsLabel;
	[SerializeField] UILabel eventsLabel;
	[SerializeField] UITexture locationTexture;
	[SerializeField] UILabel passwordLabel;
	[SerializeField] TweenAlpha overlayTween;
	[SerializeField] UILabel selectRoomLabel;
	[SerializeField] UILabel titleLabel;
	[SerializeField] GameObject[] passwordGameObjects;

	UIInput inputGameName;
	/// <summary>
	/// Kept across list rebuilds so the same room is selected again after an update.
	/// </summary>
	string lastSelectedRoomName;
	RoomInfo selectedRoomInfo;

	GuiMainMenu _mainMenu;
	/// <summary>
	/// Looked up lazily from the GuiLocator singleton and cached on first use.
	/// </summary>
	public GuiMainMenu mainMenu {
		get {
			if (_mainMenu == null)
			{
				_mainMenu = (SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiMainMenu as GuiMainMenu);
				
			}
			return _mainMenu;
		}
	}
	
	/// <summary>
	/// Registers with GuiLocator in Awake so other objects can find it in their Start; the join
	/// button stays disabled until a joinable room is selected.
	/// </summary>
	void Awake()
	{
		GuiLocator.Provide(this);

		buttonJoinGame.isEnabled = false;

	}
	
	/// <summary>
	/// The game name input belongs to the main menu and is fetched here; the toggle handler writes
	/// the selected room's name into it.
	/// </summary>
	void Start()
	{
		var mainMenu = (SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiMainMenu as GuiMainMenu);
		inputGameName = mainMenu.inputGameName;

		inputGamePassword.onChange.Add(new EventDelegate(OnInputPasswordChange));
		inputGamePassword.onSubmit.Add(new EventDelegate(OnInputPasswordChange));

	}
	
	void Update()
	{
	
	}

	/// <summary>
	/// Lowercases the typed password before comparing it. The comparison in CanJoinRoom is
	/// case-sensitive, so a room password with capitals never matches. The value is then passed to
	/// the lobby room.
	/// </summary>
	public void OnInputPasswordChange()
	{
		inputGamePassword.value = inputGamePassword.value.ToLower();

		var isdone = CanJoinRoom( selectedRoomInfo);
		buttonJoinGame.isEnabled = isdone;

		
		mainMenu.LobbyRoom.SetPasswordValue(inputGamePassword.value);
	}

	public void MultiplayerMenuTweenAlphaPlayForward()
	{
		mainMenu.tweenAlphaMultiplayerMenu.PlayForward();
	}

	/// <summary>
	/// Joinable means the room password is empty or equal to the input, and the room is neither
	/// full nor marked "hasStarted". A null room is never joinable.
	/// </summary>
	bool CanJoinRoom(RoomInfo roomInfo)
	{
		var isdone = string.IsNullOrEmpty( passwordLabel.text) || passwordLabel.text.Equals( inputGamePassword.value);

		if(roomInfo == null)
		{
			isdone = false;
		}
		else
		{
			isdone &= roomInfo.playerCount < roomInfo.maxPlayers;
			isdone &= !roomInfo.customProperties.ContainsKey("hasStarted");
		}

		Debug.Log( isdone + " " + passwordLabel.text + " " + inputGamePassword.value + " " + roomInfo);


		return isdone;

	}

	/// <summary>
	/// Asks MainMenu for a fresh room list, then hides the password controls while in a tournament.
	/// It sets the title to the tournament name or the plain join text before fading the panel in.
	/// </summary>
	public void Show()
	{
		SingletonInstantiatingMonoBehaviour<MainMenu>.Instance.OnReceivedRoomListUpdate();

		passwordGameObjects.ToList().ForEach( o=> o.SetActive(!SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.inTournament));
		
		if (SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.inTournament)
		{
			titleLabel.text = SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.tournament.name + ": " + GUIString.TournamentActiveGames;
		}
		else
			titleLabel.text = GUIString.JoinGame;
		GetComponent<TweenAlpha>().PlayForward();
	}

	/// <summary>
	/// Clears the tournament flag, so the next Show and UpdateRoomList use non-tournament
	/// filtering.
	/// </summary>
	public void LeaveLobby()
	{
		SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.inTournament = false;
		buttonJoinGame.isEnabled = false;
		mainMenu.tournamentMenu.PlayReverse();
	}

	public void SetRoomsListState(bool state)
	{
		rootLobbyRoomsList.SetActive( state);
	}

	/// <summary>
	/// Rebuilds every button from the given rooms and skips rooms marked "hasStarted". The
	/// previously selected room, found by name, is selected again.
	/// </summary>
	public void UpdateRoomList(IEnumerable<RoomInfo> roomInfos)
	{
		Debug.Log(" UpdateRoomList " + roomInfos.Count());
		// Each child is detached before Destroy because Unity destroys objects only at the end of
		// the frame. Without detaching, childCount would never drop and the loop would not end.
		while(tableRooms.transform.childCount > 0)
		{
			var child = tableRooms.transform.GetChild(0);
			child.parent = null;
			GameObject.Destroy(child.gameObject);
		}
		selectedRoomInfo = null;

		UIToggle lastToggle = null;
		foreach(var info in roomInfos)
		{
			if(info.customProperties.ContainsKey("hasStarted"))
			{
				continue;
			}

			var orgs = info.customProperties["Organizations"] as string;

			
			// In a tournament, "Organizations" is split on commas and the part after each colon is
			// compared with our organization id. For "x:7,y:9" with id 7 the room is hidden.
			// "None" rooms are hidden in tournaments and are the only rooms shown outside them.
			if(SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.inTournament)
			{
				var showIt = true;

				if(orgs != "None")
				{
					var parse = orgs.Split(',');
					var list = new List<string>();

					foreach(var idString in parse)
					{
						list.Add( idString.Split(':')[1]);
					}

					foreach(var f in list)
					{
						if(f == SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.organizationId.ToString())
						{
							showIt = false;
						}
					}
				}
				else
				{
					showIt = false;
				}

				if(!showIt)
				{
					continue;
				}
			}
			else
			{
				if(orgs != "None")
				{
					continue;
				}
			}

			var buttonInstance = NGUITools.AddChild(tableRooms.gameObject, prefabRoomButton);
			var toggle = buttonInstance.GetComponentInChildren<UIToggle>();
			var colorTweens = buttonInstance.GetComponentsInChildren<TweenColor>();

			var alphaImage = buttonInstance.GetComponentInChildren<TweenAlpha>();

			

			var password = info.customProperties["Password"] as string;
			var roomName = NetworkRoom.GetPrettyRoomName(info.name);

			// The lock image animates in for password rooms and is hidden otherwise.
			if(!string.IsNullOrEmpty(password))
				alphaImage.PlayForward();
			else
				alphaImage.GetComponent<UISprite>().enabled = false;

			if(toggle != null)
			{
				toggle.onChange.Clear();
				// Selecting a toggle fills every detail label from the room's custom properties
				// and rechecks whether the join button may be enabled.
				toggle.onChange.Add(new EventDelegate(()=>
				                                      {
					if(toggle.value)
					{
						foreach(var colorTween in colorTweens)
							colorTween.PlayForward();

						selectedRoomInfo = info;

						overlayTween.PlayReverse();

						locationLabel.text = ((Location)Enum.Parse(typeof(Location), (string)info.customProperties["Location"])).LocalizedToString();
						locationDescriptionLabel.text = info.customProperties["LocationDescription"] as string;

						var texturePath = info.customProperties["LocationTexturePath"] as string;
						locationTexture.mainTexture = Resources.Load<Texture2D>(texturePath);

						gameModeLabel.text = ((MultiplayerGameMode)Enum.Parse(typeof(MultiplayerGameMode), (string)info.customProperties["GameMode"])).LocalizedToString();
						targetOilLabel.text = ((TargetOil)Enum.Parse(typeof(TargetOil), (string)info.customProperties["TargetOil"])).LocalizedToString();
						timeDurationLabel.text = ((TimeDuration)Enum.Parse(typeof(TimeDuration), (string)info.customProperties["TimeDuration"])).LocalizedToString();
						passwordLabel.text = password;
						buttonJoinGame.isEnabled = CanJoinRoom(info);

						lastSelectedRoomName = info.name;

						// The mode is detected by its localized text, so only the target-oil or
						// the time-duration row stays visible.
						if (gameModeLabel.text.Equals( MultiplayerGameMode.Timed.LocalizedToString()))
						{
							targetOilLabel.transform.parent.gameObject.SetActive(false);
							timeDurationLabel.transform.parent.gameObject.SetActive(true);
						}
							
						else if(gameModeLabel.text.Equals(MultiplayerGameMode.TargetOil.LocalizedToString()))
						{
							targetOilLabel.transform.parent.gameObject.SetActive(true);
							timeDurationLabel.transform.parent.gameObject.SetActive(false);

						}

						resourcesLabel.text = ((MapResourceDistribution)Enum.Parse(typeof(MapResourceDistribution), (string)info.customProperties["ResourceDistribution"])).LocalizedToString();
						startingFundsLabel.text = ((StartFunds)Enum.Parse(typeof(StartFunds), (string)info.customProperties["StartingFunds"])).LocalizedToString();
						eventsLabel.text = ((EventFrequency)Enum.Parse(typeof(EventFrequency), (string)info.customProperties["EventFrequency"])).LocalizedToString();

						foreach(var l in opponentLabels)
							l.text = string.Empty;

						var opponents = info.customProperties["Opponents"] as string[];
						if(opponents != null)
						{
							for (int i = 0; i < opponents.Length; i++)
							{
								opponentLabels[i].text = opponents[i];
							}
						}
						// The game name field is left alone while already inside a room.
						if(!PhotonNetwork.inRoom)
							inputGameName.value = roomName;
					}
					else
					{
						foreach(var colorTween in colorTweens)
							colorTween.PlayReverse();
					}
				}));
				var labelList = toggle.GetComponentsInChildren<UILabel>();
				// Counts are shifted so the total reads 4. For example, playerCount 1 and
				// maxPlayers 3 display "2/4".
				var differnceSpots = 4 - info.maxPlayers;
				labelList[0].text = roomName;
				labelList[1].text = (info.playerCount + differnceSpots).ToString() + "/" + (info.maxPlayers + differnceSpots).ToString();

				if(info.name.Equals(lastSelectedRoomName))
				{
					lastToggle  = toggle;
				}
			}
		}

		tableRooms.Reposition();

		// Setting value to true fires the toggle handler, which restores the details and
		// selectedRoomInfo. Otherwise the overlay covers the empty detail panel.
		if(lastToggle != null)
			lastToggle.value = true;
		else
			overlayTween.PlayForward();

		// The count is taken after filtering, so a list whose rooms were all filtered out shows
		// the no-games text.
		if(tableRooms.transform.childCount == 0)
			selectRoomLabel.text = GUIString.NoGamesToJoin;
		else
			selectRoomLabel.text = GUIString.SelectAGameToJoin;
	


	}

	public void SetButtonOnJoinGame(Action<string, string> onButtonJoinGame)
	{


		// Each call adds one more click handler. The room name and password are read at click
		// time, not when the handler is added.
		buttonJoinGame.onClick.Add(new EventDelegate(() => { onButtonJoinGame(lastSelectedRoomName, inputGamePassword.value);}));
	}
}
