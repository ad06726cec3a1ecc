/*
 * Runs the tournament panel as a three-step flow (Code, Team, Lobby), where SetState shows one
 * widget group at a time. Each login click starts a TournamentController coroutine and sets
 * waitingForServer; every callback clears the flag, so further clicks are ignored until an answer
 * arrives. A correct code fills the organization list, whose change handler fills the team list. A
 * team login leads to JumpToLobby, which asks once for the team's rank. Update redraws the start
 * or end countdown when the clock's second changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main menu's tournament panel. A team first logs in to the tournament with its code, then
/// with organization, team and password (both checked by the tournament server through
/// TournamentController). The lobby then shows the team's rank and the time left, and starts or
/// joins tournament games; a game is played on the scenario the server names (North Sea or West
/// Africa).
/// </summary>
public class GuiTournament : MonoBehaviour
{
    /// <summary>
    /// Code is the first member, so it is the state of a fresh panel.
    /// </summary>
    private enum State
    {
        Code,
        Team,
        Lobby
    }

    [SerializeField]
    private UILabel labelTitle;
    [SerializeField]
    private UILabel labelInfo;

    [SerializeField]
    private UIInput inputCode;
    [SerializeField]
    private UIButton buttonLoginCode;

    [SerializeField]
    private UICustomPopupList organizationList;
    [SerializeField]
    private UICustomPopupList teamList;
    [SerializeField]
    private UIInput inputPassword;
    [SerializeField]
    private UIButton buttonLoginTeam;

    [SerializeField]
    private UILabel labelRanking;
    [SerializeField]
    private UILabel labelPoints;
    [SerializeField]
    private UILabel labelAverageROI;
    [SerializeField]
    private UILabel labelGamesCompleted;
    [SerializeField]
    private UILabel labelTimeRemaining;
    [SerializeField]
    private UIButton buttonCreateGame;
    [SerializeField]
    private UIButton buttonJoinGame;

    private State state;
    private bool waitingForServer;
    private bool rankRunning;
    private DateTime startTime;
    /// <summary>
    /// The value -1 never matches DateTime.Second (0..59), so the first Update always draws.
    /// </summary>
    private int shownSeconds = -1;

    private void Awake()
    {
        buttonLoginCode.onClick.Add(new EventDelegate(OnClickLoginTournament));
        buttonLoginTeam.onClick.Add(new EventDelegate(OnClickLoginTeam));
        buttonCreateGame.onClick.Add(new EventDelegate(OnClickCreateGame));
        buttonJoinGame.onClick.Add(new EventDelegate(OnClickJoinGame));
        organizationList.onChange.Add(new EventDelegate(OnOrganizationChanged));
    }

    private void Start()
    {
        // If JumpToLobby ran before Start, the state is already Lobby and the code step must not
        // replace it.
        if (state == State.Code)
        {
            SetState(State.Code);
        }
    }

    private void Update()
    {
        // Countdowns change once a second.
        int seconds = DateTime.Now.Second;
        if (seconds == shownSeconds)
        {
            return;
        }
        shownSeconds = seconds;
        // The start countdown runs only on the code step and only while the start time is in the
        // future; DateTime.MinValue turns it off.
        if (state == State.Code && startTime > DateTime.Now)
        {
            TimeSpan left = startTime - DateTime.Now;
            // Example: 2 h 5 min 30 s left gives TotalMinutes 125.5, shown as 125 minutes and 30
            // seconds.
            labelInfo.text = GUIString.TournamentNotYetStartedStartingIn + " " + (int)left.TotalMinutes + " " +
                GUIString.TournamentNotYetStartedCountDownMinutes + " " + left.Seconds + " " + GUIString.TournamentNotYetStartedCountDownSeconds;
        }
        else if (state == State.Lobby && Controller.tournament != null)
        {
            TimeSpan left = Controller.tournament.endTime - DateTime.Now;
            // After the end the label shows 0 hours 0 minutes rather than negative numbers.
            if (left < TimeSpan.Zero)
            {
                left = TimeSpan.Zero;
            }
            // TotalHours counts whole days as hours: 1 day 3 h 20 min gives 27 hours and 20
            // minutes.
            labelTimeRemaining.text = GUIString.TournamentTimeRemaining + " " + (int)left.TotalHours + " " +
                GUIString.TournamentCountDownToEndHours + " " + left.Minutes + " " + GUIString.TournamentCountDownToEndMinutes;
        }
    }

    private static TournamentController Controller
    {
        get { return SingletonInstantiatingMonoBehaviour<TournamentController>.Instance; }
    }

    private static GuiMainMenu MainMenu
    {
        // The cast gives null when the located menu is of another type; StartTournamentGame then
        // uses an empty game name.
        get { return SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiMainMenu as GuiMainMenu; }
    }

    #region Public

    /// <summary>
    /// Opens the lobby of a team that is already logged in (coming back from a game).
    /// </summary>
    public void JumpToLobby()
    {
        SetState(State.Lobby);
        // SetState(Lobby) leaves the title alone, so the tournament name is written after it.
        if (Controller.tournament != null)
        {
            labelTitle.text = Controller.tournament.name;
        }
        // rankRunning is never reset here, so GetTeamRank starts at most once for this component,
        // however often the lobby is reopened.
        if (!rankRunning)
        {
            rankRunning = true;
            StartCoroutine(Controller.GetTeamRank(DisplayTeamStats));
        }
    }

    public void ClickStartNorthSea()
    {
        StartTournamentGame(Location.NorthSea);
    }

    public void ClickStartWestAfrica()
    {
        StartTournamentGame(Location.WestAfrica);
    }

    #endregion

    #region Login

    private void OnClickLoginTournament()
    {
        // Spaces around the code are dropped, and a blank code sends nothing.
        string code = inputCode.value.Trim();
        if (waitingForServer || string.IsNullOrEmpty(code))
        {
            return;
        }
        waitingForServer = true;
        // A code refused now must not leave an earlier tournament's title and countdown on the panel.
        startTime = DateTime.MinValue;
        // Restores the welcome title and text before the answer arrives.
        SetState(State.Code);
        StartCoroutine(Controller.LoginTournament(code, OnLoginSuccessful, OnCodeIncorrect, OnTournamentNotStarted, OnTournamentEnded));
    }

    private void OnLoginSuccessful(DateTime endTime, string tournamentName)
    {
        waitingForServer = false;
        // Clears any countdown from an earlier not-started answer.
        startTime = DateTime.MinValue;
        labelTitle.text = tournamentName;
        ShowMessage(GUIString.TournamentLoginSuccessHeader, GUIString.TournamentLoginSuccessBody);
        SetState(State.Team);
        // This comes after SetState(Team) so that the "no teams" text is not overwritten by the
        // state's default info text.
        FillOrganizations();
    }

    private void OnCodeIncorrect()
    {
        waitingForServer = false;
        ShowMessage(GUIString.TournamentIdIncorrectHeader, GUIString.TournamentIdIncorrectBody);
    }

    private void OnTournamentNotStarted(DateTime start, DateTime end, string tournamentName)
    {
        waitingForServer = false;
        // While this time is in the future, Update writes a countdown into labelInfo once a
        // second.
        startTime = start;
        labelTitle.text = tournamentName;
        ShowMessage(GUIString.TournamentNotYetStartedHeader, GUIString.TournamentNotYetStartedBody);
    }

    private void OnTournamentEnded()
    {
        waitingForServer = false;
        ShowMessage(GUIString.TournamentEndedHeader, GUIString.TournamentEndedBody);
    }

    private void FillOrganizations()
    {
        organizationList.items.Clear();
        organizationList.itemData.Clear();
        // The tournament is expected to be set on the controller by the time the success callback
        // runs.
        TournamentOrganization[] organizations = Controller.tournament.organizations;
        if (organizations == null || organizations.Length == 0)
        {
            labelInfo.text = GUIString.TournamentNoTeams;
            return;
        }
        foreach (TournamentOrganization organization in organizations)
        {
            organizationList.items.Add(organization.name);
            organizationList.itemData.Add(organization);
        }
        // Selects the first organization; its teams come from OnOrganizationChanged, which Awake
        // registers on this list's onChange.
        organizationList.value = organizationList.items[0];
    }

    private void OnOrganizationChanged()
    {
        teamList.items.Clear();
        teamList.itemData.Clear();
        // itemData holds the TournamentOrganization objects added by FillOrganizations; anything
        // else casts to null and leaves the team list empty.
        TournamentOrganization organization = organizationList.data as TournamentOrganization;
        if (organization == null || organization.teams == null || organization.teams.Length == 0)
        {
            labelInfo.text = GUIString.TournamentNoTeams;
            return;
        }
        foreach (TournamentTeam team in organization.teams)
        {
            teamList.items.Add(team.name);
            // The team id is stored boxed, so OnClickLoginTeam can test with "is int" whether a
            // team is chosen.
            teamList.itemData.Add(team.id);
        }
        teamList.value = teamList.items[0];
    }

    private void OnClickLoginTeam()
    {
        TournamentOrganization organization = organizationList.data as TournamentOrganization;
        if (waitingForServer || organization == null || !(teamList.data is int))
        {
            return;
        }
        waitingForServer = true;
        StartCoroutine(Controller.LoginTeam(organization.id, (int)teamList.data, inputPassword.value,
            OnTeamLoginSuccess, OnTeamLoginFail, OnTeamPasswordWrong));
    }

    private void OnTeamLoginSuccess()
    {
        waitingForServer = false;
        // The password is cleared only after success; after a failure it stays for correction.
        inputPassword.value = string.Empty;
        ShowMessage(GUIString.TournamentTeamLoginSuccessHeader, GUIString.TournamentTeamLoginSuccessBody);
        JumpToLobby();
    }

    private void OnTeamLoginFail()
    {
        waitingForServer = false;
        ShowMessage(GUIString.TournamentTeamLoginFailHeader, GUIString.TournamentTeamLoginFailBody);
    }

    private void OnTeamPasswordWrong()
    {
        waitingForServer = false;
        ShowMessage(GUIString.TournamentTeamPasswordFailHeader, GUIString.TournamentTeamPasswordFailBody);
    }

    #endregion

    #region Lobby

    private void DisplayTeamStats(string rank, float points, float averageROI, string games)
    {
        labelRanking.text = GUIString.TournamentRanking + " " + rank;
        // One decimal place, e.g. 12.34 shows as "12.3".
        labelPoints.text = GUIString.TournamentPoints + " " + points.ToString("0.0");
        // The value is printed as given, with a percent sign added, so 0.5 shows as "0.5%".
        labelAverageROI.text = GUIString.TournamentAverageROI + " " + averageROI.ToString("0.0") + "%";
        labelGamesCompleted.text = GUIString.TournamentGamesCompleted + " " + games;
    }

    /// <summary>
    /// The main menu picks the scenario the server runs (ClickStartNorthSea/WestAfrica) or explains
    /// that none runs.
    /// </summary>
    private void OnClickCreateGame()
    {
        MainMenu.OnButtonCreateGame();
    }

    private void OnClickJoinGame()
    {
        SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiLobbyRoomsList.Show();
    }

    /// <summary>
    /// Creates the team's tournament room for the scenario. The room gets no "Organizations" entry:
    /// NetworkRoom fills it (and "Teams") as the players join, which is how the lobby list tells
    /// tournament rooms from normal ones.
    /// </summary>
    private void StartTournamentGame(Location location)
    {
        // The scenario is kept on the controller, not in the room properties built below.
        Controller.selectedLocation = location;

        string gameName = MainMenu != null ? MainMenu.inputSimpleGameName.value : string.Empty;
        if (string.IsNullOrEmpty(gameName))
        {
            // Random.Range with ints excludes its upper bound, so names run from Game1 to
            // Game99998.
            gameName = "Game" + UnityEngine.Random.Range(1, 99999);
        }

        RoomOptions roomOptions = new RoomOptions();
        roomOptions.isVisible = true;
        roomOptions.isOpen = true;
        roomOptions.maxPlayers = 4;
        roomOptions.customRoomPropertiesForLobby = RoomCustomProperty.PropertiesVisibleInLobby;
        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
        // Only the password entry is put in the room properties here.
        properties[RoomCustomProperty.PasswordPropertyName] = string.Empty;
        roomOptions.customRoomProperties = properties;

        // The UTC time, formatted by DateTime's culture-dependent ToString, makes two rooms with
        // the same game name differ unless they are created in the same second.
        string roomName = gameName + ";" + DateTime.UtcNow;
        Debug.Log("GuiTournament.StartTournamentGame " + location + " " + roomName);
        // A false result is only logged; the panel stays in the lobby.
        if (!PhotonNetwork.CreateRoom(roomName, roomOptions, null))
        {
            Debug.LogWarning("CreateRoom failed.");
        }
    }

    #endregion

    /// <summary>
    /// Each group of widgets is active only in its own state, so exactly one step is visible. Only
    /// the code step resets the title.
    /// </summary>
    private void SetState(State newState)
    {
        state = newState;
        bool code = newState == State.Code;
        bool team = newState == State.Team;
        bool lobby = newState == State.Lobby;

        inputCode.gameObject.SetActive(code);
        buttonLoginCode.gameObject.SetActive(code);

        organizationList.gameObject.SetActive(team);
        teamList.gameObject.SetActive(team);
        inputPassword.gameObject.SetActive(team);
        buttonLoginTeam.gameObject.SetActive(team);

        labelRanking.gameObject.SetActive(lobby);
        labelPoints.gameObject.SetActive(lobby);
        labelAverageROI.gameObject.SetActive(lobby);
        labelGamesCompleted.gameObject.SetActive(lobby);
        labelTimeRemaining.gameObject.SetActive(lobby);
        buttonCreateGame.gameObject.SetActive(lobby);
        buttonJoinGame.gameObject.SetActive(lobby);

        if (code)
        {
            labelTitle.text = GUIString.TournamentTitle;
            labelInfo.text = GUIString.TournamentWelcomeBody + "\n" + GUIString.TournamentEnterId;
        }
        else if (team)
        {
            labelInfo.text = GUIString.TournamentOrganization + " / " + GUIString.TournamentTeam;
        }
        else
        {
            labelInfo.text = GUIString.TournamentInfoBody;
        }
    }

    private void ShowMessage(string headline, string message)
    {
        // The search starts at the hierarchy root and includes inactive objects, so a hidden modal
        // is found; the first one found is used.
        GuiModalMessage[] modals = transform.root.GetComponentsInChildren<GuiModalMessage>(true);
        if (modals.Length > 0)
        {
            modals[0].ShowModalMessage(headline, message, null, null);
        }
        else
        {
            // On the code step, a running start countdown replaces this text at the next second.
            labelInfo.text = headline + "\n" + message;
        }
    }
}
