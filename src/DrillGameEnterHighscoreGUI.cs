/*
 * Runs the end-of-game highscore screen for one or two players. ShowHighscores merges the players'
 * scores, marked by placeholder names, into the event board, builds at most 15 rows and chooses
 * who types a name first. DisplayHighscore spawns the rows and keeps the players' rows for live
 * name editing. The input callbacks fill the current player's name and e-mail. OnSubmitButton
 * either hands over to the other qualifying player or starts EndGameRoutine, which saves the
 * scores, fades the game view and returns the game controller to its screen saver. The placeholder
 * strings link these steps, so the same literals must match everywhere.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using System;
using System.Linq;

public class DrillGameEnterHighscoreGUI : MonoBehaviour, IDrillGameGUIFadeInOut
{
	/// <summary>
	/// Whose name and e-mail the input fields write to; in a two-player game the higher scorer goes
	/// first, and player 2 goes first on a tie.
	/// </summary>
	enum PlayerState
	{
		Player1,
		Player2
	}
	
	/// <summary>
	/// One shown row; ranking is the printed rank, which can exceed 15 for a player who missed the
	/// board.
	/// </summary>
	[Serializable] public class HighscoreDisplayer 
	{ 
		public int ranking;
		public int points;
		public string playerName;
		
		public HighscoreDisplayer(int rank, int score, string name)
		{
			ranking = rank;
			points = score;
			playerName = name;
		}
	}
	
	public GameObject playerScorePrefab;
	public UIGrid playerScoreGrid;
	
	public UITexture gameView;
	public UITweener gameViewFader;
	
	public UILabel titleLabel;
	
	public DrillGameGUI gameGUI;
	
	public UIInput playerNameInput;
	public UIInput playerEmailInput;
	
	public UIButton saveButton;
	
	public GameObject playerInputWindow;
	public GameObject playerInfoWindow;
	
	/// <summary>
	/// OnePlayerOutsideWave is shown when exactly one player, or the lone player, misses the top
	/// 15; TwoPlayersOutsideWave is shown when both players miss.
	/// </summary>
	public GameObject OnePlayerOutsideWave;
	public GameObject TwoPlayersOutsideWave;
	
	private List<GameObject> spawnedScores;
	/// <summary>
	/// Rows of the two players, found by their marker names in DisplayHighscore; the name callback
	/// writes into them, so they must be set before input opens.
	/// </summary>
	private PlayerHighscore player1Label;
	private PlayerHighscore player2Label;
	
	private PlayerState state = PlayerState.Player1;
	
	private string player1Name;
	private string player1Email;
	private string player2Name;
	private string player2Email;
	private int score1;
	private int score2;
	
	private EventHighscores eventHighscoreController;
	
	/// <summary>
	/// Each flag is computed separately, against the board without the other player's score.
	/// </summary>
	private bool player1IsTop15;
	private bool player2IsTop15;
	private bool isTwoPlayerGame;
	
	/// <summary>
	/// True only in a two-player game with player 1 strictly ahead.
	/// </summary>
	private bool player1Won;
	
	private void OnEnable()
	{ 
		// The event title comes from player prefs, with a fixed fallback when none is stored.
		titleLabel.text = PlayerPrefs.GetString("DrillEventName", "DRILL EVENT NAME");
	}
	/// <summary>
	/// Stays false from the start of ShowHighscores until the end of SetPlayerState, so
	/// OnPlayerNameChanged ignores text changes before input opens.
	/// </summary>
	private bool readyForInput;
	
	#region public interface
	public void ShowHighscores(EventHighscores highscoreController, int scorePlayer1, int scorePlayer2, bool isTwoPlayer)
	{
		gameObject.SetActive(true);
		readyForInput = false;
		// Names and e-mails start blank each round, so a name left untyped is saved as "Player 1" or
		// "Player 2" and not as the previous round's.
		player1Name = player2Name = string.Empty;
		player1Email = player2Email = string.Empty;
		
		
		player1IsTop15 = highscoreController.IsScoreTop15(scorePlayer1);
		player2IsTop15 = highscoreController.IsScoreTop15(scorePlayer2);
		
		score1 = scorePlayer1;
		score2 = scorePlayer2;
		
		if(isTwoPlayer)
		{
			if(score1 > score2)
			{
				player1Won = true;
			}
			else
			{
				player1Won = false;
			}
		}
		else
		{
			player1Won = false;
		}
		
		isTwoPlayerGame = isTwoPlayer;
		
		// Working copy; the placeholder rows added below stay local to this screen.
		List<EventHighscores.Highscore> scoreList = new List<EventHighscores.Highscore>(highscoreController.CurrentHighscores);
		
		eventHighscoreController = highscoreController;
		
		// The players' rows go first, so the stable sort ranks them above equal scores, as
		// IsScoreTop15 does.
		if(isTwoPlayer)
		{
			var tempHighscore = new EventHighscores.Highscore(score1, "PLAYER LEFT NAME...", string.Empty);
			scoreList.Insert(0, tempHighscore);
			
			var tempHighscore2 = new EventHighscores.Highscore(score2, "PLAYER RIGHT NAME...", string.Empty);
			scoreList.Insert(1, tempHighscore2);
		}
		else
		{
			var tempHighscore = new EventHighscores.Highscore(score1, "PLAYER NAME...", string.Empty);
			scoreList.Insert(0, tempHighscore);
		}
		
		if(isTwoPlayer)
		{
			if(player1IsTop15 && player2IsTop15)
			{
				OnePlayerOutsideWave.SetActive(false);
				TwoPlayersOutsideWave.SetActive(false);
			}
			else if(player1IsTop15 || player2IsTop15)
			{
				OnePlayerOutsideWave.SetActive(true);
				TwoPlayersOutsideWave.SetActive(false);
			}
			else
			{
				OnePlayerOutsideWave.SetActive(false);
				TwoPlayersOutsideWave.SetActive(true);
			}
		}
		else
		{
			TwoPlayersOutsideWave.SetActive(false);
			if(player1IsTop15)
			{
				OnePlayerOutsideWave.SetActive(false);
			}
			else
			{
				OnePlayerOutsideWave.SetActive(true);
			}
		}
		
		List<EventHighscores.Highscore> newScoreList = scoreList.OrderByDescending(h => h.points).ToList();
		
		List<HighscoreDisplayer> displayerList = new List<HighscoreDisplayer>();
		// Ranks are list positions 1 to 15. The board always holds the 15 built-in entries plus at
		// least one player here, so the row list is full and indices 13 and 14 below exist.
		for(int i = Mathf.Clamp(newScoreList.Count, 0, 15), j = 0; j < i; j++)
		{
			var entry = new HighscoreDisplayer(j + 1, newScoreList[j].points, newScoreList[j].playerName);
			displayerList.Add(entry);
		}
		
		if(!isTwoPlayer)
		{
			state = PlayerState.Player1;
			if(player1IsTop15)
			{
				DisplayHighscore(displayerList);
				
				SetPlayerState(PlayerState.Player1);
			}
			else
			{
				// A non-qualifying score replaces the last row with its true rank.
				var entry = new HighscoreDisplayer(FindScoreRanking(newScoreList, scorePlayer1), scorePlayer1, "PLAYER 1");
				// Example: a single score of 5 against only the built-in board, whose lowest score
				// is 11, sorts to 16th place, so the last row shows rank 16, "PLAYER 1" and 5.
				displayerList[14] = entry;
				
				DisplayHighscore(displayerList);
				
				// No name entry: the score is saved and the screen finishes at once.
				StartCoroutine(EndGameRoutine());
			}
		}
		else
		{
			if(player1IsTop15 && player2IsTop15)
			{
				// The merged board can push the lower of the two to 16th place: its row then takes the
				// last one, and a player row there moves up one.
				var pushedOut = newScoreList[15];
				if(pushedOut.playerName == "PLAYER LEFT NAME..." || pushedOut.playerName == "PLAYER RIGHT NAME...")
				{
					if(displayerList[14].playerName == "PLAYER LEFT NAME..." || displayerList[14].playerName == "PLAYER RIGHT NAME...")
					{
						// The player row at rank 15 is copied over the 14th row, replacing the
						// entry there, so both players stay on the board.
						displayerList[13] = displayerList[14];
					}
					displayerList[14] = new HighscoreDisplayer(16, pushedOut.points, pushedOut.playerName);
				}
				
				DisplayHighscore(displayerList);
				
				if(player1Won)
				{
					SetPlayerState(PlayerState.Player1);
				}
				else
				{
					SetPlayerState(PlayerState.Player2);
				}
			}
			else if(player1IsTop15)
			{
				// Only the left player qualified. If that player holds the 15th row, it moves up
				// to the 14th so the last row can show player 2 with their true rank.
				if(displayerList[14].playerName == "PLAYER LEFT NAME...")
				{
					displayerList[13] = displayerList[14];
				}
				
				var entry = new HighscoreDisplayer(FindScoreRanking(newScoreList, scorePlayer2), scorePlayer2, "PLAYER 2");
				displayerList[14] = entry;
				
				DisplayHighscore(displayerList);
				
				SetPlayerState(PlayerState.Player1);
			}
			else if(player2IsTop15)
			{
				if(displayerList[14].playerName == "PLAYER RIGHT NAME...")
				{
					displayerList[13] = displayerList[14];
				}
				
				var entry = new HighscoreDisplayer(FindScoreRanking(newScoreList, scorePlayer1), scorePlayer1, "PLAYER 1");
				displayerList[14] = entry;
				
				DisplayHighscore(displayerList);
				
				SetPlayerState(PlayerState.Player2);
			}
			else
			{
				// Neither player qualified, so the last two rows show both players with their true
				// ranks. Example: scores 8 and 5 against only the built-in board give ranks 16 and
				// 17. Equal scores get the same rank, because FindScoreRanking stops at the left
				// placeholder, which sorts first.
				var player1Entry = new HighscoreDisplayer(FindScoreRanking(newScoreList, scorePlayer1), scorePlayer1, "PLAYER 1");
				var player2Entry = new HighscoreDisplayer(FindScoreRanking(newScoreList, scorePlayer2), scorePlayer2, "PLAYER 2");
				
				// The higher score takes the upper row; on a tie player 2 is placed first.
				if(scorePlayer1 > scorePlayer2)
				{
					displayerList[13] = player1Entry;
					displayerList[14] = player2Entry;
				}
				else
				{
					displayerList[13] = player2Entry;
					displayerList[14] = player1Entry;
				}
				
				DisplayHighscore(displayerList);
				
				StartCoroutine(EndGameRoutine());
			}
		}
	}
	
	/// <summary>
	/// Writes the chosen player's prompt text and colour into both fields and opens the input
	/// window with the name field selected. Only after that does it record the state and allow name
	/// updates.
	/// </summary>
	private void SetPlayerState(PlayerState newState)
	{
		switch(newState)
		{
			case PlayerState.Player1:
				if(isTwoPlayerGame)
				{
					playerNameInput.value = "PLAYER LEFT NAME...";
					playerEmailInput.value = "PLAYER LEFT EMAIL...";
				}
				else
				{
					playerNameInput.value = "PLAYER NAME...";
					playerEmailInput.value = "PLAYER EMAIL...";
				}
				playerNameInput.activeTextColor = gameGUI.player1Color;
				playerEmailInput.activeTextColor = gameGUI.player1Color; 
				playerNameInput.UpdateLabel();
				playerEmailInput.UpdateLabel();
			break;
			
			case PlayerState.Player2:
				playerNameInput.value = "PLAYER RIGHT NAME...";
				playerEmailInput.value = "PLAYER RIGHT EMAIL...";
				playerNameInput.activeTextColor = gameGUI.player2Color;
				playerEmailInput.activeTextColor = gameGUI.player2Color;
			break;
		}
		
		playerInputWindow.SetActive(true);
		playerNameInput.isSelected = true;
		playerInfoWindow.SetActive(false);
		
		playerNameInput.UpdateLabel();
		playerEmailInput.UpdateLabel();
		
		state = newState;
		
		readyForInput = true;
	}
	
	/// <summary>
	/// Replays the fade from its beginning only when the tweener is disabled; a call while it is
	/// enabled changes nothing.
	/// </summary>
	public void FadeInOutGameView()
	{
		if(!gameViewFader.enabled)
		{
			gameViewFader.ResetToBeginning();
			gameViewFader.PlayForward();
		}
	}
	
	/// <summary>
	/// Starts the coroutine that shows the player's camera view once its render texture exists.
	/// </summary>
	public void ShowGamePlayback(DrillPlayer drillPlayer)
	{ 
		StartCoroutine(assignGameViewTexture(drillPlayer));
	}
	#endregion
	#region enter name
	
	#region input events
	/// <summary>
	/// Mirrors the typed text into the current player's row on the board as well as into the stored
	/// name.
	/// </summary>
	public void OnPlayerNameChanged(string text)
	{
		if(readyForInput)
		{
			switch(state)
			{
				case PlayerState.Player1:
					player1Name = text;
					player1Label.nameLabel.text = text;
				break;
				
				case PlayerState.Player2:
					player2Name = text;
					player2Label.nameLabel.text = text;
				break;
			}
		}
	}
	
	/// <summary>
	/// Enter in the name field moves focus to the e-mail field; enter there selects the save
	/// button.
	/// </summary>
	public void OnPlayerNameSubmit()
	{
		playerEmailInput.isSelected = true;
	}
	
	/// <summary>
	/// Has no readyForInput check, so every e-mail text change is stored for the current state.
	/// </summary>
	public void OnPlayerEmailChanged(string text)
	{
		switch(state)
		{
			case PlayerState.Player1:
				player1Email = text;
			break;
			
			case PlayerState.Player2:
				player2Email = text;
			break;
		}
	}
	
	public void OnPlayerEmailSubmit()
	{
		UICamera.selectedObject = saveButton.gameObject;
	}
	
	/// <summary>
	/// The player who entered first passes to the other player only when that player qualified too;
	/// otherwise the screen ends.
	/// </summary>
	public void OnSubmitButton()
	{ 
		switch(state)
		{
			case PlayerState.Player1:
				// Player 1 is in this state first in a single-player game, when player 1 won, or
				// when only player 1 qualified, or after player 2 handed over. Only the case where
				// player 1 won and player 2 qualified passes on.
				if(isTwoPlayerGame && player2IsTop15)
				{
					if(player1Won)
					{
						playerNameInput.isSelected = true;
						// State is set here and again inside SetPlayerState.
						state = PlayerState.Player2;
						SetPlayerState(PlayerState.Player2);
					}
					else
					{
						StartCoroutine(EndGameRoutine());
					}
				}
				else
				{
					StartCoroutine(EndGameRoutine());
				}
			break;
			
			// Player 2 reaches this state first only when player 1 did not win, so this hands over
			// to player 1 when player 1 qualifies too.
			case PlayerState.Player2:
				if(!player1Won && player1IsTop15)
				{
					playerNameInput.isSelected = true;
					state = PlayerState.Player1;
					SetPlayerState(PlayerState.Player1);
				}
				else
				{
					StartCoroutine(EndGameRoutine());
				}
			break;
		}
	}
	
	/// <summary>
	/// Scores that did not qualify are saved with an empty name and e-mail, so they still count in
	/// later rankings. In a two-player game where neither player qualifies, no branch matches and
	/// nothing is saved.
	/// </summary>
	private IEnumerator EndGameRoutine()
	{
		playerInputWindow.SetActive(false);
		playerInfoWindow.SetActive(true);
		
		if(isTwoPlayerGame)
		{
			if(player1IsTop15 && player2IsTop15)
			{
				// An empty name, or a single space, falls back to "Player 1"; the e-mail is saved
				// as typed.
				if(player1Name == string.Empty || player1Name == " ")
				{
					eventHighscoreController.SaveHighScore(score1, "Player 1", player1Email);
				}
				else
				{
					eventHighscoreController.SaveHighScore(score1, player1Name, player1Email);
				}
				
				if(player2Name == string.Empty || player2Name == " ")
				{
					eventHighscoreController.SaveHighScore(score2, "Player 2", player2Email);
				}
				else
				{
					eventHighscoreController.SaveHighScore(score2, player2Name, player2Email);
				}
			}
			else if(player1IsTop15)
			{
				if(player1Name == string.Empty || player1Name == " ")
				{
					eventHighscoreController.SaveHighScore(score1, "Player 1", player1Email);
				}
				else
				{
					eventHighscoreController.SaveHighScore(score1, player1Name, player1Email);
				}
				eventHighscoreController.SaveHighScore(score2, string.Empty, string.Empty);
			}
			else if(player2IsTop15)
			{
				eventHighscoreController.SaveHighScore(score1, string.Empty, string.Empty);
				if(player2Name == string.Empty || player2Name == " ")
				{
					eventHighscoreController.SaveHighScore(score2, "Player 2", player2Email);
				}
				else
				{
					eventHighscoreController.SaveHighScore(score2, player2Name, player2Email);
				}
			}
		}
		else
		{
			if(player1IsTop15)
			{
				if(player1Name == string.Empty || player1Name == " ")
				{
					eventHighscoreController.SaveHighScore(score1, "Player 1", player1Email);
				}
				else
				{
					eventHighscoreController.SaveHighScore(score1, player1Name, player1Email);
				}
			}
			else
			{
				eventHighscoreController.SaveHighScore(score1, string.Empty, string.Empty);
			}
		}
		
		// The pause is 5 seconds when nobody qualified and 3 seconds otherwise.
		if(player1IsTop15 || player2IsTop15)
		{
			yield return new WaitForSeconds(3f);
		}
		else
		{
			yield return new WaitForSeconds(5f);
		}
		
		FadeInOutGameView();
		
		yield return new WaitForSeconds(0.2f);
		
		// The game controller is looked up on the highscore controller's GameObject, so both
		// components must share it.
		var gameController = eventHighscoreController.GetComponent<DrillGameController>();
		
		gameController.DestroyScene();
		gameController.ShowScreenSaver();
		
		// Hides the screen; ShowHighscores activates it again for the next round.
		gameObject.SetActive(false);
	}
	
	#endregion
	#region game view texture
	IEnumerator assignGameViewTexture(DrillPlayer drillPlayer)
	{ 
		// Polls every 0.1 seconds until the render texture exists, then points both the player
		// camera and the on-screen texture at it.
		drillPlayer.camera.CreateTexture(false);
		
		while(!drillPlayer.camera.renderTexture.IsCreated())
		{ 
			yield return new WaitForSeconds(0.1f);
		}
		
		drillPlayer.camera.camera.targetTexture = drillPlayer.camera.renderTexture;
		gameView.mainTexture = drillPlayer.camera.camera.targetTexture;
	}
	#endregion
	#region private interface
	
	/// <summary>
	/// Rebuilds the grid from scratch: earlier rows are destroyed, then up to 15 rows are spawned
	/// in list order.
	/// </summary>
	private void DisplayHighscore(List<HighscoreDisplayer> highscores)
	{
		if(spawnedScores != null)
		{
			foreach(var val in spawnedScores)
			{
				Destroy(val); 
			}
			
			spawnedScores.Clear();
		}
		else
		{
			spawnedScores = new List<GameObject>();
		}
		
		for(int i = Mathf.Clamp(highscores.Count, 0, 15), j = 0; j < i; j++)
		{
			var newEntry = NGUITools.AddChild(playerScoreGrid.gameObject, playerScorePrefab);
			
			// Names start with the zero-padded row number, 01_ to 15_, so alphabetical order
			// matches row order.
			if(j < 9)
			{
				newEntry.name = "0" + (j + 1) + "_" + newEntry.name;
			}
			else
			{
				newEntry.name = (j + 1) + "_" + newEntry.name;
			}
			
			var highscore = newEntry.GetComponent<PlayerHighscore>();
			
			// Marker names pick out the players' rows: each one is coloured in that player's
			// colour and kept as that player's label.
			if( highscores[j].playerName == "PLAYER 1" || 
				highscores[j].playerName == "PLAYER LEFT NAME..." ||
				highscores[j].playerName == "PLAYER NAME..." )
			{
				player1Label = highscore;
				
				player1Label.rankLabel.color = gameGUI.player1Color;
				player1Label.nameLabel.color = gameGUI.player1Color;
				player1Label.pointLabel.color = gameGUI.player1Color;
			}
			else if(highscores[j].playerName == "PLAYER 2" || highscores[j].playerName == "PLAYER RIGHT NAME...")
			{
				player2Label = highscore;
				
				player2Label.rankLabel.color = gameGUI.player2Color;
				player2Label.nameLabel.color = gameGUI.player2Color;
				player2Label.pointLabel.color = gameGUI.player2Color;
			}
			
			highscore.rankLabel.text = highscores[j].ranking.ToString();
			highscore.nameLabel.text = highscores[j].playerName;
			highscore.pointLabel.text = highscores[j].points.ToString();
			
			spawnedScores.Add(newEntry);
		}
		
		playerScoreGrid.repositionNow = true;
		
		// Rows of players who missed the top 15 are shifted 10 units below their grid slot.
		if(isTwoPlayerGame)
		{
			if(!player1IsTop15 && !player2IsTop15)
			{
				if(player1Won)
				{
					StartCoroutine(moveHighscoreDown(player1Label, 10f));
					StartCoroutine(moveHighscoreDown(player2Label, 10f));
				}
				else
				{
					StartCoroutine(moveHighscoreDown(player1Label, 10f));
					StartCoroutine(moveHighscoreDown(player2Label, 10f));
				}
			}
			else if(!player1IsTop15)
			{
				StartCoroutine(moveHighscoreDown(player1Label, 10f));
			}
			else if(!player2IsTop15)
			{
				StartCoroutine(moveHighscoreDown(player2Label, 10f));
			}
		}
		else
		{
			if(!player1IsTop15)
			{
				StartCoroutine(moveHighscoreDown(player1Label, 10f));
			}
		}
	}
	
	IEnumerator moveHighscoreDown(PlayerHighscore score, float amount)
	{
		// Waiting two frame ends lets the grid's requested reposition happen first, so it does not
		// undo the shift.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		score.transform.localPosition += Vector3.down * amount;
	}
	#region utility
	/// <summary>
	/// Returns the rank (index plus one) of the first equal score, or the list count plus one if none
	/// matches.
	/// </summary>
	private int FindScoreRanking(List<EventHighscores.Highscore> highscores, int score)
	{
		// Example: for points 90, 80, 80, 70 and a score of 80, the loop stops at index 1 and
		// returns rank 2. The lists passed here always contain the player's own placeholder, so a
		// match is found.
		var index = 0;
		foreach(var highscore in highscores)
		{
			if(highscore.points == score)
			{
				break;
			}
			index++;
		}
		
		return index + 1;
	}
	
	#endregion

	#endregion
	#endregion
}
