/*
 * Represents a purchasable map license on a Photon-networked object, tracking its state, owner,
 * price and links to its markers, seismic analysis and reservoir. Start renames the object with
 * the localized location and subscribes OnGameStarted to GameStarted. OnGameStarted resets the
 * seismic links and finds the center point where seismic units are placed. The purchase checks
 * gate each transition, and every state change goes through LicenseMap.Instance.ChangeLicenseState
 * before an EventManager event fires.
 */
using UnityEngine;

public class License : Photon.MonoBehaviour
{
    /// <summary>
    /// In the shown code, PurchaseSeismic moves a license to Seismic, SetSeismicAnalysis to
    /// SeismicPlayed and PurchaseDrillrig to Drilling.
    /// </summary>
    public enum State {
        None,
        Unowned,
        Owned,
        Seismic,
        SeismicPlayed,
        Drilling,
        DrillingPlayed,
        Production,
        ProductionPlayed,
        Producing
    }

    public Reservoir.PotentialSize potentialSize;    
    public bool deepWater;
    [SerializeField]
    internal Reservoir.ExpectedSize expectedSize;
    public int price;
    internal int index;

    internal Vector3 centerPosition;
    public State state = State.Unowned;

    internal BasePlayer owner;
    /// <summary>
    /// Opaque black is applied to the edge renderer of deep-water licenses in Start.
    /// </summary>
    private  static readonly Color32 DeepWaterColour = new Color32(0, 0, 0, 255);


    /** cross-referenced objects. */
    internal Building licenseMarker;
    internal Building seismicMarker;
    internal SeismicAnalysis seismicAnalysis;
    internal SeismicLevelData seismicData;
    internal Reservoir _reservoir;
    /// <summary>
    /// reservoirFound reads as null until SetReservoir has run, even if _reservoir is assigned
    /// directly. The flag is never cleared in this class.
    /// </summary>
    private bool reservoirIsSet;
    internal Reservoir reservoirFound {
        get {
            return reservoirIsSet ? _reservoir : null;
        }
    }

    public GameObject centerGameObject;
    internal MeshRenderer colliderRenderer;
    public MeshRenderer edgeRenderer;


    void Start() {
        colliderRenderer = GetComponent<MeshRenderer>();
        if (colliderRenderer == null) {
            Debug.LogWarning("We are missing a MeshRenderer.");
        }

        // The prefix comes from a Local.STR lookup keyed by the location's enum name, so each
        // Start call adds it to the current name.
        name = Local.STR[SingletonMonoBehaviour<RoomSettingsComponent>.Instance.location.ToString()] + " " + name;

        if (deepWater)
        {
            // Reading renderer.material gives this renderer its own material instance, so only
            // this license's edge changes colour.
            edgeRenderer.material.color = DeepWaterColour;
        }

        SingletonInstantiatingMonoBehaviour<EventManager>.Instance.SubscribeTo(EventManager.Event.GameStarted, OnGameStarted);
    }

    void Update()
    {
    }

    void OnDestroy() {
        // The subscription is only removed when an EventManager is reported present.
        if (SingletonMonoBehaviour<EventManager>.Present) {
            SingletonInstantiatingMonoBehaviour<EventManager>.Instance.UnSubscribeToNow(EventManager.Event.GameStarted, OnGameStarted);
        }
    }

    void OnGameStarted() {
        seismicMarker = null;
        seismicAnalysis = null;

        if (centerGameObject == null) {
            // GetComponentsInChildren includes this object's own transform, so the array has at
            // least one entry, and the last one returned is taken as the center.
            Transform[] ts = GetComponentsInChildren<Transform>();
            centerGameObject = ts[ts.Length - 1].gameObject;
        }

        if (centerGameObject != null)
        {
            centerPosition = centerGameObject.transform.position;
        }
        else {
            // When no center object exists, the collider's bounds center is used instead.
            centerPosition = collider.bounds.center;
        }
        Debug.DrawLine(centerPosition, centerPosition + new Vector3(0, 200, 0), Color.green, 100);
    }

    /// <summary>
    /// The checks run in order: enough balance, an Unowned state, a different player from the
    /// owner, and finally no owner at all. An Unowned license that still has an owner is logged and
    /// refused.
    /// </summary>
    public bool CanBePurchasedBy(BasePlayer player)
    {
        if (player.Balance < price)
        {
            return false;
        }

        if (state != State.Unowned)
        {
            return false;
        }

        if (player == owner)
        {
            return false;
        }

        if (this.owner != null)
        {
            Debug.LogWarning(" License is " + state + " and has a owner " + this.owner);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Seismic can only be bought on an Owned license and only by its owner.
    /// </summary>
    public bool CanSeismicBePurchasedBy(BasePlayer player) {
        if (this.state != State.Owned)
        {
            Debug.Log("Invalid license state:" + state);
            return false;
        }

        if (player != this.owner)
        {
            Debug.Log("Wrong player:" + player + " owner:" + owner);
            return false;
        }
        return true;
    }

    /// <summary>
    /// The unit is moved to the license center and stored as the seismic marker. If the unit is not
    /// a Building, the "as" cast stores null.
    /// </summary>
    public void PurchaseSeismic(BaseUnit seismic)
    {
        LicenseMap.Instance.ChangeLicenseState(this, State.Seismic);
        seismic.transform.position = centerPosition;
        this.seismicMarker = seismic as Building;
        SingletonInstantiatingMonoBehaviour<EventManager>.Instance.TriggerEvent(EventManager.Event.SeismicPurchased, null);
    }

    public void PurchaseDrillrig() {
        LicenseMap.Instance.ChangeLicenseState(this, State.Drilling);
        SingletonInstantiatingMonoBehaviour<EventManager>.Instance.TriggerEvent(EventManager.Event.DrillrigPurchased, null);
    }

    public void SetReservoir(Reservoir res)
    {
        Debug.Log(reservoirFound + " SetReservoir to " + res);
        this._reservoir = res;
        reservoirIsSet = true;
    }

    public void SetSeismicAnalysis(BaseUnit baseUnit, SeismicAnalysis seismicAnalysis)
    {
        // The state changes first, then the analysis result becomes the reservoir, and only then
        // does SeismicPlayed fire, so listeners to that event see the reservoir set.
        Debug.Log("SetSeismicAnalysis " + seismicAnalysis + " " + seismicAnalysis.reservoirFound);
        this.seismicAnalysis = seismicAnalysis;
        LicenseMap.Instance.ChangeLicenseState(this, State.SeismicPlayed);
        SetReservoir(seismicAnalysis.reservoirFound);
        SingletonInstantiatingMonoBehaviour<EventManager>.Instance.TriggerEvent(EventManager.Event.SeismicPlayed, null);
    }

    public string GetOwnerString() {
        if (owner == null) {
            return GUIString.AvailableCaps;
        }
        // A Local owner reads as "you" and any other owner type as the opponent.
        return owner.type == BasePlayer.Type.Local ? GUIString.LicenseOwnerYou : GUIString.LicenseOwnerOpponent;
    }

    public string GetPotentialColorString() {
        Color col = Reservoir.PotentialSizeToPrettyColor(potentialSize);
        // Wraps the size label in a "[hex]...[-]" colour tag built from the size's colour.
        return "[" + zendalia.HexConverter.ColorToHex(col) + "]" + Reservoir.PotentialSizeToPrettyString(potentialSize) + "[-]";
    }
}
