using System.IO;
using Host;
using UnityEngine;
using Xunit;
using static MainMenuTests;

/// <summary>
/// The drill event game as `Host --event` starts it (host/Scenes.Event.cs): a top-15 score entered
/// by name is stored and comes back after a restart; when only player 2 of two qualifies, player 2's entry ends it.
/// </summary>
public class DrillEventTests
{
    private static void StartEventGame()
    {
        EngineHost.Reset();
        EngineHost.PlayerPrefsFile = Path.Combine(Path.GetTempPath(), "prefs-event.txt");
        EngineHost.ResourcesFolder = Path.Combine(World.RepoFolder(), "Resources");
        // A program of its own: the static version keeps its default, which a minigame run in this process changed.
        DrillGameController.version = DrillGameController.GameVersion.EventGame;
        Prefabs.RegisterAll();
        Application.LoadLevel(Scenes.RegisterDrillEvent());
        EngineHost.Step();
    }

    [Fact]
    public void TopFifteenScoreIsStoredAndLoadedAfterARestart()
    {
        File.Delete(Path.Combine(Application.persistentDataPath, "EventHighscores.xml"));
        StartEventGame();
        Do("wait 2");
        // The 15 sample scores set the bar (lowest 11).
        EventHighscores highscores = Object.FindObjectOfType<EventHighscores>();
        Assert.True(highscores.IsScoreTop15(12));
        Assert.False(highscores.IsScoreTop15(10));

        // A single player's 500 comes to the entry screen as EnterHighscore brings it; name, e-mail, save.
        Object.FindObjectOfType<DrillGameGUI>().enterHighscoreGUI.ShowHighscores(highscores, 500, 0, false);
        Do("type playerNameInput Carol", "type playerEmailInput carol@example.org", "click saveButton", "wait 4");
        Assert.Equal("Carol", Text("highscoreGUI/playerScoreGrid/01_Score(Clone)/Name"));

        StartEventGame();
        Assert.Equal("Carol", Text("highscoreGUI/playerScoreGrid/01_Score(Clone)/Name"));
        Assert.Equal("500", Text("highscoreGUI/playerScoreGrid/01_Score(Clone)/Points"));
        // The stored entry counts: 12 now ranks 16th.
        highscores = Object.FindObjectOfType<EventHighscores>();
        Assert.False(highscores.IsScoreTop15(12));

        // Two players, only player 2 qualifies: player 2's SAVE ends the entry (back to the attract table),
        // player 1's 5 is stored without a name.
        // Player 1's row, outside the 15, shows its true rank (18th of 18).
        DrillGameEnterHighscoreGUI enter = Object.FindObjectOfType<DrillGameGUI>().enterHighscoreGUI;
        enter.ShowHighscores(highscores, 5, 600, true);
        Assert.Equal("18", Text("enterHighscoreGUI/playerScoreGrid/15_Score(Clone)/Rank"));
        Do("type playerNameInput Dave", "click saveButton", "wait 4");
        Assert.Equal("Dave", Text("highscoreGUI/playerScoreGrid/01_Score(Clone)/Name"));
        Assert.Contains(highscores.CurrentHighscores, h => h.points == 5 && h.playerName == "");

        // The next round's player who types no name is stored as "Player 1", not under an earlier name.
        enter.ShowHighscores(highscores, 700, 0, false);
        Do("click saveButton", "wait 4");
        Assert.Contains(highscores.CurrentHighscores, h => h.points == 700 && h.playerName == "Player 1");

        // Both qualify (the 15th score is 41, and a tie ranks above it), but together the lower one is 16th:
        // its row is shown and takes the name.
        enter.ShowHighscores(highscores, 50, 41, true);
        Do("wait 0.1");
        Assert.Equal("16", Text("enterHighscoreGUI/playerScoreGrid/15_Score(Clone)/Rank"));
        Assert.Empty(ExceptionsDuring(() => Do("type playerNameInput Erin", "click saveButton", "type playerNameInput Finn", "click saveButton", "wait 4")));
        Assert.Contains(highscores.CurrentHighscores, h => h.points == 41 && h.playerName == "Finn");
    }
}
