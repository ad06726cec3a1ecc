/// <summary>
/// Holds string constants used as analytics event names, built at compile time by joining
/// colon-terminated prefixes; names ending in a colon expect callers to append a further segment.
/// </summary>
public class GameAnalyticsNames
{
    // to this will be added
    // in UI: completed/failed/exit /minigame name /level name
    // in menu: name /level name

    private const string game = "game:";
    private const string normalGame = "normal game:";
    private const string tournamentGame = "tournament game:";

    /// <summary>
    /// This resolves to "game:opened" and has no trailing colon, unlike the other game: entries.
    /// </summary>
    public const string GameOpen = game + "opened";
    public const string GameStarted = game + "start:";
    /// <summary>
    /// It uses its own "normal game:" prefix, so it does not start with "game:".
    /// </summary>
    public const string GameNormalStarted = normalGame + "start:";
    public const string GameTournamentStarted = tournamentGame + "start:";
    public const string GameCompleted = game + "completed:";

    private const string GameMultiplayer = game + "multiplayer start:";
    private const string GameSingleplayer = game + "singleplayer start:";

    /// <summary>
    /// This resolves to "game:multiplayer start:timed:".
    /// </summary>
    public const string GameMultiplayerTimed = GameMultiplayer + "timed:";
    public const string GameMultiplayerTargetOil = GameMultiplayer + "target oil:";
    public const string GameSingleplayerTimed = GameSingleplayer + "timed:";
    public const string GameSingleplayerTargetOil = GameSingleplayer + "target oil:";

    // Locations
    private const string player = "player:";
    /// <summary>
    /// This resolves to "player:games started:North Sea"; the location is part of the constant, not
    /// appended.
    /// </summary>
    public const string StartedPlayingNorthSea = player + "games started:North Sea";
    public const string StartedPlayingQatar = player + "games started:Qatar";
    public const string StartedPlayingWestAfrica = player + "games started:West Africa";
    public const string StartedPlayingGulfOfMexico = player + "games started:Gulf Of Mexico";
    public const string StartedPlayingSoutheastAsia = player + "games started:Southeast Asia";
    public const string GotoMainMenu = player + "go to main menu";

    // MiniGames
    private const string minigame = "minigame:";
    /// <summary>
    /// Two private prefixes stack here, giving "player:minigame:seismic".
    /// </summary>
    public const string StartedSeismic = player + minigame + "seismic";
    public const string StartedDrilling = player + minigame + "drilling";
    public const string StartedProduction = player + minigame + "production";

    // Completed
    private const string completedResult = "completed result:";
    /// <summary>
    /// This gives "player:completed result:won:", and the trailing colon leaves room for a suffix,
    /// unlike the duration and oil entries below.
    /// </summary>
    public const string PlayerWonGame = player + completedResult + "won:";
    public const string PlayerLostGame = player + completedResult + "lost:";
    public const string PlayerGameDurartion = player + completedResult + "duration";
    public const string OilProduced = player + completedResult + "oil produced";

    // Gui
    private const string viral = "viral:";

    /// <summary>
    /// These entries start directly with "viral:" and have no player prefix, for example
    /// "viral:post highscore".
    /// </summary>
    public const string ChallengeFriend = viral + "challenge a friend";
    public const string PostHighscore = viral + "post highscore";
    public const string ShareOnFacebook = viral + "share on facebook";

    private const string educenter = "educenter:";

    /// <summary>
    /// This gives "educenter:entered".
    /// </summary>
    public const string EducationalCenterEntered = educenter + "entered";
    public const string EducationalCenterSendTest = educenter + "test sent";
}
