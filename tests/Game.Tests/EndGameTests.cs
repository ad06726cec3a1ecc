using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;
using static MainMenuTests;

/// <summary>
/// A custom single-player game in Timed mode played to its end, as host/endgame-session.txt does,
/// with the share config served by the web-files stand-in (stubs/Services) started in this process.
/// </summary>
public class EndGameTests
{
    // The shortest timed game ends after 10 minutes: the debrief shows the result, Next shows the
    // statistics (a label and a graph series per player), and Main menu goes back to the main menu.
    [Fact]
    public void TimedGameEndsWithTheDebriefAndItsMainMenuButton()
    {
        Services.WebFiles web = ServeWebFiles(out int port);
        try
        {
            StartGame(null, "--param", "domain=127.0.0.1:" + port);
            Do("click buttonSinglePlayerMenu", "wait 0.5", "click buttonCustomGame", "wait 2", "click editSettings", "wait 1",
                "select gameModeList Timed", "select timedModeDurationList 10 minutes", "click buttonSave", "wait 1",
                "click Player0/readyToggle", "wait 0.5", "click Player1/button", "wait 0.5", "click buttonStartGame", "wait 620");
            Assert.Contains(Text("firstViewMain/labelHeadline"), new[] { GUIString.EndScreenWinHeadline, GUIString.EndScreenLossHeadline });
            Assert.Equal("10:00", Text("firstViewMain/labelTime"));
            Assert.False(Shown("GuiTycoonHud/labelBalance"));

            Do("click buttonNext", "wait 3");
            Assert.True(Shown("secondViewStats/labelPlayer0"));
            Assert.True(Shown("secondViewStats/labelPlayer1"));
            WMG_Axis_Graph graph = UnityEngine.Object.FindObjectOfType<WMG_Axis_Graph>();
            Assert.Equal(2, graph.lineSeries.Count);
            Assert.All(graph.lineSeries, s => Assert.NotEmpty(s.GetComponent<WMG_Series>().pointValues));
            // Not the tutorial seed: no highscore button.
            Assert.False(Shown("buttonPostMyHighscore"));

            Do("click buttonGoToMainMenu", "wait 5");
            Assert.Equal(LevelNames.MainMenu.ToString(), Application.loadedLevelName);
            Assert.True(Shown("buttonSinglePlayerMenu"));
        }
        finally
        {
            web.Stop();
        }
    }

    // A share config and a video list that can't be fetched leave the start's default config, which the
    // debrief's share link reads, and throw nothing.
    [Fact]
    public void ShareConfigThatCantBeFetchedLeavesTheDefault()
    {
        ServeWebFiles(out int port).Stop();
        Assert.Empty(ExceptionsDuring(() =>
        {
            StartGame(null, "--param", "domain=127.0.0.1:" + port);
            Do("click buttonSinglePlayerMenu", "wait 0.5", "click buttonCustomGame", "wait 2", "click Player0/readyToggle", "wait 0.5",
                "click Player1/button", "wait 0.5", "click buttonStartGame", "wait 5");
        }));
        Assert.NotNull(MainGame.Instance.facebookConfig);
    }

    // The research ship, selected by its HUD logo, is sent by a tap on the open sea of its start
    // corner (kept free of islands on every map) and sails there.
    [Fact]
    public void SelectedShipSailsToTheTappedSea()
    {
        StartGame();
        Do("click buttonSinglePlayerMenu", "wait 0.5", "click buttonCustomGame", "wait 2", "click Player0/readyToggle", "wait 0.5",
            "click Player1/button", "wait 0.5", "click buttonStartGame", "wait 20", "click buttonLogo", "wait 1");
        BaseUnit ship = LocalPlayer.Instance.GetComponent<UnitController>().selectedUnit;
        Assert.NotNull(ship);
        Assert.Equal(UnitType.ResearchShip, ship.type);
        Vector3 start = ship.transform.position;
        // 200 m towards the map's middle, on the sea.
        Vector3 towards = new Vector3(-Mathf.Sign(start.x), 0f, -Mathf.Sign(start.z)) * 141f;
        Vector3 target = new Vector3(start.x + towards.x, 0f, start.z + towards.z);
        Vector3 screen = Camera.main.WorldToScreenPoint(target);
        // The move marker finds the HUD's UI camera.
        Assert.Empty(ExceptionsDuring(() => Do("tap " + Mathf.RoundToInt(screen.x) + " " + Mathf.RoundToInt(screen.y), "wait 30")));
        Vector3 end = ship.transform.position;
        Assert.True(new Vector2(end.x - target.x, end.z - target.z).magnitude < 50f, "from " + start + " to " + target + ", at " + end);
    }
}
