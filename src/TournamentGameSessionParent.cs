/*
 * Serializable shapes for the game-session reply parsed by StartGameSession; of the session data,
 * only its id is read there.
 */
using System;
using UnityEngine;

[Serializable]
public class TournamentGameSessionParent {
	public TournamentGameSession data;
	public bool success;
	public int httpCode;
}

[Serializable]
public class TournamentGameSession {
	public int id;
	public string map;
	public TournamentTeam creator;
	public TournamentTeam[] participants;
}
