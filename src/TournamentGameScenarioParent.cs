/*
 * Serializable shapes for the scenario poll reply: wrapper with success and HTTP code, data with
 * server time and scenario name.
 */
using System;
using UnityEngine;

[Serializable]
public class TournamentGameScenarioParent {
	public TournamentGameScenario data;
	public bool success;
	public int httpCode;
}

[Serializable]
public class TournamentGameScenario {
	public DateTime currentTime;
	public string currentScenario;
}
