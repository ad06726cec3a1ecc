/*
 * Runs the event highscore screen. It shows a title from PlayerPrefs and a live game view streamed
 * from a player's camera into a UITexture. Below that it builds the top 15 scores from a prefab
 * into a grid, replacing the previous rows on each call.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DrillGameHighscoreGUI : MonoBehaviour, IDrillGameGUIFadeInOut {
	/// <summary>
	/// Created in Awake so DisplayHighscore can clear it even when called before Start.
	/// </summary>
	private List<GameObject> spawnedScores;
	public GameObject playerScorePrefab;
	public UIGrid playerScoreGrid;
	public UITexture gameView;
	public UITweener gameViewFader;
	public UILabel titleLabel;
	public GameObject highscoresPanel;

	void Awake () {
		spawnedScores = new List<GameObject>();
	}
	
	void Start () {
		titleLabel.text = PlayerPrefs.GetString("DrillEventName", "DRILL EVENT NAME");
	}

	public void UpdateTitle(string text) {
		titleLabel.text = text;
	}
	
	public void ShowGamePlayback(DrillPlayer drillPlayer) {
		StartCoroutine(assignGameViewTexture(drillPlayer));
	}

	/// <summary>
	/// Polls every 0.1 s until the camera's render texture exists, then points the camera at it and
	/// shows it in gameView.
	/// </summary>
	IEnumerator assignGameViewTexture(DrillPlayer drillPlayer) {
		drillPlayer.camera.CreateTexture(false);
		while (drillPlayer.camera.renderTexture.IsCreated() == false) {
			yield return new WaitForSeconds(0.1f);
		}
		drillPlayer.camera.camera.targetTexture = drillPlayer.camera.renderTexture;
		gameView.mainTexture = drillPlayer.camera.camera.targetTexture;
	}

	public void DisplayHighscore(List<EventHighscores.Highscore> highscores) {
		foreach (var spawned in spawnedScores) {
			Destroy(spawned);
		}
		spawnedScores.Clear();

		// Highest points come first.
		List<EventHighscores.Highscore> sorted = highscores.OrderByDescending(h => h.points).ToList();
		
		// display top 15 players
		int length = Mathf.Clamp(sorted.Count, 0, 15);
		for (int i = 0; i < length; i++) {
			var scoreObj = NGUITools.AddChild(playerScoreGrid.gameObject, playerScorePrefab);
			// Zero-pads ranks 1 to 9, so names run from "01_" to "15_" and sort as text in rank
			// order.
			if (i < 9) {
				scoreObj.name = "0" + (i + 1).ToString() + "_" + scoreObj.name;
			} else {
				scoreObj.name = (i + 1).ToString() + "_" + scoreObj.name;
			}
			var playerScore = scoreObj.GetComponent<PlayerHighscore>();
			playerScore.rankLabel.text = (i + 1).ToString();
			playerScore.nameLabel.text = sorted[i].playerName;
			playerScore.pointLabel.text = sorted[i].points.ToString();
			spawnedScores.Add(scoreObj);
		}

		playerScoreGrid.repositionNow = true;
	}

	public void FadeInOutGameView() {
		// Restarts only when the fader is not running, so repeated calls do not cut a fade short.
		if (gameViewFader.enabled == false) {
			gameViewFader.ResetToBeginning();
			gameViewFader.PlayForward();
		} 
	}
}
