// The drill event game, a program of its own in the code: DrillGameController with its default
// version (EventGame) runs an attract screen replaying a recorded drill path, lets one or two joystick
// players join, plays a 45 s round and takes their highscores. Started with --event instead of MainMenu;
// the scene is the drill minigame's world and GUI (Prefabs.Game.cs) plus what the event version looks up.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        public const string DrillEvent = "DrillEvent";

        public static string RegisterDrillEvent()
        {
            EngineHost.RegisterScene(DrillEvent, BuildDrillEvent);
            EngineHost.RegisterPrefab("DrillGame/DrillGhost", DrillGhostAsset);
            EngineHost.RegisterPrefab("DrillGame/Score", ScoreRowAsset);
            return DrillEvent;
        }

        // Made in the order their Starts must run: the sound controller (its instance), the game (its Start
        // loads the drill level and the replay), then the GUI (its Start reads the loaded level's material).
        private static void BuildDrillEvent()
        {
            MainCamera();
            GameObject ui = UiRoot();
            DrillSounds();

            GameObject world = Object.Instantiate(Resources.Load("MiniGameDrill")) as GameObject;
            DrillGameController game = world.GetComponent<DrillGameController>();
            EventHighscores highscores = world.AddComponent<EventHighscores>();
            game.drillGhost = Resources.Load<GameObject>("DrillGame/DrillGhost").transform;
            Build.RefObject(game, "startPipeSingle");
            Build.RefObject(game, "startPipesSplit");
            Build.Ref<Camera>(game, "miniMapCam");

            GameObject guiObject = NGUITools.AddChild(ui, Resources.Load("DrillGameGUI") as GameObject);
            DrillGameGUI gui = guiObject.GetComponent<DrillGameGUI>();
            game.drillGUI = gui;
            gui.gameController = game;
            highscores.scoreGUI = gui.highscoreGUI;
            gui.player1Color = Data.PlayerColors[0];
            gui.player2Color = Data.PlayerColors[1];
            Build.Child(guiObject, "FadeInPanel", false);

            // The join screen: its fade-in, the join countdown and player 2's state.
            GameObject startMenu = gui.startMenu;
            startMenu.SetActive(false);
            Build.Fader(Build.Add<UISprite>(Build.Child(startMenu, "StartFadeInSprite")).gameObject, false);
            Build.Place(gui.joinGameTimerLabel.gameObject, startMenu);
            DrillGameEventStartGUI join = gui.eventStartGameGUI;
            Build.Place(join.gameObject, startMenu);
            join.gameObject.SetActive(true);
            join.readyWidget.gameObject.SetActive(false);
            Build.Add<TweenScale>(join.playerTwoState.gameObject).enabled = false;
            join.playerTwoState.text = "MOVE JOYSTICK TO ENTER";
            join.playerTwoLabel.text = "PLAYER 2";

            // The round's countdown sits by the minimap, shown while a round runs.
            gui.miniMapCounter.SetActive(false);
            Build.Place(gui.gameCountDown.gameObject, gui.miniMapCounter);
            Build.Place(gui.gameCountDownTimer.gameObject, gui.miniMapCounter);
            gui.gameCountDown.text = "45";

            // The minigame's own buttons have no part in the event game.
            gui.videoButton.gameObject.SetActive(false);
            gui.readyDrillCrewButton.gameObject.SetActive(false);
            EventPlayerGUI(gui);
            HighscoreScreens(gui);
            AdminPanel(game, highscores, guiObject);
        }

        // Two players' drill sounds (start, loop, stop, out of bounds) and the join sound.
        private static void DrillSounds()
        {
            GameObject go = Build.Root("DrillGameSoundController");
            DrillGameSoundController sound = go.AddComponent<DrillGameSoundController>();
            sound.players = new DrillGameSoundController.DrillSound[2];
            for (int i = 0; i < sound.players.Length; i++)
            {
                sound.players[i].drillStart = Build.Add<AudioSource>(Build.Child(go, "DrillStart" + i));
                sound.players[i].drillLoop = Build.Add<AudioSource>(Build.Child(go, "DrillLoop" + i));
                sound.players[i].drillLoop.loop = true;
                sound.players[i].drillStop = Build.Add<AudioSource>(Build.Child(go, "DrillStop" + i));
                sound.players[i].outOfBounds = Build.Add<AudioSource>(Build.Child(go, "OutOfBounds" + i));
            }
            sound.joinSound = Build.Add<AudioSource>(Build.Child(go, "JoinSound"));
        }

        // The event version's player screen: a sprite behind it, the intro whose end starts the round, and
        // the end tally's labels, each faded in by its tween.
        private static void EventPlayerGUI(DrillGameGUI gui)
        {
            DrillPlayerGUI player = gui.drillPlayerGUI;
            Build.Add<UISprite>(player.gameObject);
            player.playerName.text = "PLAYER 1";
            UILabel intro = Build.Label(player.gameObject, "IntroLabel", "GET READY TO DRILL!");
            TweenAlpha introTween = Build.Fader(intro.gameObject, false);
            introTween.from = 1f;
            introTween.to = 0f;
            introTween.duration = 3f;
            introTween.onFinished.Add(new EventDelegate(gui.StartGame));
            player.introTweens = new UITweener[] { introTween };

            DrillPlayerEndGUI end = player.endGUI;
            string[] labels = { "titleLabel", "reservoirLabel", "reservoirValue", "hitLabel", "hitValue", "expensesLabel",
                "expensesValue", "bitsLabel", "bitsValue", "scoreLabel", "scoreValue", "highscoreLabel" };
            string[] texts = { "", "RESERVOIR", "OIL", "HIT", "", "EXPENSES", "", "", "", "SCORE", "", "NEW HIGHSCORE!" };
            for (int i = 0; i < labels.Length; i++)
            {
                UITweener old = Build.Get<UITweener>(end, labels[i]);
                if (old != null)
                {
                    Object.DestroyImmediate(old.gameObject);
                }
                TweenAlpha fade = Build.Fader(Build.Label(end.gameObject, labels[i], texts[i]).gameObject, false);
                Build.Set(end, labels[i], fade);
            }
            end.disableLabels = new GameObject[0];
        }

        // The attract screen's table and the highscore entry: their score rows, the name and e-mail
        // inputs and the save button bound to their handlers.
        private static void HighscoreScreens(DrillGameGUI gui)
        {
            GameObject row = Resources.Load<GameObject>("DrillGame/Score");
            DrillGameHighscoreGUI table = gui.highscoreGUI;
            Object.DestroyImmediate(table.playerScorePrefab);
            table.playerScorePrefab = row;

            DrillGameEnterHighscoreGUI enter = gui.enterHighscoreGUI;
            Object.DestroyImmediate(enter.playerScorePrefab);
            enter.playerScorePrefab = row;
            GameObject window = enter.playerInputWindow;
            UIInput name = Build.InputRef(enter, "playerNameInput", window, null);
            UIInput email = Build.InputRef(enter, "playerEmailInput", window, null);
            UIButton save = Build.ButtonRef(enter, "saveButton", window, "SAVE");
            name.onChange.Add(new EventDelegate(() => enter.OnPlayerNameChanged(name.value)));
            name.onSubmit.Add(new EventDelegate(enter.OnPlayerNameSubmit));
            email.onChange.Add(new EventDelegate(() => enter.OnPlayerEmailChanged(email.value)));
            email.onSubmit.Add(new EventDelegate(enter.OnPlayerEmailSubmit));
            Build.OnClick(save, enter.OnSubmitButton);
            window.SetActive(false);
        }

        // The operator's panel (Escape on the attract screen): the highscore handlers nothing else calls, and
        // the event's name, stored for both screens' titles and shown at once in the attract table's.
        private static void AdminPanel(DrillGameController game, EventHighscores highscores, GameObject guiObject)
        {
            GameObject panel = Build.RefObject(game, "adminPanel", guiObject);
            Build.Add<UIPanel>(panel);
            UIInput eventName = Build.Input(Build.Add<UIInput>(Build.Child(panel, "inputEventName")), "EVENT NAME");
            eventName.onSubmit.Add(new EventDelegate(() =>
            {
                PlayerPrefs.SetString("DrillEventName", eventName.value);
                highscores.scoreGUI.UpdateTitle(eventName.value);
            }));
            Build.OnClick(Build.Button(panel, "buttonExportHighscores", "EXPORT HIGHSCORES"), highscores.OutputHighscore);
            Build.OnClick(Build.Button(panel, "buttonOpenExportedFile", "OPEN EXPORTED FILE"), highscores.OpenExportedFile);
            Build.OnClick(Build.Button(panel, "buttonResetHighscores", "RESET HIGHSCORES"), highscores.ResetHighscores);
            panel.SetActive(false);
        }

        // The splitscreen ghost: a see-through copy of the other player's drill and its pipe.
        private static Object DrillGhostAsset()
        {
            GameObject go = new GameObject("DrillGhost");
            go.AddComponent<LineRenderer>();
            go.AddComponent<DrillGhost>();
            GameObject model = Build.Child(go, "Model");
            Build.Add<MeshFilter>(model);
            Build.Add<MeshRenderer>(model).sharedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
            return go;
        }

        // A row of a highscore table: rank, name, points.
        private static Object ScoreRowAsset()
        {
            GameObject go = new GameObject("Score");
            Build.Add<UIWidget>(go);
            PlayerHighscore row = go.AddComponent<PlayerHighscore>();
            row.rankLabel = Build.Label(go, "Rank", "");
            row.nameLabel = Build.Label(go, "Name", "");
            row.pointLabel = Build.Label(go, "Points", "");
            return go;
        }
    }
}
