/*
 * Contract for a debrief screen: callers register actions for the menu, highscore, challenge and
 * Facebook buttons, hide the online or Facebook buttons or disable the latter, set button, static,
 * score, headline and message texts, and pass per-player Vector2 stats and the players.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public interface IDebriefGui{
	void SetOnBtnFacebookClicked(System.Action value);
	void SetOnBtnHighscoreClicked(System.Action value);
	void SetOnBtnChallengeClicked(System.Action value);
	void HideFacebookButton();
	void HideOnlineButtons();
	void DisableFacebookButton();
	void SetOnBtnMenuClicked(System.Action value);
	void SetButtonTexts(string goToMainMenu, string postMyHighscore, string challengeAFriend, string shareOnFacebook);
	void SetStaticText(string timePlayed, string balance, string oil, string roi, string locationName);
	void SetTextScoreVal(string text);
	void SetTextHeadline(string text);
	void SetTextMessage(string text);
	void AddStats(List<Vector2> playerStat, Color color, float maxROI);
	void SetPlayers(List<BasePlayer> basePlayers);
}
