/*
 * Player component for this machine's own player, created through PhotonNetwork.Instantiate with
 * owner uid, index and colour as instantiation data. On every client, Awake reads that data; if
 * the uid is not this client's, the component swaps itself for a NetworkPlayer. For the owner, it
 * wires HUD cycle buttons that step through the player's markers, rigs and exploration units, and
 * it refreshes scores and balance on change events. On the master client it also advances and
 * broadcasts the game clock.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LocalPlayer : BasePlayer
{
    /// <summary>
    /// These groups also decide whether the marker and rig cycle buttons get a callback in
    /// UpdateCycleUnits.
    /// </summary>
    readonly UnitType[] markerTypes = new UnitType[] { UnitType.SeismicMarker, UnitType.LicenseMarker };
    readonly UnitType[] rigTypes = new UnitType[] { UnitType.ProductionRig, UnitType.OilRig, UnitType.DeepDrillShip };

    private int oldOwnBalance;
    private float oldROIBalance;
    private int oldOpponentScore;
    private int oldTime;

    private IGuiTycoonHud guiHud;

    /// <summary>
    /// The indices grow without bound; CycleBetween wraps them with a modulo.
    /// </summary>
    private int markerUnitIndex = 0;
    private int rigUnitIndex = 0;

    #region Singleton

    private static LocalPlayer instance;

    /// <summary>
    /// Finds and caches the first LocalPlayer in the scene, logging an error when there is none.
    /// </summary>
    public static LocalPlayer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (LocalPlayer)FindObjectOfType(typeof(LocalPlayer));

                if ( instance == null )
                {
                    Debug.LogError(string.Format("No LocalPlayer found in scene"));
                }
            }
            return instance;
        }
    }

    #endregion

    public static LocalPlayer CreatePlayer( int ownerUid, int playerIndex, string hexColour )
    {
        // Instantiation data order must match what Awake reads: uid, then index, then hex colour.
        GameObject go = PhotonNetwork.Instantiate("Network/Player", Vector3.zero, Quaternion.identity,0, new object[] { ownerUid, playerIndex, hexColour } );
        return go.GetComponent<LocalPlayer>();
    }

    protected override void Awake()
    {
        this.uid = (int)photonView.instantiationData[0];
        this.index = (int)photonView.instantiationData[1];
        string hexColour = (string)photonView.instantiationData[2];
        this.color = HexConverter.HexToColor(hexColour);
        
        // Requires NetworkRoom to already hold a container with a Photon player at this index.
        this.photonId = NetworkRoom.Instance.GetPlayerContainerFromIndex(index).photonPlayer.ID;

        // On other clients, fields are copied to a new NetworkPlayer and this component is
        // destroyed; returning skips base.Awake and every subscription below.
        if (NetworkConnect.Instance.localUid != uid)
        {
            NetworkPlayer networkPlayer = gameObject.AddComponent<NetworkPlayer>();
            networkPlayer.startsWith = this.startsWith;
            networkPlayer.uid = this.uid;
            networkPlayer.index = this.index;
            networkPlayer.photonId = this.photonId;
            networkPlayer.color = this.color;
            Debug.Log("Removing LocalPlayer and adding NetworkPlayer. index:" + networkPlayer.index + " uid:" + networkPlayer.uid);
            LocalPlayer lPlayer = gameObject.GetComponent<LocalPlayer>();
            DestroyImmediate(lPlayer);
            return;
        }

        Debug.Log("LocalPlayer.Awake index:" + index + " uid:" + uid + " photonId:" + photonId);

        guiHud = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiTycoonHud;

        EventManager.Instance.SubscribeTo(EventManager.Event.GameStarted, OnGameStarted);
        EventManager.Instance.SubscribeTo(EventManager.Event.LicensePurchased, UpdateCycleUnits);
        EventManager.Instance.SubscribeTo(EventManager.Event.SeismicPurchased, UpdateCycleUnits);
        EventManager.Instance.SubscribeTo(EventManager.Event.SeismicPlayed, UpdateCycleUnits);
        EventManager.Instance.SubscribeTo(EventManager.Event.OilRigBuilt, UpdateCycleUnits);
        EventManager.Instance.SubscribeTo(EventManager.Event.OilProductionBuilt, UpdateCycleUnits);
        EventManager.Instance.SubscribeTo(EventManager.Event.GameReady, UpdateGui); // <-- zorg dat deze pas gezet wordt als iedereen geinit is

        base.Awake();
    }

    protected override void Update()
    {        
        base.Update();

        UpdateTime();
    }

    protected void OnDestroy()
    {
        Debug.Log("LocalPlayer.OnDestroy");
        // The base call removes the BasePlayer subscriptions; UnSubscribeToAll clears the
        // remaining cycle-unit subscriptions.
        base.OnDestroy();

        if (SingletonMonoBehaviour<EventManager>.Present)
        {
            EventManager.Instance.UnSubscribeToNow(EventManager.Event.GameReady, UpdateGui);
            EventManager.Instance.UnSubscribeToNow(EventManager.Event.GameStarted, OnGameStarted);
            EventManager.Instance.UnSubscribeToAll(this);
        }
    }
    
    private void OnGameStarted()
    {
        Debug.Log("OnGameStarted");
        guiHud = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiTycoonHud;

        // Sets all three callbacks first; UpdateCycleUnits below then clears the ones whose unit
        // group is empty.
        guiHud.SetCycleButton(SelectExplore, SelectNextMarker, SelectNextRig);
        SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiTycoon.UnitPanel.SetCloseButton(unitController.DeSelectUnit);

        UpdateGui();

        // Ties HUD refreshes to the throttled change events from BasePlayer.Update.
        this.onBalanceChanged += UpdateGui;
        this.onROIChanged += UpdateGui;

        UpdateCycleUnits();
    }

    private void UpdateTime()
    {
        if (!TimeCalendar.Instance.isTimeSet)
            return;

        TimeSpan timeSpan;
        // Only the master advances the clock by frame time; other clients read the clock that
        // SyncTime sets.
        if (PhotonNetwork.isMasterClient)
        {
            TimeCalendar.Instance.currentGameUtcTime = TimeCalendar.Instance.currentGameUtcTime.AddSeconds(Time.deltaTime);
            timeSpan = TimeCalendar.Instance.currentGameUtcTime - TimeCalendar.Instance.startUtcTime;
            // Seconds is the 0 to 59 component, so moving from 1:59 to 2:00 changes it from 59 to
            // 0 and still triggers.
            if (oldTime != timeSpan.Seconds)
            {	// update every second.. not 50 times a second
                string timeMethond = new Action<long>(SyncTime).Method.Name;
                photonView.RPC(timeMethond, PhotonTargets.Others, TimeCalendar.Instance.currentGameUtcTime.Ticks);
            }
        }
        else
        {
            timeSpan = TimeCalendar.Instance.currentGameUtcTime - TimeCalendar.Instance.startUtcTime;
        }


        MainGame.Instance.currentTime = timeSpan;
        if (guiHud != null && oldTime != timeSpan.Seconds)
            guiHud.UpdateTime(timeSpan);

        oldTime = timeSpan.Seconds;
    }

    private void UpdateGui()
    {
        MainGame mainGame = MainGame.Instance;

        // Skips players that are null or have no container.
        for (int i = 0; i < mainGame.players.Length; i++)
        {
            if (mainGame.players[i] == null)
            {
                continue;
            }
            BasePlayer player = mainGame.players[i];
            PlayerContainer playerConsole = NetworkRoom.Instance.PlayerContainerFromIndex(player.index);

            if (playerConsole == null)
            {
                continue;
            }

            guiHud.SetPlayerOil(playerConsole.isAi ? AiPlayer.GetName(player.index) : playerConsole.photonPlayer.name, player.index, player.Oil, player.ROI, player.color);
        }

        // update own score as well
        PlayerContainer ownPlayerConsole= NetworkRoom.Instance.PlayerContainerFromIndex(this.index);
        guiHud.SetPlayerOil(ownPlayerConsole.isAi ? AiPlayer.GetName(this.index) : ownPlayerConsole.photonPlayer.name, this.index, Oil, ROI, color);

        // oldOwnBalance starts at 0, so the first call with a nonzero balance pushes it to the
        // HUD.
        if (oldOwnBalance != Balance)
        {
            guiHud.UpdateBalance(Balance, this.index);
        }

        oldOwnBalance = Balance;

        if (oldROIBalance != ROI)
        {
            guiHud.UpdateROI(ROI);
        }

        oldROIBalance = ROI;
    }

    private void UpdateCycleUnits()
    {
        List<BaseUnit> list = GetAllOfType(markerTypes);
        // A null callback means no units of that group exist yet.
        Callback markerCallback = list.Count <= 0 ? null : SelectNextMarker;
        List<BaseUnit> list2 = GetAllOfType(rigTypes);
        Callback rigCallback = list2.Count <= 0 ? null : SelectNextRig;
        guiHud.SetCycleButton(SelectExplore, markerCallback, rigCallback);
    }

    public void SelectExplore()
    {
        // Shares rigUnitIndex with SelectNextRig, so using either one moves the other's position
        // too.
        List<BaseUnit> list = GetAllOfType(UnitType.ResearchShip, UnitType.Helicopter, UnitType.OilTanker);
        CycleBetween(list, ++rigUnitIndex);
    }

    public void SelectNextMarker() 
    {
        List<BaseUnit> list = GetAllOfType(markerTypes);
        CycleBetween(list, ++markerUnitIndex);
    }

    public void SelectNextRig()
    {
        List<BaseUnit> list = GetAllOfType(rigTypes);
        CycleBetween(list, ++rigUnitIndex);
    }

    private void CycleBetween(List<BaseUnit> allunits, int unitIndex)
    {
        if (allunits.Count <= 0)
            return;

        Debug.Log("CycleBetween " + allunits.Count);

        BaseUnit bu = null;

        for (int i = 0; i < allunits.Count; i++)
        {
            // Wraps the growing index: with 3 units and index 4, the first try picks slot 1.
            unitIndex = (unitIndex + i) % allunits.Count;
            bu = allunits[unitIndex];
            Debug.Log(bu + " " + unitIndex);
            if (bu != null)
                break;
        }
        
        Debug.Log(" SelectNext:" + bu);

        if (bu == null)
            return;

        ChangeTo(bu);
    }

    private void ChangeTo(BaseUnit baseUnit)
    {
        // Clears the current selection first, then moves the camera target to the chosen unit.
        unitController.DeSelectUnit();
        unitController.SelectUnit(baseUnit);

        TycoonMovementController.Instance.SetTargetPosition( baseUnit.transform.position, false );
    }

    private List<BaseUnit> GetAllOfType(params UnitType[] types)
    {
        List<BaseUnit> allunits = new List<BaseUnit>();
        foreach (UnitType t in types)
        {
            // Collects buildings, then units, for each type in order, and drops inactive objects
            // afterwards.
            AddBaseUnitsTo(allunits, unitController.GetAllBuildings(t));
            AddBaseUnitsTo(allunits, unitController.GetAllUnits(t));
        }

        //  cant remove null..
        Predicate<BaseUnit> match = item => 
        {
            return item.gameObject.activeSelf == false;
        };

        allunits.RemoveAll(match);

        return allunits;
    }

    /// <summary>
    /// Generic so typed unit collections can be added to a BaseUnit list.
    /// </summary>
    private void AddBaseUnitsTo<T>(ICollection<BaseUnit> allunits, IEnumerable<T> addBaseUnits) where T : BaseUnit
    {
        foreach (T u in addBaseUnits)
        {
            allunits.Add(u);
        }
    }
}
