using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Hashtable = ExitGames.Client.Photon.Hashtable;

public class NetworkRoom : SingletonMonoBehaviour<NetworkRoom>
{
	public const string LocationPrependTexturePath = "Game Specific/Location/";
	public const string LocationAppendTexturePath = "Texture";

	internal PlayerContainer localPlayerContainer;
	PhotonView phView;

	Room room;

	private ILobbyRoom guiLobbyRoom;
	internal PlayerContainer[] allPlayers = new PlayerContainer[4];

	Hashtable roomCustomProperties = new Hashtable();

	private void Awake()
	{
		SingletonMonoBehaviour<NetworkRoom>.Instance.Touch();

		phView = GetComponent<PhotonView>();
		OnLevelWasLoaded(0);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnLevelWasLoaded(int levelNumber)
	{
		guiLobbyRoom = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiLobbyRoom;
		if (guiLobbyRoom != null)
		{
			guiLobbyRoom.SetPlayerButtonCallback(OnButtonRoomPlayerClick);
		}
		if (Application.loadedLevelName == LevelNames.MainMenu.ToString())
		{
			ClearRoom();
		}
	}

	#region Room

	public void OnJoinedRoom()
	{
		room = PhotonNetwork.room;
		Debug.Log("OnJoinedRoom  room:" + room);

        guiLobbyRoom.SetButtonOnStartGame(StartMultiplayerGame, PhotonNetwork.isMasterClient);
        guiLobbyRoom.SetButtonOnLeaveGame(LeaveMultiplayerLobby);
        guiLobbyRoom.SetRoomSettingsGuiState(PhotonNetwork.isMasterClient);
        guiLobbyRoom.ShowRoom();
        guiLobbyRoom.SetPhotonView(phView);
        guiLobbyRoom.UpdatePlayerList();

		if(SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.inTournament && PhotonNetwork.isMasterClient)
		{
			SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.LoadSelectedLocation();
		}

		SingletonInstantiatingMonoBehaviour<GuiColorPicker>.Instance.SetColorButtonAction(OnPlayerChangedColor);

		string requestName = new Action<int, int, int, int>(RequestPlayerIndex).Method.Name;
		phView.RPC(requestName, PhotonTargets.MasterClient, NetworkConnect.Instance.localUid, PhotonNetwork.player.ID, SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.organizationId, SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.teamId);
	}

	public void OnLeftRoom()
	{
		Debug.Log("OnLeftRoom ");
		ClearRoom();
	}

	public void OnPhotonPlayerConnected(PhotonPlayer photonPlayer)
	{
		if (guiLobbyRoom != null)
		{
            guiLobbyRoom.UpdatePlayerList();
		}
	}

	// Actual removal of player
	public void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{

		Debug.Log("OnPlayerDisconnected: " + player);

		List<int> indecies = new List<int>();

		for (int index = 0; index < allPlayers.Length; index++)
		{
			PlayerContainer container = allPlayers[index];
			if (container == null)
				continue;

			Debug.Log(index + " " + container.photonPlayer.ID + " == " + player.ID + player);
			if (container.photonPlayer.ID == player.ID)
			{
				indecies.Add(index);
			}
		}

		foreach (int index in indecies)
		{
			RemovePlayer(index);
		}

		if (guiLobbyRoom != null)
		{
			guiLobbyRoom.UpdatePlayerList();
		}

        if(PhotonNetwork.isMasterClient && GuiColorPicker.Present)
        {
            SingletonInstantiatingMonoBehaviour<GuiColorPicker>.Instance.SelectColor(localPlayerContainer.index, SingletonInstantiatingMonoBehaviour<GuiColorPicker>.Instance.GetNextAvailableColor(localPlayerContainer.playerColorIndex));
        }
	}

	public void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		Debug.Log("OnMasterClientSwitched " + newMasterClient + " '" + guiLobbyRoom + "'");
		if (guiLobbyRoom != null)
		{
            guiLobbyRoom.SetButtonOnStartGame(StartMultiplayerGame, PhotonNetwork.isMasterClient);
            guiLobbyRoom.SetRoomSettingsGuiState(PhotonNetwork.isMasterClient);
		}
	}

	void StartMultiplayerGame(RoomSettings roomSettings)
	{
		Debug.Log("StartMultiplayerGame");

		System.Random rnd = new System.Random();
		roomSettings.seed = rnd.Next(1, int.MaxValue);
		roomSettings.variant = rnd.Next(1, int.MaxValue);
		RoomSettingsComponent.CreateRoomSettings("Network/RoomSettings", roomSettings);
		RoomSettingsComponent.currentSettings = roomSettings;

		Room room = PhotonNetwork.room;
		room.open = true;
		room.visible = true;

		//closing the game session by setting maxPlayers to number of current players (cannot join)
		room.maxPlayers = PhotonNetwork.room.playerCount;

		Hashtable roomProperties = new Hashtable();
		roomProperties.Add("hasStarted", DateTime.Now.Ticks);
		PhotonNetwork.room.SetCustomProperties(roomProperties);

		string teams = (string)room.customProperties["Teams"];
		string tempTeamsString = string.Empty;

		if (TournamentController.Instance.inTournament)
		{
			string[] tempPlayer2Teams = teams.Split(',');
			foreach (string temp in tempPlayer2Teams)
			{
				tempTeamsString += "," + temp.Split(':')[1];
			}
			tempTeamsString = tempTeamsString.Substring(1, tempTeamsString.Length - 1);
		}

		StartCoroutine(SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.StartGameSession(tempTeamsString, (string)room.customProperties["Location"],
					delegate(int gameSessionId) { SendStartGame(gameSessionId); },
					delegate() { StartGameFailed(); }));
	}

	void StartGameFailed()
	{
		GuiModalMessage modalMessageScreen = (GuiModalMessage)FindObjectOfType(typeof(GuiModalMessage));
		modalMessageScreen.ShowModalMessage(Local.STR["TournamentGameFailedHeader"], Local.STR["TournamentGameFailedBody"], null, null);
		guiLobbyRoom.ReEnableStartGameButton();
	}

	void SendStartGame(int gameSessionId)
	{
		phView.RPC(new Action<int>(RpcStartGame).Method.Name, PhotonNetwork.offlineMode ? PhotonTargets.MasterClient : PhotonTargets.AllBufferedViaServer, gameSessionId);
	}

	void OnButtonRoomPlayerClick(RoomPlayerDetails details)
	{
		bool thisPlayerIsMaster = PhotonNetwork.player.isMasterClient;
		bool isAi = details.isAi;

		// Ai could be changed to change difficulty
		if (details.playerholder == null || isAi)
		{
            if (thisPlayerIsMaster)
			{
				details.CycleAiDifficulty();
                GuiLocator.Instance.GuiLobbyRoom.OnPlayerReadyChanged();
            }
		}
		// Player choosing color
        else if (details.playerholder.photonPlayer.isLocal)
		{
            SingletonInstantiatingMonoBehaviour<GuiColorPicker>.Instance.SelectColor(details.buttonIndex, SingletonInstantiatingMonoBehaviour<GuiColorPicker>.Instance.GetNextAvailableColor(details.playerholder.playerColorIndex));
		}
	}

	// Trying to leave game
	internal void LeaveMultiplayerLobby()
	{
		if (PhotonNetwork.room == null)
			return;

		PhotonNetwork.LeaveRoom();
	}

	internal void OnPlayerChangedColor(int playerIndex, int colorIndex)
	{
		if (guiLobbyRoom != null)
		{
			guiLobbyRoom.OnPlayerChangedColor(playerIndex, colorIndex);
		}
		phView.RPC(new Action<int, int>(UpdatePlayerColor).Method.Name, PhotonTargets.All, playerIndex, colorIndex);
	}

	/*#####################################################
	#  
	#  PLAYERS
	#
	#####################################################*/
	// Player is trying to join game
	[RPC]
	public void RequestPlayerIndex(int callingPlayerUId, int photonId, int organizationId, int teamId)
	{
		Debug.Log("RequestPlayerIndex " + photonId + " " + callingPlayerUId);
		// Go through all indecies
		for (int index = 0; index < allPlayers.Length; index++)
		{
			// Search for uid
			if (allPlayers[index] == null)
			{
				continue;
			}

			if (allPlayers[index].uid == callingPlayerUId)
			{
				Debug.Log("Found player " + photonId + " " + allPlayers[index]);
				allPlayers[index].photonPlayer = PhotonPlayer.Find(photonId);
				phView.RPC(new Action<int, int, int, int>(SetPlayerIndex).Method.Name, allPlayers[index].photonPlayer, index, photonId, callingPlayerUId, allPlayers[index].playerColorIndex);
				return;
			}
		}

		// New to this game
		// Add to next available slot
		for (int index = 0; index < allPlayers.Length; index++)
		{
			if (allPlayers[index] == null)
			{
				int playerColorInt = SingletonInstantiatingMonoBehaviour<GuiColorPicker>.Instance.GetRandomAvailableColor(NetworkConnect.Instance.localUid == callingPlayerUId, false);

                string tempOrganizations = string.Empty;
                string tempTeams = string.Empty;

				if(roomCustomProperties["Organizations"] == null)
				{
                    if(SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.inTournament)
                    {
                        tempOrganizations = photonId.ToString() + ":" + organizationId.ToString();
                        tempTeams = photonId.ToString() + ":" + teamId.ToString();
                    }
                    else
                    {
                        tempOrganizations = "None";
                    }
				}
				else
				{
					tempOrganizations = (string)PhotonNetwork.room.customProperties["Organizations"];
					tempTeams = (string)PhotonNetwork.room.customProperties["Teams"];
                    if(SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.inTournament)
                    {
                        tempOrganizations += "," + photonId.ToString() + ":" + organizationId.ToString();
                        tempTeams += "," + photonId.ToString() + ":" + teamId.ToString();
                    }
                    else
                    {
                        tempOrganizations = "None"; 
                    }
				}

				roomCustomProperties.Clear();
				roomCustomProperties["Organizations"] = tempOrganizations;
				roomCustomProperties["Teams"] = tempTeams;

				Debug.Log("tempOrganizations = " + tempOrganizations);
				Debug.Log("tempTeams = " + tempTeams);

				PhotonNetwork.room.SetCustomProperties(roomCustomProperties);

				// Create PlayerContainer GameObject
				PlayerContainer.CreatePlayerContainer(callingPlayerUId, index, photonId, playerColorInt);
				return;
			}
		}
	}

	[RPC]
	public void SetPlayerIndex(int playerIndex, int photonId, int playerUid, int colorId)
	{
		if (!IsPlayerIndexInRange(playerIndex))
		{
			Debug.LogWarning("SetPlayerIndex: player index out of range " + playerIndex);
			return;
		}

		if (playerUid == -1)
		{
			if (allPlayers[playerIndex] == null)
			{
				return;
			}
			RemovePlayer(playerIndex);
		}
		else
		{
			PlayerContainer playerContainer = allPlayers[playerIndex];
			if (playerContainer == null)
			{
				Debug.LogWarning("SetPlayerIndex: no player container at index " + playerIndex);
				return;
			}
			playerContainer.photonPlayer = PhotonPlayer.Find(photonId);
			if (playerContainer.uid == NetworkConnect.Instance.localUid)
			{
				localPlayerContainer = playerContainer;
				playerContainer.photonPlayer = PhotonNetwork.player;
			}

			// Poorly set up? PhotonPlayer should exists by now and not be null
			if (playerContainer.photonPlayer == null)
			{
				Debug.LogError("PhotonPlayer missing with id " + photonId + " ?");
				foreach (PhotonPlayer player in PhotonNetwork.playerList)
				{
					Debug.Log(" " + player.ToStringFull());
				}
				Debug.Log("PlayerContainers:");
				foreach (var temp in allPlayers)
				{
					if (temp == null)
						continue;

					Debug.Log(" " + temp);
				}
			}

			if (guiLobbyRoom != null)
			{
				guiLobbyRoom.AddPlayer(playerIndex, playerContainer);
			}
		}
	}

	//#####################################################
	//#  
	//#            MULTIPLAYER GAME
	//#
	//#####################################################

	// Starting a game
	[RPC]
    public void RpcStartGame(int tournamentGameId)
    {
        SingletonMonoBehaviour<TournamentController>.Instance.gameSessionId = tournamentGameId;

        // put the name in a prefs to be used to propmt for re-join if disconnected
        PlayerPrefs.SetString(PlayerPrefNames.CurrentRoom, PhotonNetwork.room.name);
        string key = SystemInfo.deviceUniqueIdentifier;
        if (Application.isEditor) {
            key += "_isEditor";
        } else if (Application.isWebPlayer) {
            key += "_isWebPlayer";
        }
        PlayerPrefs.SetString(key, PhotonNetwork.player.name);
        PlayerPrefs.Save();
        SingletonInstantiatingMonoBehaviour<LoadingController>.Instance.LoadLevel(LevelNames.MainGame, true, false, 2);
    }

	/*#####################################################
	#  
	#  PLAYERS
	#
	#####################################################*/
	public PlayerContainer SetBasePlayer(BasePlayer basePlayer)
	{
		PlayerContainer playerContainer = allPlayers[basePlayer.index];
		playerContainer.player = basePlayer;
		MainGame.Instance.AddPlayer(playerContainer);

		return playerContainer;
	}

	public PlayerContainer PlayerContainerFromIndex(int index)
	{
		return allPlayers[index];
	}

	// becomes ai player
	public void AddAi(int index, int uid, int playerColour, AiPlayer.Difficulty aiDifficulty)
	{
		room.maxPlayers--;

		PlayerContainer.CreatePlayerContainer(uid, index, PhotonNetwork.player.ID, playerColour, true, aiDifficulty);
	}

	// Removing player from list
	public void RemoveAiPlayer(int index, int uid)
	{
		room.maxPlayers++;

		phView.RPC(new Action<int, int, int, int>(SetPlayerIndex).Method.Name, PhotonTargets.All, index, PhotonNetwork.player.ID, -1, 0);
	}

	public void OnAiPlayerChangedDifficulty(int playerIndex, AiPlayer.Difficulty difficulty)
	{
		phView.RPC(new Action<int, int>(UpdateAiPlayerDifficulty).Method.Name, PhotonTargets.All, playerIndex, (int)difficulty);
	}

	public void RemovePlayer(int playerIndex)
	{
		PlayerContainer previousContainer = allPlayers[playerIndex];

		//If player is in a tournament we need to remove them from the teams and organizations hashtable
		//so other players joining the game isn't messed up
        if (TournamentController.Instance.inTournament && !previousContainer.isAi)
        {
            string organizations = (string)PhotonNetwork.room.customProperties["Organizations"];
            string teams = (string)PhotonNetwork.room.customProperties["Teams"];
            string[] tempPlayer2Organizations = organizations.Split(',');
            string[] tempPlayer2Teams = teams.Split(',');

            string tempOrganizations = string.Empty;
            string tempTeams = string.Empty;

            foreach (string temp in tempPlayer2Organizations)
            {
                if (temp.Split(':')[0] != allPlayers[playerIndex].photonPlayer.ID.ToString())
                {
                    tempOrganizations += "," + temp;
                }
            }
			//trim off the first comma since we added it to the beginning of each player
			tempOrganizations = tempOrganizations.Substring(1, tempOrganizations.Length - 1);

            foreach (string temp in tempPlayer2Teams)
            {
                if (temp.Split(':')[0] != allPlayers[playerIndex].photonPlayer.ID.ToString())
                {
                    tempTeams += "," + temp;
                }
            }
			//trim off the first comma since we added it to the beginning of each player
			tempTeams = tempTeams.Substring(1, tempTeams.Length - 1);

			roomCustomProperties["Organizations"] = tempOrganizations;
			roomCustomProperties["Teams"] = tempTeams;

            Debug.Log("Setting new teams and orgs = " + tempTeams + " " + tempOrganizations);

			PhotonNetwork.room.SetCustomProperties(roomCustomProperties);
        }

		//removes player from gui lobby list and
		if (guiLobbyRoom != null)
		{
			guiLobbyRoom.RemovePlayer(playerIndex, previousContainer);
			Debug.Log(" removing " + previousContainer);
			if (PhotonNetwork.isMasterClient || previousContainer.isAi == false)
			{
				PhotonNetwork.Destroy(previousContainer.gameObject);
			}
			bool wasAi = previousContainer.isAi;
			DestroyImmediate(previousContainer);
			allPlayers[playerIndex] = null;

			// Ui was not updated except through removal when a fake ai player was being removed
			if (wasAi)
			{
                guiLobbyRoom.UpdatePlayerList();
			}
		}
	}
	#endregion

    #region RPC


    [RPC]
    public void NewChatLine(string chatLine)
    {
        if (guiLobbyRoom != null)
        {
            guiLobbyRoom.AddChatLine(chatLine);
        }
    }


	public void ClearRoom()
	{
		if (guiLobbyRoom != null)
		{
            guiLobbyRoom.ClearRoom();
		}

		// Remove all players
		for (int index = 0; index < allPlayers.Length; index++)
		{
			if (allPlayers[index] == null)
				continue;

			PhotonNetwork.Destroy(allPlayers[index].gameObject);
		}
		allPlayers = new PlayerContainer[4];

		room = null;
	}

	public string GetPrettyRoomName()
	{
		return GetPrettyRoomName(room.name);
	}

	public static string GetPrettyRoomName(string roomName)
	{
		// Can have 'Room 1'
		string nameString = roomName.Split(';').First();
		// Or have 'Room 1 : 234'
		return nameString.Split(':').First();
	}

	[RPC]
	public void UpdateLocation(string location)
	{
		if (guiLobbyRoom != null)
		{
			guiLobbyRoom.SetLocationValue(location);

            if (PhotonNetwork.isMasterClient)
            {
				roomCustomProperties["Location"] = location;
				roomCustomProperties["LocationTexturePath"] = LocationPrependTexturePath + location + LocationAppendTexturePath;

                if(location.Equals(Location.NorthSea.ToString()))
                {
					roomCustomProperties["LocationDescription"] = GUIString.NorthSeaDescription;
                }
                else if(location.Equals(Location.Qatar.ToString()))
                {
					roomCustomProperties["LocationDescription"] = GUIString.QatarDescription;
                }
                else if(location.Equals(Location.WestAfrica.ToString()))
                {
					roomCustomProperties["LocationDescription"] = GUIString.WestAfricaDescription;
                }
                else if(location.Equals(Location.GulfOfMexico.ToString()))
                {
                    roomCustomProperties["LocationDescription"] = GUIString.GulfOfMexicoDescription;
                }
                else if(location.Equals(Location.FifthLocation.ToString()))
                {
                    roomCustomProperties["LocationDescription"] = GUIString.FifthLocationDescription;
                }

                PhotonNetwork.room.SetCustomProperties(roomCustomProperties);
            }
		}
	}

	[RPC]
	public void UpdateGameMode(string gameMode)
	{
		if (guiLobbyRoom != null)
		{
			guiLobbyRoom.SetGameModeValue(gameMode);

            if (PhotonNetwork.isMasterClient)
            {
				roomCustomProperties["GameMode"] = gameMode;

                PhotonNetwork.room.SetCustomProperties(roomCustomProperties);
            }
		}
	}

	[RPC]
	public void UpdateResourceDistribution(string resourceDistribution)
	{
		if (guiLobbyRoom != null)
		{
			guiLobbyRoom.SetResourceDistributionValue(resourceDistribution);

            if (PhotonNetwork.isMasterClient)
            {
                string tempOrganizations = (string)roomCustomProperties["Organizations"];
                string tempTeams = (string)roomCustomProperties["Teams"];

				roomCustomProperties.Clear();
				roomCustomProperties["ResourceDistribution"] = resourceDistribution;
				roomCustomProperties["Organizations"] = tempOrganizations;
				roomCustomProperties["Teams"] = tempTeams;

                PhotonNetwork.room.SetCustomProperties(roomCustomProperties);
            }
		}
	}

	[RPC]
	public void UpdateEventFrequency(string eventFrequency)
	{
		if (guiLobbyRoom != null)
		{
			guiLobbyRoom.SetEventFrequencyValue(eventFrequency);

            if (PhotonNetwork.isMasterClient)
            {
				roomCustomProperties["EventFrequency"] = eventFrequency;

                PhotonNetwork.room.SetCustomProperties(roomCustomProperties);
            }
		}
	}

	[RPC]
	public void UpdateStartFunds(string startFunds)
	{
		if (guiLobbyRoom != null)
		{
			guiLobbyRoom.SetStartFundsValue(startFunds);

            if (PhotonNetwork.isMasterClient)
            {
                string tempOrganizations = (string)roomCustomProperties["Organizations"];
                string tempTeams = (string)roomCustomProperties["Teams"];

				roomCustomProperties.Clear();
				roomCustomProperties["StartingFunds"] = startFunds;
				roomCustomProperties["Organizations"] = tempOrganizations;
				roomCustomProperties["Teams"] = tempTeams;

                PhotonNetwork.room.SetCustomProperties(roomCustomProperties);
            }
		}
	}

	[RPC]
	public void UpdateTargetOilAmount(string targetOilAmount)
	{
		if (guiLobbyRoom != null)
		{
			guiLobbyRoom.SetTargetOilAmountValue(targetOilAmount);

            if (PhotonNetwork.isMasterClient)
            {
                roomCustomProperties["TargetOil"] = targetOilAmount;
                PhotonNetwork.room.SetCustomProperties(roomCustomProperties);
            }
		}
	}

	[RPC]
	public void UpdateTimedModeDuration(string timedModeDuration)
	{
		if (guiLobbyRoom != null)
		{
			guiLobbyRoom.SetTimedModeDurationValue(timedModeDuration);

            if (PhotonNetwork.isMasterClient)
            {
                roomCustomProperties["TimeDuration"] = timedModeDuration;
                PhotonNetwork.room.SetCustomProperties(roomCustomProperties);
            }
		}
	}

	// Label states if player is ready to start
	[RPC]
	public void UpdatePlayerReady(int playerId, bool state)
	{
		guiLobbyRoom.SetPlayerReadyState(playerId, state);
	}

	[RPC]
	public void UpdatePlayerColor(int playerIndex, int colorIndex)
	{
		if (!IsPlayerIndexInRange(playerIndex) || allPlayers[playerIndex] == null)
		{
			Debug.LogWarning("UpdatePlayerColor: no player at index " + playerIndex);
			return;
		}
		allPlayers[playerIndex].playerColorIndex = colorIndex;
		if (guiLobbyRoom != null)
		{
			guiLobbyRoom.UpdatePlayerColor(playerIndex, colorIndex);
		}
	}

	[RPC]
	public void UpdateAiPlayerDifficulty(int playerIndex, int aiDifficulty)
	{
		Debug.Log(playerIndex + " UpdateAiPlayerDifficulty " + aiDifficulty);
		if (!IsPlayerIndexInRange(playerIndex) || allPlayers[playerIndex] == null)
		{
			Debug.LogWarning("UpdateAiPlayerDifficulty: no player at index " + playerIndex);
			return;
		}
		allPlayers[playerIndex].aiDifficulty = (AiPlayer.Difficulty)aiDifficulty;
		allPlayers[playerIndex].UpdateData();
		if (guiLobbyRoom != null)
		{
			guiLobbyRoom.UpdateAiPlayer(playerIndex);
		}
	}


	///////////////////////////
	//
	// Helper methods
	//
	//////////////////////////////
	public PlayerContainer GetPlayerContainerFromIndex(int index)
	{
		return allPlayers[index];
	}

	private bool IsPlayerIndexInRange(int playerIndex)
	{
		return playerIndex >= 0 && playerIndex < allPlayers.Length;
	}
	#endregion
}
