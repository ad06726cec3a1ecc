/*
 * A networked copy of a room's settings. CreateRoomSettings packs a RoomSettings asset into a
 * fifteen-entry array and passes it to PhotonNetwork.Instantiate. On each client where the object
 * is created, Awake unpacks that array by index into the public fields, keeps the object across
 * scene loads and subscribes to GameKilled, which destroys it. OnDestroy removes the subscription.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomSettingsComponent : SingletonMonoBehaviour<RoomSettingsComponent>
{
    public Location location;
    public int startFunds;
    public MultiplayerGameMode gameMode;
    public ReservoirPotentialSize reservoirPotentialSize;
    public EventFrequency eventFrequency;
    public MapResourceDistribution resourceDistribution;
    public int timedModeDurationInSeconds;
    public int targetOilAmount;
    public int numberOfAis;
    /// <summary>
    /// Awake always fills this list with exactly three entries, independent of numberOfAis.
    /// </summary>
    public List<AiPlayer.Difficulty> aiDifficulties = new List<AiPlayer.Difficulty>();
    public int seed;
    public int variant;
    public EMapLayout mapLayout;
    /// <summary>
    /// This field is static, so all instances share it and it outlives this object.
    /// </summary>
    public static string localPlayerHexColour = "45A1FF";

    public static RoomSettings currentSettings;
    private PhotonView photonView;

    private void Awake()
    {
        // The object survives scene loads until OnGameKilled destroys it.
        DontDestroyOnLoad(this);
        DontDestroyOnLoad(gameObject);

        photonView = GetComponent<PhotonView>();
        // Indices 0 to 14 must match the Add order in CreateRoomSettings. Each entry is unboxed to
        // int, which needs an int or an int-based enum value, then cast to the field's type; for
        // example, entry 2 becomes a MultiplayerGameMode again.
        location = (Location) (int) photonView.instantiationData[0];
        startFunds = (int) photonView.instantiationData[1];
        gameMode = (MultiplayerGameMode) (int) photonView.instantiationData[2];
        reservoirPotentialSize = (ReservoirPotentialSize) (int) photonView.instantiationData[3];
        eventFrequency = (EventFrequency) (int) photonView.instantiationData[4];
        resourceDistribution = (MapResourceDistribution) (int) photonView.instantiationData[5];
        timedModeDurationInSeconds = (int) photonView.instantiationData[6];
        targetOilAmount = (int) photonView.instantiationData[7];
        numberOfAis = (int) photonView.instantiationData[8];
        aiDifficulties.Add((AiPlayer.Difficulty) (int) photonView.instantiationData[9]);
        aiDifficulties.Add((AiPlayer.Difficulty) (int) photonView.instantiationData[10]);
        aiDifficulties.Add((AiPlayer.Difficulty) (int) photonView.instantiationData[11]);
        seed = (int) photonView.instantiationData[12];
        variant = (int) photonView.instantiationData[13];
        mapLayout = (EMapLayout) (int) photonView.instantiationData[14];

        EventManager.Instance.SubscribeTo(EventManager.Event.GameKilled, OnGameKilled);
        Debug.Log(this);
    }

    private void OnDestroy()
    {
        // Present is checked first, so teardown does not go through Instance when no EventManager
        // exists.
        if (SingletonMonoBehaviour<EventManager>.Present)
        {
            EventManager.Instance.UnSubscribeToNow(EventManager.Event.GameKilled, OnGameKilled);
        }
    }

    /// <summary>
    /// networkPath must name a networked prefab that carries a PhotonView and this component.
    /// </summary>
    public static RoomSettingsComponent CreateRoomSettings(string networkPath, RoomSettings roomSettings)
    {
        System.Collections.ArrayList customSettings = new System.Collections.ArrayList();
        customSettings.Add(roomSettings.location);
        customSettings.Add(roomSettings.startFunds);
        customSettings.Add(roomSettings.gameMode);
        customSettings.Add(roomSettings.reservoirPotentialSize);
        customSettings.Add(roomSettings.eventFrequency);
        customSettings.Add(roomSettings.resourceDistribution);
        customSettings.Add(roomSettings.timedModeDurationInSeconds);
        customSettings.Add(roomSettings.targetOilAmount);
        customSettings.Add(roomSettings.numberOfAis);
        customSettings.Add(roomSettings.aiDifficulty1);
        customSettings.Add(roomSettings.aiDifficulty2);
        customSettings.Add(roomSettings.aiDifficulty3);
        customSettings.Add(roomSettings.seed);
        customSettings.Add(roomSettings.variant);
        customSettings.Add(roomSettings.mapLayout);
        // Group 0 and the settings array travel with the instantiation, so every client builds its
        // copy from the same values.
        GameObject roomSettingsGameObject = PhotonNetwork.Instantiate(networkPath, Vector3.zero, Quaternion.identity, 0, customSettings.ToArray());
        return roomSettingsGameObject.GetComponent<RoomSettingsComponent>();
    }

    private void OnGameKilled()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// This prints eleven fields and leaves out aiDifficulties and mapLayout.
    /// </summary>
    public override string ToString()
    {
        return string.Format("RoomSettings:" +
            "\nlocation={0}" +
            "\nstartFunds={1}" +
            "\ngameMode={2}" +
            "\nreservoirPotentialSize={3}" +
            "\neventFrequency={4}" +
            "\nresourceDistribution={5}" +
            "\ntimedModeDurationInSeconds={6}" +
            "\ntargetOilAmount={7}" +
            "\nnumberOfAis={8}" +            
            "\nseed={9}" +
            "\nvariant={10}", 
            location, startFunds, gameMode, reservoirPotentialSize, eventFrequency, resourceDistribution, 
            timedModeDurationInSeconds, targetOilAmount, numberOfAis, seed, variant);
    }
}
