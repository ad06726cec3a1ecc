/*
 * Drives the main menu screen, from the start menu through the single-player, multiplayer,
 * tournament and room-settings panels, by fading TweenAlpha panels in and out. Other code injects
 * behavior through the SetButton… methods, which attach callbacks to the NGUI buttons; the
 * popup-list and input change handlers mostly forward to the lobby room, which is resolved lazily
 * through GuiLocator. Awake must run before callers use SetMultiplayerButtonState or ShowModal,
 * since it finds the modal window. Start must run before OnSettingsSave, since it caches the lobby
 * room's tween. Update keeps the create-room button enabled only while CanJoinRoom holds. The
 * audio and fullscreen handlers pass the chosen option to the sound and settings singletons.
 */
using UnityEngine;

/**
 * GUI class for the main menu screen
 **/
public class GuiMainMenu : MonoBehaviour, IMainMenu
{
  [SerializeField]
  private GuiModalMessage modalMessage;

  [SerializeField]
  private UIButton buttonSingleplayer;
  [SerializeField]
  private UIButton buttonMultiplayer;
  [SerializeField]
  private UIInput inputPlayerName;
  [SerializeField]
  public UIInput inputGameName;
  [SerializeField]
  public UIInput inputSimpleGameName;
  [SerializeField]
  private UIInput inputSimpleGamePassword;
  [SerializeField]
  private UIButton buttonCustomGame;
  [SerializeField]
  private UIButton buttonCreateGame;
  [SerializeField]
  private UIButton buttonJoinGame;
  [SerializeField]
  private UIButton buttonMultiplayerSettingsSave;
  [SerializeField]
  private UIButton buttonFullscreen;
  [SerializeField]
  private UIButton buttonKnowledgBase;
  [SerializeField]
  private UIButton buttonExit;
  [SerializeField]
  private UIButton buttonEducationCenter;

  [SerializeField]
  public UICustomPopupList locationList;
  [SerializeField]
  public UICustomPopupList simpleLocationList;
  [SerializeField]
  public UILabel locationDescriptionLabel;
  [SerializeField]
  public UILabel simpleLocationDescriptionLabel;

  [SerializeField]
  public UICustomPopupList gameModeList;
  [SerializeField]
  private UILabel gameModeDescription;

  [SerializeField]
  public UICustomPopupList eventFrequencyList;
  [SerializeField]
  public UICustomPopupList resourceDistributionList;
  [SerializeField]
  public UICustomPopupList startFundsList;

  [SerializeField]
  public UICustomPopupList timedModeDurationList;

  [SerializeField]
  public UICustomPopupList targetOilAmountList;

  [SerializeField]
  private UICustomPopupList fullscreenModeList;
  [SerializeField]
  private UICustomPopupList musicModeList;
  [SerializeField]
  private UICustomPopupList soundFxModeList;

  [SerializeField]
  public TweenAlpha tweenAlphaStartMenu;
  [SerializeField]
  public TweenAlpha tweenAlphaSinglePlayerMenu;
  [SerializeField]
  public TweenAlpha tweenAlphaRoomSettings;
  [SerializeField]
  public TweenAlpha tweenAlphaSimpleRoomSettings;
  [SerializeField]
  public TweenAlpha tweenAlphaMultiplayerMenu;
  [SerializeField]
  public TweenAlpha tweenAlphaTournamentCreateGame;
  [SerializeField]
  public TweenAlpha tournamentMenu;

  /// <summary>
  /// Cached in Start from the lobby room's GameObject; OnSettingsSave fades it in.
  /// </summary>
  private TweenAlpha tweenAlphaRoom;

  private bool creatingGame;
  /// <summary>
  /// Gates MultiplayerGameButtonPushed: when false, the player gets a modal message instead of the
  /// multiplayer menu.
  /// </summary>
  private bool hasNetworkConnection;
  private GuiLobbyRoom _lobbyRoom;
  #region Getters and Setters
  public GuiLobbyRoom LobbyRoom
  {
    get
    {
      // Resolved on first access and then cached; if the locator's lobby room is not a
      // GuiLobbyRoom, the cast yields null and the lookup repeats on the next access.
      if (this._lobbyRoom == null)
      {
        this._lobbyRoom = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiLobbyRoom as GuiLobbyRoom;
      }
      return this._lobbyRoom;
    }
  }
  #endregion

  void Awake()
  {
    // Registers this instance with GuiLocator so other GUI code can reach the main menu.
    GuiLocator.Provide(this);
    // Seeds the target-oil and timed-duration popups from the multiplayer game-balance row,
    // converted to strings because the lists hold string values.
    Google2u.GameBalanceDataRow gameBalance = Google2u.GameBalanceData.Instance.GetRow(Google2u.GameBalanceData.rowIds.MultiplayerGame);
    this.targetOilAmountList.value = gameBalance._endGameOil + "";
    this.timedModeDurationList.value = gameBalance._endGameTime + "";

    // The search includes inactive children because GuiModalMessage deactivates itself in its own
    // Awake; without the flag it would not be found. It takes the first match and throws if there
    // is none.
    this.modalMessage = transform.parent.GetComponentsInChildren<GuiModalMessage>(true)[0];

    this.hasNetworkConnection = false;
    // The exit button is hidden on the web player, iPhone and Android builds.
    if (Application.isWebPlayer || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
    {
      this.buttonExit.gameObject.SetActive(false);
    }
    this.simpleLocationList.onChange.Add(new EventDelegate(this.OnSimpleLocationChanged));

    // Get Button Text from UIButton and replace literal
    this.buttonFullscreen.GetComponentInChildren<UILabel>().text = GUIString.InGameMenuToggleFullscreen;


    // Multiplayer starts disabled until a caller reports a network connection via
    // SetMultiplayerButtonState (in LAN mode it is enabled: its menu finds the server).
    SetMultiplayerButtonState(false);

   
  }

  void Start()
  {

    var lobbyRoom = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiLobbyRoom as GuiLobbyRoom;
    // The tween is cached here, so OnSettingsSave relies on Start having run.
    this.tweenAlphaRoom = lobbyRoom.GetComponent<TweenAlpha>();


    // Both editing and submitting pass through OnSimpleGamePasswordChanged, which forces the
    // password to lower case.
    this.inputSimpleGamePassword.onChange.Add(new EventDelegate(this.OnSimpleGamePasswordChanged));
    this.inputSimpleGamePassword.onSubmit.Add(new EventDelegate(this.OnSimpleGamePasswordChanged));

    // A tournament whose end time is still in the future skips the start menu: the start menu
    // fades out, the tournament menu fades in, and it jumps straight to its lobby.
    if (TournamentController.Instance.inTournament && System.DateTime.Now < TournamentController.Instance.tournament.endTime)
    {
      this.tweenAlphaStartMenu.PlayReverse();
      this.tweenAlphaStartMenu.enabled = true;
      this.tournamentMenu.PlayForward();
      this.tournamentMenu.GetComponent<GuiTournament>().JumpToLobby();
    }
  }

  void Update()
  {
    // Polled every frame; isEnabled is written only when it differs from the current result, so a
    // state change is applied at most once per frame.
    bool canJoinRoom = this.CanJoinRoom(); 

    if (canJoinRoom && !this.buttonMultiplayerSettingsSave.isEnabled)
    {
      this.buttonMultiplayerSettingsSave.isEnabled = true;
    }
    else if (!canJoinRoom && this.buttonMultiplayerSettingsSave.isEnabled)
    {
      this.buttonMultiplayerSettingsSave.isEnabled = false;
    }

  }

  public void SetButtonOnSinglePlayer(System.Action onButtonCreateGame)
  {
    // A click does not call the callback directly. It replaces the single-player tween's
    // onFinished handler, so the callback runs once that fade finishes. Each call to this method
    // adds one more click handler.
    this.buttonSingleplayer.onClick.Add(new EventDelegate(() =>
    {
      this.tweenAlphaSinglePlayerMenu.onFinished.Clear();
      this.tweenAlphaSinglePlayerMenu.onFinished.Add(new EventDelegate(() =>
      {
        onButtonCreateGame();
      }));
    }));
  }

  public void SetButtonOnCustomGame(System.Action onButtonCustomGame)
  {
    this.buttonCustomGame.onClick.Add(new EventDelegate(() =>
    {
      onButtonCustomGame();
    }));
  }

  public void SetButtonOnCreateGame(System.Action<string, string> onButtonCreateGame)
  {

    this.buttonMultiplayerSettingsSave.onClick.Add(new EventDelegate(() =>
    {
      // The condition is checked again at click time because the room or name may have changed
      // since Update last enabled the button. The game name is taken from inputGameName, which
      // OnSimpleGameNameChanged or UpdateGameNameAndPasswordEnabled fills.
      if (this.CanJoinRoom()) {
        onButtonCreateGame(this.inputGameName.value, this.inputSimpleGamePassword.value);
      } else {
        Debug.LogError("Could not create room, but now what?");
      }
    }));
  }

  public void SetButtonOnJoinGame(System.Action onButtonJoinGame)
  {
    this.buttonJoinGame.onClick.Add(new EventDelegate(() =>
    {
      onButtonJoinGame();
    }));
  }

  public void SetButtonExitGame(System.Action onButtonJoinGame)
  {
    this.buttonExit.onClick.Add(new EventDelegate(() =>
    {
      onButtonJoinGame();
    }));
  }

  public void SetButtonKnowledgeBase(System.Action showKnowledgeBase) {
    // Unlike the single-player, custom, create, join and exit setters, this setter and the two
    // after it clear earlier handlers first, so repeated calls keep just one callback.
    this.buttonKnowledgBase.onClick.Clear();
    this.buttonKnowledgBase.onClick.Add(new EventDelegate(() =>
    {
      showKnowledgeBase();
    }));
  }

  public void SetButtonEducationCenter(System.Action showEducationCenter) {
    this.buttonEducationCenter.onClick.Clear();
    this.buttonEducationCenter.onClick.Add(new EventDelegate(() =>
    {
      showEducationCenter();
    }));
  }

  public void SetButtonFullscreen(System.Action onFullscreenModeClicked) {
    this.buttonFullscreen.onClick.Clear();
    this.buttonFullscreen.onClick.Add(new EventDelegate(() =>
    {
      onFullscreenModeClicked();
    }));
  }


  public void MultiplayerGameButtonPushed()
  {
    if (this.hasNetworkConnection)
    {
      this.tweenAlphaMultiplayerMenu.PlayForward();
      this.tweenAlphaStartMenu.PlayReverse();
    }
    else
    {
      this.modalMessage.ShowModalMessage(Local.STR["NoMultiplayerTitle"], Local.STR["NoMultiplayerBody"], null, null);
    }
  }

  public void SetMultiplayerButtonState(bool buttonState)
  {
    // Local network mode forces both values to true whatever the argument; for example,
    // SetMultiplayerButtonState(false) in local mode still enables the button.
    this.hasNetworkConnection = buttonState || LocalNetwork.IsLocalMode();
    this.buttonMultiplayer.isEnabled = buttonState || LocalNetwork.IsLocalMode();
  }

  public void SetInputOnPlayerNameChange(System.Action<string> onInputPlayerNameChange) {
    // The change callback is registered before the name is assigned below, then receives the
    // input's current value on each change.
    this.inputPlayerName.onChange.Add(new EventDelegate(() =>
    {
      onInputPlayerNameChange(this.inputPlayerName.value);
    }));
    // The default is a random guest name; Unity's integer Random.Range excludes its maximum, so
    // the number is between 1 and 99998, e.g. "Guest4821".
    this.inputPlayerName.value = "Guest" + Random.Range(1, 99999);
    // The saved-name key is the device identifier, with a suffix in the editor or the web player
    // so that those builds keep their own saved names. A non-empty saved name replaces the random
    // default.
    string key = SystemInfo.deviceUniqueIdentifier;
    if (Application.isEditor)
    {
      key += "_isEditor";
    }
    else if (Application.isWebPlayer)
    {
      key += "_isWebPlayer";
    }
    string savedName = PlayerPrefs.GetString(key);
    if (!string.IsNullOrEmpty(savedName))
    {
      this.inputPlayerName.value = savedName;
    }
    // The name in the field at this point, either saved or random, is published to Photon.
    PhotonNetwork.player.name = this.inputPlayerName.value;

  }

  public void ShowModal(string headline, string message, System.Action onConfirmClick, System.Action onCancelClick = null)
  {
    this.modalMessage.ShowModalMessage(headline, message, onConfirmClick, onCancelClick);
  }

  public void UpdateGameNameAndPasswordEnabled() {
    // The game-name field stops taking clicks while the player is in a room.
    this.inputGameName.collider.enabled = !PhotonNetwork.inRoom;
    // Update game name if offline
    if (PhotonNetwork.offlineMode) {
      this.inputGameName.value = SingletonMonoBehaviour<NetworkRoom>.Instance.GetPrettyRoomName();
    }
  }

  private bool CanJoinRoom()
  {
    // A room can be created only from outside a room and with a non-empty simple game name.
    return !PhotonNetwork.inRoom && !string.IsNullOrEmpty(this.inputSimpleGameName.value);
  }

  public void OnSimpleGameNameChanged()
  {
    this.inputGameName.value = this.inputSimpleGameName.value;
  }

  private void OnSimpleGamePasswordChanged()
  {
    // Lower-cases the password in place, e.g. "AbC" becomes "abc".
    this.inputSimpleGamePassword.value = this.inputSimpleGamePassword.value.ToLower();
  }

  public void OnButtonCreateGame()
  {
    creatingGame = true;
    // Each create starts from a fresh random name, e.g. "Game731".
    this.inputSimpleGameName.value = "Game" + Random.Range(1, 99999);
    if (TournamentController.Instance.inTournament) {
      // A tournament game started without a connection falls back to Photon offline mode.
      if (!PhotonNetwork.connected)
        PhotonNetwork.offlineMode = true;

      if (TournamentController.Instance.currentLocation == Location.NorthSea) {
        this.tournamentMenu.GetComponent<GuiTournament>().ClickStartNorthSea();
      } else if (TournamentController.Instance.currentLocation == Location.WestAfrica) {
        this.tournamentMenu.GetComponent<GuiTournament>().ClickStartWestAfrica();
      } else {
        // For any location other than NorthSea or WestAfrica, the player sees a modal message, and
        // confirming it opens the rooms list.
        modalMessage.ShowModalMessage(Local.STR["TournamentNoScenarioActiveHeader"], Local.STR["TournamentNoScenarioActiveInfo"], () => {
          SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiLobbyRoomsList.Show();
        }, null);
      }
    } else {
      // Outside a tournament, the name field is refreshed before the simple room settings fade in.
      UpdateGameNameAndPasswordEnabled();
      this.tweenAlphaSimpleRoomSettings.PlayForward();
    }
  }

  public void OnButtonJoinGame() {
    creatingGame = false;
  }

  public void OnButtonSetName() {
    creatingGame = false;
    SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiLobbyRoomsList.Show();
  }

  public void OnButtonSaveSettings()
  {
    if (PhotonNetwork.inRoom)
    {
      GuiLobbyRoom lobbyRoom = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiLobbyRoom as GuiLobbyRoom;
      lobbyRoom.tweenAlpha.PlayForward();

    }
    // The password is passed on whether or not the player is in a room; only the fade-in of the
    // lobby room depends on being in one.
    this.LobbyRoom.SetPasswordValue(this.inputSimpleGamePassword.value);
    
  }

  public void OnSettingsSave() {
    if (PhotonNetwork.inRoom)
    {
      this.tweenAlphaRoom.PlayForward();
    }
  }

  public void OnSimpleLocationChanged()
  {
    this.LobbyRoom.OnSimpleLocationChanged();
  }


  public void OnLocationChanged()
  {
    this.LobbyRoom.OnLocationChanged();
  }

  public void OnGameModeChanged()
  {
    this.LobbyRoom.OnGameModeChanged();
    // The description key is built from the selected mode's enum name plus "Description", so each
    // MultiplayerGameMode value needs a matching localization entry.
    this.gameModeDescription.text = Local.STR[((MultiplayerGameMode)(int)this.gameModeList.data) + "Description"];
  }

  public void OnResourceDistributionChanged()
  {
    this.LobbyRoom.OnResourceDistributionChanged();
  }

  public void OnEventFrequencyChanged()
  {
    this.LobbyRoom.OnEventFrequencyChanged();
  }

  public void OnStartFundsChanged()
  {
    this.LobbyRoom.OnStartFundsChanged();
  }

  public void OnTargetOilAmountChanged()
  {
    this.LobbyRoom.OnTargetOilAmountChanged();
  }

  public void OnTimedModeDurationChanged()
  {
    this.LobbyRoom.OnTimedModeDurationChanged();
  }

  public void ShowStartMenu()
  {
    this.tweenAlphaStartMenu.PlayForward();
  }

  public void OnEnterMultiplayer()
  {
    // Clears any offline mode set earlier, for example by the tournament create path, before the
    // multiplayer menu is shown.
    PhotonNetwork.offlineMode = false;
    SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiMultiplayerMenu.ShowMenu();
  }

  public void OnFullscreenModeChanged() {
    FullscreenOptions setting = (FullscreenOptions)(int)this.fullscreenModeList.data;
    Debug.Log(setting);
    switch (setting)
    {
      // The Browser and Off options both leave fullscreen; only the Fullscreen option enters it.
      case FullscreenOptions.FullscreenOptionsBrowser:
        SingletonInstantiatingMonoBehaviour<SettingsManager>.Instance.FullscreenMode(false);
        break;

      case FullscreenOptions.FullscreenOptionsFullscreen:
        SingletonInstantiatingMonoBehaviour<SettingsManager>.Instance.FullscreenMode(true);
        break;

      case FullscreenOptions.FullscreenOptionsOff:
        SingletonInstantiatingMonoBehaviour<SettingsManager>.Instance.FullscreenMode(false);
        break;
    }
  }

  public void OnMusicModeChanged()
  {
    MusicOptions setting = (MusicOptions)(int)this.musicModeList.data;
    switch (setting)
    {

      case MusicOptions.MusicOptionsOff:
        SingletonInstantiatingMonoBehaviour<SoundController>.Instance.VolumeMusic = 0f;
        break;

      case MusicOptions.MusicOptionsOn:
        // Music is turned on at half volume; a value outside the two cases leaves the volume
        // unchanged.
        SingletonInstantiatingMonoBehaviour<SoundController>.Instance.VolumeMusic = 0.5f;
        break;

    }
  }

  public void OnSoundFxModeChanged()
  {

    SoundFxOptions setting = (SoundFxOptions)(int)this.soundFxModeList.data;
    switch (setting)
    {
      case SoundFxOptions.SoundFxOptionsOff:
        SingletonInstantiatingMonoBehaviour<SoundController>.Instance.VolumeFx = 0f;
        break;

      case SoundFxOptions.SoundFxOptionsOn:
        // Effects are turned on at full volume, unlike music's 0.5.
        SingletonInstantiatingMonoBehaviour<SoundController>.Instance.VolumeFx = 1f;
        break;
    }
  }
}
