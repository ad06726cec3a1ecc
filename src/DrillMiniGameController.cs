/*
 * Runs the drilling mini game through one scene-wide instance. StartMiniGame stores the seismic
 * data and platform, shows the GUI, points the shared atlas at a loaded one, spawns the game
 * prefab and links it to the GUI. It then loads terrain, locks movement, may pause the main game
 * and switches the sounds. FinishMiniGame gives DrillGameResult to the platform and, like
 * ForceQuit, then runs CommonQuitGame. That method charges MoneySpent, destroys the atlas and
 * spawned game, undoes the locks, pause and sounds, and raises Stopping.
 */
using System;
using UnityEngine;


public class DrillMiniGameController : MonoBehaviour, IReceiveDrillGameResult
{
  public enum GameStateChange
  {
    Starting,
    Stopping,
    Over,
    GAME_LOST_TRY_AGAIN
  }

  public delegate void MiniGameEvent(GameStateChange newState);

  /// <summary>
  /// Set in Awake; the static get returns whichever instance woke last, and null before any Awake.
  /// </summary>
  private static DrillMiniGameController instance;

  [SerializeField]
  private UIAtlas refAtlas;

  private UIAtlas atlas;

  public event MiniGameEvent GameEvent;

  private Drilling drillingPlatform;

  private IGuiTycoon guiTycoon;

  private IDrillingGameGui drillingGameGui;

  private GameObject spawnedGame;

  public static DrillMiniGameController get
  {
    get
    {
      return instance;
    }
  }

  public float DrillGameResult { get; set; }

  /// <summary>
  /// Reset to zero at every start and charged once, floored, when the game quits: 12.9 charges 12.
  /// </summary>
  public float MoneySpent { get; set; }

  /// <summary>
  /// The drillPrice given to StartMiniGame; each BuyDrillRetry call charges it again.
  /// </summary>
  int buyRetryPrice;

  SeismicLevelData seismicData;
  public SeismicLevelData OilGameData {get { return seismicData;} }

  private void Awake()
  {
    instance = this;
  }

  void Start()
  {
    guiTycoon = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiTycoon;
    drillingGameGui = guiTycoon.DrillingGameGui;
  }

  public void ForceQuit()
  {
    CommonQuitGame();
  }

  public void ToogleHideGame()
  {
    Debug.LogError("ToogleHideGame not yet implemented");
  }

  public void StartMiniGame(Drilling initiatingDrillingPlatform, Action onCompleteCallback, SeismicLevelData data, int drillPrice)
  {
    seismicData = data;
    this.drillingPlatform = initiatingDrillingPlatform;
    MoneySpent = 0.0f;
    buyRetryPrice = drillPrice;
    DrillGameController.version = DrillGameController.GameVersion.MiniGame;

    drillingGameGui.Show();

    // The callback is wrapped, so a null onCompleteCallback only throws when the GUI invokes it.
    drillingGameGui.OnDrillingGameComplete = delegate
    {
      onCompleteCallback();
    };

    if (GameEvent != null)
    {
      GameEvent(GameStateChange.Starting);
    }
    // The atlas is loaded only when none is held; CommonQuitGame destroys and nulls it, so every
    // start after a quit loads it again.
    if(atlas == null) {
      GameObject atlasPrefab = Resources.Load("Atlas/DrillAtlasSD", typeof(GameObject)) as GameObject;
        GameObject loadedPrefab = (GameObject) Instantiate(atlasPrefab);
      atlas = loadedPrefab.GetComponentInChildren<UIAtlas>();
      Debug.Log("Load "+loadedPrefab+" atlas:"+atlas);
    }
    refAtlas.replacement = atlas;
    Debug.Log("atlas "+atlas+" spriteMaterial:"+atlas.spriteMaterial+" "+atlas.texture+" "+atlas.spriteMaterial.mainTexture);
    if(atlas.spriteMaterial != null) {
      Debug.Log(" mainTexture:"+atlas.spriteMaterial.mainTexture);
    }

    // If the material has no texture, it is loaded from the same resource path as a Texture2D and
    // assigned.
    if(atlas.spriteMaterial.mainTexture == null) {
      Texture2D texture = Resources.Load<Texture2D>("Atlas/DrillAtlasSD");
      Debug.Log("load tex:"+texture);
      if(texture == null){
        texture = Resources.Load("Atlas/DrillAtlasSD", typeof(Texture2D)) as Texture2D;
        Debug.Log("  tex:"+texture);
      }
      atlas.spriteMaterial.mainTexture = texture;
      Debug.Log("atlas.texture was null, now has tex:"+texture);
    }else{
      Debug.Log("load tex not necessary");
    }

    spawnedGame = Instantiate(Resources.Load("MiniGameDrill")) as GameObject;
    DrillGameController drillGameController = spawnedGame.GetComponent<DrillGameController>();
    drillGameController.transform.parent = transform;

    drillGameController.drillGUI = drillingGameGui.drillGameGUI;
    drillingGameGui.drillGameGUI.gameController = drillGameController;

    // BuyDrillRetry is handed over as a callback, so the spawned game charges retries through this
    // controller.
    drillGameController.StartMiniGame(seismicData.license.reservoirFound.sizeRange, seismicData.license.reservoirFound.procentRange, BuyDrillRetry);

    // The main game is paused only offline and outside a tournament; CommonQuitGame unpauses under
    // the same test.
    if (PhotonNetwork.offlineMode && !SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.inTournament)
    {
      MainGame.Instance.PauseGame();
    }

    // This needs drillingPlatform, which is assigned at the top of this method.
    TerrainController.LoadLevel(drillingPlatform.DrillLevel);
    TycoonMovementController.Instance.Lock(true);
    LocalPlayer.Instance.unitController.Lock();

    SingletonInstantiatingMonoBehaviour<SoundController>.Instance.SetAmbientSoundsForMiniGame(true);

    SoundController.MusicSoundType drillingSounds = SoundController.MusicSoundType.Drilling;
    SingletonInstantiatingMonoBehaviour<SoundController>.Instance.PlayMusic(drillingSounds);


    GA.API.Design.NewEvent("player:minigame:drilling");
  }




  private void CommonQuitGame()
  {
    drillingGameGui.Hide();

    LocalPlayer.Instance.ForcePurchase(Mathf.FloorToInt(MoneySpent));

    // The atlas is unlinked from refAtlas before its object is destroyed, so refAtlas never points
    // at a destroyed atlas.
    if(atlas != null) {
      refAtlas.replacement.spriteMaterial.mainTexture = null;
      refAtlas.replacement.spriteMaterial = null;
      refAtlas.replacement = null;

      DestroyImmediate(atlas.gameObject);
      atlas = null;
     System.GC.Collect();
    }

    TerrainController.UnLoad();
    DestroyImmediate(spawnedGame);
    StartCoroutine(ClearMemory.ClearAndUnloadMemory());

    TycoonMovementController.Instance.Unlock();

    LocalPlayer.Instance.unitController.UnLock();

    SingletonInstantiatingMonoBehaviour<SoundController>.Instance.PlayMusic(SoundController.MusicSoundType.Tycoon);
    SingletonInstantiatingMonoBehaviour<SoundController>.Instance.SetAmbientSoundsForMiniGame(false);
    if (PhotonNetwork.offlineMode && !SingletonInstantiatingMonoBehaviour<TournamentController>.Instance.inTournament)
    {
      MainGame.Instance.UnPauseGame();
    }

    if (GameEvent != null)
    {
      GameEvent(GameStateChange.Stopping);
    }
  }

  public void FinishMiniGame()
  {
    // The result reaches the platform before teardown; CommonQuitGame does not use
    // DrillGameResult.
    drillingPlatform.SetDrillResult(DrillGameResult);
    CommonQuitGame();
  }

  public void BuyDrillRetry()
  {
    LocalPlayer.Instance.ForcePurchase(buyRetryPrice);
  }
}
