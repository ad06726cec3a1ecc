/*
 * Connects the main-menu GUI buttons to Photon room actions, and reacts to Photon's connection,
 * lobby and room callbacks by enabling or disabling the multiplayer button and showing a
 * disconnect modal. Single-player buttons disconnect, switch Photon to offline mode and create a
 * room. The resulting OnJoinedRoom then plays the trailer, and the trailer's end hands over to
 * LoadingController to load LevelSelect. Inside a game the same object runs the pause menu: Escape
 * or a mouse press calls ToggleInGameMenu, which pauses or unpauses MainGame and restores the game
 * GUI. It also handles fullscreen switching, a filtered list of screen resolutions and a quit
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class MainMenu : SingletonInstantiatingMonoBehaviour<MainMenu>
{
	/// <summary>
	/// Cleared on every ToggleInGameMenu call; while it is true, held mouse buttons do not close
	/// the open menu in Update.
	/// </summary>
	private bool showHelp;
	
    /// <summary>
    /// Starts true, so the first ToggleInGameMenu call inside a game flips it to false and takes
    /// the unpause branch rather than the pause branch.
    /// </summary>
    private bool show = true;
	
	private AsyncOperation levelLoad;
    /// <summary>
    /// Set once by VideoEnded so that LevelSelect is requested at most once, even if the
    /// end-of-video callback fires again.
    /// </summary>
    private bool isLoading;
    /// <summary>
    /// Becomes true only when ToggleInGameMenu opens the menu; until then Update ignores Escape and
    /// mouse input.
    /// </summary>
    private bool isInGame;

    /// <summary>
    /// OnJoinedRoom reads this to skip the trailer, so each single-player button sets it before its
    /// CreateRoom call.
    /// </summary>
    private bool customSinglePlayer;
    private bool isFullScreen;

    //--------------------------------------------
    // MonoBehaviour methods
    //--------------------------------------------

    public bool IsCustomSinglePlayerGame { get { return customSinglePlayer; } set { customSinglePlayer = value; } }

    /// <summary>
    /// Runs in Awake so both singletons exist before any Start method and before OnJoinedRoom needs
    /// the video player.
    /// </summary>
    private void Awake()
    {
        InternetReachabilityVerifier.Instance.Touch();
        VideoPlayer.Instance.Touch();
    }

    private void Start()
    {
        // Keeps only resolutions at least 768 pixels tall and builds a matching label array; for
        // example, 1280x720 is dropped and 1920x1080 becomes "1920 x 1080" at the same index in
        // resTexts.
        resolutions = Screen.resolutions;
        List<Resolution> goodResolutions = new List<Resolution>();
        for (int i = 0; i < resolutions.Length; i++)
        {
            if (resolutions[i].height >= 768)
            {
                goodResolutions.Add(resolutions[i]);
            }
        }
        resolutions = goodResolutions.ToArray();
        resTexts = new string[resolutions.Length];
        for (int i = 0; i < resolutions.Length; i++)
        {
            resTexts[i] = resolutions[i].width + " x " + resolutions[i].height;
        }
        isFullScreen = Screen.fullScreen;
        // GUI callbacks are wired only in the main-menu scene; in other scenes guiMainMenu and
        // guiLobbyRoomsList stay null, which is why several Photon callbacks below check for null.
        if (Application.loadedLevelName == LevelNames.MainMenu.ToString())
        {
            guiLobbyRoomsList = GuiLocator.Instance.GuiLobbyRoomsList;
            guiLobbyRoomsList.SetButtonOnJoinGame(OnButtonJoinPasswordRoom);
            guiMainMenu = GuiLocator.Instance.GuiMainMenu;
            guiMainMenu.SetButtonOnSinglePlayer(OnButtonStartSingleplayerGame);
            guiMainMenu.SetButtonOnCustomGame(OnButtonCustomGame);
            guiMainMenu.SetButtonOnCreateGame(OnButtonCreateGame);
            guiMainMenu.SetButtonOnJoinGame(OnButtonJoinClick);
            guiMainMenu.SetInputOnPlayerNameChange(OnPlayerNameChanged);
            guiMainMenu.SetButtonKnowledgeBase(ShowKnowledgeBase);
            guiMainMenu.SetButtonEducationCenter(ShowEducationCenter);
            guiMainMenu.SetButtonFullscreen(OnFullscreenModeClicked);
            guiMainMenu.SetButtonExitGame(() => { StartCoroutine(QuitGame()); });
        }
    }
    
    private void Update()
    {
        if (isInGame)
        {
            // Escape toggles the menu only when no mouse button is held.
            if (Input.GetKeyUp(KeyCode.Escape) && !Input.GetMouseButton(0) && !Input.GetMouseButton(1))
            {
                Debug.Log("Clicked Escape, ToggleInGameMenu.");
                ToggleInGameMenu();
            }

            // While the menu is open and help is not shown, holding either mouse button closes it
            // through the same toggle.
            if (show && !showHelp)
            {
                if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
                {
                    Vector2 point = Input.mousePosition;
                    point.y = Screen.height - point.y;
                    Debug.Log("Clicked outside menu rect, close.");
                    ToggleInGameMenu();
                }
            }
        }
    }

    //--------------------------------------------
    // Events
    //--------------------------------------------

    private void OnButtonStartSingleplayerGame()
    {
        Debug.Log("OnButtonStartSingleplayerGame");
        // Cleared before CreateRoom so that the offline OnJoinedRoom plays the trailer for this
        // mode.
        customSinglePlayer = false;
        EnsureNameNotGuest();
        // Disconnects before enabling offline mode, so the room below is created locally instead
        // of on a server.
        PhotonNetwork.Disconnect();
        PhotonNetwork.offlineMode = true;
        // The room name is a prefix plus the local uid, which OnPlayerNameChanged keeps in step
        // with the player name.
        PhotonNetwork.CreateRoom("singleplayer:" + NetworkConnect.Instance.localUid);
    }

    private void OnButtonCustomGame()
    {
        customSinglePlayer = true;
        PhotonNetwork.Disconnect();
        PhotonNetwork.offlineMode = true;

        Debug.Log("OnButtonCustomGame");
        EnsureNameNotGuest();

        // Builds a hidden, closed, one-player room tagged with SinglePlayerCustomGame;
        // customSinglePlayer, set above, makes OnJoinedRoom skip the trailer.
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.isVisible = false;
        roomOptions.isOpen = false;
        roomOptions.maxPlayers = 1;
        // Custom Room Properties
        Hashtable customRoomProperties = new Hashtable();
        customRoomProperties["SinglePlayerCustomGame"] = true;
        roomOptions.customRoomProperties = customRoomProperties;

        if (PhotonNetwork.CreateRoom("Singleplayer:" + NetworkConnect.Instance.localUid, roomOptions, null))
        {
            Debug.Log("CreatedRoom");
        }
        else
        {
            Debug.LogWarning("CreateRoom failed.");
        }
    }

    private void OnButtonCreateGame(string roomName, string roomPassword)
    {
        // We need the roomname to be unique. 
        // Since the user could be really bad at coming up with a good name.
        roomName += ";" + DateTime.UtcNow;
        Debug.Log("OnButtonCreateGame:" + roomName);
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.isVisible = true;
        roomOptions.isOpen = true;
        roomOptions.maxPlayers = 4;
        // RoomCustomProperty.PropertiesVisibleInLobby selects which custom properties lobby
        // clients can read without joining.
        roomOptions.customRoomPropertiesForLobby = RoomCustomProperty.PropertiesVisibleInLobby;
        // Custom Room Properties
        Hashtable customRoomProperties = new Hashtable();
        // The password and an "Organizations" value of "None" are stored as room custom properties
        // at creation.
        customRoomProperties["Password"] = roomPassword;
        customRoomProperties["Organizations"] = "None";
        roomOptions.customRoomProperties = customRoomProperties;

        if (PhotonNetwork.CreateRoom(roomName, roomOptions, null))
        {
            Debug.Log("CreatedRoom");
        }
        else
        {
            Debug.LogWarning("CreateRoom failed.");
        }
    }

    private void OnButtonJoinClick()
    {
        // Leaves the lobby through NetworkRoom only when the lobby room list GUI was found in
        // Start.
        if (guiLobbyRoomsList != null)
        {
            SingletonMonoBehaviour<NetworkRoom>.Instance.LeaveMultiplayerLobby();
        }
    }

    private void OnPlayerNameChanged(string playerName)
    {
        // The typed name also becomes the local uid, which the single-player room names are built
        // from.
        PhotonNetwork.player.name = playerName;
        NetworkConnect.Instance.SetLocalUid(playerName);
    }

    private void ShowKnowledgeBase()
    {
        Debug.Log("ShowKnowledgeBase");
        SingletonMonoBehaviour<GuiKnowledgeBase>.Instance.Show();
    }

    private void ShowEducationCenter()
    {
        Debug.Log("ShowEducationCenter");
        GA.API.Design.NewEvent("educenter:entered");
        SingletonMonoBehaviour<GuiEducationCenter>.Instance.Show();
    }

    public void OnFullscreenModeClicked()
    {
        // Requests the opposite of the cached state, then re-reads Screen.fullScreen instead of
        // assuming the request took effect.
        SettingsManager.Instance.FullscreenMode(!isFullScreen);
        isFullScreen = Screen.fullScreen;
    }

    private void OnButtonJoinPasswordRoom(string roomName, string roomPassword)
    {
        Debug.Log("OnButtonJoinPasswordRoom:" + roomName + " ");
        // Joins by room name alone through Photon.
        PhotonNetwork.JoinRoom(roomName);
    }

    private void OnButtonHasDisconnectClick()
    {
    }

    private void OnButtonReconnectClick()
    {
    }

    //--------------------------------------------
    // Helpers
    //--------------------------------------------

    private void EnsureNameNotGuest()
    {
        // Overwrites the Photon player name with a fixed string before single-player rooms are
        // created.
        PhotonNetwork.player.name = "Tordatra";
    }
    
    private IMainMenu guiMainMenu;
    private ILobbyRoomsList guiLobbyRoomsList;

    
    private string[] resTexts;
    private Resolution[] resolutions;
    
    /// <summary>
    /// Passed to VideoPlayer.PlayVideo in OnJoinedRoom and runs when the trailer ends.
    /// </summary>
    private void VideoEnded()
    {
        if(!isLoading)
        {
            isLoading = true;
            SingletonInstantiatingMonoBehaviour<LoadingController>.Instance.LoadLevel(LevelNames.LevelSelect, false, true);
        }
    }

    /// <summary>
    /// Closes the menu, restores timeScale to 1, waits half a second of real time with single-frame
    /// yields between steps and forces a garbage collection. It then destroys this object and loads
    /// the Exit scene.
    /// </summary>
    private IEnumerator QuitGame()
    {
        Console.WriteLine("MainMenu.QuitGame " + Time.realtimeSinceStartup);
        ToggleInGameMenu();
        yield return 0;
        Debug.Log("start time");
        Time.timeScale = 1;
        yield return 0;
        yield return StartCoroutine(this.WaitInRealTime(0.5f));
        yield return 0;
        GC.Collect();
        yield return 0;
        Console.WriteLine(" Exit" + Time.realtimeSinceStartup);
        // Destroy is deferred by Unity to the end of the frame, so the LoadLevel call on the next
        // line still runs.
        Destroy(base.gameObject);
        Application.LoadLevel(LevelNames.Exit.ToString());
    }

    /// <summary>
    /// Does nothing outside a game. Otherwise it flips show: opening the menu marks isInGame and
    /// pauses MainGame, and closing it restores the game GUI and unpauses.
    /// </summary>
    public void ToggleInGameMenu()
    {
        if (MainGame.Instance == null)
        {
            Debug.Log("ToggleInGameMenu called outside game, ignoring.");
            return;
        }
        showHelp = false;
        show = !show;
        if (show)
        {
            isInGame = true;
            MainGame.Instance.PauseGame();
        }
        else
        {
            ShowGui();
            MainGame.Instance.UnPauseGame();
        }

        // The tycoon objective toggle runs on both open and close, so opens and closes must stay
        // paired to keep it in step.
        if (GuiLocator.Instance.GuiTycoon != null)
        {
            GuiLocator.Instance.GuiTycoon.ObjectiveToogle();
        }
    }

    /// <summary>
    /// Hides the minimap and seismic game. It calls the same drill and production ToogleHideGame
    /// methods that ShowGui calls.
    /// </summary>
    private static void HideGui()
    {
        MiniMap.instance.visible = false;
        if (SeismicMiniGameController.Present)
        {
            SeismicMiniGameController.Instance.HideGame();
        }

        DrillMiniGameController.get.ToogleHideGame();
        SingletonMonoBehaviour<ProductionGameController>.Instance.ToogleHideGame();
    }

    private static void ShowGui()
    {
        // Without a tycoon GUI it returns before touching the minimap or minigames.
        if (GuiLocator.Instance.GuiTycoon == null)
        {
            Debug.Log("No GuiTycoon present, can't ShowGui");
            return;
        }
        GuiLocator.Instance.GuiTycoon.SetVisible(true);

        MiniMap.instance.visible = true;
        if (SeismicMiniGameController.Present)
        {
            SeismicMiniGameController.Instance.ShowGame();
        }
        DrillMiniGameController.get.ToogleHideGame();
        SingletonMonoBehaviour<ProductionGameController>.Instance.ToogleHideGame();

    }

    public void OnConnectedToPhoton()
    {
        Debug.Log("OnConnectedToPhoton");
        // Photon invokes these On... methods by name. Here guiMainMenu is used without a null
        // check, unlike OnJoinedLobby and OnLeftLobby.
        guiMainMenu.SetMultiplayerButtonState(true);
    }

    public void OnReceivedRoomListUpdate()
    {
        // Pulls the current room list from Photon and forwards it to the lobby list GUI when one
        // exists.
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        Debug.Log("OnReceivedRoomListUpdate " + rooms.Length);
        if (guiLobbyRoomsList != null)
        {

            guiLobbyRoomsList.UpdateRoomList(rooms);
        }
    }

    public void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
    {
    }

    public void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom ");
        // The trailer plays only for an offline room that is neither a custom single-player game
        // nor part of a tournament; its end triggers VideoEnded.
        if (PhotonNetwork.offlineMode && !customSinglePlayer && !TournamentController.Instance.inTournament)
        {
            VideoPlayer.Instance.PlayVideo(Local.GetVideo("Tordatra_MeldaTia In-game Trailer"), VideoEnded);
			
			// Destroys the SoundController object when the trailer starts.
			GameObject.Destroy(SoundController.Instance.gameObject);
        }
    }

    public void OnLeftLobby()
    {
        Debug.Log("OnLeftLobby");
        if (guiMainMenu != null)
        {
            guiMainMenu.SetMultiplayerButtonState(false);
        }
    }

    public void OnJoinedLobby()
    {
        Debug.Log("OnJoinedLobby");
        // Re-fetches the menu GUI when Start did not set it, for example when this object outlived
        // a scene change.
        if (guiMainMenu == null)
        {
            guiMainMenu = GuiLocator.Instance.GuiMainMenu;
            Debug.LogWarning("guiMainMenu was null, are we alive? level change?" + (resTexts != null) + " maybe a recompile, be warned..");
        }
        guiMainMenu.SetMultiplayerButtonState(true);
    }

    public void OnConnectedToMaster()
    {
        Debug.Log("OnConnectedToMaster");
        guiMainMenu.SetMultiplayerButtonState(true);
    }

    public void OnLeftRoom()
    {
        Debug.Log("OnLeftRoom");
    }

    public void OnDisconnectedFromPhoton()
    {
        Debug.Log("OnDisconnectedFromPhoton:");
    }

    public void OnPhotonJoinRoomFailed()
    {
        Debug.Log("OnPhotonJoinRoomFailed:");
        PlayerPrefs.SetString(string.Empty, string.Empty);
    }

    /// <summary>
    /// Shows the disconnect modal and disables the multiplayer button. If the lobby room panel is
    /// showing, it reverses its fade, leaves the room and leaves the multiplayer lobby.
    /// </summary>
    public void OnConnectionFail(DisconnectCause cause)
    {
        if (guiMainMenu != null)
        {
            guiMainMenu.ShowModal
            (
                Local.STR["DisconnectTitle"],
                Local.STR["DisconnectBody"],
                OnButtonHasDisconnectClick
            );
            guiMainMenu.SetMultiplayerButtonState(false);
        }
        // The cast yields null when GuiLobbyRoom is another type, which skips the cleanup.
        GuiLobbyRoom lobby = GuiLocator.Instance.GuiLobbyRoom as GuiLobbyRoom;
        if (lobby != null && lobby.isShowing)
        {
            Debug.LogError("Hello");
            lobby.tweenAlpha.PlayReverse();
            lobby.OnLeaveRoomButton();
            SingletonMonoBehaviour<NetworkRoom>.Instance.LeaveMultiplayerLobby();
        }
    }
}
