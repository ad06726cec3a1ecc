// The scenes that the code loads by name (LevelNames): each builder creates the root objects the scene
// holds, with the game's own classes, and does the inspector's wiring that the code leaves to the scene.
// The boot scenes Expiration and LanguageSelect have no script in the code: nothing is built for them.
using System;
using MELDATIA.GUI.KnowledgeBase;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Each scene is registered under the ToString() of its LevelNames member. For example,
        /// LevelNames.MainMenu registers as "MainMenu". Renaming an enum member therefore changes
        /// the key the loader has to ask for.
        /// </summary>
        public static void RegisterAll()
        {
            EngineHost.RegisterScene(LevelNames.LoadingLevel.ToString(), BuildLoadingLevel);
            EngineHost.RegisterScene(LevelNames.MainMenu.ToString(), BuildMainMenu);
            EngineHost.RegisterScene(LevelNames.LevelSelect.ToString(), BuildLevelSelect);
            EngineHost.RegisterScene(LevelNames.MainGame.ToString(), BuildMainGame);
            EngineHost.RegisterScene(LevelNames.Exit.ToString(), BuildExit);
            EngineHost.RegisterScene(LevelNames.KillAll.ToString(), BuildKillAll);
        }

        // ---------------------------------------------------------------- shared pieces

        public static Camera MainCamera(string name = "Main Camera")
        {
            // Build.Root makes a top-level object. The MainCamera tag lets Unity's Camera.main
            // find this camera. Only this camera gets an AudioListener: the UI camera that UiRoot
            // makes adds none.
            GameObject go = Build.Root(name);
            go.tag = "MainCamera";
            Camera camera = go.AddComponent<Camera>();
            go.AddComponent<AudioListener>();
            return camera;
        }

        // NGUI's root: UIRoot with its UI camera; screens go under it.
        public static GameObject UiRoot(string name = "UI Root")
        {
            GameObject root = Build.Root(name);
            // NameToLayer returns -1 when the project has no "gui2d" layer. In that case the root
            // keeps the layer it was made with, and the UI camera below culls by that layer
            // instead.
            int layer = LayerMask.NameToLayer("gui2d");
            if (layer >= 0)
            {
                root.layer = layer;
            }
            // UIRoot does NGUI's screen scaling. The UIPanel on the same object draws the widgets
            // under it that have no nearer panel of their own.
            root.AddComponent<UIRoot>();
            root.AddComponent<UIPanel>();
            GameObject cameraObject = Build.Child(root, "Camera");
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            // It sees (and NGUI hovers) the UI's own layer only, as in a scene.
            camera.cullingMask = 1 << root.layer;
            // UICamera is what turns input into NGUI hover and click events through this camera.
            // It only hits objects with colliders, which is why buttons elsewhere get a
            // BoxCollider.
            cameraObject.AddComponent<UICamera>();
            return root;
        }

        // GuiModalMessage: the general OK/Cancel window; hides itself in Awake.
        public static GuiModalMessage Modal(GameObject parent)
        {
            // The window is built with the false argument and only activated by the
            // SetActive(true) at the end. That way Unity runs GuiModalMessage's Awake after every
            // field below has been filled.
            GameObject go = Build.Child(parent, "GuiModalMessage", false);
            GuiModalMessage modal = go.AddComponent<GuiModalMessage>();
            Build.Add<UIPanel>(go);
            // Each Build.Ref fills the named serialized field of modal and returns the component.
            // This is how the returned grid can then serve as the parent of both buttons.
            Build.Ref<UILabel>(modal, "labelHeadline");
            Build.Ref<UILabel>(modal, "labelMessage");
            UIGrid grid = Build.Ref<UIGrid>(modal, "grid");
            // The caption is null: the confirm and cancel texts come from the label fields filled
            // next, not from a fixed caption.
            UIButton confirm = Build.ButtonRef(modal, "buttonConfirm", grid.gameObject, null);
            Build.Ref<UILabel>(modal, "buttonConfirmLabel", confirm.gameObject);
            UIButton cancel = Build.ButtonRef(modal, "buttonCancel", grid.gameObject, null);
            Build.Ref<UILabel>(modal, "buttonCancelLabel", cancel.gameObject);
            go.SetActive(true);
            return modal;
        }

        // The network object (PhotonView + NetworkConnect + NetworkRoom), kept across loads by
        // NetworkConnect.Awake. A scene copy made while one lives would destroy itself there, so it is made once.
        public static void NetworkObject()
        {
            // A non-null NetworkConnect.Instance means an object from an earlier load is still
            // alive. Returning here is what makes "made once" hold on every later MainMenu load.
            if (NetworkConnect.Instance != null)
            {
                return;
            }
            // The object is made inactive so the PhotonView gets its viewID before any of the
            // three components runs Awake. The SetActive(true) at the end wakes them together.
            GameObject go = Build.Root("Network", false);
            PhotonView view = go.AddComponent<PhotonView>();
            view.viewID = 1;
            go.AddComponent<NetworkConnect>();
            go.AddComponent<NetworkRoom>();
            go.SetActive(true);
        }

        // ---------------------------------------------------------------- MainMenu

        private static void BuildMainMenu()
        {
            // The camera and two roots that carry only a behaviour come first. Nothing built below
            // refers to them.
            MainCamera();
            Build.Root("DevicePerformance").AddComponent<DevicePerformance>();
            Build.Root("LoadVideosOnline").AddComponent<LoadVideosOnline>();

            GameObject ui = UiRoot();
            // Templates is an inactive holder. The room-entry template that LobbyRoomsList puts
            // under it therefore never shows, and the list receives it as prefabRoomButton.
            GameObject templates = Build.Child(ui, "Templates", false);
            // There is only one modal, and it is shared: both MainMenuScreen and LobbyRoom store
            // this same object in their modalMessage fields.
            GuiModalMessage modal = Modal(ui);

            // The screens wake (Awake, then Start) in the order they are made: the lobby screens register
            // with GuiLocator before GuiMainMenu's Awake sets its popups (whose listeners reach the lobby
            // room), and all before the network object (made last) wires the lobby room.
            GuiMultiplayerMenu multiplayerMenu = MultiplayerMenu(ui);
            // MultiplayerMenu must run before MainMenuScreen, which adds the create and join
            // buttons to its object and reads its TweenAlpha. MainMenuScreen in turn must run
            // before EducationCenter, which reads mainMenu.tweenAlphaStartMenu.
            GuiLobbyRoom lobbyRoom = LobbyRoom(ui, modal);
            GuiLobbyRoomsList roomsList = LobbyRoomsList(ui, templates);
            GuiMainMenu mainMenu = MainMenuScreen(ui, multiplayerMenu, modal);
            GuiKnowledgeBase knowledgeBase = KnowledgeBase(ui);
            GuiEducationCenter educationCenter = EducationCenter(ui, mainMenu);

            // Every screen was built inactive, so these calls are where each screen's Awake runs,
            // in this line order: lobby room, rooms list, multiplayer menu, main menu, knowledge
            // base, education centre.
            lobbyRoom.gameObject.SetActive(true);
            roomsList.gameObject.SetActive(true);
            multiplayerMenu.gameObject.SetActive(true);
            mainMenu.gameObject.SetActive(true);
            knowledgeBase.gameObject.SetActive(true);
            educationCenter.gameObject.SetActive(true);

            // The MainMenu behaviour and then the network object are only created after all six
            // screens have been activated above.
            Build.Root("MainMenu").AddComponent<MainMenu>();
            NetworkObject();
        }

        private static GuiMainMenu MainMenuScreen(GameObject ui, GuiMultiplayerMenu multiplayerMenu, GuiModalMessage modal)
        {
            GameObject go = Build.Child(ui, "GuiMainMenu", false);
            GuiMainMenu gui = go.AddComponent<GuiMainMenu>();
            // The shared modal goes into GuiMainMenu's modalMessage field.
            Build.Set(gui, "modalMessage", modal);

            // Start menu.
            TweenAlpha startMenu = Build.FaderRef(gui, "tweenAlphaStartMenu", go, "StartMenu", true);
            // FaderRef has made a named child panel carrying a TweenAlpha and stored the tween in
            // the given field. The start menu alone is made with true, as the panel shown first;
            // every other panel here is made with false.
            GameObject start = startMenu.gameObject;
            Build.Label(start, "Title", ELocalizeKey.QuestForOil2);
            Build.Label(start, "YourName", ELocalizeKey.YourName);
            // The placeholder is the localized PleaseChooseYourUsername text. The typed name is
            // reached through the inputPlayerName field.
            Build.InputRef(gui, "inputPlayerName", start, GUIString.LocalizeKey2GuiString(ELocalizeKey.PleaseChooseYourUsername));
            // Unlike ButtonRef, Build.Button stores the button in no field. Its only behaviour is
            // the click bound further down, which swaps the start menu for the single-player menu.
            UIButton singlePlayerMenuButton = Build.Button(start, "buttonSinglePlayerMenu", ELocalizeKey.SinglePlayer);
            UIButton multiplayer = Build.ButtonRef(gui, "buttonMultiplayer", start, ELocalizeKey.Multiplayer);
            Build.ButtonRef(gui, "buttonKnowledgBase", start, ELocalizeKey.KnowledgeBase);
            Build.ButtonRef(gui, "buttonEducationCenter", start, ELocalizeKey.EducationCenter);
            Build.ButtonRef(gui, "buttonFullscreen", start, GUIString.InGameMenuToggleFullscreen);
            GameObject settings = Build.Child(start, "Settings");
            Build.Label(settings, "Label", ELocalizeKey.Settings);
            // Each popup is filled from the enum type passed in. The code reaches its choice
            // through the named field and through the onChange handler bound at the end.
            UICustomPopupList fullscreenList = Build.PopupRef(gui, "fullscreenModeList", settings, typeof(FullscreenOptions));
            UICustomPopupList musicList = Build.PopupRef(gui, "musicModeList", settings, typeof(MusicOptions));
            UICustomPopupList soundList = Build.PopupRef(gui, "soundFxModeList", settings, typeof(SoundFxOptions));
            Build.ButtonRef(gui, "buttonExit", start, ELocalizeKey.Exit);

            // Single-player menu: the campaign and custom-game buttons fade it out; the code acts when the fade ends.
            TweenAlpha singleMenu = Build.FaderRef(gui, "tweenAlphaSinglePlayerMenu", go, "SinglePlayerMenu", false);
            GameObject single = singleMenu.gameObject;
            Build.Label(single, "Title", ELocalizeKey.SinglePlayer);
            UIButton campaign = Build.ButtonRef(gui, "buttonSingleplayer", single, ELocalizeKey.Campaign);
            UIButton customGame = Build.ButtonRef(gui, "buttonCustomGame", single, ELocalizeKey.CustomGame);
            UIButton singleBack = Build.Button(single, "buttonBack", ELocalizeKey.Back);

            // Multiplayer menu buttons live on GuiMultiplayerMenu's panel.
            GameObject mp = multiplayerMenu.gameObject;
            // These two buttons live on the multiplayer menu's object. They go into GuiMainMenu's
            // fields and, just below, into GuiMultiplayerMenu's createButton and joinButton, so
            // both scripts hold the same buttons.
            UIButton createGame = Build.ButtonRef(gui, "buttonCreateGame", mp, ELocalizeKey.CreateGame);
            UIButton joinGame = Build.ButtonRef(gui, "buttonJoinGame", mp, ELocalizeKey.JoinGame);
            Build.Set(multiplayerMenu, "createButton", createGame);
            Build.Set(multiplayerMenu, "joinButton", joinGame);
            // This is the TweenAlpha that Build.Fader put on the multiplayer menu's object.
            // Reading it here depends on MultiplayerMenu having run first.
            TweenAlpha multiplayerTween = mp.GetComponent<TweenAlpha>();
            Build.Set(gui, "tweenAlphaMultiplayerMenu", multiplayerTween);

            // Simple room settings (create a multiplayer game: name, password, location).
            TweenAlpha simpleSettings = Build.FaderRef(gui, "tweenAlphaSimpleRoomSettings", go, "SimpleRoomSettings", false);
            GameObject simple = simpleSettings.gameObject;
            Build.Label(simple, "Title", ELocalizeKey.CreateGame);
            GameObject rowName = Build.Child(simple, "RowGameName");
            Build.Label(rowName, "Label", ELocalizeKey.GameName);
            UIInput simpleName = Build.InputRef(gui, "inputSimpleGameName", rowName, null);
            GameObject rowPassword = Build.Child(simple, "RowPassword");
            Build.Label(rowPassword, "Label", ELocalizeKey.Password);
            Build.InputRef(gui, "inputSimpleGamePassword", rowPassword, null);
            GameObject rowSimpleLocation = Build.Child(simple, "RowLocation");
            Build.Label(rowSimpleLocation, "Label", ELocalizeKey.Location);
            Build.PopupRef(gui, "simpleLocationList", rowSimpleLocation, typeof(Location));
            // This is the simple panel's own location description label. The full settings panel
            // below has a separate one under locationDescriptionLabel.
            Build.Ref<UILabel>(gui, "simpleLocationDescriptionLabel", rowSimpleLocation);
            UIButton simpleSave = Build.ButtonRef(gui, "buttonMultiplayerSettingsSave", simple, ELocalizeKey.Save);
            UIButton simpleBack = Build.Button(simple, "buttonBack", ELocalizeKey.Back);

            // Full room settings (host, inside a room).
            TweenAlpha roomSettingsTween = Build.FaderRef(gui, "tweenAlphaRoomSettings", go, "RoomSettings", false);
            GameObject rs = roomSettingsTween.gameObject;
            Build.Label(rs, "Title", ELocalizeKey.GameSettings);
            GameObject rowGameName = Build.Child(rs, "RowGameName");
            Build.Label(rowGameName, "Label", ELocalizeKey.GameName);
            Build.InputRef(gui, "inputGameName", rowGameName, null);
            GameObject rowLocation = Build.Child(rs, "RowLocation");
            Build.Label(rowLocation, "Label", ELocalizeKey.Location);
            // The full settings popups are kept in locals only for the onChange bindings at the
            // end. Each one pairs with exactly one GuiMainMenu handler.
            UICustomPopupList locationList = Build.PopupRef(gui, "locationList", rowLocation, typeof(Location));
            Build.Ref<UILabel>(gui, "locationDescriptionLabel", rowLocation);
            GameObject rowMode = Build.Child(rs, "RowMode");
            Build.Label(rowMode, "Label", ELocalizeKey.Mode);
            UICustomPopupList modeList = Build.PopupRef(gui, "gameModeList", rowMode, typeof(MultiplayerGameMode));
            Build.Ref<UILabel>(gui, "gameModeDescription", rowMode);
            GameObject rowTarget = Build.Child(rs, "RowTargetOil");
            Build.Label(rowTarget, "Label", ELocalizeKey.TargetOil);
            UICustomPopupList targetList = Build.PopupRef(gui, "targetOilAmountList", rowTarget, typeof(TargetOil));
            GameObject rowTime = Build.Child(rs, "RowTimeDuration");
            Build.Label(rowTime, "Label", ELocalizeKey.TimeDuration);
            UICustomPopupList timeList = Build.PopupRef(gui, "timedModeDurationList", rowTime, typeof(TimeDuration));
            GameObject rowResources = Build.Child(rs, "RowResources");
            Build.Label(rowResources, "Label", ELocalizeKey.Resources);
            UICustomPopupList resourceList = Build.PopupRef(gui, "resourceDistributionList", rowResources, typeof(MapResourceDistribution));
            GameObject rowEvents = Build.Child(rs, "RowEvents");
            Build.Label(rowEvents, "Label", ELocalizeKey.Events);
            UICustomPopupList eventList = Build.PopupRef(gui, "eventFrequencyList", rowEvents, typeof(EventFrequency));
            GameObject rowFunds = Build.Child(rs, "RowStartingFunds");
            Build.Label(rowFunds, "Label", ELocalizeKey.StartingFunds);
            UICustomPopupList fundsList = Build.PopupRef(gui, "startFundsList", rowFunds, typeof(StartFunds));
            // The save button is not stored in a GuiMainMenu field. Its two click handlers, save
            // and then fade, are bound at the end.
            UIButton settingsSave = Build.Button(rs, "buttonSave", ELocalizeKey.Save);

            // Tournament panels: the tournament menu holds GuiTournament, opened from the start menu.
            Build.FaderRef(gui, "tweenAlphaTournamentCreateGame", go, "TournamentCreateGame", false);
            // Both tournament panels start hidden. The create-game panel is only stored in its
            // field, while the menu panel also carries GuiTournament on its object.
            TweenAlpha tournamentTween = Build.FaderRef(gui, "tournamentMenu", go, "TournamentMenu", false);
            tournamentTween.gameObject.AddComponent<GuiTournament>();
            // This caption is a plain string, not a localization key like the start menu's other
            // buttons.
            UIButton tournamentButton = Build.Button(start, "buttonTournament", "Tournament");
            Build.OnClick(tournamentButton, () => { startMenu.PlayReverse(); tournamentTween.PlayForward(); });

            // The settings as the scene shows them at start: window mode, music and sound on.
            fullscreenList.value = FullscreenOptions.FullscreenOptionsOff.LocalizedToString();
            // These values, like the fullscreen one above, are localized item texts, so they match
            // what the popups list. They are set before any onChange handler is added, so no
            // handler bound below reacts to them.
            musicList.value = MusicOptions.MusicOptionsOn.LocalizedToString();
            soundList.value = SoundFxOptions.SoundFxOptionsOn.LocalizedToString();

            // The inspector's bindings: buttons and popups whose handlers no code attaches.
            Build.OnClick(singlePlayerMenuButton, () => { startMenu.PlayReverse(); singleMenu.PlayForward(); });
            // Moving between the start and single-player menus is only fading: each button plays
            // one panel in reverse and the other forward.
            Build.OnClick(singleBack, () => { singleMenu.PlayReverse(); startMenu.PlayForward(); });
            Build.OnClick(campaign, () => singleMenu.PlayReverse());
            Build.OnClick(customGame, () => singleMenu.PlayReverse());
            // The two handlers on one button run in the order they are bound:
            // MultiplayerGameButtonPushed first, then OnEnterMultiplayer. Swapping these lines
            // swaps that order.
            Build.OnClick(multiplayer, gui.MultiplayerGameButtonPushed);
            Build.OnClick(multiplayer, gui.OnEnterMultiplayer);
            Build.OnClick(createGame, gui.OnButtonCreateGame);
            Build.OnClick(joinGame, gui.OnButtonJoinGame);
            // Join runs three steps in this order: OnButtonJoinGame, then fading out the
            // multiplayer menu, then OnButtonSetName.
            Build.OnClick(joinGame, () => multiplayerTween.PlayReverse());
            Build.OnClick(joinGame, gui.OnButtonSetName);
            simpleName.onChange.Add(new EventDelegate(gui.OnSimpleGameNameChanged));
            Build.OnClick(simpleSave, gui.OnButtonSaveSettings);
            // After OnButtonSaveSettings has run, saving fades out both the simple settings panel
            // and the multiplayer menu behind it.
            Build.OnClick(simpleSave, () => { simpleSettings.PlayReverse(); multiplayerTween.PlayReverse(); });
            Build.OnClick(simpleBack, () => simpleSettings.PlayReverse());
            Build.OnClick(settingsSave, gui.OnSettingsSave);
            // The full settings follow the same pattern: OnSettingsSave runs before the room
            // settings panel fades out.
            Build.OnClick(settingsSave, () => roomSettingsTween.PlayReverse());
            locationList.onChange.Add(new EventDelegate(gui.OnLocationChanged));
            modeList.onChange.Add(new EventDelegate(gui.OnGameModeChanged));
            resourceList.onChange.Add(new EventDelegate(gui.OnResourceDistributionChanged));
            eventList.onChange.Add(new EventDelegate(gui.OnEventFrequencyChanged));
            fundsList.onChange.Add(new EventDelegate(gui.OnStartFundsChanged));
            targetList.onChange.Add(new EventDelegate(gui.OnTargetOilAmountChanged));
            timeList.onChange.Add(new EventDelegate(gui.OnTimedModeDurationChanged));
            fullscreenList.onChange.Add(new EventDelegate(gui.OnFullscreenModeChanged));
            musicList.onChange.Add(new EventDelegate(gui.OnMusicModeChanged));
            soundList.onChange.Add(new EventDelegate(gui.OnSoundFxModeChanged));
            return gui;
        }

        private static GuiMultiplayerMenu MultiplayerMenu(GameObject ui)
        {
            GameObject go = Build.Child(ui, "GuiMultiplayerMenu", false);
            // The fader is added before GuiMultiplayerMenu. It is the TweenAlpha that
            // MainMenuScreen later fetches with GetComponent; false keeps the menu hidden at
            // first.
            TweenAlpha tween = Build.Fader(go, false);
            GuiMultiplayerMenu menu = go.AddComponent<GuiMultiplayerMenu>();
            Build.Label(go, "Title", ELocalizeKey.Multiplayer);
            UIButton back = Build.ButtonRef(menu, "mainMenuButton", go, ELocalizeKey.Back);
            // localServerPanel holds the info text and the manual connect group. That group holds
            // the host-name field and the connect button, all reached through the named fields.
            GameObject local = Build.RefObject(menu, "localServerPanel", go);
            Build.Ref<UILabel>(menu, "infoText", local);
            GameObject manual = Build.RefObject(menu, "manualConnectGroup", local);
            Build.Label(manual, "Label", ELocalizeKey.EnterHostName);
            Build.InputRef(menu, "inputServerIP", manual, null);
            Build.ButtonRef(menu, "connectButton", manual, ELocalizeKey.Connect);
            // Back looks up GuiLocator's GuiMainMenu when it is clicked, not at build time, and
            // asks it to show the start menu.
            Build.OnClick(back, () =>
            {
                tween.PlayReverse();
                SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiMainMenu.ShowStartMenu();
            });
            return menu;
        }

        private static GuiLobbyRoomsList LobbyRoomsList(GameObject ui, GameObject templates)
        {
            GameObject go = Build.Child(ui, "GuiLobbyRoomsList", false);
            // This tween is what the join and back buttons below fade out.
            TweenAlpha tween = Build.Fader(go, false);
            GuiLobbyRoomsList list = go.AddComponent<GuiLobbyRoomsList>();
            // All of the list's content sits under rootLobbyRoomsList, a child of the faded
            // object.
            GameObject root = Build.RefObject(list, "rootLobbyRoomsList", go);
            Build.Ref<UILabel>(list, "titleLabel", root);
            Build.Ref<UILabel>(list, "selectRoomLabel", root);
            Build.Ref<UITable>(list, "tableRooms", root);

            GameObject details = Build.Child(root, "Details");
            Build.Ref<UILabel>(list, "locationLabel", details);
            Build.Ref<UILabel>(list, "locationDescriptionLabel", details);
            Build.Ref<UITexture>(list, "locationTexture", details);
            Build.Ref<UILabel>(list, "gameModeLabel", details);
            // The target oil and time duration labels each get their own row object. The other
            // detail labels sit directly under details.
            Build.Ref<UILabel>(list, "targetOilLabel", Build.Child(details, "RowTargetOil"));
            Build.Ref<UILabel>(list, "timeDurationLabel", Build.Child(details, "RowTimeDuration"));
            Build.Ref<UILabel>(list, "resourcesLabel", details);
            Build.Ref<UILabel>(list, "startingFundsLabel", details);
            Build.Ref<UILabel>(list, "eventsLabel", details);
            GameObject opponents = Build.Child(details, "Opponents");
            // Three labels, opponent0 to opponent2, start empty and reach the list as one array.
            UILabel[] opponentLabels = new UILabel[3];
            for (int i = 0; i < opponentLabels.Length; i++)
            {
                opponentLabels[i] = Build.Label(opponents, "opponent" + i, string.Empty);
            }
            Build.Set(list, "opponentLabels", opponentLabels);
            // The room's password, compared with the typed one; the scene keeps it invisible.
            UILabel passwordLabel = Build.Ref<UILabel>(list, "passwordLabel", details);
            passwordLabel.alpha = 0f;
            // Covers the details until a room is chosen.
            TweenAlpha overlay = Build.Ref<TweenAlpha>(list, "overlayTween", root);
            // The overlay is renamed to Overlay and given a fader made with true, so it begins
            // shown over the details.
            overlay.gameObject.name = "Overlay";
            Build.Fader(overlay.gameObject, true);

            GameObject passwordRow = Build.Child(root, "RowPassword");
            Build.Label(passwordRow, "Label", ELocalizeKey.Password);
            Build.InputRef(list, "inputGamePassword", passwordRow, null);
            // passwordGameObjects receives a one-element array holding only the password row.
            Build.Set(list, "passwordGameObjects", new GameObject[] { passwordRow });
            UIButton join = Build.ButtonRef(list, "buttonJoinGame", root, ELocalizeKey.Join);
            Build.OnClick(join, () => tween.PlayReverse());
            UIButton back = Build.Button(root, "buttonBack", ELocalizeKey.Back);
            // Back fades the list out and asks the list to play the multiplayer menu's fade
            // forward.
            Build.OnClick(back, () => { tween.PlayReverse(); list.MultiplayerMenuTweenAlphaPlayForward(); });

            // One entry of the list: a toggle with the room's name and player count, a lock icon.
            GameObject entry = Build.Child(templates, "RoomButton");
            // The entry is built under the inactive Templates holder. It holds a toggle with empty
            // Name and Players labels, a Lock child with a sprite and a hidden fader, and a
            // TweenColor on the toggle.
            UIToggle toggle = Build.Toggle(Build.Add<UIToggle>(Build.Child(entry, "Toggle")), null);
            // In NGUI, toggles sharing a nonzero group are exclusive. Clones of this entry
            // therefore act as one choice: checking one room unchecks the others.
            toggle.group = 7;
            Build.Label(toggle.gameObject, "Name", string.Empty);
            Build.Label(toggle.gameObject, "Players", string.Empty);
            GameObject lockIcon = Build.Child(entry, "Lock");
            Build.Add<UISprite>(lockIcon);
            Build.Fader(lockIcon, false);
            Build.Add<TweenColor>(toggle.gameObject);
            Build.Set(list, "prefabRoomButton", entry);
            return list;
        }

        private static GuiLobbyRoom LobbyRoom(GameObject ui, GuiModalMessage modal)
        {
            GameObject go = Build.Child(ui, "GuiLobbyRoom", false);
            TweenAlpha tween = Build.Fader(go, false);
            GuiLobbyRoom lobby = go.AddComponent<GuiLobbyRoom>();
            Build.Set(lobby, "modalMessage", modal);
            lobby.tweenAlpha = tween;
            GameObject root = Build.RefObject(lobby, "rootLobbyRoom", go);
            Build.Ref<UILabel>(lobby, "labelRoomName", root);

            GameObject playersParent = Build.RefObject(lobby, "playersParent", root);
            Build.Label(playersParent, "Title", ELocalizeKey.Players);
            // There are four slots, Player0 to Player3. Each slot's buttonIndex, 0 to 3, equals
            // its place in the players array.
            RoomPlayerDetails[] players = new RoomPlayerDetails[4];
            for (int i = 0; i < players.Length; i++)
            {
                GameObject slot = Build.Child(playersParent, "Player" + i);
                RoomPlayerDetails details = slot.AddComponent<RoomPlayerDetails>();
                details.buttonIndex = i;
                // The playerholder field is left empty in every slot.
                Build.Unset(details, "playerholder");
                details.button = Build.Ref<UIButton>(details, "button", slot);
                // The BoxCollider is what lets UICamera hit the slot button. The UIWidget sits on
                // the same object as the button.
                Build.Add<BoxCollider>(details.button.gameObject);
                Build.Add<UIWidget>(details.button.gameObject);
                details.label = Build.Ref<UILabel>(details, "label", details.button.gameObject);
                // Each slot starts with the PlayerOrAISlot text, and the ready toggle is captioned
                // with the localized GetReady text.
                details.label.text = GUIString.PlayerOrAISlot;
                details.readyToggle = Build.Toggle(Build.Ref<UIToggle>(details, "readyToggle", slot), GUIString.LocalizeKey2GuiString(ELocalizeKey.GetReady));
                details.crownSprite = Build.Ref<UISprite>(details, "crownSprite", slot);
                Build.Ref<UISprite>(details, "playerColourSprite", slot);
                players[i] = details;
            }
            Build.Set(lobby, "players", players);

            GameObject info = Build.Child(root, "Settings");
            Build.Ref<UILabel>(lobby, "locationLabel", info);
            Build.Ref<UILabel>(lobby, "passwordNameLabel", info).text = GUIString.LocalizeKey2GuiString(ELocalizeKey.Password);
            Build.Ref<UILabel>(lobby, "passwordValueLabel", info);
            Build.Ref<UILabel>(lobby, "gameModeLabel", info);
            Build.Ref<UILabel>(lobby, "eventFrequencyLabel", info);
            Build.Ref<UILabel>(lobby, "resourceDistributionLabel", info);
            Build.Ref<UILabel>(lobby, "startingFundsLabel", info);
            Build.Ref<UILabel>(lobby, "timeDurationLabel", Build.Child(info, "RowTimeDuration"));
            Build.Ref<UILabel>(lobby, "targetOilLabel", Build.Child(info, "RowTargetOil"));
            Build.Ref<UILabel>(lobby, "targetLabel", info);
            UILabel readyLabel = Build.Ref<UILabel>(lobby, "readyLabel", root);
            // The ready label's fade goes from alpha 0 to 1 in 0.3 seconds. It is disabled so it
            // does not run by itself until something plays it.
            TweenAlpha readyTween = Build.Add<TweenAlpha>(readyLabel.gameObject);
            readyTween.from = 0f;
            readyTween.to = 1f;
            readyTween.duration = 0.3f;
            readyTween.enabled = false;

            Build.ButtonRef(lobby, "editSettings", root, ELocalizeKey.EditSettings);
            Build.ButtonRef(lobby, "buttonStartGame", root, ELocalizeKey.Start);
            UIButton leave = Build.ButtonRef(lobby, "buttonLeaveGame", root, ELocalizeKey.Leave);
            Build.OnClick(leave, () => tween.PlayReverse());

            // Chat: NGUI's ChatInput on an input, writing into a text list.
            GameObject chat = Build.Child(root, "Chat");
            Build.Label(chat, "Title", ELocalizeKey.Chat);
            // The chat field is a UIInput on the ChatInput's own object, with the localized
            // WriteMessage placeholder.
            ChatInput chatInput = Build.Ref<ChatInput>(lobby, "chatInput", chat);
            UIInput chatField = Build.Input(Build.Add<UIInput>(chatInput.gameObject), GUIString.LocalizeKey2GuiString(ELocalizeKey.WriteMessage));
            // A text list is only made when the ChatInput has none. It is a textList child
            // carrying a UILabel and the UITextList.
            if (chatInput.textList == null)
            {
                GameObject lines = Build.Child(chat, "textList");
                Build.Add<UILabel>(lines);
                chatInput.textList = lines.AddComponent<UITextList>();
            }
            // Submitting the chat field calls the lobby's OnChatSubmit.
            chatField.onSubmit.Add(new EventDelegate(lobby.OnChatSubmit));

            // The settings asset the start button fills, and the presets per location.
            Build.Set(lobby, "roomSettings", ScriptableObject.CreateInstance<RoomSettings>());
            // Each location's preset comes from Data.RoomPreset: five locations, five fields. The
            // RoomSettings above is a fresh in-memory instance on each build.
            Build.Set(lobby, "northSeaDefaultSettings", Data.RoomPreset(Location.NorthSea));
            Build.Set(lobby, "qatarDefaultSettings", Data.RoomPreset(Location.Qatar));
            Build.Set(lobby, "westAfricaDefaultSettings", Data.RoomPreset(Location.WestAfrica));
            Build.Set(lobby, "gulfOfMexicoDefaultSettings", Data.RoomPreset(Location.GulfOfMexico));
            Build.Set(lobby, "fifthLocationDefaultSettings", Data.RoomPreset(Location.FifthLocation));
            return lobby;
        }

        private static GuiKnowledgeBase KnowledgeBase(GameObject ui)
        {
            GameObject go = Build.Child(ui, "GuiKnowledgeBase", false);
            // The panel is added before GuiKnowledgeBase and then handed to its panel field.
            UIPanel panel = Build.Add<UIPanel>(go);
            GuiKnowledgeBase kb = go.AddComponent<GuiKnowledgeBase>();
            Build.Set(kb, "panel", panel);
            Build.Label(go, "Title", ELocalizeKey.KnowledgeBase);
            Build.Ref<UISprite>(kb, "background");
            Build.Ref<UILabel>(kb, "labelHeadline");
            // The close button's caption is the literal "X", not a localization key.
            Build.ButtonRef(kb, "buttonClose", go, "X");
            Build.ButtonRef(kb, "buttonBack", go, ELocalizeKey.Back);
            UITable table = Build.Ref<UITable>(kb, "tableSubjectMenu");

            // The subject button cloned per subject (hidden after cloning): a toggle with its caption.
            GameObject subject = Build.RefObject(kb, "templateSubjectButton", table.gameObject);
            // The template is both a child of the subject table and the object stored in
            // templateSubjectButton.
            GuiContent content = subject.AddComponent<GuiContent>();
            UIToggle toggle = Build.Toggle(Build.Ref<UIToggle>(content, "toggleButton", subject), null);
            // Group 11 makes the subject toggles exclusive among themselves. Since it differs from
            // the room list's group, the two sets of toggles do not affect each other.
            toggle.group = 11;
            Build.Ref<UILabel>(content, "labelButtonText", toggle.gameObject);

            // The text and video templates fill the same GuiSubject fields. The text template
            // leaves labelBottomText and button empty, while the video template fills both.
            GameObject text = Build.RefObject(kb, "templateContentText", go);
            GuiSubject textSubject = text.AddComponent<GuiSubject>();
            Build.Ref<UILabel>(textSubject, "labelHeadline");
            Build.Ref<UILabel>(textSubject, "labelText");
            Build.Ref<UISprite>(textSubject, "spriteImage");
            Build.Unset(textSubject, "labelBottomText");
            Build.Unset(textSubject, "button");

            GameObject video = Build.RefObject(kb, "templateContentVideo", go);
            GuiSubject videoSubject = video.AddComponent<GuiSubject>();
            Build.Ref<UILabel>(videoSubject, "labelHeadline");
            Build.Ref<UILabel>(videoSubject, "labelText");
            Build.Ref<UISprite>(videoSubject, "spriteImage");
            // The play button's BoxCollider lets UICamera hit it, and its bottom text label sits
            // on the button.
            UIButton play = Build.Ref<UIButton>(videoSubject, "button");
            Build.Add<BoxCollider>(play.gameObject);
            Build.Ref<UILabel>(videoSubject, "labelBottomText", play.gameObject);
            return kb;
        }

        // The education centre: the start screen (student, teacher, reset), a splash per role, a header of
        // page buttons per role, and the pages: the page view (GuiShowPage: rows built from a page file)
        // and the student's menus (today, themes, experiments, tasks with GuiEduQuestions). Names the code
        // compares (BackgroundEdu, ScrollView, MenuButtons, BackgroundTheme, HeaderStudentEducationCenter,
        // ScrollViewEduToday, the tab names) are the scene's.
        private static GuiEducationCenter EducationCenter(GameObject ui, GuiMainMenu mainMenu)
        {
            GameObject go = Build.Child(ui, "GuiEducationCenter", false);
            Build.Add<UIPanel>(go);
            GuiEducationCenter edu = go.AddComponent<GuiEducationCenter>();
            // The start menu object comes from mainMenu.tweenAlphaStartMenu, which FaderRef set in
            // MainMenuScreen. If this ran before that builder, it would read an unset field.
            Build.Set(edu, "StartMenu", mainMenu.tweenAlphaStartMenu.gameObject);
            Build.Label(go, "Title", ELocalizeKey.EducationCenter);
            Build.Ref<UILabel>(edu, "welcomeText");

            // Start screen.
            GameObject start = Build.Child(go, "BackgroundEdu");
            // LabelledButton gives each button and its label field the same name, e.g.
            // studentButton for both.
            UIButton student = LabelledButton(start, "studentButton", edu, "studentButton");
            UIButton teacher = LabelledButton(start, "teacherButton", edu, "teacherButton");
            UIButton reset = LabelledButton(start, "resetButton", edu, "resetButton");

            // Splash screens.
            GameObject splashes = Build.Child(go, "SplashScreens");
            // The splash field named studentButton receives the student splash's Title label,
            // which the code fills. The teacherButton field below works the same way.
            GuiEduSplashScreens splash = splashes.AddComponent<GuiEduSplashScreens>();
            GameObject studentSplash = Build.Child(splashes, "BackgroundSplashScreenStudent", false);
            Build.Set(splash, "studentButton", Build.Label(studentSplash, "Title", string.Empty));
            Build.Ref<UILabel>(splash, "studentContentText", studentSplash);
            UIButton studentContinue = LabelledButton(studentSplash, "studentContinueButton", splash, "studentContinueButton");
            // Both splash back buttons are wired below through GoToButton.
            UIButton studentSplashBack = Build.Button(studentSplash, "buttonBackToStart", ELocalizeKey.Back);
            GameObject teacherSplash = Build.Child(splashes, "BackgroundSplashScreenTeacher", false);
            Build.Set(splash, "teacherButton", Build.Label(teacherSplash, "Title", string.Empty));
            Build.Ref<UILabel>(splash, "teacherContentText", teacherSplash);
            UIButton teacherContinue = LabelledButton(teacherSplash, "teacherContinueButton", splash, "teacherContinueButton");
            UIButton teacherSplashBack = Build.Button(teacherSplash, "buttonBackToStart", ELocalizeKey.Back);

            // Headers (filled below, once the pages exist).
            GameObject headerStudent = Build.Child(go, "HeaderStudentEducationCenter", false);
            // Both headers start inactive. Their buttons are only added once the page view exists,
            // because HeaderButton needs the GuiShowPage.
            GameObject headerTeacher = Build.Child(go, "HeaderTeacherEducationCenter", false);

            // The pages: the page view first (its name is what the back button remembers).
            GameObject menuPages = Build.Child(go, "MenuPages", false);
            // ScrollView is the page view's scrolling area. It moves vertically only, and its Page
            // widget carries GuiShowPage and the pinch handling.
            GameObject scrollView = Build.Child(menuPages, "ScrollView");
            UIPanel scrollPanel = Build.Add<UIPanel>(scrollView);
            UIScrollView scroll = Build.Add<UIScrollView>(scrollView);
            scroll.movement = UIScrollView.Movement.Vertical;
            GameObject pageObject = Build.Child(scrollView, "Page");
            UIWidget pageWidget = Build.Add<UIWidget>(pageObject);
            pageWidget.width = 1179;
            pageWidget.height = 700;
            GuiShowPage page = pageObject.AddComponent<GuiShowPage>();
            // The pinch handler gets the same scroll view as the page, with a PinchRecognizer on
            // the same object.
            GuiFingerGesturePinch pinch = pageObject.AddComponent<GuiFingerGesturePinch>();
            Build.Set(pinch, "scrollView", scroll);
            pageObject.AddComponent<PinchRecognizer>();
            page.scrollView = scroll;
            // The page's rows go into a RowTable, so they keep the order they are added in.
            page.table = RowTable(pageObject, "Table");
            // BackgroundPanel has its own UIPanel and holds the background scroll sprite. Further
            // down, the UIPanel component goes to the student and teacher headers, and the
            // GameObject goes to the button scripts.
            GameObject backgroundPanel = Build.Child(menuPages, "BackgroundPanel");
            UIPanel backgroundPanelPanel = Build.Add<UIPanel>(backgroundPanel);
            GameObject backgroundScroll = Build.Child(backgroundPanel, "BackgroundScroll");
            Build.Add<UISprite>(backgroundScroll);
            page.backgroundPanel = backgroundPanel;
            page.backgroundScroll = backgroundScroll;
            // The scroll bar is given the scroll view's panel and is then handed to the page.
            GuiPlaceScrollBar scrollBar = Build.Add<GuiPlaceScrollBar>(Build.Child(menuPages, "ScrollBar"));
            scrollBar.ScrollBarPanel = scrollPanel;
            page.placeScrollBar = scrollBar;
            // The row prefabs are loaded from Resources under Prefabs.EduPath. Resources.Load
            // returns null for a path that has no asset.
            page.headerLabel = Resources.Load<GameObject>(Prefabs.EduPath + "HeaderLabel");
            page.textLabel = Resources.Load<GameObject>(Prefabs.EduPath + "TextLabel");
            page.boldTextLabel = Resources.Load<GameObject>(Prefabs.EduPath + "BoldTextLabel");
            page.bodyListLabel = Resources.Load<GameObject>(Prefabs.EduPath + "BodyListLabel");
            page.DoubleColumnLabel = Resources.Load<GameObject>(Prefabs.EduPath + "DoubleColumnLabel");
            page.contentImage = Resources.Load<GameObject>(Prefabs.EduPath + "ContentImage");
            page.contentImageFooter = Resources.Load<GameObject>(Prefabs.EduPath + "ContentImageFooter");
            page.contentPadding = Resources.Load<GameObject>(Prefabs.EduPath + "ContentPadding");
            page.sectionBreak = Resources.Load<GameObject>(Prefabs.EduPath + "SectionBreak");

            // The student's menus.
            GameObject studentsMenuPages = Build.Child(menuPages, "StudentsMenuPages", false);
            // Of the four student menus, only today starts active; themes, experiments and tasks
            // start hidden.
            GameObject today = Build.Child(studentsMenuPages, "ScrollViewEduToday");
            GameObject themes = Build.Child(studentsMenuPages, "ScrollViewEduThemes", false);
            GameObject experiments = Build.Child(studentsMenuPages, "ScrollViewEduExperiments", false);
            GameObject tasks = Build.Child(studentsMenuPages, "ScrollViewEduTasks", false);

            // Themes and experiments: book buttons, each opening its page.
            GameObject themeMenu = Build.Child(themes, "MenuButtons");
            // Five theme buttons, theme1Button to theme5Button, open ContentTheme1 to
            // ContentTheme5. For example, i = 3 gives theme3Button and ContentTheme3.
            for (int i = 1; i <= 5; i++)
            {
                UIButton b = LabelledButton(themeMenu, "theme" + i + "Button", edu, "theme" + i + "Button");
                BookButton(b, themeMenu, scrollView, page, "ContentTheme" + i);
            }
            GameObject experimentMenu = Build.Child(experiments, "MenuButtons");
            // Six experiments work the same way: experiment1Button to experiment6Button open
            // ContentExperiment1 to ContentExperiment6.
            for (int i = 1; i <= 6; i++)
            {
                UIButton b = LabelledButton(experimentMenu, "experiment" + i + "Button", edu, "experiment" + i + "Button");
                BookButton(b, experimentMenu, scrollView, page, "ContentExperiment" + i);
            }

            // Tasks: the task-set buttons, and the task view (question number, previous/next, the themed
            // tabs, the question rows, the progress dots).
            GuiEduQuestions questions = tasks.AddComponent<GuiEduQuestions>();
            // The question number label and the previous/next buttons sit in Headlines, which
            // starts hidden.
            GameObject taskMenu = Build.Child(tasks, "MenuButtons");
            GameObject headlines = Build.Child(tasks, "Headlines", false);
            questions.questionNumberText = Build.Label(headlines, "questionNumberText", string.Empty);
            Build.Set(questions, "buttonPreviousQuestion", Build.Button(headlines, "buttonPreviousQuestion", "<"));
            Build.Set(questions, "buttonNextQuestion", Build.Button(headlines, "buttonNextQuestion", ">"));
            GameObject tapGrid = Build.Child(tasks, "TapGridMenu", false);
            GuiTapGridMenu tabs = tapGrid.AddComponent<GuiTapGridMenu>();
            string[] tabNames = { "TabSedimentology", "TabSeismology", "TabOilWell", "TabProduction" };
            string[] tabFields = { "tapSedimentology", "tapSeismology", "tapOilWell", "tapProduction" };
            // The two arrays pair up by index. For i = 0 this builds TabSedimentology, stores it
            // in tapSedimentology, and fills themedTasks1Tab with its caption. Every tab calls the
            // same OnClickTapThemedTasks.
            for (int i = 0; i < tabNames.Length; i++)
            {
                UIButton tab = LabelledButton(tapGrid, tabNames[i], edu, "themedTasks" + (i + 1) + "Tab");
                Build.Set(tabs, tabFields[i], tab.gameObject);
                Build.OnClick(tab, tabs.OnClickTapThemedTasks);
            }
            Build.Set(tabs, "headlines", headlines);
            Build.Set(tabs, "guiEduQuestion", questions);
            GameObject taskPages = Build.Child(tasks, "TaskPages", false);
            GameObject taskBackground = Build.Child(taskPages, "BackgroundTheme");
            // The question rows go into a RowTable inside BackgroundTheme, so they stay in the
            // order they are added.
            questions.table = RowTable(taskBackground, "Table");
            GameObject swipe = Build.Child(tasks, "SwipeProgress", false);
            GuiChoiceProgress progress = swipe.AddComponent<GuiChoiceProgress>();
            Build.Set(progress, "guiEduQuestions", questions);
            UITable dots = Build.Add<UITable>(Build.Child(swipe, "ProgressTable"));
            Build.Set(progress, "progressTable", dots);
            // The progress component gets the dot table and the ProgressDot prefab;
            // GuiEduQuestions then gets the progress component.
            Build.Set(progress, "progressSprite", Resources.Load<GameObject>(Prefabs.EduPath + "ProgressDot"));
            Build.Set(questions, "choiceProgress", progress);
            Build.Set(questions, "questionLabelPrefab", Resources.Load<GameObject>(Prefabs.EduPath + "QuestionLabel"));
            Build.Set(questions, "choiceWidgetPrefab", Resources.Load<GameObject>(Prefabs.EduPath + "ChoiceWidget"));
            Build.Set(questions, "freetextWidgetPrefab", Resources.Load<GameObject>(Prefabs.EduPath + "FreetextWidget"));
            Build.Set(questions, "submitWidgetPrefab", Resources.Load<GameObject>(Prefabs.EduPath + "SubmitWidget"));
            // The mail sender on the task view itself (the view hides its other children between pages).
            Build.Set(questions, "soapSendMail", tasks.AddComponent<SoapSendMail>());
            // The game tasks button gets the GameTasks file and no tab files. The themed button
            // starts on EduTask2 and gets all four themed files for its tabs.
            string[] themedTasks = { "EduTask2", "EduTask3", "EduTask4", "EduTask5" };
            TaskSetButton(taskMenu, "buttonGameTasks", "GameTasks", new string[0], headlines, taskBackground, headerStudent, tasks, swipe, tapGrid);
            TaskSetButton(taskMenu, "buttonThemedTasks", themedTasks[0], themedTasks, headlines, taskBackground, headerStudent, tasks, swipe, tapGrid);

            // The back button of both headers: saves the open page and returns to the start screen.
            GuiBackEduButton back = Build.Add<GuiBackEduButton>(Build.Child(go, "BackEdu"));
            // One GuiBackEduButton serves both headers. It is given the start screen, both
            // headers, the menus, the page view and the background scroll.
            Build.Set(back, "previousBackground", start);
            Build.Set(back, "StudentsMenuPages", studentsMenuPages);
            Build.Set(back, "MenuPages", menuPages);
            Build.Set(back, "HeaderStudentEcuactionCenter", headerStudent);
            Build.Set(back, "HeaderTeacherEduactionCenter", headerTeacher);
            Build.Set(back, "guiShowPage", page);
            Build.Set(back, "backgroundScroll", backgroundScroll);

            // Student header: today, themes, experiments, tasks, glossary.
            GuiEduChangePage studentHeader = headerStudent.AddComponent<GuiEduChangePage>();
            // Only Today and Glossary name a page file. Themes, Experiments and Tasks pass an
            // empty name.
            UIButton todayButton = HeaderButton(headerStudent, studentHeader, page, "ButtonToday", "ContentTodaysProgramme");
            HeaderButton(headerStudent, studentHeader, page, "ButtonThemes", string.Empty);
            HeaderButton(headerStudent, studentHeader, page, "ButtonExperiments", string.Empty);
            HeaderButton(headerStudent, studentHeader, page, "ButtonTasks", string.Empty);
            HeaderButton(headerStudent, studentHeader, page, "ButtonGlossary", "ContentGlossary");
            Build.OnClick(Build.Button(headerStudent, "buttonBackEdu", ELocalizeKey.Back), back.OnClickBackEduButton);
            // today serves as both startBackground and scrollViewOne. The four student menus map
            // to scrollViewOne through ScrollViewFour in header order, and the Today button is the
            // header's start button.
            Build.Set(studentHeader, "startBackground", today);
            Build.Set(studentHeader, "scrollViewOne", today);
            Build.Set(studentHeader, "ScrollViewTwo", themes);
            Build.Set(studentHeader, "ScrollViewThree", experiments);
            Build.Set(studentHeader, "ScrollViewFour", tasks);
            Build.Set(studentHeader, "scrollView", scrollView);
            Build.Set(studentHeader, "startHeaderButton", todayButton);
            Build.Set(studentHeader, "backgroundPanel", backgroundPanelPanel);
            Build.Set(studentHeader, "guiShowPage", page);

            // Teacher header: introduction, information, lessons, study; every page in the page view.
            GuiEduChangePage teacherHeader = headerTeacher.AddComponent<GuiEduChangePage>();
            // The teacher header starts on the page view itself. It leaves scrollViewOne to
            // ScrollViewThree empty and fills only ScrollViewFour, the tasks view.
            UIButton introductionButton = HeaderButton(headerTeacher, teacherHeader, page, "ButtonIntroduction", "ContentTeacherIntroduction");
            HeaderButton(headerTeacher, teacherHeader, page, "ButtonInformation", "ContentTeacherInformation");
            HeaderButton(headerTeacher, teacherHeader, page, "ButtonLessons", "ContentTeacherLessons");
            HeaderButton(headerTeacher, teacherHeader, page, "ButtonStudy", "ContentTeacherStudy");
            Build.OnClick(Build.Button(headerTeacher, "buttonBackEdu", ELocalizeKey.Back), back.OnClickBackEduButton);
            Build.Set(teacherHeader, "startBackground", scrollView);
            Build.Unset(teacherHeader, "scrollViewOne");
            Build.Unset(teacherHeader, "ScrollViewTwo");
            Build.Unset(teacherHeader, "ScrollViewThree");
            Build.Set(teacherHeader, "ScrollViewFour", tasks);
            Build.Set(teacherHeader, "scrollView", scrollView);
            Build.Set(teacherHeader, "startHeaderButton", introductionButton);
            Build.Set(teacherHeader, "backgroundPanel", backgroundPanelPanel);
            Build.Set(teacherHeader, "guiShowPage", page);

            // Student and teacher buttons, the splashes' continue and back buttons, reset.
            GuiStudentButton studentButton = student.gameObject.AddComponent<GuiStudentButton>();
            // The student and teacher scripts sit on the start screen's buttons. Each is given the
            // start screen, its splash, its menus and header, the page view, the background panel
            // and the shared back button.
            Build.Set(studentButton, "backgroundEdu", start);
            Build.Set(studentButton, "backgroundSplashScreenStudent", studentSplash);
            Build.Set(studentButton, "studentsMenuPages", studentsMenuPages);
            Build.Set(studentButton, "headerStudentEducationCenter", headerStudent);
            Build.Set(studentButton, "scrollView", scrollView);
            Build.Set(studentButton, "guiBackEduButton", back);
            Build.Set(studentButton, "backgroundPanel", backgroundPanel);
            Build.Set(studentButton, "guiEduQuestions", questions);
            Build.OnClick(student, studentButton.OnClickButtonStudent);

            GuiTeacherButton teacherButton = teacher.gameObject.AddComponent<GuiTeacherButton>();
            Build.Set(teacherButton, "backgroundEdu", start);
            Build.Set(teacherButton, "backgroundSplashScreenTeacher", teacherSplash);
            Build.Set(teacherButton, "MenuPages", menuPages);
            Build.Set(teacherButton, "scrollView", scrollView);
            Build.Set(teacherButton, "backgroundPanel", backgroundPanel);
            Build.Set(teacherButton, "headerTeacherEducationCenter", headerTeacher);
            Build.Set(teacherButton, "guiBackEduButton", back);
            Build.Set(teacherButton, "guiEduQuestions", questions);
            Build.OnClick(teacher, teacherButton.OnClickButtonTea);

            // Student continue goes from the student splash to the student menus with the student
            // header, and back returns to the start screen. Teacher continue goes straight to the
            // page view with the teacher header. All four pass the scroll view as scrollBarPanel.
            GoToButton(studentContinue, studentSplash, studentsMenuPages, headerStudent, null, page, scrollView);
            GoToButton(studentSplashBack, studentSplash, start, headerStudent, null, page, scrollView);
            GoToButton(teacherContinue, teacherSplash, scrollView, null, headerTeacher, page, scrollView);
            GoToButton(teacherSplashBack, teacherSplash, start, null, headerTeacher, page, scrollView);

            // Reset calls GuiEduQuestions.OnClickReset directly.
            Build.OnClick(reset, questions.OnClickReset);

            UIButton close = Build.Button(go, "buttonBack", ELocalizeKey.Back);
            // The centre's own back button hides the whole centre through edu.Hide.
            Build.OnClick(close, edu.Hide);
            return edu;
        }

        // A button whose caption is a label the code fills (a serialized UILabel of `owner`).
        private static UIButton LabelledButton(GameObject parent, string name, Component owner, string labelField)
        {
            // The caption is null. The empty label added next is stored in the owner's labelField,
            // and its text is set through that field.
            UIButton button = Build.Button(parent, name, null);
            Build.Set(owner, labelField, Build.Label(button.gameObject, "Label", string.Empty));
            return button;
        }

        // A table of rows, one under the other, in the order they were added (the inspector's "no sorting").
        private static UITable RowTable(GameObject parent, string name)
        {
            // With one column, each row goes under the previous one.
            UITable table = Build.Add<UITable>(Build.Child(parent, name));
            table.columns = 1;
            // Rows compare by sibling index. For example, rows at indexes 2 and 0 sort as 0 then
            // 2, which is the order they were created in.
            table.onCustomSort = (a, b) => a.GetSiblingIndex().CompareTo(b.GetSiblingIndex());
            return table;
        }

        // A book button (GuiMenuButton answers the click message itself): hides its menu and shows its page.
        private static void BookButton(UIButton button, GameObject menu, GameObject scrollView, GuiShowPage page, string pageName)
        {
            GuiMenuButton book = button.gameObject.AddComponent<GuiMenuButton>();
            Build.Set(book, "scrollView", scrollView);
            Build.Set(book, "menuButtons", menu);
            // The key is the button's own name, e.g. theme3Button.
            Build.Set(book, "key", button.name);
            Build.Set(book, "guiShowPage", page);
            Build.Set(book, "jsonFileName", pageName);
        }

        // A header button: the header's page switch runs first (bound to the button), then the button's
        // own click message shows its page (none for an empty file name).
        private static UIButton HeaderButton(GameObject header, GuiEduChangePage changePage, GuiShowPage page, string key, string pageName)
        {
            UIButton button = Build.Button(header, key, string.Empty);
            Build.OnClick(button, changePage.OnClickPageButton);
            GuiHeaderButton headerButton = button.gameObject.AddComponent<GuiHeaderButton>();
            // Here the key is the header button's name too, e.g. ButtonToday.
            Build.Set(headerButton, "key", key);
            Build.Set(headerButton, "guiShowPage", page);
            Build.Set(headerButton, "jsonFileName", pageName);
            return button;
        }

        // A task-set button (GuiGameTasksButtons answers the click message itself; its caption shows the progress).
        private static void TaskSetButton(GameObject menu, string name, string taskFileName, string[] tabFiles, GameObject headlines,
            GameObject background, GameObject header, GameObject tasks, GameObject swipe, GameObject tapGrid)
        {
            UIButton button = Build.Button(menu, name, string.Empty);
            // The set script gets its menu, the task view's parts and the file names. tapGrindMenu
            // and tapFileNames carry the tab grid and the tab files.
            GuiGameTasksButtons set = button.gameObject.AddComponent<GuiGameTasksButtons>();
            Build.Set(set, "menuButtons", menu);
            Build.Set(set, "headlines", headlines);
            Build.Set(set, "background", background);
            Build.Set(set, "headerStudentEduactionCenter", header);
            Build.Set(set, "ScrollViewEduTasks", tasks);
            Build.Set(set, "swipeProgress", swipe);
            Build.Set(set, "taskFileName", taskFileName);
            Build.Set(set, "tapGrindMenu", tapGrid);
            Build.Set(set, "tapFileNames", tabFiles);
        }

        // A splash button that goes on to the pages (or back to the start screen) with the role's header.
        private static void GoToButton(UIButton button, GameObject from, GameObject to, GameObject headerStudent, GameObject headerTeacher,
            GuiShowPage page, GameObject scrollBarPanel)
        {
            GuiGoToEduButton goTo = button.gameObject.AddComponent<GuiGoToEduButton>();
            Build.Set(goTo, "currentBackground", from);
            Build.Set(goTo, "goToBackground", to);
            // A null header leaves that field unset rather than assigning it. The student splash
            // buttons pass only the student header, and the teacher buttons only the teacher
            // header.
            if (headerStudent != null)
            {
                Build.Set(goTo, "HeaderStudentEducationCenter", headerStudent);
            }
            else
            {
                Build.Unset(goTo, "HeaderStudentEducationCenter");
            }
            if (headerTeacher != null)
            {
                Build.Set(goTo, "HeaderTeacherEducationCenter", headerTeacher);
            }
            else
            {
                Build.Unset(goTo, "HeaderTeacherEducationCenter");
            }
            Build.Set(goTo, "guiShowPage", page);
            Build.Set(goTo, "scrollBarPanel", scrollBarPanel);
            // The click is bound only after every field of goTo has been set.
            Build.OnClick(button, goTo.OnClickGoToEduButton);
        }

        // ---------------------------------------------------------------- Exit, KillAll, LoadingLevel

        // Exit: the code's ExitScript ends the application.
        private static void BuildExit()
        {
            // The ExitScript root is only made when there is no network object, or when it carries
            // no ExitScript. This way one already on the network object is not doubled.
            MainCamera();
            if (NetworkConnect.Instance == null || NetworkConnect.Instance.GetComponent<ExitScript>() == null)
            {
                Build.Root("ExitScript").AddComponent<ExitScript>();
            }
        }

        // LoadingLevel: the scene LoadingController passes through on every load; a camera and an empty UI.
        private static void BuildLoadingLevel()
        {
            // There is nothing here for the code to wire.
            MainCamera();
            UiRoot();
        }

        // KillAll: the code loads it to leave a match (MainGame.CommonToMainMenu). Nothing in the code
        // handles it, but its name and use say what it holds: the objects kept across loads for the match
        // are torn down and the main menu is loaded. The tournament login is kept (GuiMainMenu.Start
        // jumps back into a running tournament).
        private static void BuildKillAll()
        {
            // This camera survives the teardown, because KillAllScene skips every root that has a
            // Camera.
            MainCamera();
            Build.Root("KillAll").AddComponent<KillAllScene>();
        }
    }
}

namespace Host
{
    // The KillAll scene's behaviour (see Scenes.BuildKillAll).
    public class KillAllScene : MonoBehaviour
    {
        /// <summary>
        /// This runs once, in Start. Every root except this object and the roots carrying a Camera,
        /// a TournamentController or a PhotonHandler is destroyed.
        /// </summary>
        private void Start()
        {
            foreach (GameObject go in View.Roots())
            {
                if (go == gameObject || go.GetComponent<Camera>() != null || go.GetComponent<TournamentController>() != null
                    || go.GetComponent<PhotonHandler>() != null)
                {
                    continue;
                }
                // Unity applies Destroy at the end of the frame, which is why LoadMenu waits one
                // frame before loading.
                Destroy(go);
            }
            // What the connection made while leaving the match reports reaches the menu once it is built, as after the
            // first start: the network queue is held until the game's loader has loaded it.
            PhotonNetwork.isMessageQueueRunning = false;
            // The load runs in a coroutine so it can wait that frame, with the message queue
            // already held.
            StartCoroutine(LoadMenu());
        }

        private System.Collections.IEnumerator LoadMenu()
        {
            // One frame for the destroys to take effect, then the main menu as a fresh start.
            yield return null;
            // The main menu is loaded through LoadingController, like any other load.
            LoadingController.Instance.LoadLevel(LevelNames.MainMenu);
        }
    }
}
