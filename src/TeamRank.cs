/*
 * Serializable rank data that GetTeamRank turns into display strings, showing placeholders when
 * rank is null.
 */
using System;
using UnityEngine;

[Serializable]
public class TeamRank {
	public RankTeam rank;
	public int startedGames;
	public int endedGames;
}
