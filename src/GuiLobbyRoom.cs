/*
 * Drives the lobby room screen: it shows the player slots, the room and match settings, the ready
 * state and the chat, and it passes the master client's setting changes to the other clients. The
 * master's setting handlers send each popup value by RPC through the PhotonView given to
 * SetPhotonView, and the Set*Value methods turn received enum names into localized labels. Any
 * setting change clears the local player's ready toggle. After each slot or ready change,
 * AllPlayersReady and EnoughPlayers are checked again to decide whether the master's start button
 * is enabled. Player slots live in a fixed array. A uid-keyed name map is copied into the room's
 * custom properties so opponents can be listed outside the room.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class GuiLobbyRoom : MonoBehaviour, ILobbyRoom
{

	#region Private Serialized variables

	/// <summary>
	/// Awake replaces this serialized reference with the first GuiModalMessage found under the
	/// parent.
	/// </summary>
	[SerializeField] private GuiModalMessage modalMessage;
    [SerializeField]
    private GameObject rootLobbyRoom;

    [SerializeField]
    private UILabel labelRoomName;

    [SerializeField]
    private UIButton buttonLeaveGame;

    [SerializeField]
    private UIButton buttonStartGame;

    [SerializeField]
    private GameObject playersParent;

    /// <summary>
    /// Fixed player slots, indexed by the player index passed to AddPlayer, RemovePlayer,
    /// UpdatePlayerColor and UpdateAiPlayer. An empty slot has a null playerholder.
    /// </summary>
    [SerializeField]
    private RoomPlayerDetails[] players;

    [SerializeField]
    private UILabel locationLabel;

    [SerializeField]
    private UILabel passwordNameLabel;

    [SerializeField]
    private UILabel passwordValueLabel;

    [SerializeField]
    private UILabel gameModeLabel;

    [SerializeField]
    private UILabel eventFrequencyLabel;

    [SerializeField]
    private UILabel resourceDistributionLabel;

    [SerializeField]
    private UILabel startingFundsLabel;

    [SerializeField]
    private UILabel timeDurationLabel;

    [SerializeField]
    private UILabel targetOilLabel;

    [SerializeField]
    private UILabel targetLabel;

    [SerializeField]
    private RoomSettings roomSettings;

    [SerializeField]
    private ChatInput chatInput;

    [SerializeField]
    private UIButton editSettings;

    [SerializeField]
    private UILabel readyLabel;

    /// <summary>
    /// Per-location presets copied into the main menu popups by LoadDefaultSettings, one for each
    /// case of its switch.
    /// </summary>
    [SerializeField]
    private RoomSettings northSeaDefaultSettings;
    
    [SerializeField]
    private RoomSettings qatarDefaultSettings;

    [SerializeField]
    private RoomSettings westAfricaDefaultSettings;

    [SerializeField]
    private RoomSettings gulfOfMexicoDefaultSettings;

    [SerializeField]
    private RoomSettings fifthLocationDefaultSettings;

	#endregion

	#region Private Not Serialized variables
    /// <summary>
    /// Stays null until SetPhotonView runs, and every RPC sent by the handlers below needs it, so
    /// SetPhotonView must be called before any setting, ready or chat event.
    /// </summary>
    private PhotonView photonView;

    private TweenAlpha readyLabelTween;

    /// <summary>
    /// Cached main menu reference, filled lazily by MainMenuGUI.
    /// </summary>
    private GuiMainMenu _mainMenu;
    public GuiMainMenu MainMenuGUI {
        get {
            // Unity's overloaded null check also treats a destroyed menu as null, so the lookup
            // runs again in that case. The as-cast leaves the field null if the locator holds
            // another type.
            if(_mainMenu == null) {
                _mainMenu = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiMainMenu as GuiMainMenu;
            }
            return _mainMenu;
        }
    }

    /// <summary>
    /// Reused outgoing table for room custom properties. It is cleared and refilled on every
    /// AddPlayer and RemovePlayer made by the master.
    /// </summary>
    private ExitGames.Client.Photon.Hashtable roomOpponentProperties = new ExitGames.Client.Photon.Hashtable();
    /// <summary>
    /// Display names of everyone in the room, keyed by player uid. AddPlayer uses Dictionary.Add,
    /// so a uid must be removed before it can be added again.
    /// </summary>
    private Dictionary<int, string> opponentNames = new Dictionary<int, string>();

    /// <summary>
    /// Starts as the cast of -1, so the first LoadDefaultSettings call applies presets unless
    /// Location defines that value.
    /// </summary>
    private Location currentLocation = (Location)(-1);

	#endregion

	#region Public Not Serialized variables
    /// <summary>
    /// True only when the widget alpha is exactly 1, so a screen that is still fading in or out
    /// counts as not showing.
    /// </summary>
    public bool isShowing {
        get {
            return GetComponent<UIWidget>().alpha == 1.0f ? true : false;
        }
    }

	public TweenAlpha tweenAlpha;
	#endregion

	#region Private methods
	private void Awake()
	{
        // Registers this instance with the locator so other screens can reach it.
        GuiLocator.Provide(this);

        // The true argument includes inactive children. Indexing [0] throws if the parent holds no
        // GuiModalMessage.
        modalMessage = gameObject.transform.parent.GetComponentsInChildren<GuiModalMessage>(true)[0];

        // readyLabel must carry a TweenAlpha, because AllPlayersReady plays it forward and in
        // reverse.
        readyLabelTween = readyLabel.GetComponent<TweenAlpha>();
	}

    void Start()
    {
        // The master starts with a visible but disabled start button until AllPlayersReady and
        // EnoughPlayers both pass. Other clients never see the button here.
        if(PhotonNetwork.isMasterClient) {
            buttonStartGame.isEnabled = false;
        } else {
            buttonStartGame.gameObject.SetActive(false);
        }

        buttonLeaveGame.onClick.Add(new EventDelegate(OnLeaveRoomButton));

        // Two delegates run in order on one click: first the settings panel fades in, then the
        // game name and password controls are refreshed.
        editSettings.onClick.Add(new EventDelegate(RoomSettingsTweenAlphaPlayForward));
        editSettings.onClick.Add(new EventDelegate(OnEditSettings));

        readyLabel.text = GUIString.NotAllPlayersReady;
        readyLabelTween.PlayForward();

        UpdateChatAppendString();

        // The popup is selected by its localized display text, not by enum name.
        MainMenuGUI.locationList.value = Location.NorthSea.LocalizedToString();
    }

    void Update()
    {
    }

    /// <summary>
    /// The master broadcasts the new location to every client, including itself, then updates the
    /// description, unreadies itself and loads that location's presets. Outside a room the change
    /// is only local. A non-master in a room only records the location, so a later
    /// LoadDefaultSettings call compares against it.
    /// </summary>
    public void OnLocationChanged()
    {
        if(PhotonNetwork.isMasterClient) {
            // NetworkRoom
            string method = ((Action<string>)SingletonMonoBehaviour<NetworkRoom>.Instance.UpdateLocation).Method.Name;
            photonView.RPC(method, PhotonTargets.All, MainMenuGUI.locationList.data.ToString());

            UpdateLocationInput(MainMenuGUI.locationList.data.ToString());
            UnreadyLocalPlayer();
            LoadDefaultSettings((Location)MainMenuGUI.locationList.data);
        } else if(PhotonNetwork.room == null) {
            UpdateLocationInput(MainMenuGUI.locationList.data.ToString());
            LoadDefaultSettings((Location)MainMenuGUI.locationList.data);
        } else if(!PhotonNetwork.isMasterClient) {
            currentLocation = (Location)MainMenuGUI.locationList.data;
        }
    }

    /// <summary>
    /// Used only outside a room. It updates the simple description, loads presets, and then copies
    /// the display value across so the full location list matches.
    /// </summary>
    public void OnSimpleLocationChanged()
    {
        if(PhotonNetwork.room == null) {
            UpdateSimpleLocationInput(MainMenuGUI.simpleLocationList.data.ToString());
            LoadDefaultSettings((Location)MainMenuGUI.simpleLocationList.data);
            MainMenuGUI.locationList.value = MainMenuGUI.simpleLocationList.value;
        }
    }

    /// <summary>
    /// The game mode decides whether the time or the target-oil controls are shown, so the
    /// visibility is refreshed locally as well as sent.
    /// </summary>
    public void OnGameModeChanged()
    {
        if(PhotonNetwork.isMasterClient) {
            string method = ((Action<string>)SingletonMonoBehaviour<NetworkRoom>.Instance.UpdateGameMode).Method.Name;
            photonView.RPC(method, PhotonTargets.All, MainMenuGUI.gameModeList.data.ToString());

            UpdateGameModeInput(MainMenuGUI.gameModeList.data.ToString());
            UnreadyLocalPlayer();
        } else if(PhotonNetwork.room == null) {
            UpdateGameModeInput(MainMenuGUI.gameModeList.data.ToString());
        }
    }

    /// <summary>
    /// This and the four handlers below follow one pattern: only the master sends, to All, and then
    /// clears its own ready state. Other clients do nothing.
    /// </summary>
    public void OnResourceDistributionChanged()
    {
        if(PhotonNetwork.isMasterClient) {
            string method = ((Action<string>)SingletonMonoBehaviour<NetworkRoom>.Instance.UpdateResourceDistribution).Method.Name;
            photonView.RPC(method, PhotonTargets.All, MainMenuGUI.resourceDistributionList.data.ToString());

            UnreadyLocalPlayer();
        }
    }

    public void OnEventFrequencyChanged()
    {
        if(PhotonNetwork.isMasterClient) {
            string method = ((Action<string>)SingletonMonoBehaviour<NetworkRoom>.Instance.UpdateEventFrequency).Method.Name;
            photonView.RPC(method, PhotonTargets.All, MainMenuGUI.eventFrequencyList.data.ToString());

            UnreadyLocalPlayer();
        }
    }

    public void OnStartFundsChanged()
    {
        if(PhotonNetwork.isMasterClient) {
            string method = ((Action<string>)SingletonMonoBehaviour<NetworkRoom>.Instance.UpdateStartFunds).Method.Name;
            photonView.RPC(method, PhotonTargets.All, MainMenuGUI.startFundsList.data.ToString());

            UnreadyLocalPlayer();
        }
    }

    public void OnTargetOilAmountChanged()
    {
        if(PhotonNetwork.isMasterClient) {
            string method = ((Action<string>)SingletonMonoBehaviour<NetworkRoom>.Instance.UpdateTargetOilAmount).Method.Name;
            photonView.RPC(method, PhotonTargets.All, MainMenuGUI.targetOilAmountList.data.ToString());

            UnreadyLocalPlayer();
        }
    }

    public void OnTimedModeDurationChanged()
    {
        if(PhotonNetwork.isMasterClient) {
            string method = ((Action<string>)SingletonMonoBehaviour<NetworkRoom>.Instance.UpdateTimedModeDuration).Method.Name;
            photonView.RPC(method, PhotonTargets.All, MainMenuGUI.timedModeDurationList.data.ToString());

            UnreadyLocalPlayer();
        }
    }

    /// <summary>
    /// Finds the local player's slot by Photon ID and broadcasts that toggle's value. If no slot
    /// matches, false is sent.
    /// </summary>
    public void OnPlayerReadyChanged()
    {
        bool isReady = false;
        for(int i=0; i<players.Length; i++) {
            if(players[i].playerholder == null) {
                continue;
            }

            if(players[i].playerholder.photonPlayer.ID == PhotonNetwork.player.ID) {
                isReady = players[i].readyToggle.value;
                break;
            }
        }

        string method = ((Action<int, bool>)SingletonMonoBehaviour<NetworkRoom>.Instance.UpdatePlayerReady).Method.Name;
        photonView.RPC(method, PhotonTargets.All, PhotonNetwork.player.ID, isReady);

        // AllPlayersReady is called on every client because it also updates the ready label. Only
        // the master uses its result.
        bool allReady = AllPlayersReady();
        if(PhotonNetwork.isMasterClient) {
            buttonStartGame.isEnabled = allReady && EnoughPlayers();
        }
    }

    /// <summary>
    /// NGUIText.StripSymbols removes markup, so typed text cannot carry its own colour or
    /// formatting tags. An empty result sends nothing.
    /// </summary>
    public void OnChatSubmit()
    {
        string chatLine = NGUIText.StripSymbols(chatInput.GetComponent<UIInput>().value);

        if(!string.IsNullOrEmpty(chatLine)) {
            chatLine = chatInput.appendString + chatLine;

            string method = ((Action<string>)SingletonMonoBehaviour<NetworkRoom>.Instance.NewChatLine).Method.Name;
            // The RPC goes to Others only, so this method does not add the line to the local chat
            // list.
            photonView.RPC(method, PhotonTargets.Others, chatLine);
        }
    }

    /// <summary>
    /// Both parameters are ignored. The chat prefix is rebuilt from the current local colour and
    /// name.
    /// </summary>
    public void OnPlayerChangedColor(int playerIndex, int colorIndex)
    {
        UpdateChatAppendString();
    }

    public void OnEditSettings()
    {
        SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiMainMenu.UpdateGameNameAndPasswordEnabled();
    }

    public void OnLeaveRoomButton()
    {
        // In a custom single-player game, leaving returns to the single-player menu and clears the
        // flag. Otherwise the room list is shown.
        if(SingletonInstantiatingMonoBehaviour<MainMenu>.Instance.IsCustomSinglePlayerGame) {
            MainMenuGUI.tweenAlphaSinglePlayerMenu.PlayForward();
            SingletonInstantiatingMonoBehaviour<MainMenu>.Instance.IsCustomSinglePlayerGame = false;
        }
        else {
            SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiLobbyRoomsList.Show();
        }
    }

    public void RoomSettingsTweenAlphaPlayForward()
    {
        MainMenuGUI.tweenAlphaRoomSettings.PlayForward();
    }
	#endregion

	#region Public methods
	public void SetRoomState(bool state)
    {
        this.gameObject.SetActive(state);
    }

    /// <summary>
    /// Resets the screen for a newly entered room: slots and chat are cleared, and the title and
    /// password visibility are chosen. Only the master outside a tournament gets the edit-settings
    /// button.
    /// </summary>
    public void ShowRoom()
    {
        editSettings.gameObject.SetActive(!SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.inTournament && PhotonNetwork.isMasterClient);

        Room room = PhotonNetwork.room;

        tweenAlpha.PlayForward();

        string prettyName = SingletonMonoBehaviour<NetworkRoom>.Instance.GetPrettyRoomName();

        for(int i = 0; i < players.Length; i++) {
            players[i].ClearFields();
        }

        if(SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.inTournament) {
            // Inside a tournament the title is the tournament name and room name separated by a
            // colon. Otherwise the @NAME@ token in the localized template is replaced.
            labelRoomName.text = SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.tournament.name + ": " + prettyName;
        }
        else {
            labelRoomName.text = GUIString.RoomName.Replace("@NAME@", prettyName);
        }

        // Tournament and offline rooms hide the password row.
        if(SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.inTournament || PhotonNetwork.offlineMode) {
            passwordNameLabel.gameObject.SetActive(false);
        }
        else {
            passwordNameLabel.gameObject.SetActive(true);
        }

        chatInput.textList.Clear();
        UpdateChatAppendString();
    }

    /// <summary>
    /// Clears slot fields and opponent names only. The uid-to-colour map in PlayerColorController
    /// is left as it is.
    /// </summary>
    public void ClearRoom()
    {
        for(int i = 0; i < players.Length; i++) {
            players[i].ClearFields();
        }

        opponentNames.Clear();
    }

    /// <summary>
    /// Replaces any earlier start handler, so repeated calls never stack. When clicked, the handler
    /// builds roomSettings from the current popup data and AI slots and passes it to
    /// startMultiplayerGame.
    /// </summary>
    public void SetButtonOnStartGame(Action<RoomSettings> startMultiplayerGame, bool isMaster)
    {
        buttonStartGame.onClick.Clear();
        buttonStartGame.onClick.Add(new EventDelegate(
            delegate() {
                // Starting is refused only inside a tournament whose current location is
                // FifthLocation. That case shows a modal and returns to the room list.
                if(!SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.inTournament || SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.currentLocation != Location.FifthLocation) {
                    // The button is hidden at once so a second click cannot start twice.
                    // ReEnableStartGameButton brings it back.
                    buttonStartGame.gameObject.SetActive(false);

                    // Each popup's data must be the enum value whose name Enum.Parse accepts. An
                    // unknown name throws ArgumentException.
                    roomSettings.location = (Location)Enum.Parse(typeof(Location), MainMenuGUI.locationList.data.ToString());
                    roomSettings.gameMode = (MultiplayerGameMode)Enum.Parse(typeof(MultiplayerGameMode), MainMenuGUI.gameModeList.data.ToString());
                    roomSettings.resourceDistribution = (MapResourceDistribution)Enum.Parse(typeof(MapResourceDistribution), MainMenuGUI.resourceDistributionList.data.ToString());
                    roomSettings.eventFrequency = (EventFrequency)Enum.Parse(typeof(EventFrequency), MainMenuGUI.eventFrequencyList.data.ToString());
                    // These unbox the popup data, so it must hold an int or an int-based enum.
                    // Otherwise the cast throws InvalidCastException.
                    roomSettings.startFunds = (int)MainMenuGUI.startFundsList.data;
                    roomSettings.targetOilAmount = (int)MainMenuGUI.targetOilAmountList.data;
                    roomSettings.timedModeDurationInSeconds = (int)MainMenuGUI.timedModeDurationList.data;

                    // AI difficulties fill the three slots in slot order. For example, slots
                    // [human, AI a, human, AI b] give numberOfAis 2, aiDifficulty1 a and
                    // aiDifficulty2 b. A fourth AI is counted but its difficulty is not stored.
                    roomSettings.numberOfAis = players.Count(playerDetails => playerDetails.isAi);
                    int aiIndex = 0;

                    for(int i = 0; i < players.Length; i++) {
                        if(players[i].isAi) {
                            if(aiIndex == 0) {
                                roomSettings.aiDifficulty1 = players[i].aiDifficulty;
                            } else if(aiIndex == 1) {
                                roomSettings.aiDifficulty2 = players[i].aiDifficulty;
                            } else if(aiIndex == 2) {
                                roomSettings.aiDifficulty3 = players[i].aiDifficulty;
                            }
                            aiIndex++;
                        }
                    }

                    Debug.Log("ButtonOnStartGame: " + roomSettings);
                    startMultiplayerGame(roomSettings);

                } else {
                    modalMessage.ShowModalMessage(Local.STR["TournamentNoScenarioActiveHeader"], Local.STR["TournamentNoScenarioActiveInfo"], () => {
                        SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiLobbyRoomsList.Show();
                    }, null);
                }
            }));
    }

	public void ReEnableStartGameButton()
	{
	    buttonStartGame.gameObject.SetActive(true);
	}

    /// <summary>
    /// This adds without clearing, so each call adds one more handler. They run alongside the
    /// OnLeaveRoomButton delegate added in Start.
    /// </summary>
    public void SetButtonOnLeaveGame(Action onLeaveAction)
    {
        buttonLeaveGame.onClick.Add(new EventDelegate(
            delegate() {
                onLeaveAction();
            }));
    }

    public void SetRoomSettingsGuiState(bool isMaster)
    {
        // Unity's overloaded equality makes a destroyed component equal null. This returns early
        // when the call arrives after the screen was destroyed.
        if(this == null) {
            return;
        }

        // Only the master sees the start button and the edit-settings button. Its enabled state
        // follows readiness and player count.
        buttonStartGame.gameObject.SetActive(isMaster);

        bool allReady = AllPlayersReady();
        if(isMaster) {
            buttonStartGame.isEnabled = allReady && EnoughPlayers();
        }

        editSettings.gameObject.SetActive(isMaster);

        UpdateGameModeInput(MainMenuGUI.gameModeList.value);
        UpdateLocationInput(MainMenuGUI.locationList.value);
    }

    /// <summary>
    /// Wires each slot's button to report that slot to the callback. Earlier handlers on the button
    /// are removed first.
    /// </summary>
    public void SetPlayerButtonCallback(Action<RoomPlayerDetails> callback)
    {
        for(int i = 0; i < players.Length; i++) {
            UIButton button = players[i].button;
            if(button != null) {
                // The for loop shares one variable across iterations, so this per-iteration copy
                // makes each closure report its own slot, not the final index.
                int iCopy = i;
                button.onClick.Clear();
                button.onClick.Add(new EventDelegate(
                    delegate() {
                        callback(players[iCopy]);
                    }));
            } else {
                Debug.LogError("Player button was null, not fucking cool! index:" + i);
            }
        }
    }

    /// <summary>
    /// Fills slot playerIndex from the container and records the player's colour and display name.
    /// The master then republishes the opponent list and re-evaluates the start button. playerIndex
    /// must be within the players array.
    /// </summary>
    public RoomPlayerDetails AddPlayer(int playerIndex, PlayerContainer playerholder)
    {
        RoomPlayerDetails player = players[playerIndex];

        Debug.Log("AddPlayer:" + playerIndex + "\n" + playerholder + "\n" + player + string.Empty);
        player.playerholder = playerholder;

        if(playerholder.isAi) {
            // AI names come from the slot index and difficulty. The opponent list further down
            // uses the overload that takes only the index.
            player.playerName = AiPlayer.GetName(playerIndex, playerholder.aiDifficulty);
        } else {
            player.playerName = playerholder.photonPlayer.name;
        }

        player.isAi = playerholder.isAi;
        player.aiDifficulty = playerholder.aiDifficulty;

        player.label.text = player.playerName;
        player.label.color = Color.white;

        if(player.crownSprite != null) {
            // photonPlayer is read before isAi is checked, so AI containers must also carry a
            // photonPlayer. The crown marks only a human master.
            player.crownSprite.enabled = (playerholder.photonPlayer.isMasterClient && !playerholder.isAi);
        }

        player.UpdateColorButton();

        // Only the local player's toggle accepts clicks and gets the OnPlayerReadyChanged
        // callback.
        if(playerholder.uid == NetworkConnect.Instance.localUid) {
            player.readyToggle.collider.enabled = true;
            UpdatePlayerDetails(playerholder.index, playerholder);
        }

        // Insert or overwrite, so re-adding a known uid updates its colour and does not throw.
        if(SingletonInstantiatingMonoBehaviour<PlayerColorController>.Instance.PlayerUid2PlayerColor.ContainsKey(playerholder.uid)) {
            SingletonInstantiatingMonoBehaviour<PlayerColorController>.Instance.PlayerUid2PlayerColor[playerholder.uid] = playerholder.playerColorIndex;
        } else {
            SingletonInstantiatingMonoBehaviour<PlayerColorController>.Instance.PlayerUid2PlayerColor.Add(playerholder.uid, playerholder.playerColorIndex);
        }

        if(playerholder.isAi) {
            // Dictionary.Add throws ArgumentException if this uid is already present.
            opponentNames.Add(playerholder.uid, AiPlayer.GetName(playerholder.index));
        } else {
            opponentNames.Add(playerholder.uid, player.playerName);
        }

        if(PhotonNetwork.isMasterClient) {
            // SetCustomProperties is sent from the cleared table, so Organizations and Teams are
            // read back from the room and re-sent unchanged next to the new Opponents array.
            string organizations = PhotonNetwork.room.customProperties["Organizations"] as string;
            string teams = PhotonNetwork.room.customProperties["Teams"] as string;

            roomOpponentProperties.Clear();
            roomOpponentProperties["Opponents"] = opponentNames.Values.ToArray();
            roomOpponentProperties["Organizations"] = organizations;
            roomOpponentProperties["Teams"] = teams;
            PhotonNetwork.room.SetCustomProperties(roomOpponentProperties);
        }

        bool allReady = AllPlayersReady();
        if(PhotonNetwork.isMasterClient) {
            buttonStartGame.isEnabled = allReady && EnoughPlayers();
        }

        return player;
    }

    /// <summary>
    /// Drops the player's colour and opponent entry. A missing uid is ignored by both removals. The
    /// slot's fields are not cleared here. The master republishes the opponent list the same way
    /// AddPlayer does.
    /// </summary>
    public void RemovePlayer(int playerIndex, PlayerContainer playerholder)
    {
        SingletonInstantiatingMonoBehaviour<PlayerColorController>.Instance.PlayerUid2PlayerColor.Remove(playerholder.uid);
        Debug.Log("RemovePlayer " + playerholder + " " + players[playerIndex]);
        opponentNames.Remove(playerholder.uid);

        if(PhotonNetwork.isMasterClient) {
            string organizations = PhotonNetwork.room.customProperties["Organizations"] as string;
            string teams = PhotonNetwork.room.customProperties["Teams"] as string;

            roomOpponentProperties.Clear();
            roomOpponentProperties["Opponents"] = opponentNames.Values.ToArray();
            roomOpponentProperties["Organizations"] = organizations;
            roomOpponentProperties["Teams"] = teams;
            PhotonNetwork.room.SetCustomProperties(roomOpponentProperties);
        }
    }

    /// <summary>
    /// Refreshes the crown, colour and ready wiring of each slot. The master then re-sends all
    /// seven settings so late joiners get current values. This also clears the master's own ready
    /// toggle.
    /// </summary>
    public void UpdatePlayerList()
    {
        if(rootLobbyRoom == null) {
            Debug.LogWarning("rootLobbyRoom was null");
            return;
        }

        
        foreach(RoomPlayerDetails player in players) {
            if(player.playerholder == null) {
                player.ClearFields();
            } else {
                // This path calls crownSprite without the null check that AddPlayer uses, so every
                // occupied slot here needs a crown sprite.
                player.crownSprite.enabled = (player.playerholder.photonPlayer.isMasterClient && !player.isAi);

                player.UpdateColorButton();

                if(!player.isAi) {
                    UpdatePlayerDetails(player.playerholder.index, player.playerholder);
                }
            }
        }
        

        if(PhotonNetwork.isMasterClient) {
            OnLocationChanged();
            OnGameModeChanged();
            OnResourceDistributionChanged();
            OnEventFrequencyChanged();
            OnStartFundsChanged();
            OnTargetOilAmountChanged();
            OnTimedModeDurationChanged();
        }
    }

    /// <summary>
    /// value is a Location member name. A non-master copies the localized label into its popup so
    /// it shows the master's choice. The master skips this because its popup is the source.
    /// </summary>
    public void SetLocationValue(string value)
    {
        Location location = (Location)Enum.Parse(typeof(Location), value);
        locationLabel.text = location.LocalizedToString();
        
        if(!PhotonNetwork.isMasterClient) {
            MainMenuGUI.locationList.value = locationLabel.text;
        }

        UpdateLocationInput(value);
        UnreadyLocalPlayer();
    }

    public void SetPasswordValue(string value)
    {
        passwordValueLabel.text = value;
    }

    /// <summary>
    /// This setter and the ones below use the same pattern as SetLocationValue. Each received
    /// change also clears the local ready toggle.
    /// </summary>
    public void SetGameModeValue(string value)
    {
        MultiplayerGameMode gameMode = (MultiplayerGameMode)Enum.Parse(typeof(MultiplayerGameMode), value);
        gameModeLabel.text = gameMode.LocalizedToString();
        
        if(!PhotonNetwork.isMasterClient) {
            MainMenuGUI.gameModeList.value = gameModeLabel.text;
        }

        UpdateGameModeInput(value);
        UnreadyLocalPlayer();
    }

    public void SetResourceDistributionValue(string value)
    {
        MapResourceDistribution resourceDistribution = (MapResourceDistribution)Enum.Parse(typeof(MapResourceDistribution), value);
        resourceDistributionLabel.text = resourceDistribution.LocalizedToString();

        if(!PhotonNetwork.isMasterClient) {
            MainMenuGUI.resourceDistributionList.value = resourceDistributionLabel.text;
        }
        
        UnreadyLocalPlayer();
    }

    public void SetEventFrequencyValue(string value)
    {
        EventFrequency eventFrequency = (EventFrequency)Enum.Parse(typeof(EventFrequency), value);
        eventFrequencyLabel.text = eventFrequency.LocalizedToString();

        if(!PhotonNetwork.isMasterClient) {
            MainMenuGUI.eventFrequencyList.value = eventFrequencyLabel.text;
        }
        
        UnreadyLocalPlayer();
    }

    public void SetStartFundsValue(string value)
    {
        StartFunds startFunds = (StartFunds)Enum.Parse(typeof(StartFunds), value);
        startingFundsLabel.text = startFunds.LocalizedToString();
        
        if(!PhotonNetwork.isMasterClient) {
            MainMenuGUI.startFundsList.value = startingFundsLabel.text;
        }
        
        UnreadyLocalPlayer();
    }

    public void SetTargetOilAmountValue(string value)
    {
        TargetOil targetOil = (TargetOil)Enum.Parse(typeof(TargetOil), value);
        targetOilLabel.text = targetOil.LocalizedToString();
        
        if(!PhotonNetwork.isMasterClient) {
            MainMenuGUI.targetOilAmountList.value = targetOilLabel.text;
        }
        
        UnreadyLocalPlayer();
    }

    public void SetTimedModeDurationValue(string value)
    {
        TimeDuration time = (TimeDuration)Enum.Parse(typeof(TimeDuration), value);
        timeDurationLabel.text = time.LocalizedToString();

        if(!PhotonNetwork.isMasterClient) {
            MainMenuGUI.timedModeDurationList.value = timeDurationLabel.text;
        }
        
        UnreadyLocalPlayer();
    }

    public void SetPhotonView(PhotonView phView)
    {
        photonView = phView;
    }

    /// <summary>
    /// Sets the toggle of every slot whose Photon ID matches. Slots without a holder are skipped.
    /// </summary>
    public void SetPlayerReadyState(int playerId, bool state)
    {
        foreach(RoomPlayerDetails player in players) {
            if(player.playerholder == null) {
                continue;
            }

            if(player.playerholder.photonPlayer.ID == playerId) {
                player.readyToggle.value = state;
            }
        }

        bool allReady = AllPlayersReady();
        if(PhotonNetwork.isMasterClient) {
            buttonStartGame.isEnabled = allReady && EnoughPlayers();
        }
    }

    public void AddChatLine(string chatLine)
    {
        chatInput.textList.Add(chatLine);
    }

    /// <summary>
    /// colorId indexes availableColors and must be in range. The guards only log and return while
    /// slots are not yet filled.
    /// </summary>
    public void UpdatePlayerColor(int playerIndex, int colorId)
    {
        if(players == null) {
            Debug.LogWarning("UpdatePlayerColor called to early, players == null");
            return;
        }

        RoomPlayerDetails player = players[playerIndex];
        if(player == null || player.playerholder == null) {
            Debug.LogWarning("UpdatePlayerColor called to early, player " + playerIndex + " == null");
            return;
        }
        
        // For the local player, the hex colour is stored in the shared static and the chat prefix
        // is rebuilt, so later chat lines carry the new colour.
        if(player.playerholder.uid == NetworkConnect.Instance.localUid) {
            RoomSettingsComponent.localPlayerHexColour = HexConverter.ColorToHex(SingletonInstantiatingMonoBehaviour<PlayerColorController>.Instance.availableColors[colorId].primaryColor);
            UpdateChatAppendString();
        }

        if(SingletonInstantiatingMonoBehaviour<PlayerColorController>.Instance.PlayerUid2PlayerColor.ContainsKey(player.playerholder.uid)) {
            SingletonInstantiatingMonoBehaviour<PlayerColorController>.Instance.PlayerUid2PlayerColor[player.playerholder.uid] = colorId;
        } else {
            SingletonInstantiatingMonoBehaviour<PlayerColorController>.Instance.PlayerUid2PlayerColor.Add(player.playerholder.uid, colorId);
        }

        player.UpdateColorButton();
    }

    /// <summary>
    /// A difficulty of None empties the AI slot. Any other value refreshes it from the network
    /// data. The container's own index is used, not playerIndex.
    /// </summary>
    public void UpdateAiPlayer(int playerIndex)
    {
        Debug.Log("UpdateAiPlayerDifficulty " + playerIndex);
        RoomPlayerDetails playerDetails = players[playerIndex];
        PlayerContainer playerContainer = playerDetails.playerholder;

        if(playerContainer != null) {
            if(playerContainer.aiDifficulty == AiPlayer.Difficulty.None) {
                players[playerContainer.index].ClearFields();
            }
            else {
                players[playerContainer.index].ReceiveNetworkUpdateAi();
            }
        }
    }

    public RoomPlayerDetails[] Players 
    { 
        get { return players; } 
    }
	#endregion

	#region Private helper methods
	/// <summary>
	/// Only the local player's toggle gets the ready callback. The clear comes first so repeated
	/// calls do not register it twice.
	/// </summary>
	void UpdatePlayerDetails(int index, PlayerContainer player)
	{
        Debug.Log("    UpdatePlayerDetails " + index + " " + player.uid + " " + NetworkConnect.Instance.localUid);
        bool isMe = (player.uid == NetworkConnect.Instance.localUid);
		if(isMe) {
            players[index].readyToggle.onChange.Clear();
            players[index].readyToggle.onChange.Add(new EventDelegate(OnPlayerReadyChanged));
		}
	}

	/// <summary>
	/// Returns true when every occupied human slot with a valid ID is ticked. AI slots, empty slots
	/// and ID -1 are ignored, so a room with no such humans counts as ready. As a side effect it
	/// shows or hides the ready label.
	/// </summary>
	bool AllPlayersReady()
	{
		foreach(RoomPlayerDetails player in players) {
			if(player.playerholder == null || player.playerholder.photonPlayer.ID == -1 || player.isAi) {
				continue;
			}

			if(!player.readyToggle.value) {
                readyLabel.text = GUIString.NotAllPlayersReady;
                readyLabelTween.PlayForward();
				return false;
			}
		}

        readyLabelTween.PlayReverse();
		return true;
	}

    /// <summary>
    /// Counts occupied slots whose ID is not -1, and AI slots count too. For example, one human and
    /// one AI give 2, which is enough.
    /// </summary>
    bool EnoughPlayers()
	{
	    int numPlayers = 0;
		foreach(RoomPlayerDetails player in players)
		{
			if(player.playerholder == null || player.playerholder.photonPlayer.ID == -1)
			{
				continue;
			}
		    numPlayers++;
		}

	    return numPlayers >= 2;
	}

    /// <summary>
    /// Only the first slot that matches the local Photon ID is changed.
    /// </summary>
    void UnreadyLocalPlayer()
    {
        foreach(RoomPlayerDetails player in players) {
            if(player.playerholder == null || player.playerholder.photonPlayer.ID != PhotonNetwork.player.ID) {
                continue;
            }

            player.readyToggle.value = false;
            break;
        }
    }

    void UpdateChatAppendString()
    {
        // Builds an NGUI colour-tag prefix: the local colour wraps the bracketed player name, [-]
        // closes that colour, and a fixed colour then opens for the message text.
        chatInput.appendString = "[" + RoomSettingsComponent.localPlayerHexColour + "]" + "[" + PhotonNetwork.player.name + "]:[-] [004D71]";
    }

    /// <summary>
    /// Overwrites the six setting popups with the location's preset, unless that location is
    /// already current, so reselecting a location keeps any manual edits. A location outside the
    /// switch only updates currentLocation.
    /// </summary>
    void LoadDefaultSettings(Location location)
    {
        Debug.Log("LoadDefaultSettings: newLocation=" + location + ", currentLocation=" + currentLocation);
        if(location == currentLocation) {
            return;
        }
        currentLocation = location;

        switch(location) {
            case Location.NorthSea: {
                MainMenuGUI.gameModeList.value = northSeaDefaultSettings.gameMode.LocalizedToString();
                MainMenuGUI.eventFrequencyList.value = northSeaDefaultSettings.eventFrequency.LocalizedToString();
                MainMenuGUI.resourceDistributionList.value = northSeaDefaultSettings.resourceDistribution.LocalizedToString();
                // The stored ints are cast to StartFunds, TimeDuration and TargetOil, so each
                // preset value must be a defined member of that enum to localize as intended.
                MainMenuGUI.startFundsList.value = ((StartFunds)northSeaDefaultSettings.startFunds).LocalizedToString();
                MainMenuGUI.timedModeDurationList.value = ((TimeDuration)northSeaDefaultSettings.timedModeDurationInSeconds).LocalizedToString();
                MainMenuGUI.targetOilAmountList.value = ((TargetOil)northSeaDefaultSettings.targetOilAmount).LocalizedToString();
            } break;
            case Location.Qatar: {
                MainMenuGUI.gameModeList.value = qatarDefaultSettings.gameMode.LocalizedToString();
                MainMenuGUI.eventFrequencyList.value = qatarDefaultSettings.eventFrequency.LocalizedToString();
                MainMenuGUI.resourceDistributionList.value = qatarDefaultSettings.resourceDistribution.LocalizedToString();
                MainMenuGUI.startFundsList.value = ((StartFunds)qatarDefaultSettings.startFunds).LocalizedToString();
                MainMenuGUI.timedModeDurationList.value = ((TimeDuration)qatarDefaultSettings.timedModeDurationInSeconds).LocalizedToString();
                MainMenuGUI.targetOilAmountList.value = ((TargetOil)qatarDefaultSettings.targetOilAmount).LocalizedToString();
            } break;
            case Location.WestAfrica: {
                MainMenuGUI.gameModeList.value = westAfricaDefaultSettings.gameMode.LocalizedToString();
                MainMenuGUI.eventFrequencyList.value = westAfricaDefaultSettings.eventFrequency.LocalizedToString();
                MainMenuGUI.resourceDistributionList.value = westAfricaDefaultSettings.resourceDistribution.LocalizedToString();
                MainMenuGUI.startFundsList.value = ((StartFunds)westAfricaDefaultSettings.startFunds).LocalizedToString();
                MainMenuGUI.timedModeDurationList.value = ((TimeDuration)westAfricaDefaultSettings.timedModeDurationInSeconds).LocalizedToString();
                MainMenuGUI.targetOilAmountList.value = ((TargetOil)westAfricaDefaultSettings.targetOilAmount).LocalizedToString();
            } break;
            case Location.GulfOfMexico: {
                MainMenuGUI.gameModeList.value = gulfOfMexicoDefaultSettings.gameMode.LocalizedToString();
                MainMenuGUI.eventFrequencyList.value = gulfOfMexicoDefaultSettings.eventFrequency.LocalizedToString();
                MainMenuGUI.resourceDistributionList.value = gulfOfMexicoDefaultSettings.resourceDistribution.LocalizedToString();
                MainMenuGUI.startFundsList.value = ((StartFunds)gulfOfMexicoDefaultSettings.startFunds).LocalizedToString();
                MainMenuGUI.timedModeDurationList.value = ((TimeDuration)gulfOfMexicoDefaultSettings.timedModeDurationInSeconds).LocalizedToString();
                MainMenuGUI.targetOilAmountList.value = ((TargetOil)gulfOfMexicoDefaultSettings.targetOilAmount).LocalizedToString();
            } break;
            case Location.FifthLocation: {
                MainMenuGUI.gameModeList.value = fifthLocationDefaultSettings.gameMode.LocalizedToString();
                MainMenuGUI.eventFrequencyList.value = fifthLocationDefaultSettings.eventFrequency.LocalizedToString();
                MainMenuGUI.resourceDistributionList.value = fifthLocationDefaultSettings.resourceDistribution.LocalizedToString();
                MainMenuGUI.startFundsList.value = ((StartFunds)fifthLocationDefaultSettings.startFunds).LocalizedToString();
                MainMenuGUI.timedModeDurationList.value = ((TimeDuration)fifthLocationDefaultSettings.timedModeDurationInSeconds).LocalizedToString();
                MainMenuGUI.targetOilAmountList.value = ((TargetOil)fifthLocationDefaultSettings.targetOilAmount).LocalizedToString();
            } break;
        }

        // Gathers the resulting popup values into one debug log entry.
        string cos = string.Empty;
        cos += "MainMenu.gameModeList.value=" + MainMenuGUI.gameModeList.value + "\n";
        cos += "MainMenu.eventFrequencyList.value=" + MainMenuGUI.eventFrequencyList.value + "\n";
        cos += "MainMenu.resourceDistributionList.value=" + MainMenuGUI.resourceDistributionList.value + "\n";
        cos += "MainMenu.startFundsList.value=" + MainMenuGUI.startFundsList.value + "\n";
        cos += "MainMenu.timedModeDurationList.value=" + MainMenuGUI.timedModeDurationList.value + "\n";
        cos += "MainMenu.targetOilAmountList.value=" + MainMenuGUI.targetOilAmountList.value + "\n";
        Debug.Log(cos);
    }

    /// <summary>
    /// Compares against enum names. TargetOil shows the target-oil rows and hides the time rows,
    /// Timed and ROI do the opposite, and any other string leaves visibility unchanged. Both the
    /// room labels and the main menu popups are switched.
    /// </summary>
    void UpdateGameModeInput(string value)
    {
        Debug.Log("UpdateGameModeInput " + value);
        if(value == MultiplayerGameMode.TargetOil.ToString()) {
            timeDurationLabel.transform.parent.gameObject.SetActive(false);
            targetOilLabel.transform.parent.gameObject.SetActive(true);
            
            MainMenuGUI.timedModeDurationList.transform.parent.gameObject.SetActive(false);
            MainMenuGUI.targetOilAmountList.transform.parent.gameObject.SetActive(true);
        } else if(value == MultiplayerGameMode.Timed.ToString() || value == MultiplayerGameMode.ROI.ToString()) {
            targetOilLabel.transform.parent.gameObject.SetActive(false);
            timeDurationLabel.transform.parent.gameObject.SetActive(true);
            
            MainMenuGUI.targetOilAmountList.transform.parent.gameObject.SetActive(false);
            MainMenuGUI.timedModeDurationList.transform.parent.gameObject.SetActive(true);
        } else {}
    }

    /// <summary>
    /// Maps a Location name to its description text. An unmatched string leaves the current
    /// description as it is.
    /// </summary>
    void UpdateLocationInput(string value)
    {
        if(value.Equals(Location.NorthSea.ToString())) {
            MainMenuGUI.locationDescriptionLabel.text = GUIString.NorthSeaDescription;
        }
        else if(value.Equals(Location.Qatar.ToString())) {
            MainMenuGUI.locationDescriptionLabel.text = GUIString.QatarDescription;
        }
        else if(value.Equals(Location.WestAfrica.ToString())) {
            MainMenuGUI.locationDescriptionLabel.text = GUIString.WestAfricaDescription;
        }
        else if(value.Equals(Location.GulfOfMexico.ToString())) {
            MainMenuGUI.locationDescriptionLabel.text = GUIString.GulfOfMexicoDescription;
        }
        else if(value.Equals(Location.FifthLocation.ToString())) {
            MainMenuGUI.locationDescriptionLabel.text = GUIString.FifthLocationDescription;
        }
    }

    /// <summary>
    /// Same mapping as UpdateLocationInput, but it writes to the simple-mode description label.
    /// </summary>
    void UpdateSimpleLocationInput(string value)
    {
        if(value.Equals(Location.NorthSea.ToString())) {
            MainMenuGUI.simpleLocationDescriptionLabel.text = GUIString.NorthSeaDescription;
        }
        else if(value.Equals(Location.Qatar.ToString())) {
            MainMenuGUI.simpleLocationDescriptionLabel.text = GUIString.QatarDescription;
        }
        else if(value.Equals(Location.WestAfrica.ToString())) {
            MainMenuGUI.simpleLocationDescriptionLabel.text = GUIString.WestAfricaDescription;
        }
        else if(value.Equals(Location.GulfOfMexico.ToString())) {
            MainMenuGUI.simpleLocationDescriptionLabel.text = GUIString.GulfOfMexicoDescription;
        }
        else if(value.Equals(Location.FifthLocation.ToString())) {
            MainMenuGUI.simpleLocationDescriptionLabel.text = GUIString.FifthLocationDescription;
        }
    }
	#endregion
}
