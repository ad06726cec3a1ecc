/*
 * Drives the level-select globe. Once the GUI reports it has started, it creates one location
 * marker per configured level, pairs markers and levels by index and wires each start button to
 * LoadLevel. LoadLevel freezes every level's marker and logs an analytics event. A coroutine then
 * configures the room and AI players and hands the scene name to the loading controller. The
 * loading, progress and async fields feed the loading bar and the delayed scene activation in
 * FinnishLoad.
 */
using UnityEngine;
using System.Collections;

public class LevelSelector : MonoBehaviour
{
	/// <summary>
	/// LoadLevel indexes this array directly with the id it receives.
	/// </summary>
	public SelectableLevel[] level;

	public Texture2D guiLoadOverlay;
	public GUIStyle buttonProceed;

	private bool loading;
	private float progress;
	private AsyncOperation async;

	private static LevelSelector instance;
    private IGuiLevelSelectGlobe guiGlobe;
    private IGuiLocationMarker[] guiLevelSelections;

    public static LevelSelector Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (LevelSelector)FindObjectOfType(typeof(LevelSelector));
				if (instance == null)
				{
					Debug.LogWarning(string.Format("No LevelSelector found in scene"));
				}
			}

			return instance;
		}
	}


	void Awake()
	{
		// WaitForSeconds and the deltaTime-driven globe motion use scaled time, so they would
		// stall if timeScale had been left at zero.
		Time.timeScale = 1;
		
	}

	void Start()
	{
        // guiGlobe is fetched before subscribing because GuiStarted uses it.
        guiGlobe = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiInGlobe;
        SingletonInstantiatingMonoBehaviour<EventManager>.Instance.SubscribeTo(EventManager.Event.GuiStarted, GuiStarted);

        SingletonInstantiatingMonoBehaviour<EventManager>.Instance.TriggerEventNextFrame( EventManager.Event.GlobeViewStarted );
    }

	void Update()
	{
		if (loading)
		{
            SingletonInstantiatingMonoBehaviour<Loadingbar>.Instance.SetProgress( progress, string.Empty, true );
        }
	}

	void OnDestroy()
	{
		Debug.Log( " async.allowSceneActivation Script was destroyed" );
		// A load that is still held back gets activation allowed, so it is not left pending when
		// this object goes away.
		if( async != null )
		{
			OnApplicationQuit();
		}
	}

	void OnApplicationQuit()
	{
		if( async != null && async.allowSceneActivation == false )
			async.allowSceneActivation = true;
	}

    private void GuiStarted()
	{
		// Unsubscribing first makes this setup run only once, even if GuiStarted is raised again.
		SingletonInstantiatingMonoBehaviour<EventManager>.Instance.UnSubscribeToNow(EventManager.Event.GuiStarted, GuiStarted);
        guiLevelSelections = guiGlobe.InitiateLevelSelection( (uint) level.Length );
		for( uint i = 0; i < guiLevelSelections.Length; i++ )
		{
			guiLevelSelections[ i ].SetStartButtonCallback( LoadLevel );
		}

		int idx = 0;
		// This assumes the GUI returned at least level.Length markers; marker idx is given to
		// level idx.
		foreach (SelectableLevel sLevel in level)
		{
			sLevel.SetLocationWindow( guiLevelSelections[idx] );
			idx++;
		}

        guiGlobe.SetAdvisorText(GUIString.LevelSelectAdvisorWelcome);
		guiGlobe.SetAdvisorHeadline( GUIString.Advisor );
        guiGlobe.SetAdvisorTitle( GUIString.QuestForOilAdvisor );

        AudioVoiceController.PlayVoice( VoiceMessages.Welcome );
	}

	public void LoadLevel(int id)
	{
		// Every level stops reacting so no marker shows or toggles during loading; the ambient
		// sound call also runs once per level.
		foreach (SelectableLevel level in LevelSelector.Instance.level)
		{
			level.LevelHasBeenSelected();
			SingletonInstantiatingMonoBehaviour<SoundController>.Instance.PlayAmbientSounds( SoundController.AmbientSoundType.Calm , 1 );
		}

		// Ids 0 to 4 have analytics names; any other id sends no event but still loads.
		switch (id)
		{
			case 0:
				GA.API.Design.NewEvent("player:games started:North Sea");
				break;
			case 1:
				GA.API.Design.NewEvent("player:games started:Qatar");
				break;
			case 2:
				GA.API.Design.NewEvent("player:games started:West Africa");
				break;
			case 3:
				GA.API.Design.NewEvent("player:games started:Gulf Of Mexico");
				break;
			case 4:
				GA.API.Design.NewEvent("player:games started:Southeast Asia");
				break;
			default:
				break;
		}

		StartCoroutine(LoadLevelAsync(level[id]));
	}

	IEnumerator LoadLevelAsync( SelectableLevel lvl )
	{
		Debug.Log( "LoadLevelAsync " + lvl.LevelName );
		yield return 0;

        yield return 0;

		// Sætter roomsettings op
		RoomSettingsComponent.CreateRoomSettings("Network/RoomSettings", lvl.settings);
        RoomSettingsComponent.currentSettings = lvl.settings;

		// AI ids start at 1; for example, numberOfAis = 3 adds ids 1, 2 and 3, each with the same
		// colour id and normal difficulty.
		for (int i = 0; i < lvl.settings.numberOfAis; i++)
		{
			int aiId = i + 1; // Add 1 to avoid id 0
			int aiUid = NetworkConnect.GetUid(AiPlayer.GetName(aiId));
			int colorId = aiId;
			AiPlayer.Difficulty diff = AiPlayer.Difficulty.DifficultyNormal;
			SingletonMonoBehaviour<NetworkRoom>.Instance.AddAi(aiId, aiUid, colorId, diff);
		}
        yield return 0;
        yield return 0;

		SingletonInstantiatingMonoBehaviour<LoadingController>.Instance.LoadLevel( lvl.LevelName, shouldDrawOverlay: true );
    }

	IEnumerator FinnishLoad()
	{
		Debug.Log("FinnishLoad " + async);
		if (async != null)
		{
			// The field is cleared before waiting so a second FinnishLoad call does nothing. The
			// bar keeps updating during the 0.5 s wait, then activation is allowed, and this
			// selector is destroyed 0.25 s later.
			AsyncOperation loadOp = async;
			async = null;
			yield return new WaitForSeconds(0.5f);
			loading = false;
			loadOp.allowSceneActivation = true;
            yield return new WaitForSeconds( 0.25f );
			Debug.Log( "  FinnishLoad. Destroy gameObject" );
            Destroy( gameObject );
		}
	}
}
