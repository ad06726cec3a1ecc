/*
 * Shows one-time hints and global event notices in the HUD info panel, with a voice line for a few
 * of them. Game code calls the static On entry points, or EventManager calls the handlers
 * subscribed in Awake. DispatchFeedback plays the voice, shows the message and records the Type in
 * a static list. TryDispatchFeedbackOnce checks that list first, so progress hints appear once,
 * and OnGameStarted clears them before a game. Oil production by the local player is also sent by
 * RPC so other clients show the enemy version.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FeedbackManager : SingletonMonoBehaviour<FeedbackManager>
{

	private PhotonView photonView;

	private IGuiTycoonHud hud;
	/// <summary>
	/// Static, so it is shared by every instance and reset in each Awake. It can hold duplicates
	/// because several paths add without checking.
	/// </summary>
	private static List<Type> dispatchedFeedbacks;
	/// <summary>
	/// Holds the RPC method name taken from the delegate, so the string follows the method if it is
	/// renamed.
	/// </summary>
	private string methodNameTryDispatchFeedbackOnceNetwork;

	private void Awake()
	{
		Debug.Log("FeedbackManager.Awake");
		FeedbackManager.dispatchedFeedbacks = new List<FeedbackManager.Type>();
		this.hud = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiTycoonHud;
		methodNameTryDispatchFeedbackOnceNetwork = ((Action<int, int>)this.TryDispatchFeedbackOnceNetwork).Method.Name;
		this.photonView = base.GetComponent<PhotonView>();
		SingletonInstantiatingMonoBehaviour<EventManager>.Instance.SubscribeTo(EventManager.Event.GameStarted, new EventManager.OnEventCallback(this.OnGameStarted));
		// Paired by index with GlobalEventController.PossibleEvents: storm, equipment check,
		// safety inspection. Both arrays must keep the same order, and this one must be at least
		// as long, or handlers are wired to the wrong event or the loop throws.
		EventManager.OnEventCallback[] array = new EventManager.OnEventCallback[]
		{
			this.OnGlobalEventStorm, 
			this.OnGlobalEventMalfunctioningEquipmentCheck, 
			this.OnGlobalEventSafetyInspection
		};
		for (int i = 0; i < GlobalEventController.PossibleEvents.Length; i++)
		{
			SingletonInstantiatingMonoBehaviour<EventManager>.Instance.SubscribeTo(GlobalEventController.PossibleEvents[i], array[i]);
		}
		// StormEnded is not in PossibleEvents because GlobalEventController sends it by itself
		// after a storm, so it is subscribed separately.
		SingletonInstantiatingMonoBehaviour<EventManager>.Instance.SubscribeTo(EventManager.Event.StormEnded, new EventManager.OnEventCallback(this.OnGlobalEventStormEnded));
	}

	private void OnDestroy()
	{
		Debug.Log("FeedbackManager.OnDestroy");
		// Checks Present first so teardown only goes through Instance while a manager exists.
		// UnSubscribeToAll covers every subscription made in Awake, since all of them are plain
		// callbacks.
		if (SingletonMonoBehaviour<EventManager>.Present)
		{
			SingletonInstantiatingMonoBehaviour<EventManager>.Instance.UnSubscribeToAll(this);
		}
	}

	public void OnGameStarted()
	{
		LocalPlayer instance = LocalPlayer.Instance;
        // List.Remove drops only the first match. These six types are added only through
        // TryDispatchFeedbackOnce, so one Remove clears each. The location advice type is not
        // cleared, so it shows once until the next Awake.
        FeedbackManager.dispatchedFeedbacks.Remove(FeedbackManager.Type.FirstTimeProducingOil);
        FeedbackManager.dispatchedFeedbacks.Remove(FeedbackManager.Type.HalfwayTowardCompletion);
        FeedbackManager.dispatchedFeedbacks.Remove(FeedbackManager.Type.HasAlmostWon);
        FeedbackManager.dispatchedFeedbacks.Remove(FeedbackManager.Type.EnemyFirstTimeProducingOil);
        FeedbackManager.dispatchedFeedbacks.Remove(FeedbackManager.Type.EnemyHalfwayTowardCompletion);
        FeedbackManager.dispatchedFeedbacks.Remove(FeedbackManager.Type.EnemyHasAlmostWon);
		FeedbackManager.Type typeFromLocation = FeedbackManager.GetTypeFromLocation();
		FeedbackManager.TryDispatchFeedbackOnce(typeFromLocation, instance);
	}

	public static void OnEnterLicense(BasePlayer player, License li)
	{
		if (player == null)
		{
			return;
		}
		if (player.type != BasePlayer.Type.Local)
		{
			return;
		}
		// Other potential sizes do nothing.
		if (li.potentialSize == Reservoir.PotentialSize.Medium || li.potentialSize == Reservoir.PotentialSize.High)
		{
			FeedbackManager.TryDispatchFeedbackOnce(FeedbackManager.Type.FirstTimeExploringMediumOrHighLicense, player);
		}
	}

	public void OnProducingOil(BasePlayer player)
	{
		if (player.type == BasePlayer.Type.Local)
		{
            // Other clients receive the enemy variant with this player's uid. This client shows
            // the local variant through the same handler, so both sides pass the once-only check.
            object[] parameters = new object[]
            {
                FeedbackManager.Type.EnemyFirstTimeProducingOil, 
                player.uid
            };
			this.photonView.RPC(methodNameTryDispatchFeedbackOnceNetwork, PhotonTargets.Others, parameters);
			this.TryDispatchFeedbackOnceNetwork((int)FeedbackManager.Type.FirstTimeProducingOil, player.uid);
		}
		else if (player.type == BasePlayer.Type.Ai)
		{
			FeedbackManager.TryDispatchFeedbackOnce(FeedbackManager.Type.EnemyFirstTimeProducingOil, player);
		}
	}

	/// <summary>
	/// Global event handlers show their message every time the event fires. They don't check
	/// dispatchedFeedbacks and play no voice, though they still add to it.
	/// </summary>
	public void OnGlobalEventStorm()
	{
		Debug.Log("OnGlobalEventStorm");
		string infoPanelMsg = FeedbackManager.GetInfoPanelMsg(FeedbackManager.Type.StormStarted);
		this.hud.ShowInfoPanel(infoPanelMsg);
        FeedbackManager.dispatchedFeedbacks.Add(FeedbackManager.Type.StormStarted);
	}

	public void OnGlobalEventStormEnded()
	{
		Debug.Log("OnGlobalEventStormEnded");
		string infoPanelMsg = FeedbackManager.GetInfoPanelMsg(FeedbackManager.Type.StormEnded);
		this.hud.ShowInfoPanel(infoPanelMsg);
        FeedbackManager.dispatchedFeedbacks.Add(FeedbackManager.Type.StormEnded);
	}

	public void OnGlobalEventMalfunctioningEquipmentCheck()
	{
		Debug.Log("OnGlobalEventMalfunctioningEquipmentCheck");
		string infoPanelMsg = FeedbackManager.GetInfoPanelMsg(FeedbackManager.Type.MalfunctioningEquipmentCheck);
		this.hud.ShowInfoPanel(infoPanelMsg);
        FeedbackManager.dispatchedFeedbacks.Add(FeedbackManager.Type.MalfunctioningEquipmentCheck);
	}

	public void OnGlobalEventSafetyInspection()
	{
		Debug.Log("OnGlobalEventSafetyInspection");
		string infoPanelMsg = FeedbackManager.GetInfoPanelMsg(FeedbackManager.Type.SafetyInspection);
		this.hud.ShowInfoPanel(infoPanelMsg);
        FeedbackManager.dispatchedFeedbacks.Add(FeedbackManager.Type.SafetyInspection);
	}

	/// <summary>
	/// Any non-local player, not only Ai, counts as the enemy here. The enemy sound change runs on
	/// every call, even when the hint was already shown.
	/// </summary>
	public static void OnAtHalfwayPoint(BasePlayer player)
	{
		if (player.type == BasePlayer.Type.Local)
		{
			FeedbackManager.TryDispatchFeedbackOnce(FeedbackManager.Type.HalfwayTowardCompletion, player);
		}
		else
		{
			FeedbackManager.TryDispatchFeedbackOnce(FeedbackManager.Type.EnemyHalfwayTowardCompletion, player);
			SingletonInstantiatingMonoBehaviour<SoundController>.Instance.SetSoundToEnemyHalfWay();
		}
	}

	/// <summary>
	/// Calls DispatchFeedback directly, so this notice repeats each time, unlike the once-only
	/// hints.
	/// </summary>
	public static void OnRigEmpty(BasePlayer player)
	{
		if (player.type == BasePlayer.Type.Local)
		{
			SingletonMonoBehaviour<FeedbackManager>.Instance.DispatchFeedback(FeedbackManager.Type.TankerNeedsRig, player);
		}
	}

	public static void OnRouteAssigned(BasePlayer player)
	{
		if (player.type == BasePlayer.Type.Local)
		{
			SingletonMonoBehaviour<FeedbackManager>.Instance.DispatchFeedback(FeedbackManager.Type.TankerAssignedNewRoute, player);
		}
	}

	public static void OnAlmostWon(BasePlayer player)
	{
		if (player.type == BasePlayer.Type.Local)
		{
			FeedbackManager.TryDispatchFeedbackOnce(FeedbackManager.Type.HasAlmostWon, player);
		}
		else
		{
			FeedbackManager.TryDispatchFeedbackOnce(FeedbackManager.Type.EnemyHasAlmostWon, player);
		}
	}

	/// <summary>
	/// Gate for the once-only hints: a Type already in the list is dropped, and otherwise the
	/// current instance shows it.
	/// </summary>
	private static void TryDispatchFeedbackOnce(FeedbackManager.Type type, BasePlayer player)
	{
		if (FeedbackManager.dispatchedFeedbacks.Contains(type))
		{
			return;
		}
		SingletonMonoBehaviour<FeedbackManager>.Instance.DispatchFeedback(type, player);
	}

	private void DispatchFeedback(FeedbackManager.Type type, BasePlayer player)
	{
		Debug.Log(string.Concat(new object[]
		{
			"DispatchFeedback ",
			type,
			" ",
			player.uid
		}));
		// The Type is recorded only after the panel is shown. That record is what makes
		// TryDispatchFeedbackOnce skip it later.
		FeedbackManager.PlayVoiceMsg(type);
		string infoPanelMsg = FeedbackManager.GetInfoPanelMsg(type);
		this.hud.ShowInfoPanel(infoPanelMsg);
		FeedbackManager.dispatchedFeedbacks.Add(type);
	}

	private static string GetInfoPanelMsg(FeedbackManager.Type type)
	{
		switch (type)
		{
		case FeedbackManager.Type.GameStartedNorthSeaAdvice:
			return GUIString.FeedbackGameStartedNorthSea;
		case FeedbackManager.Type.GameStartedQatarAdvice:
			return GUIString.FeedbackGameStartedQatar;
        case FeedbackManager.Type.GameStartedWestAfricaAdvice:
            return GUIString.FeedbackGameStartedWestAfrica;
        case FeedbackManager.Type.GameStartedGulfOfMexicoAdvice:
            return GUIString.FeedbackGameStartedGulfOfMexico;
        case FeedbackManager.Type.GameStartedFifthLocationAdvice:
            return GUIString.FeedbackGameStartedFifthLocation;
        case FeedbackManager.Type.FirstTimeExploringMediumOrHighLicense:
			return GUIString.FeedbackFirstTimeEnteringHighOrMediumLicense;
		case FeedbackManager.Type.FirstTimeProducingOil:
			return GUIString.FeedbackFirstTimeProducingOil;
		case FeedbackManager.Type.HalfwayTowardCompletion:
			return GUIString.FeedbackHalfwayWin;
		case FeedbackManager.Type.HasAlmostWon:
			return GUIString.FeedbackAlmostWin;
		case FeedbackManager.Type.TankerNeedsRig:
			return GUIString.FeedbackTankerNeedsNewRig;
		case FeedbackManager.Type.TankerAssignedNewRoute:
			return GUIString.FeedbackTankerAssignedNewRoute;
		case FeedbackManager.Type.EnemyFirstTimeProducingOil:
			return GUIString.FeedbackEnemyFirstTimeProducingOil;
		case FeedbackManager.Type.EnemyHalfwayTowardCompletion:
			return GUIString.FeedbackEnemyHalfwayWin;
		case FeedbackManager.Type.EnemyHasAlmostWon:
			return GUIString.FeedbackEnemyAlmostWin;
		case FeedbackManager.Type.StormStarted:
			return GUIString.FeedbackStormStarted;
		case FeedbackManager.Type.StormEnded:
			return GUIString.FeedbackStormEnded;
		case FeedbackManager.Type.MalfunctioningEquipmentCheck:
			return GUIString.FeedbackMalfunctioningEquipmentCheck;
		case FeedbackManager.Type.SafetyInspection:
			return GUIString.FeedbackSafetyInspection;
		// Every Type has a case, so this branch is reached only by an out-of-range int cast to
		// Type, such as a bad RPC value.
		default:
			Debug.LogError("Invalid Feedback type: " + type);
			return string.Empty;
		}
	}

	private static void PlayVoiceMsg(FeedbackManager.Type type)
	{
		VoiceMessages msg = VoiceMessages.None;
		// Only the license hint and the first-oil hint have voice lines. Every other Type leaves
		// msg as None and plays nothing.
		switch (type)
		{
		case FeedbackManager.Type.FirstTimeExploringMediumOrHighLicense:
			msg = VoiceMessages.LicenseFound;
			break;
		case FeedbackManager.Type.FirstTimeProducingOil:
			msg = VoiceMessages.ProducingOil;
			break;
		}
		if (msg != VoiceMessages.None)
		{
			AudioVoiceController.PlayVoice(msg);
		}
	}

	private static FeedbackManager.Type GetTypeFromLocation()
	{
		Location location = SingletonMonoBehaviour<RoomSettingsComponent>.instance.location;
		switch (location)
		{
		case Location.NorthSea:
			return FeedbackManager.Type.GameStartedNorthSeaAdvice;
		case Location.Qatar:
			return FeedbackManager.Type.GameStartedQatarAdvice;
        case Location.WestAfrica:
            return FeedbackManager.Type.GameStartedWestAfricaAdvice;
        case Location.GulfOfMexico:
            return FeedbackManager.Type.GameStartedGulfOfMexicoAdvice;
        case Location.FifthLocation:
            return FeedbackManager.Type.GameStartedFifthLocationAdvice;
        default:
			Debug.LogError("Could not find " + location);
			return FeedbackManager.Type.GameStartedNorthSeaAdvice;
		}
	}

    [RPC]
    private void TryDispatchFeedbackOnceNetwork(int intType, int playerUID)
    {
        // The int from the network is cast back to Type, so all clients must share the same enum
        // order. The player is looked up by uid on this client before the once-only gate.
        FeedbackManager.Type type = (FeedbackManager.Type)intType;
		Debug.Log("TryDispatchFeedbackOnceNetwork " + type + " " + playerUID);
        BasePlayer player = BasePlayer.FindPlayerFromUid(playerUID);
        FeedbackManager.TryDispatchFeedbackOnce(type, player);
    }

	/// <summary>
	/// Members travel over RPC as ints, so existing members must keep their positions. Appending
	/// new ones at the end leaves the earlier values as they are.
	/// </summary>
	private enum Type
	{
		GameStartedNorthSeaAdvice,
		GameStartedQatarAdvice,
        FirstTimeExploringMediumOrHighLicense,
		FirstTimeProducingOil,
		HalfwayTowardCompletion,
		HasAlmostWon,
		TankerNeedsRig,
		TankerAssignedNewRoute,
		EnemyFirstTimeProducingOil,
		EnemyHalfwayTowardCompletion,
		EnemyHasAlmostWon,
		StormStarted,
		StormEnded,
		MalfunctioningEquipmentCheck,
		SafetyInspection,
        GameStartedWestAfricaAdvice,
        GameStartedGulfOfMexicoAdvice,
        GameStartedFifthLocationAdvice
	}
}
