/*
 * Tracks how many units of each drilling unit type can be bought, and keeps that stock in step
 * across a Photon room with the master client deciding every purchase and restock. Awake builds
 * one BuyAvailabilityInfo per unit type from the location's columns of the drilling game data. A
 * purchase leaves the requester through TryPurchaseDrillUnit and is decided by the master in
 * TryPurchaseDrillUnitRPC. DrillUnitPurchased then mirrors the result on every client and
 * completes the requester's pending NetworkOperation. Each frame, Update recomputes the cooldown
 * fraction while a type is sold out, and the master restocks one unit once a purchase's cooldown
 * has passed.
 */
using System;
using System.Collections.Generic;
using Google2u;
using UnityEngine;

/// <summary>
/// Stock and cooldown state for one unit type. Setting AvailableAmount or CoolDownPercentage raises
/// the same DrillingAvailableAmountChanged event, so listeners see both kinds of change. Setting
/// LastBuyTime raises nothing and instead arms triggerBuyCooldownFinishedEvent.
/// </summary>
[Serializable]
public class BuyAvailabilityInfo {
    /// <summary>
    /// Seconds that must pass after LastBuyTime before the master restocks; also the span over
    /// which CoolDownPercentage falls from 1 to 0.
    /// </summary>
    public float buyCooldownDurationInSeconds;
    /// <summary>
    /// Once AvailableAmount reaches this value, Update stops both restocking and cooldown tracking
    /// for the type; with the default 0, every type is skipped.
    /// </summary>
    public int maxCap;

    [SerializeField]
    private int _availableAmount;

    public int AvailableAmount {
        get { return this._availableAmount; }
        set {
            // Raises the event on every assignment, whether or not the value changed.
            this._availableAmount = value;
            SingletonInstantiatingMonoBehaviour<EventManager>.Instance.TriggerEvent(EventManager.Event.DrillingAvailableAmountChanged, null);
        }
    }

    [SerializeField]
    private float _lastBuyTime;

    public float LastBuyTime {
        get { return this._lastBuyTime; }
        set {
            // Arms the one-shot restock flag that the master's Update consumes once the cooldown
            // has elapsed.
            this._lastBuyTime = value;
            this.triggerBuyCooldownFinishedEvent = true;
        }
    }

    [SerializeField]
    private float _coolDownPercentage;

    public float CoolDownPercentage {
        get { return this._coolDownPercentage; }
        set {
            this._coolDownPercentage = value;
            SingletonInstantiatingMonoBehaviour<EventManager>.Instance.TriggerEvent(EventManager.Event.DrillingAvailableAmountChanged, null);
        }
    }

    /// <summary>
    /// Set through LastBuyTime and cleared by the master when it sends a restock; being a single
    /// bool, each arming yields at most one restock.
    /// </summary>
    public bool triggerBuyCooldownFinishedEvent;

    private BuyAvailabilityInfo() {
    }

    /// <summary>
    /// Writes the backing fields directly, so construction raises no event and does not arm the
    /// restock flag. LastBuyTime starts at float.MinValue, so Time.time minus it is huge and no
    /// cooldown counts as running.
    /// </summary>
    public BuyAvailabilityInfo(int startAvailableAmount) {
        this._availableAmount = startAvailableAmount;
        this._lastBuyTime = float.MinValue;
    }
}

public class AvailabilityManager : SingletonMonoBehaviour<AvailabilityManager> {
    /// <summary>
    /// Fetched in Awake; carries the purchase and restock RPCs of this component.
    /// </summary>
    private PhotonView photonView;

    /// <summary>
    /// Filled once in Awake with five unit types for the room's location. It stays empty if the
    /// location matches no case, and lookups then return null.
    /// </summary>
    private readonly Dictionary<UpgradeUnitType, BuyAvailabilityInfo> drillBuyAvailabilityInfos = new Dictionary<UpgradeUnitType, BuyAvailabilityInfo>();

    /// <summary>
    /// Pending purchases keyed by NetworkOperation.key, added when a request is sent and removed
    /// when its result arrives. A key present here blocks another request with the same key.
    /// </summary>
    private readonly Dictionary<string /*key*/, NetworkOperation> purchases = new Dictionary<string, NetworkOperation>();

    void Awake() {
        this.photonView = GetComponent<PhotonView>();

        // All stock settings come from the single Game row; the location only selects which
        // columns are read.
        Google2u.DrillingGameDataRow drillingGameDataRow = DrillingGameData.Instance.GetRow(DrillingGameData.rowIds.Game);

        // Each case adds the same five types: Clean types read the "New" columns and Dirty types
        // the "Old" ones. Amount and cap differ per location, while each type's cooldown is shared
        // across locations. Dictionary.Add throws on a repeated key, so this must run only once
        // per component.
        switch (RoomSettingsComponent.Instance.location) {
            case Location.NorthSea: {
                    BuyAvailabilityInfo buyAvailabilityInfoJackupClean = new BuyAvailabilityInfo(drillingGameDataRow._northSeaJackupNewAvailableAmount);
                    buyAvailabilityInfoJackupClean.maxCap = drillingGameDataRow._northSeaJackupNewMaxCap;
                    buyAvailabilityInfoJackupClean.buyCooldownDurationInSeconds = drillingGameDataRow._jackupNewBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.JackupClean, buyAvailabilityInfoJackupClean);

                    BuyAvailabilityInfo buyAvailabilityInfoJackupDirty = new BuyAvailabilityInfo(drillingGameDataRow._northSeaJackupOldAvailableAmount);
                    buyAvailabilityInfoJackupDirty.maxCap = drillingGameDataRow._northSeaJackupOldMaxCap;
                    buyAvailabilityInfoJackupDirty.buyCooldownDurationInSeconds = drillingGameDataRow._jackupOldBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.JackupDirty, buyAvailabilityInfoJackupDirty);

                    BuyAvailabilityInfo buyAvailabilityInfoSemiSubClean = new BuyAvailabilityInfo(drillingGameDataRow._northSeaSemiSubNewAvailableAmount);
                    buyAvailabilityInfoSemiSubClean.maxCap = drillingGameDataRow._northSeaSemiSubNewMaxCap;
                    buyAvailabilityInfoSemiSubClean.buyCooldownDurationInSeconds = drillingGameDataRow._semiSubNewBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.SemiSubClean, buyAvailabilityInfoSemiSubClean);
                    BuyAvailabilityInfo buyAvailabilityInfoSemiSubDirty = new BuyAvailabilityInfo(drillingGameDataRow._northSeaSemiSubOldAvailableAmount);
                    buyAvailabilityInfoSemiSubDirty.maxCap = drillingGameDataRow._northSeaSemiSubOldMaxCap;
                    buyAvailabilityInfoSemiSubDirty.buyCooldownDurationInSeconds = drillingGameDataRow._semiSubOldBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.SemiSubDirty, buyAvailabilityInfoSemiSubDirty);
                    BuyAvailabilityInfo buyAvailabilityInfoSemiDeepDrillShip = new BuyAvailabilityInfo(drillingGameDataRow._northSeaDeepDrillShipAvailableAmount);
                    buyAvailabilityInfoSemiDeepDrillShip.maxCap = drillingGameDataRow._northSeaDeepDrillShipMaxCap;
                    buyAvailabilityInfoSemiDeepDrillShip.buyCooldownDurationInSeconds = drillingGameDataRow._deepDrillShipBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.DeepDrillShip, buyAvailabilityInfoSemiDeepDrillShip);
                }
                break;
            case Location.Qatar: {
                    BuyAvailabilityInfo buyAvailabilityInfoJackupClean = new BuyAvailabilityInfo(drillingGameDataRow._qatarJackupNewAvailableAmount);
                    buyAvailabilityInfoJackupClean.maxCap = drillingGameDataRow._qatarJackupNewMaxCap;
                    buyAvailabilityInfoJackupClean.buyCooldownDurationInSeconds = drillingGameDataRow._jackupNewBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.JackupClean, buyAvailabilityInfoJackupClean);

                    BuyAvailabilityInfo buyAvailabilityInfoJackupDirty = new BuyAvailabilityInfo(drillingGameDataRow._qatarJackupOldAvailableAmount);
                    buyAvailabilityInfoJackupDirty.maxCap = drillingGameDataRow._qatarJackupOldMaxCap;
                    buyAvailabilityInfoJackupDirty.buyCooldownDurationInSeconds = drillingGameDataRow._jackupOldBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.JackupDirty, buyAvailabilityInfoJackupDirty);
                    

                    BuyAvailabilityInfo buyAvailabilityInfoSemiSubClean = new BuyAvailabilityInfo(drillingGameDataRow._qatarSemiSubNewAvailableAmount);
                    buyAvailabilityInfoSemiSubClean.maxCap = drillingGameDataRow._qatarSemiSubNewMaxCap;
                    buyAvailabilityInfoSemiSubClean.buyCooldownDurationInSeconds = drillingGameDataRow._semiSubNewBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.SemiSubClean, buyAvailabilityInfoSemiSubClean);

                    BuyAvailabilityInfo buyAvailabilityInfoSemiSubDirty = new BuyAvailabilityInfo(drillingGameDataRow._qatarSemiSubOldAvailableAmount);
                    buyAvailabilityInfoSemiSubDirty.maxCap = drillingGameDataRow._qatarSemiSubOldMaxCap;
                    buyAvailabilityInfoSemiSubDirty.buyCooldownDurationInSeconds = drillingGameDataRow._semiSubOldBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.SemiSubDirty, buyAvailabilityInfoSemiSubDirty);
                    
                    BuyAvailabilityInfo buyAvailabilityInfoDeepDrillShip = new BuyAvailabilityInfo(drillingGameDataRow._qatarDeepDrillShipAvailableAmount);
                    buyAvailabilityInfoDeepDrillShip.maxCap = drillingGameDataRow._qatarDeepDrillShipMaxCap;
                    buyAvailabilityInfoDeepDrillShip.buyCooldownDurationInSeconds = drillingGameDataRow._deepDrillShipBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.DeepDrillShip, buyAvailabilityInfoDeepDrillShip);
                }
                break;
            case Location.WestAfrica: {
                    BuyAvailabilityInfo buyAvailabilityInfoJackupClean = new BuyAvailabilityInfo(drillingGameDataRow._westAfricaJackupNewAvailableAmount);
                    buyAvailabilityInfoJackupClean.maxCap = drillingGameDataRow._westAfricaJackupNewMaxCap;
                    buyAvailabilityInfoJackupClean.buyCooldownDurationInSeconds = drillingGameDataRow._jackupNewBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.JackupClean, buyAvailabilityInfoJackupClean);

                    BuyAvailabilityInfo buyAvailabilityInfoJackupDirty = new BuyAvailabilityInfo(drillingGameDataRow._westAfricaJackupOldAvailableAmount);
                    buyAvailabilityInfoJackupDirty.maxCap = drillingGameDataRow._westAfricaJackupOldMaxCap;
                    buyAvailabilityInfoJackupDirty.buyCooldownDurationInSeconds = drillingGameDataRow._jackupOldBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.JackupDirty, buyAvailabilityInfoJackupDirty);

                    BuyAvailabilityInfo buyAvailabilityInfoSemiSubClean = new BuyAvailabilityInfo(drillingGameDataRow._westAfricaSemiSubNewAvailableAmount);
                    buyAvailabilityInfoSemiSubClean.maxCap = drillingGameDataRow._westAfricaSemiSubNewMaxCap;
                    buyAvailabilityInfoSemiSubClean.buyCooldownDurationInSeconds = drillingGameDataRow._semiSubNewBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.SemiSubClean, buyAvailabilityInfoSemiSubClean);

                    BuyAvailabilityInfo buyAvailabilityInfoSemiSubDirty = new BuyAvailabilityInfo(drillingGameDataRow._westAfricaSemiSubOldAvailableAmount);
                    buyAvailabilityInfoSemiSubDirty.maxCap = drillingGameDataRow._westAfricaSemiSubOldMaxCap;
                    buyAvailabilityInfoSemiSubDirty.buyCooldownDurationInSeconds = drillingGameDataRow._semiSubOldBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.SemiSubDirty, buyAvailabilityInfoSemiSubDirty);

                    BuyAvailabilityInfo buyAvailabilityInfoDeepDrillShip = new BuyAvailabilityInfo(drillingGameDataRow._westAfricaDeepDrillShipAvailableAmount);
                    buyAvailabilityInfoDeepDrillShip.maxCap = drillingGameDataRow._westAfricaDeepDrillShipMaxCap;
                    buyAvailabilityInfoDeepDrillShip.buyCooldownDurationInSeconds = drillingGameDataRow._deepDrillShipBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.DeepDrillShip, buyAvailabilityInfoDeepDrillShip);
                }
                break;
            case Location.GulfOfMexico: {
                    BuyAvailabilityInfo buyAvailabilityInfoJackupClean = new BuyAvailabilityInfo(drillingGameDataRow._gulfOfMexicoJackupNewAvailableAmount);
                    buyAvailabilityInfoJackupClean.maxCap = drillingGameDataRow._gulfOfMexicoJackupNewMaxCap;
                    buyAvailabilityInfoJackupClean.buyCooldownDurationInSeconds = drillingGameDataRow._jackupNewBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.JackupClean, buyAvailabilityInfoJackupClean);

                    BuyAvailabilityInfo buyAvailabilityInfoJackupDirty = new BuyAvailabilityInfo(drillingGameDataRow._gulfOfMexicoJackupOldAvailableAmount);
                    buyAvailabilityInfoJackupDirty.maxCap = drillingGameDataRow._gulfOfMexicoJackupOldMaxCap;
                    buyAvailabilityInfoJackupDirty.buyCooldownDurationInSeconds = drillingGameDataRow._jackupOldBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.JackupDirty, buyAvailabilityInfoJackupDirty);

                    BuyAvailabilityInfo buyAvailabilityInfoSemiSubClean = new BuyAvailabilityInfo(drillingGameDataRow._gulfOfMexicoSemiSubNewAvailableAmount);
                    buyAvailabilityInfoSemiSubClean.maxCap = drillingGameDataRow._gulfOfMexicoSemiSubNewMaxCap;
                    buyAvailabilityInfoSemiSubClean.buyCooldownDurationInSeconds = drillingGameDataRow._semiSubNewBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.SemiSubClean, buyAvailabilityInfoSemiSubClean);

                    BuyAvailabilityInfo buyAvailabilityInfoSemiSubDirty = new BuyAvailabilityInfo(drillingGameDataRow._gulfOfMexicoSemiSubOldAvailableAmount);
                    buyAvailabilityInfoSemiSubDirty.maxCap = drillingGameDataRow._gulfOfMexicoSemiSubOldMaxCap;
                    buyAvailabilityInfoSemiSubDirty.buyCooldownDurationInSeconds = drillingGameDataRow._semiSubOldBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.SemiSubDirty, buyAvailabilityInfoSemiSubDirty);

                    BuyAvailabilityInfo buyAvailabilityInfoDeepDrillShip = new BuyAvailabilityInfo(drillingGameDataRow._gulfOfMexicoDeepDrillShipAvailableAmount);
                    buyAvailabilityInfoDeepDrillShip.maxCap = drillingGameDataRow._gulfOfMexicoDeepDrillShipMaxCap;
                    buyAvailabilityInfoDeepDrillShip.buyCooldownDurationInSeconds = drillingGameDataRow._deepDrillShipBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.DeepDrillShip, buyAvailabilityInfoDeepDrillShip);
                }
                break;
            case Location.FifthLocation: {
                    BuyAvailabilityInfo buyAvailabilityInfoJackupClean = new BuyAvailabilityInfo(drillingGameDataRow._fifthLocationJackupNewAvailableAmount);
                    buyAvailabilityInfoJackupClean.maxCap = drillingGameDataRow._fifthLocationJackupNewMaxCap;
                    buyAvailabilityInfoJackupClean.buyCooldownDurationInSeconds = drillingGameDataRow._jackupNewBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.JackupClean, buyAvailabilityInfoJackupClean);

                    BuyAvailabilityInfo buyAvailabilityInfoJackupDirty = new BuyAvailabilityInfo(drillingGameDataRow._fifthLocationJackupOldAvailableAmount);
                    buyAvailabilityInfoJackupDirty.maxCap = drillingGameDataRow._fifthLocationJackupOldMaxCap;
                    buyAvailabilityInfoJackupDirty.buyCooldownDurationInSeconds = drillingGameDataRow._jackupOldBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.JackupDirty, buyAvailabilityInfoJackupDirty);

                    BuyAvailabilityInfo buyAvailabilityInfoSemiSubClean = new BuyAvailabilityInfo(drillingGameDataRow._fifthLocationSemiSubNewAvailableAmount);
                    buyAvailabilityInfoSemiSubClean.maxCap = drillingGameDataRow._fifthLocationSemiSubNewMaxCap;
                    buyAvailabilityInfoSemiSubClean.buyCooldownDurationInSeconds = drillingGameDataRow._semiSubNewBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.SemiSubClean, buyAvailabilityInfoSemiSubClean);
                    BuyAvailabilityInfo buyAvailabilityInfoSemiSubDirty = new BuyAvailabilityInfo(drillingGameDataRow._fifthLocationSemiSubOldAvailableAmount);
                    buyAvailabilityInfoSemiSubDirty.maxCap = drillingGameDataRow._fifthLocationSemiSubOldMaxCap;
                    buyAvailabilityInfoSemiSubDirty.buyCooldownDurationInSeconds = drillingGameDataRow._semiSubOldBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.SemiSubDirty, buyAvailabilityInfoSemiSubDirty);
                    BuyAvailabilityInfo buyAvailabilityInfoDeepDrillShip = new BuyAvailabilityInfo(drillingGameDataRow._fifthLocationDeepDrillShipAvailableAmount);
                    buyAvailabilityInfoDeepDrillShip.maxCap = drillingGameDataRow._fifthLocationDeepDrillShipMaxCap;
                    buyAvailabilityInfoDeepDrillShip.buyCooldownDurationInSeconds = drillingGameDataRow._deepDrillShipBuyCooldownTime;
                    this.drillBuyAvailabilityInfos.Add(UpgradeUnitType.DeepDrillShip, buyAvailabilityInfoDeepDrillShip);
                }
                break;
        }
    }

    void Update() {
        // Every client runs this loop so each tracks its own cooldown display, but only the master
        // acts on the restock branch at the end.
        foreach (KeyValuePair<UpgradeUnitType, BuyAvailabilityInfo> buyAvailabilityInfo in this.drillBuyAvailabilityInfos) {
            // Types at or above their cap get neither cooldown updates nor restocks, so their
            // CoolDownPercentage keeps its last value.
            if (buyAvailabilityInfo.Value.AvailableAmount >= buyAvailabilityInfo.Value.maxCap) {
                continue;
            }

            // The cooldown fraction is tracked only while the type is sold out; with stock
            // available it is forced to 0.
            if (buyAvailabilityInfo.Value.AvailableAmount == 0) {
                float availableCoolDownPercentage = buyAvailabilityInfo.Value.CoolDownPercentage;
                // InverseLerp(duration, 0, elapsed) equals 1 - elapsed/duration, clamped to 0..1.
                // With a 10 s cooldown and 4 s elapsed it gives (4 - 10)/(0 - 10) = 0.6, and it
                // reaches 0 at 10 s. A zero duration gives 0 at once.
                float newAvailableCoolDownPercentage = Mathf.Clamp01(Mathf.InverseLerp(buyAvailabilityInfo.Value.buyCooldownDurationInSeconds, 0, Time.time - buyAvailabilityInfo.Value.LastBuyTime));
                // Writes only on a real change, because the setter raises an event on every
                // assignment.
                if (!Mathf.Approximately(availableCoolDownPercentage, newAvailableCoolDownPercentage)) {
                    buyAvailabilityInfo.Value.CoolDownPercentage = newAvailableCoolDownPercentage;
                }
            }
            else {
                if (!Mathf.Approximately(buyAvailabilityInfo.Value.CoolDownPercentage, 0f)) {
                    buyAvailabilityInfo.Value.CoolDownPercentage = 0f;
                }
            }

            // Master-only restock, which fires once more than buyCooldownDurationInSeconds have
            // passed since the last purchase. The flag is cleared before sending so later frames
            // do not send again. Purchases made while the flag is already armed only push
            // LastBuyTime later, so one firing adds exactly one unit.
            if (PhotonNetwork.isMasterClient && buyAvailabilityInfo.Value.triggerBuyCooldownFinishedEvent && Time.time - buyAvailabilityInfo.Value.LastBuyTime > buyAvailabilityInfo.Value.buyCooldownDurationInSeconds) {
                buyAvailabilityInfo.Value.triggerBuyCooldownFinishedEvent = false;
                // AllViaServer routes the new amount through the server to every client, master
                // included, so all of them apply the same value from the same message.
                photonView.RPC("UpdateDrillBuyAvailableAmount", PhotonTargets.AllViaServer,
                               (int) buyAvailabilityInfo.Key, buyAvailabilityInfo.Value.AvailableAmount + 1);
            }
        }
    }

    /// <summary>
    /// Returns null for a type that Awake did not add.
    /// </summary>
    public BuyAvailabilityInfo DrillBuyAvailabilityInfo(UpgradeUnitType upgradeUnitType) {
        BuyAvailabilityInfo buyAvailabilityInfo;
        this.drillBuyAvailabilityInfos.TryGetValue(upgradeUnitType, out buyAvailabilityInfo);
        return buyAvailabilityInfo;
    }

    /// <summary>
    /// Entry point on the requesting client. The NetworkOperation is stored under its key before
    /// the RPC goes out, and it completes when DrillUnitPurchased answers. A second call while that
    /// key is still pending is dropped with a log, and its operation never completes.
    /// </summary>
    public void TryPurchaseDrillUnit(int uid, UpgradeUnitType upgradeUnitType, NetworkOperation networkOperation) {
        if (this.purchases.ContainsKey(networkOperation.key)) {
            Debug.Log("Allready trying to purchase " + networkOperation.key + " relax!");
            return;
        }

        // Takes the RPC name from the method delegate, so a rename of TryPurchaseDrillUnitRPC
        // keeps this call in step.
        string nameOfMethodBeingCalled = ((Action<int, int>) TryPurchaseDrillUnitRPC).Method.Name;
        object[] parameters = new object[] {
            uid, 
            (int) upgradeUnitType
        };

        this.purchases.Add(networkOperation.key, networkOperation);
        
        // Sent to all clients, but only the master's copy acts on it.
        photonView.RPC(nameOfMethodBeingCalled, PhotonTargets.All, parameters);
    }

    [RPC]
    void TryPurchaseDrillUnitRPC(int uid, int upgradeUnitType) {
        // Only the master decides, so two requests for the last unit cannot both succeed: the
        // first decrements to 0 and the second then sees 0.
        if (!PhotonNetwork.isMasterClient) {
            return;
        }

        UpgradeUnitType upgradeUnitTypeEnum = (UpgradeUnitType) upgradeUnitType;
        BuyAvailabilityInfo buyAvailabilityInfo = DrillBuyAvailabilityInfo(upgradeUnitTypeEnum);
        // Success needs at least one unit in stock; on failure, nothing is changed.
        bool purchaseSuccess = buyAvailabilityInfo.AvailableAmount > 0;
        if (purchaseSuccess) {
            buyAvailabilityInfo.AvailableAmount--;
            // Stamping the time both starts the cooldown and arms the restock flag.
            buyAvailabilityInfo.LastBuyTime = Time.time;
        }

        // Sent on failure too, so the requester's pending operation always gets an answer. On
        // failure buyTime carries the previous purchase time, which receivers ignore because they
        // copy it only on success.
        photonView.RPC("DrillUnitPurchased", PhotonTargets.All, uid, upgradeUnitType, buyAvailabilityInfo.LastBuyTime, purchaseSuccess);
    }

    [RPC]
    void DrillUnitPurchased(int uid, int upgradeUnitType, float buyTime, bool purchaseSuccess) {
        UpgradeUnitType upgradeUnitTypeEnum = (UpgradeUnitType) upgradeUnitType;
        BuyAvailabilityInfo buyAvailabilityInfo = DrillBuyAvailabilityInfo(upgradeUnitTypeEnum);
        BasePlayer basePlayer = BasePlayer.FindPlayerFromUid(uid);
        // The master already applied the change in TryPurchaseDrillUnitRPC, so only the other
        // clients mirror it here, taking the master's timestamp as their LastBuyTime.
        if (purchaseSuccess && !PhotonNetwork.isMasterClient) {
            buyAvailabilityInfo.AvailableAmount--;
            buyAvailabilityInfo.LastBuyTime = buyTime;
        }

        int localPlayerUid = basePlayer.uid;
        if (uid == localPlayerUid) {
            // Must produce the same key as the NetworkOperation passed to TryPurchaseDrillUnit;
            // otherwise the pending entry is never completed and that key stays blocked.
            string key = NetworkOperation.GetKey<SeismicAnalysis>(basePlayer.uid, upgradeUnitTypeEnum);
            // Only the client that sent the request holds this key, so other clients skip
            // completion.
            if (this.purchases.ContainsKey(key)) {
                NetworkOperation networkOperation = this.purchases[key];
                networkOperation.OnComplete(purchaseSuccess);
                // Removing the entry allows a new purchase with the same key.
                this.purchases.Remove(key);
            }
        }
    }

    [RPC]
    void UpdateDrillBuyAvailableAmount(int upgradeUnitType, int newAvailableAmount) {
        UpgradeUnitType upgradeUnitTypeEnum = (UpgradeUnitType) upgradeUnitType;
        // Applies the master's restocked amount, and the setter raises the change event. The
        // indexer throws for a type that Awake did not set up.
        this.drillBuyAvailabilityInfos[upgradeUnitTypeEnum].AvailableAmount = newAvailableAmount;
        Debug.Log("UpdateDrillBuyAvailableAmount: upgradeUnitType=" + upgradeUnitTypeEnum + ", newAvailableAmount=" + newAvailableAmount);
    }

    [RPC]
    void UpdateCooldownPercentage(int upgradeUnitType, float cooldownPercentage) {
        UpgradeUnitType upgradeUnitTypeEnum = (UpgradeUnitType) upgradeUnitType;
        // Applies a cooldown fraction received by RPC and raises the same change event. Update may
        // overwrite it on a later frame with this client's own computed value.
        this.drillBuyAvailabilityInfos[upgradeUnitTypeEnum].CoolDownPercentage = cooldownPercentage;
        Debug.Log("UpdateCooldownPercentage: upgradeUnitType=" + upgradeUnitTypeEnum + ", cooldownPercentage=" + cooldownPercentage);
    }
}
