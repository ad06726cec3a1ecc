using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's TournamentController against the tournament API stand-in (stubs/Services) started in this process
/// on a free port; the engine's host redirect points the game's fixed API address at it.
/// </summary>
public class TournamentTests : IDisposable
{
    private const string ApiHost = "203.0.113.10";
    private readonly Services.WebFiles server;

    public TournamentTests()
    {
        Services.ServiceRoutes.Tournament = new Services.TournamentApi(Path.Combine(AppContext.BaseDirectory, "tournaments.json"));
        server = MainMenuTests.ServeWebFiles(out int port);
        WWWHostRedirects.Table[ApiHost] = "127.0.0.1:" + port;
        World.Fresh();
    }

    public void Dispose()
    {
        WWWHostRedirects.Table.TryRemove(ApiHost, out _);
        server.Stop();
    }

    private static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
        {
            EngineHost.Step();
        }
        Assert.True(done());
    }

    [Fact]
    public void KnownCodeAndTeamPasswordGiveAToken_WrongPasswordIsRefused()
    {
        TournamentController controller = new GameObject("TournamentController").AddComponent<TournamentController>();
        string result = null;
        controller.StartCoroutine(controller.LoginTournament("NOPE", (end, name) => result = "ok", () => result = "incorrect", (s, e, n) => result = "not started", () => result = "ended"));
        RunUntil(() => result != null);
        Assert.Equal("incorrect", result);

        result = null;
        controller.StartCoroutine(controller.LoginTournament("SPRING26", (end, name) => result = name, () => result = "incorrect", (s, e, n) => result = "not started", () => result = "ended"));
        RunUntil(() => result != null);
        Assert.Equal("Spring School Tournament", result);
        Assert.Equal(12, controller.tournament.organizations[0].teams[1].id);

        result = null;
        controller.StartCoroutine(controller.LoginTeam(1, 12, "wrong", () => result = "success", () => result = "fail", () => result = "password wrong"));
        RunUntil(() => result != null);
        Assert.Equal("password wrong", result);
        Assert.False(controller.inTournament);

        result = null;
        controller.StartCoroutine(controller.LoginTeam(1, 12, "blue-12", () => result = "success", () => result = "fail", () => result = "password wrong"));
        RunUntil(() => result != null);
        Assert.Equal("success", result);
        Assert.True(controller.inTournament);
        Assert.Equal(12, controller.teamId);
        Assert.Equal(32, Host.Build.Get<TournamentToken>(controller, "_token").token.Length);

        // With the API gone, a game's start fails, so the lobby gives its start button back.
        server.Stop();
        result = null;
        controller.StartCoroutine(controller.StartGameSession("12", "northSea", id => result = "started", () => result = "failed"));
        RunUntil(() => result != null);
        Assert.Equal("failed", result);
        controller.inTournament = false;
        controller.Reset();
    }

    // The main menu's tournament panel: a code refused after one not yet started brings back the panel's
    // own title; the lobby shows the team's points, sent as a game's end sends them, with their decimals.
    [Fact]
    public void PanelShowsItsTitleAfterARefusedCodeAndPointsWithDecimals()
    {
        MainMenuTests.StartGame();
        MainMenuTests.Do("click buttonTournament", "type inputCode AUTUMN31", "click buttonLoginCode", "wait 1", "click buttonConfirm");
        Assert.Equal("Autumn Cup", MainMenuTests.Text("TournamentMenu/labelTitle"));
        MainMenuTests.Do("type inputCode WRONG", "click buttonLoginCode", "wait 1", "click buttonConfirm");
        Assert.Equal(GUIString.TournamentTitle, MainMenuTests.Text("TournamentMenu/labelTitle"));

        string[] login = { "type inputCode SPRING26", "click buttonLoginCode", "wait 1", "click buttonConfirm", "select organizationList Harbour School",
            "select teamList Blue Rigs", "type inputPassword blue-12", "click buttonLoginTeam", "wait 1", "click buttonConfirm" };
        MainMenuTests.Do(login);
        TournamentController controller = TournamentController.Instance;
        int session = -1;
        controller.StartCoroutine(controller.StartGameSession("12", "northSea", id => session = id, () => session = 0));
        RunUntil(() => session >= 0);
        controller.StartCoroutine(controller.SubmitPoints(0.3f, 5f, 30000));
        MainMenuTests.Do("wait 0.5");
        // The lobby reads the team's rank when it opens: a new start logs in again.
        MainMenuTests.StartGame();
        MainMenuTests.Do("click buttonTournament");
        MainMenuTests.Do(login);
        Assert.Equal(GUIString.TournamentPoints + " 0.3", MainMenuTests.Text("TournamentMenu/labelPoints"));
    }
}
