/*
 * Drives the drill game's on-screen layer for the minigame, single-player and split-screen modes.
 * It lays out the player panels and minimap, places markers for the terrain's gas and oil pockets,
 * and tears them down at the end. Pocket markers are kept per drill in three dictionaries. The gas
 * arrays follow the order of TerrainController.gasPockets, so a pocket index can remove a single
 * marker. Each start path sets player1Ref and assigns player.playerGUI before SetupPlayerGUI
 * attaches the angle huds. It then adds the pockets and starts the oil highlight and target
 * tweens, and EndGame relies on that state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class DrillGameGUI : MonoBehaviour {
	[SerializeField]
	private UIAtlas drillAtlas;

	public DrillGameController gameController;
	public Color player1Color;
	public Color player2Color;
	public UIWidget miniMap;
	public Transform miniMapMiddleAnchor;
	public Transform miniMapRightAnchor;
	public Transform miniMapLeftAnchor;
	public GameObject miniMapCounter;
	public UIPanel miniMapPanel;
	public UIWidget miniMapWarningLeftAnchor;
	public UIWidget miniMapWarningRightAnchor;
	public UIWidget miniGameMiniMapWarningLeftAnchor;
	public UIWidget miniGameMiniMapWarningRightAnchor;
	public Transform singlePlayerGUI;
	public Transform splitScreenLeftGUI;
	public Transform splitScreenRightGUI;
	public DrillPlayerGUI drillPlayerGUI;
	public DrillPlayerGUI minigamePlayerGUI;
	public GameObject drillGameUI;
	public GameObject drillAngleHud;
	public GameObject oilAngleHud;
	public UILabel gameCountDown;
	public UISprite gameCountDownTimer;
	public GameObject startMenu;
	public GameObject gasPocketSprite;
	public GameObject gasPocketSpriteMiniMap;
	public GameObject oilPocketSprite;
	public GameObject oilPocketSpriteMiniMap;
	public GameObject drillBitForeground;
	public GameObject miniGameStartScreen;
	public GameObject miniGameSkipButton;
	public UITweener miniGameTutorial;
	public AnimationCurve oilColorAnimation;
	public Color oilHighlightColor;
	public UITweener whiteSprite;
	public UIButton videoButton;
	public UIButton readyDrillCrewButton;
	public DrillGameHighscoreGUI highscoreGUI;
	public UILabel joinGameTimerLabel;
	public UISprite miniMapLogo;
	public DrillGameEventStartGUI eventStartGameGUI;
	public DrillGameEnterHighscoreGUI enterHighscoreGUI;
	public float oilAnimationTime = 4.0f;
	
	/// <summary>
	/// Keyed by drill. Each array holds one in-view marker per gas pocket, in
	/// TerrainController.gasPockets order. A slot becomes null once RemoveWarningSprite destroys
	/// its marker.
	/// </summary>
	private Dictionary<DrillController, GameObject[]> gasPockets;
	/// <summary>
	/// Minimap counterparts of gasPockets. The array is empty for a player set up without the
	/// minimap, such as player 2 in split screen.
	/// </summary>
	private Dictionary<DrillController, GameObject[]> gasPocketsMiniMap;
	/// <summary>
	/// Per drill, the in-view oil marker comes first, followed by the minimap oil marker when one
	/// was created.
	/// </summary>
	private Dictionary<DrillController, GameObject[]> oilPockets;
	/// <summary>
	/// Captured in Start so AnimateOilColor can blend from the terrain shader's original oil color
	/// and restore it afterwards.
	/// </summary>
	private Color oilStartColor;
	/// <summary>
	/// The cloned second-player panel from StartSplitScreenGame, kept so EndGame can destroy it.
	/// </summary>
	private GameObject drillPlayerGUIObj2;
	/// <summary>
	/// The player whose pocket markers EndGame destroys and whose drill RetryMiniGame and
	/// DoStartMiniGame use.
	/// </summary>
	private DrillPlayer player1Ref;
	
	void Awake () {
	}
	
	// Use this for initialization
	void Start () {
		// handle intro animations
		if (DrillGameController.version == DrillGameController.GameVersion.EventGame)
		{
			// Event builds show a fade-in panel instead of the delayed ready-button animation.
			this.transform.FindChild("FadeInPanel").gameObject.SetActive(true);
		} else {
			// A tween from 0 to 1 with an empty setter works as a one-second delay.
			// SetUpdate(true) runs it on unscaled time, so the button animation still plays when
			// the time scale is zero.
			DOTween.To(EmptyDoTweenSetter, 0f, 1f, 1f).SetUpdate(true).OnComplete(DoPlayButtonAnimation);
		}
		
		gasPockets = new Dictionary<DrillController, GameObject[]>();
		gasPocketsMiniMap = new Dictionary<DrillController, GameObject[]>();
		oilPockets = new Dictionary<DrillController, GameObject[]>();
		// Read before any oil highlight has run, so this is the unmodified shader color.
		oilStartColor = TerrainController.SplatRenderer.material.GetColor("_OilColor");
	}

	void OnDestroy()
	{
		Debug.LogError("DrillGameGUI.OnDestroy");
	}

	void EmptyDoTweenSetter(float value)
	{

	}

	void DoPlayButtonAnimation()
	{
		readyDrillCrewButton.animation.Play();
	}

	/// <summary>
	/// Prepares the minigame panel and shows the start screen. The minimap and pocket markers are
	/// only built later, in DoStartMiniGame.
	/// </summary>
	public void StartMiniGame(DrillPlayer player) {
		startMenu.SetActive(false);

		minigamePlayerGUI.gameObject.SetActive(true);
		minigamePlayerGUI.playerName.color = player1Color;

		minigamePlayerGUI.SetPlayer(player, false);
		// Must be set before SetupPlayerGUI, which parents the angle huds under
		// player.playerGUI.drillPosition.
		player.playerGUI = minigamePlayerGUI;
		drillPlayerGUI.StartIntro();
		SetupPlayerGUI(player);
		
		player1Ref = player; 
		drillBitForeground.SetActive(false);
		miniGameStartScreen.SetActive(true);
		miniGameSkipButton.SetActive(false);
	}

	public void DoStartMiniGame () {
		// Does nothing while the knowledge base is open, so the start screen stays up.
		if(DrillGameController.isShowingKnowledgeBase == false) {

			miniMapLogo.gameObject.SetActive(false);
			// The minigame minimap sits flush at the top on the left anchor and has no counter.
			// The other modes use a top offset of -99 instead.
			miniMap.topAnchor.absolute = 0;
			miniMap.SetAnchor(miniMapLeftAnchor);
			miniMap.gameObject.SetActive(true);
			miniMapCounter.SetActive(false);
			miniMap.ResetAndUpdateAnchors();
			
			// Both flags are true here, so the markers also go on the minimap, positioned with the
			// minigame warning anchors.
			AddGasPocketsPlayer(minigamePlayerGUI, player1Ref, true, true);
			AddOilTarget(minigamePlayerGUI, player1Ref, true, true);
			StartCoroutine(AnimateOilColor());
			miniGameTutorial.ResetToBeginning();
			miniGameTutorial.PlayForward();
			drillBitForeground.SetActive(true);
			miniGameStartScreen.SetActive(false);
			miniGameSkipButton.SetActive(true);
			miniGameSkipButton.animation.Play();
			
			AnimateOilTarget();
		}
	}

	// added to minigame skip button events in editor; starts the minigame
	public void StartGame() {
		gameController.StartGame();
	}

	public void HideMiniGameSkipButton() {
		miniGameSkipButton.SetActive(false);
	}
	
	/// <summary>
	/// Single player puts the minimap on the right anchor with its counter and anchors one panel to
	/// the single-player layout. Pocket markers go on both the view and the minimap.
	/// </summary>
	public void StartSinglePlayerGame(DrillPlayer player) {
		player1Ref = player;
		startMenu.SetActive(false);
		
		miniMap.gameObject.SetActive(true);
		miniMapCounter.SetActive(true);
		miniMap.SetAnchor(miniMapRightAnchor);
		miniMap.topAnchor.absolute = -99;
		
		drillPlayerGUI.gameObject.SetActive(true);
		drillPlayerGUI.playerName.color = player1Color;
		drillPlayerGUI.SetPlayer(player, false);
		drillPlayerGUI.widget.SetAnchor(singlePlayerGUI);
		player.playerGUI = drillPlayerGUI;
		drillPlayerGUI.StartIntro();
		SetupPlayerGUI(player);

		AddGasPocketsPlayer(drillPlayerGUI, player, true, false);
		AddOilTarget(drillPlayerGUI, player, true, false);
		StartCoroutine(AnimateOilColor());
		AnimateOilTarget();
	}
	
	/// <summary>
	/// Split screen clones player 1's panel for player 2. Only player 1's pockets go on the shared
	/// minimap, so player 2's minimap gas array is empty.
	/// </summary>
	public void StartSplitScreenGame(DrillPlayer player1, DrillPlayer player2) {
		player1Ref = player1;
		startMenu.SetActive(false);
		
		miniMap.gameObject.SetActive(true);
		miniMapCounter.SetActive(true);
		miniMap.SetAnchor(miniMapMiddleAnchor);
		miniMap.topAnchor.absolute = -99;
		
		drillPlayerGUI.gameObject.SetActive(true);
		drillPlayerGUI.playerName.color = player1Color;
		drillPlayerGUI.widget.SetAnchor(splitScreenLeftGUI);
		drillPlayerGUI.SetPlayer(player1, true);
		player1.playerGUI = drillPlayerGUI;
		// AddChild instantiates a copy of the panel under the same parent. Player 2 therefore
		// starts with the same layout before it is reanchored to the right.
		drillPlayerGUIObj2 = NGUITools.AddChild(drillPlayerGUI.transform.parent.gameObject, drillPlayerGUI.gameObject);
		DrillPlayerGUI playerGUI2 = drillPlayerGUIObj2.GetComponent<DrillPlayerGUI>();
		playerGUI2.playerName.color = player2Color;
		playerGUI2.widget.SetAnchor(splitScreenRightGUI);
		playerGUI2.SetPlayer(player2, true);
		playerGUI2.playerName.text = "PLAYER 2";
		player2.playerGUI = playerGUI2;
		drillPlayerGUI.StartIntro();
		playerGUI2.StartIntro();
		SetupPlayerGUI(player1);
		SetupPlayerGUI(player2);

		AddGasPocketsPlayer(drillPlayerGUI, player1, true, false);
		AddOilTarget(drillPlayerGUI, player1, true, false);
		
		AddGasPocketsPlayer(playerGUI2, player2, false, false);
		AddOilTarget(playerGUI2, player2, false, false);
		
		StartCoroutine(AnimateOilColor());
		AnimateOilTarget();
	}

	/// <summary>
	/// Destroys the pocket markers stored for player1Ref's drill and clears all three dictionaries.
	/// It then removes the split-screen clone and hides the minimap and player panel.
	/// </summary>
	public void EndGame(bool isSplitScreen) {
		//Destroy pocket sprites
		foreach(GameObject sprite in oilPockets[player1Ref.drill]) {
			Destroy(sprite);
		}
		oilPockets.Clear();

		foreach (GameObject sprite in gasPockets[player1Ref.drill]) {
			Destroy(sprite);
		}
		gasPockets.Clear();

		foreach (GameObject sprite in gasPocketsMiniMap[player1Ref.drill]) {
			Destroy(sprite);
		}
		gasPocketsMiniMap.Clear();

		// Sets the intro backdrop's alpha back to 220 out of 255 for the next intro.
		drillPlayerGUI.introScreen.transform.parent.GetComponent<UISprite>().alpha = (220.0f/255.0f);
		if (isSplitScreen) Destroy(drillPlayerGUIObj2);
		
		// The countdown label returns to its starting text of 45.
		gameCountDown.text = "45";

		miniMap.gameObject.SetActive(false);
		miniMapCounter.SetActive(false);
		drillPlayerGUI.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows the highscore screen with the given player's game view and hands that screen to the
	/// player's drill.
	/// </summary>
	public void ShowScreenSaver(DrillPlayer player) {
		highscoreGUI.gameObject.SetActive(true);
		highscoreGUI.ShowGamePlayback(player);
		
		player.drill.SetHighscoreGUI(highscoreGUI);
	}
	
	public void ShowHighscoreEndScreen(DrillPlayer player) {
		enterHighscoreGUI.gameObject.SetActive(true);
		enterHighscoreGUI.ShowGamePlayback(player);
		
		player.drill.SetHighscoreGUI(enterHighscoreGUI);
	}
		
	/// <summary>
	/// Restarts the tweener on each oil minimap marker. The in-view markers carry no
	/// GasPocketMiniGUI, so they are skipped.
	/// </summary>
	public void AnimateOilTarget() {
		foreach (var entry in oilPockets) {
			foreach (var o in entry.Value) {
				GasPocketMiniGUI gasPocketMiniGUI = o.GetComponent<GasPocketMiniGUI>();
				if (gasPocketMiniGUI != null) {
					gasPocketMiniGUI.GetComponent<UITweener>().ResetToBeginning();
					gasPocketMiniGUI.GetComponent<UITweener>().PlayForward();
				}
			}
		}
	}

	/// <summary>
	/// Unlike AnimateOilTarget, this restarts every tweener on each minimap gas marker and skips
	/// slots already nulled by RemoveWarningSprite.
	/// </summary>
	public void AnimateGasPockets() {
		foreach (var entry in gasPocketsMiniMap) {
			foreach (var o in entry.Value) {
				if (o != null) {
					var gasPocketMiniGUI = o.GetComponent<GasPocketMiniGUI>();
					if (gasPocketMiniGUI != null) {
						var tweeners = gasPocketMiniGUI.GetComponents<UITweener>();
						foreach (var tweener in tweeners) {
							tweener.ResetToBeginning();
							tweener.PlayForward();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Charges a retry through the controller and resets the drill and panel. It then replays the
	/// start effects of DoStartMiniGame, reusing the pocket markers that already exist.
	/// </summary>
	public void RetryMiniGame() {
		gameController.BuyMiniGameRetry();
		player1Ref.drill.ResetMiniGame();
		player1Ref.playerGUI.RetryMiniGame();
		StartCoroutine(AnimateOilColor());
		miniGameTutorial.ResetToBeginning();
		miniGameTutorial.PlayForward();
		drillBitForeground.SetActive(true);
		miniGameStartScreen.SetActive(false);
		miniGameSkipButton.SetActive(true);
		AnimateOilTarget();
	}
	
	public void EnableWhiteSprite() {
		whiteSprite.ResetToBeginning();
		whiteSprite.PlayForward();
	}
	
	/// <summary>
	/// Creates a drill-angle hud and an oil-angle hud under the player's drill position and stores
	/// both on the player. player.playerGUI must already be set.
	/// </summary>
	private void SetupPlayerGUI(DrillPlayer player) {
		var angleGUIObj = NGUITools.AddChild(player.playerGUI.drillPosition.gameObject, drillAngleHud);
		DrillAngleGUI angleGUI = angleGUIObj.GetComponent<DrillAngleGUI>();
		player.angleGUI = angleGUI;
	
		var oilAngleGuiObj = NGUITools.AddChild(player.playerGUI.drillPosition.gameObject, oilAngleHud);
		DrillOilAngleGUI oilAngleGUI = oilAngleGuiObj.GetComponent<DrillOilAngleGUI>();
		player.oilAngleGUI = oilAngleGUI;
	}
	
	/// <summary>
	/// Places one oil marker in the player's view and, when setupMiniMap is true, one on the
	/// minimap. The markers are stored under the player's drill, replacing any earlier array.
	/// </summary>
	private void AddOilTarget(DrillPlayerGUI playerGUI, DrillPlayer player, bool setupMiniMap, bool miniGameVersion) {
		List<GameObject> createdSprites = new List<GameObject>();
		
		// get world position of the emplyaced oil
		Vector3 diffWorld = TerrainController.terrainUpperRightWorld - TerrainController.terrainLowerLeftWorld;
		float widthFactor = (float)TerrainController.oilPocket.midPointX / TerrainController.splatTex.width;
		float heightFactor = (float)TerrainController.oilPocket.midPointY / TerrainController.splatTex.height;
		Vector3 worldPos = TerrainController.terrainLowerLeftWorld + new Vector3(diffWorld.x * widthFactor, diffWorld.y * heightFactor, 0);
		
		GameObject newObp = NGUITools.AddChild(playerGUI.drillPanel.gameObject, oilPocketSprite);
		PocketGUI newOp = newObp.GetComponent<PocketGUI>();
		newOp.Setup(worldPos, playerGUI.gameViewLeftAnchor, playerGUI.gameViewRightAnchor, player.camera.camera);
		createdSprites.Add(newObp);
		
		if (setupMiniMap){
			GameObject newOpMini = NGUITools.AddChild(miniMapPanel.gameObject, oilPocketSpriteMiniMap);
			GasPocketMiniGUI newOpMiniGUI = newOpMini.GetComponent<GasPocketMiniGUI>();
			if (miniGameVersion) {
				// The minigame minimap was just reanchored in DoStartMiniGame, so its panel and
				// warning anchors are refreshed before their transforms are passed to the marker.
				miniGameMiniMapWarningLeftAnchor.parent.GetComponent<UIPanel>().ResetAndUpdateAnchors();
				miniGameMiniMapWarningLeftAnchor.ResetAndUpdateAnchors();
				miniGameMiniMapWarningRightAnchor.ResetAndUpdateAnchors();
				// The same 0..1 fractions place the marker on the minimap between the two anchors.
				newOpMiniGUI.Setup(miniGameMiniMapWarningLeftAnchor.transform, miniGameMiniMapWarningRightAnchor.transform, new Vector2(widthFactor, heightFactor));
			}
			else {
				newOpMiniGUI.Setup(miniMapWarningLeftAnchor.transform, miniMapWarningRightAnchor.transform, new Vector2(widthFactor, heightFactor));
			}
			createdSprites.Add(newOpMini);
		}
		
		oilPockets[player.drill] = createdSprites.ToArray();
	}
	
	/// <summary>
	/// Builds an in-view marker for each gas pocket, plus a minimap marker when setupMiniMap is
	/// true. It uses the same position math and anchor choice as AddOilTarget, and array positions
	/// match the TerrainController.gasPockets indices.
	/// </summary>
	private void AddGasPocketsPlayer(DrillPlayerGUI playerGUI, DrillPlayer player, bool setupMiniMap, bool miniGameVersion) {
		List<GameObject> createdSprites = new List<GameObject>();
		List<GameObject> createdSpritesMiniMap = new List<GameObject>();
		foreach (LevelTerrain.TerrainPocket terrainPocket in TerrainController.gasPockets) {
			// get world position of the gasPockets
			Vector3 diffWorld = TerrainController.terrainUpperRightWorld - TerrainController.terrainLowerLeftWorld;
			float widthFactor = (float)terrainPocket.midPointX / TerrainController.splatTex.width;
			float heightFactor = (float)terrainPocket.midPointY / TerrainController.splatTex.height;
			Vector3 worldPos = TerrainController.terrainLowerLeftWorld + new Vector3(diffWorld.x * widthFactor, diffWorld.y * heightFactor, 0);
			
			GameObject newObj = NGUITools.AddChild(playerGUI.drillPanel.gameObject, gasPocketSprite);
			PocketGUI newGP = newObj.GetComponent<PocketGUI>();
			newGP.Setup(worldPos, playerGUI.gameViewLeftAnchor, playerGUI.gameViewRightAnchor, player.camera.camera);
			createdSprites.Add(newObj);
			
			if (setupMiniMap){
				GameObject newObjMiniMap = NGUITools.AddChild(miniMapPanel.gameObject, gasPocketSpriteMiniMap);
				GasPocketMiniGUI newGPMini = newObjMiniMap.GetComponent<GasPocketMiniGUI>();
				if (miniGameVersion) {
					miniGameMiniMapWarningLeftAnchor.parent.GetComponent<UIPanel>().ResetAndUpdateAnchors();
					miniGameMiniMapWarningLeftAnchor.ResetAndUpdateAnchors();
					miniGameMiniMapWarningRightAnchor.ResetAndUpdateAnchors();
					newGPMini.Setup(miniGameMiniMapWarningLeftAnchor.transform, miniGameMiniMapWarningRightAnchor.transform, new Vector2(widthFactor, heightFactor));
				} else {
					newGPMini.Setup(miniMapWarningLeftAnchor.transform, miniMapWarningRightAnchor.transform, new Vector2(widthFactor, heightFactor));
				}
				createdSpritesMiniMap.Add(newObjMiniMap);
			}
		}
		
		gasPockets[player.drill] = createdSprites.ToArray();
		gasPocketsMiniMap[player.drill] = createdSpritesMiniMap.ToArray();
	}

	/// <summary>
	/// Destroys the gas markers at one pocket index for one drill and nulls their slots so
	/// AnimateGasPockets skips them. The index must fall within that drill's gasPockets array.
	/// </summary>
	public void RemoveWarningSprite(DrillController drill, int index) {
		Destroy(gasPockets[drill][index]);
		gasPockets[drill][index] = null;
		
		if (gasPocketsMiniMap[drill].Length > index) { // mini maps are not set up for every player
			Destroy(gasPocketsMiniMap[drill][index]);
			gasPocketsMiniMap[drill][index] = null;
		}
	}
	
	/// <summary>
	/// Waits 0.4 s of real time, then blends the terrain's oil color toward oilHighlightColor along
	/// oilColorAnimation for oilAnimationTime seconds. At the end it restores the start color.
	/// </summary>
	IEnumerator AnimateOilColor() {	
		yield return StartCoroutine(this.WaitInRealTime(0.4f));

		float animationEndTime = Time.time + oilAnimationTime;
		float progress = 0;
		while (Time.time < animationEndTime) {
			// Fraction of the animation elapsed. With oilAnimationTime 4 and 3 s left, progress is
			// 1 - 3/4 = 0.25.
			progress = Mathf.Clamp01(1.0f - (animationEndTime - Time.time) / oilAnimationTime);
			
			TerrainController.SplatRenderer.material.SetColor("_OilColor", Color.Lerp(oilStartColor, oilHighlightColor, oilColorAnimation.Evaluate(progress)));
			// The color refreshes every 0.05 s of real time, while the end of the animation is
			// measured with Time.time.
			yield return StartCoroutine(this.WaitInRealTime(0.05f));
		}
		
		TerrainController.SplatRenderer.material.SetColor("_OilColor", oilStartColor);

		yield return null;
	}
}
