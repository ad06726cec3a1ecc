/*
 * Talks to a tournament web API through Unity WWW coroutines. LoginTournament fetches a tournament
 * by code and reports whether it is running, not yet started or over. LoginTeam then obtains an
 * auth token, sets the logged-in flag and starts the heartbeat and scenario polling loops. The
 * stored token, team id and isLoggedIn flag are shared by every later request: each sends
 * _token.token as X-Auth-Token, so a successful LoginTeam has to come first. StartGameSession
 * stores the server's session id, which SubmitPoints puts into its URL and verification hash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;

public class TournamentController : SingletonInstantiatingMonoBehaviour<TournamentController> {
	/// <summary>
	/// Prefixed, with '|' separators, to the string SubmitPoints hashes into verificationHash.
	/// </summary>
	const string salt = "SALT_PLACEHOLDER";
	/// <summary>
	/// Replaced only when a LoginTournament response reports success; its start and end times drive
	/// the login outcome.
	/// </summary>
	public Tournament _tournament;
	/// <summary>
	/// Set by a successful LoginTeam; its token string is sent as X-Auth-Token by every later
	/// request.
	/// </summary>
	TournamentToken _token;
	/// <summary>
	/// Loop condition for the heartbeat, scenario and rank coroutines, so clearing it ends each of
	/// them at its next check.
	/// </summary>
	bool isLoggedIn;
	int _organizationId;
	int _teamId;
	/// <summary>
	/// Serialized so it appears in the Inspector; written by StartGameSession (0 when not logged
	/// in) and read by SubmitPoints.
	/// </summary>
	[SerializeField]
	int _gameSessionId;
	/// <summary>
	/// Request paths are appended directly to this base, so it must keep its trailing slash.
	/// </summary>
	string API_URL = "http://203.0.113.10/api/v1/";
	/// <summary>
	/// Rewritten by GetCurrentScenario from the server's scenario name on each successful poll.
	/// </summary>
	private Location _currentLocation;
	/// <summary>
	/// Write-only from outside; LoadSelectedLocation pushes it into the main menu list.
	/// </summary>
	private Location _selectedLocation;

	/// <summary>
	/// Setting false stops the polling loops at their next check but leaves the token and ids in
	/// place.
	/// </summary>
	public bool inTournament {
		get { return isLoggedIn; }
		set { isLoggedIn = value; }
	}

	public Tournament tournament {
		get { return _tournament; }
	}

	public int organizationId {
		get { return _organizationId; }
	}

	public int teamId {
		get { return _teamId; }
	}

	public Location currentLocation {
		get { return _currentLocation; }
	}

	public int gameSessionId {
		get { return _gameSessionId; }
		set { _gameSessionId = value; }
	}

	public Location selectedLocation {
		set { _selectedLocation = value; }
	}

	// Use this for initialization
	void Start () {
		// Keeps the controller, with its login state and running coroutines, alive across scene
		// loads.
		DontDestroyOnLoad( gameObject );
	}

	public void Reset(){
		// Stops coroutines started on this component, such as the heartbeat and scenario loops;
		// isLoggedIn and the token stay set.
		StopAllCoroutines();
	}

	/// <summary>
	/// Calls at most one callback, comparing against local DateTime.Now; e.g. with start 10:00 and
	/// end 12:00, a call at 11:00 gives LoginSuccessful and one at 09:00 gives
	/// TournamentNotStarted.
	/// </summary>
	public IEnumerator LoginTournament(string code, Action<DateTime , string> LoginSuccessful, Action CodeIncorrect, Action<DateTime, DateTime, string> TournamentNotStarted, Action TournamentEnded){
		WWW www = new WWW( API_URL + "tournament/" + code + "?_format=json" );
		yield return www;

		if (www.error == null) {
			Debug.Log( www.text );
			TournamentParent tournamentParent = JsonReader.Deserialize<TournamentParent>(www.text);
			// On failure _tournament keeps its old value, but the chain below tests success first,
			// so that old value is not read.
			if (tournamentParent.success) {
				_tournament = tournamentParent.data;
			}
			if(!tournamentParent.success){
				CodeIncorrect();
			} else if(_tournament.startTime < System.DateTime.Now && _tournament.endTime > System.DateTime.Now){
				LoginSuccessful( _tournament.endTime, _tournament.name);
			} else if(_tournament.startTime > System.DateTime.Now){
				TournamentNotStarted( _tournament.startTime, _tournament.endTime, _tournament.name );
			} else if(_tournament.endTime < System.DateTime.Now){
				Debug.LogError( _tournament.endTime + "" );
				TournamentEnded();
			} else{
				Debug.LogError( "Something wrong with the tournament code. An unexpected state was encountered on login." );
			}
		} else {
			Debug.Log( www.error );
			// A transport error is reported the same way as an unsuccessful response.
			CodeIncorrect();
		}
	}

	/// <summary>
	/// Sends the team id and password as auth headers and parses the reply twice, first for success
	/// and httpCode, then for the token data. organizationId is not sent; it is only stored on
	/// success.
	/// </summary>
	public IEnumerator LoginTeam(int organizationId, int teamId, string password, Action TeamLoginSuccess, Action TeamLoginFail, Action TeamPasswordWrong){
		WWWForm form = new WWWForm();

		Dictionary<string, string> headers = new Dictionary<string, string>();

		headers.Add( "X-Auth-Username", teamId.ToString() );
		headers.Add( "X-Auth-Password", password );
		string deviceId = SystemInfo.deviceUniqueIdentifier;
		// Keeps only the first 36 characters; a 40-character id loses its last 4.
		if (deviceId.Length > 36) {
			deviceId = deviceId.Substring( 0, 36 );
		}
		headers.Add( "X-Device-Id", deviceId );
		headers.Add( "X-Http-Method-Override", "GET" );

		// Supplying a body makes WWW send a POST; the X-Http-Method-Override header asks the
		// server to handle it as GET.
		WWW loginWWW = new WWW( API_URL + "team/" + teamId.ToString() + "/token" + "?_format=json", Encoding.UTF8.GetBytes("unity_derp"), headers );
		yield return loginWWW;
		if (loginWWW.error == null) {
			TournamentTokenCheckParent tokenCheckParent = JsonReader.Deserialize<TournamentTokenCheckParent>(loginWWW.text);

			if (tokenCheckParent.success) {
				TournamentTokenParent tokenParent = JsonReader.Deserialize<TournamentTokenParent>(loginWWW.text);
				_token = tokenParent.data;

				_organizationId = organizationId;
				_teamId = teamId;
				isLoggedIn = true;
				TeamLoginSuccess();
				// StartCoroutine runs each loop up to its first yield immediately, and both read
				// _token.token there, so the token must be stored before this point.
				StartCoroutine( HeartBeart() );
				StartCoroutine( GetCurrentScenario() );
			} else if (tokenCheckParent.httpCode == 400) {
				TeamLoginFail();
			} else {
				TeamPasswordWrong();
			}

		} else {
			Debug.LogError( "HTTP ERROR on team login:" + loginWWW.error );
			TeamLoginFail();
		}
	}

	/// <summary>
	/// Polls every 60 real-time seconds while logged in. Headers are built once from the token
	/// current at start. 'northSea' and 'westAfrica' map to their locations; any other name, or
	/// null, maps to FifthLocation.
	/// </summary>
	IEnumerator GetCurrentScenario(){
		Dictionary<string, string> headers = new Dictionary<string, string>();

		headers.Add( "X-Auth-Token", _token.token );
		headers.Add( "X-Http-Method-Override", "GET" );
		while (isLoggedIn) {
			WWW scenarioWWW = new WWW( API_URL + "game/scenario" + "?_format=json", Encoding.UTF8.GetBytes("unity_derp"), headers );
			yield return scenarioWWW;
			// A transport error or a reply without data skips the update, leaving _currentLocation
			// as it was, and retries after the wait.
			TournamentGameScenarioParent scenarioParent = string.IsNullOrEmpty(scenarioWWW.error) ? JsonReader.Deserialize<TournamentGameScenarioParent>(scenarioWWW.text) : null;
			if (scenarioParent == null || scenarioParent.data == null) {
				yield return StartCoroutine(this.WaitInRealTime( 60 ) );
				continue;
			}
			TournamentGameScenario currentScenario = scenarioParent.data;
			Debug.Log (scenarioWWW.text);
			if (currentScenario.currentScenario != null) {
				if (currentScenario.currentScenario == "northSea") {
					_currentLocation = Location.NorthSea;
				} else if (currentScenario.currentScenario == "westAfrica") {
					_currentLocation = Location.WestAfrica;
				} else {
					_currentLocation = Location.FifthLocation;
				}
			} else {
				_currentLocation = Location.FifthLocation;
			}
			yield return StartCoroutine(this.WaitInRealTime( 60 ) );
		}
	}

	/// <summary>
	/// Refreshes every 30 real-time seconds while logged in; if not logged in it returns at once
	/// without calling DisplayTeamStats.
	/// </summary>
	public IEnumerator GetTeamRank(Action<string, float, float, string> DisplayTeamStats){
		while (isLoggedIn) {
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add( "X-Auth-Token", _token.token );
			headers.Add( "X-Http-Method-Override", "GET" );
			WWW rankWWW = new WWW( API_URL + "team/" + _teamId.ToString() + "/rank" + "?_format=json", Encoding.UTF8.GetBytes("unity_derp"), headers );
			yield return rankWWW;
			TeamRankParent teamRankParent = string.IsNullOrEmpty(rankWWW.error) ? JsonReader.Deserialize<TeamRankParent>(rankWWW.text) : null;
			if (teamRankParent == null || teamRankParent.data == null) {
				yield return StartCoroutine(this.WaitInRealTime( 30 ) );
				continue;
			}
			TeamRank teamRank = teamRankParent.data;
			if (teamRank.rank != null) {
				// E.g. rank 3 of 12 with 5 started and 4 ended games gives '3 / 12' and '5 / 4',
				// plus points and average ROI as numbers.
				DisplayTeamStats( teamRank.rank.rank + " / " + teamRank.rank.rankTotal, teamRank.rank.sumPoints, teamRank.rank.averageROI, teamRank.startedGames + " / " + teamRank.endedGames );
			} else {
				DisplayTeamStats( "- / -", 0, 0, "0 / 0" );
			}
			yield return StartCoroutine(this.WaitInRealTime( 30 ) );
		}
	}

	/// <summary>
	/// When not logged in no request is made: the session id becomes 0 and SendStartGameRPC(0) is
	/// called. Otherwise a nonempty transport error, or a reply without a successful session, leads
	/// to StartFailed.
	/// </summary>
	public IEnumerator StartGameSession(string participants, string map, Action<int> SendStartGameRPC, Action StartFailed){
		bool errorFound = false;
		if(isLoggedIn){
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add( "Accept", "application/json" );
			headers.Add( "X-Auth-Token", _token.token );
			// Values are URL-escaped, so the form body is plain ASCII for the encoding below.
			string bodyText = "participants=" + WWW.EscapeURL(participants) + "&map=" + WWW.EscapeURL(map);
			WWW startWWW = new WWW( API_URL + "game" + "?_format=json", Encoding.ASCII.GetBytes(bodyText), headers );
			yield return startWWW;

			if(startWWW.error != null)
			{
				if(startWWW.error == string.Empty)
				{
					errorFound = false;
				}
				else
				{
					errorFound = true;
				}
			}

			// Parsed regardless of the transport result; a null parent, success false or missing
			// data sets errorFound and logs the body.
			TournamentGameSessionParent tournamentGameSessionParent = JsonReader.Deserialize<TournamentGameSessionParent>(startWWW.text);
			TournamentGameSession gameSession = tournamentGameSessionParent != null ? tournamentGameSessionParent.data : null;
			if(tournamentGameSessionParent == null || !tournamentGameSessionParent.success || gameSession == null){
				errorFound = true;
				Debug.LogError( "www response = " + startWWW.text );
			}
			if (gameSession != null) {
				// The id is stored whenever data is present, even when success was false.
				_gameSessionId = gameSession.id;
			}
		} else {
			_gameSessionId = 0;
		}
		if (errorFound) {
			StartFailed();
		} else {
			SendStartGameRPC( _gameSessionId);
		}
	}

	/// <summary>
	/// Needs LoginTeam for the token and StartGameSession for the session id. Hashes salt, points,
	/// roi, barrels, session id and token joined by '|', e.g. salt|1500|0.25|12|42|token, then
	/// posts the same three value strings and the hash; the reply is only logged.
	/// </summary>
	public IEnumerator SubmitPoints(float points, float roi, int barrels){
		string hash = Utilities.SHA256( salt + "|" + points.ToString() + "|" + roi.ToString() + "|" + barrels.ToString() + "|" + _gameSessionId.ToString() + "|" + _token.token );

		Debug.Log( "hash = " + hash );
		Debug.Log( "points = " + points.ToString() );
		Debug.Log( "roi = " + roi.ToString() );
		Debug.Log( "barrels = " + barrels.ToString() );
		Debug.Log( "gameSessionId = " + _gameSessionId.ToString() );
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add( "Accept", "application/json" );
		headers.Add( "X-Auth-Token", _token.token );
		string bodyText = "points=" + WWW.EscapeURL(points.ToString()) + "&roi=" + WWW.EscapeURL(roi.ToString()) + "&barrels=" + WWW.EscapeURL(barrels.ToString());
		bodyText += "&verificationHash=" + WWW.EscapeURL(hash);
		string url = API_URL + "game/" + _gameSessionId.ToString() + "/points";
		WWW pointsWWW = new WWW( url, Encoding.ASCII.GetBytes(bodyText), headers );
		yield return pointsWWW;
		Debug.Log( "Tournament submit points response = " + pointsWWW.text );
	}

	/// <summary>
	/// Posts to heartbeat/pulse every 20 real-time seconds while logged in; replies and errors are
	/// ignored, so a failed pulse just waits for the next.
	/// </summary>
	IEnumerator HeartBeart(){
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add( "X-Auth-Token", _token.token );
		while (isLoggedIn) {
			WWW heartBeartWWW = new WWW( API_URL + "heartbeat/pulse", Encoding.UTF8.GetBytes("unity_derp"), headers );
			yield return heartBeartWWW;
			yield return StartCoroutine( this.WaitInRealTime( 20 ) );
		}
	}

	/// <summary>
	/// Fills the main menu lists with localized text: the selected location plus fixed ROI mode,
	/// medium resources, the 1200 duration and high event frequency. selectedLocation should be set
	/// first, or the field's default value is used.
	/// </summary>
	public void LoadSelectedLocation(){
		GuiMainMenu mainMenu = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiMainMenu as GuiMainMenu;
		mainMenu.locationList.value = EnumExtension.LocalizedToString( _selectedLocation );
		mainMenu.gameModeList.value = EnumExtension.LocalizedToString( MultiplayerGameMode.ROI );
		mainMenu.resourceDistributionList.value = EnumExtension.LocalizedToString( MapResourceDistribution.MapResourceDistributionMedium );
		mainMenu.timedModeDurationList.value = EnumExtension.LocalizedToString( TimeDuration.TimeDuration1200);
		mainMenu.eventFrequencyList.value = EnumExtension.LocalizedToString( EventFrequency.EventFrequencyHigh );
	}
}
