/*
 * Networked game unit built on Photon. CreateBaseUnit instantiates a prefab with instantiation
 * data {owner uid, Photon player id}, and Awake reads those two values back, finds the owning
 * BasePlayer and parents the unit under it. Each Update re-resolves which License covers the unit
 * and fires the zone and zone-owner callbacks when either changes. It then counts down the head of
 * buildQue; a finished BuildTask removes its construction model, and CreateUnit spawns the new
 * unit. The lock and shutdown flags are mirrored into the unit logo GUI once SetUnitLogoGui has
 * supplied one. Hiding runs through buffered RPCs so every client applies it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding.RVO;
using System;

public class BaseUnit : Photon.MonoBehaviour {
	public int ownerUid;		// The uid given by the server
	public int photonPlayerId;	// PhotonPlayer.ID
	public UnitType type;
	public UpgradeUnitType specificType;
	public float buildTime = 1.5f;
	public int buildPrice = 15000;

	public BaseAction[] actions;
	public BasePlayer owner;
	/// <summary>
	/// Set by the Owner setter: true only when the owner is a LocalPlayer or a subclass of it, and
	/// false when the owner is null.
	/// </summary>
	public bool isLocalControlled;

	[SerializeField]
	internal float selectionRingSize = 0f;

	private bool _lockedDown = false;
	private bool _shutDown = false;
	private bool _movementLocked = false;

	public GameObject underConstructionObject;

	/// <summary>
	/// The lockedDown and shutDown setters both write this alarm's enabled flag, so whichever of
	/// the two was set last decides whether it sounds.
	/// </summary>
	[SerializeField]
	private ShutLockDownAlarm alarmSound;

	/// <summary>
	/// Starts at 1. Writes through SafetyMaintenanceValue raise onSafetyMaintenanceChanged; direct
	/// writes to this field do not.
	/// </summary>
	[SerializeField]
	private float safetyMaintenanceValue = 1f;
	public event Action onSafetyMaintenanceChanged;

	/// <summary>
	/// Set in Start and refreshed at the end of each base Update, so a move made later in the same
	/// frame shows up only on the next Update.
	/// </summary>
	internal Vector2 pos2D; // (x,z) components of transform.position

	#region LAYOUT SCORE STUFF
		public bool lockedDown
		{
			get { return _lockedDown;}
			// The GUI is told before the field changes, and it is skipped while unitLogoGui is
			// still null, which it is until SetUnitLogoGui runs.
			set {
				if ( unitLogoGui != null )
					unitLogoGui.Lock(value);
				
				_lockedDown = value;

				if( alarmSound != null )
					alarmSound.enabled = value;
			}
		}
	
		public bool shutDown
		{
			get { return _shutDown;}	
			set { 
				if ( unitLogoGui != null )
					unitLogoGui.Shutdown(value);
				
				_shutDown = value;
				
				if( alarmSound != null )
					alarmSound.enabled = value;
			}
		}
		
		public bool movementLocked
		{
			get {return _movementLocked; }
			set {
					if (unitLogoGui != null )
					unitLogoGui.LockMovement(value);
				_movementLocked = value;
			}
		}
		

	#endregion

	public GameObject spawnPoint;
	internal Vector3 rallyPoint;
	internal License licenseZone;
	internal BasePlayer licenseOwner;
	public License LicenseZone
	{
		// Resolves lazily: with no cached zone it queries the license map, which can fire the zone
		// and owner callbacks from inside this getter; it still returns null when no license
		// covers the unit.
		get
		{
			if( licenseZone == null )
				TryUpdateLicenseZone();
			return licenseZone;
		}
		set { 
			licenseZone = value;
		}
	}

	#region Unit owner

	public BasePlayer Owner
	{
		get{ return owner;}
		set {
			owner = value;
			isLocalControlled = owner as LocalPlayer != null;
		}
	}

	#endregion

	public float SafetyMaintenanceValue
	{
		get { return safetyMaintenanceValue; }
		set {
			safetyMaintenanceValue = value;
			if( onSafetyMaintenanceChanged != null )
				onSafetyMaintenanceChanged();
		}
	}
	
	public BaseUnit[] buildableUnits;
	/// <summary>
	/// First in, first out. Update counts down only the head task, so tasks run one after another:
	/// two 1.5 s tasks queued together finish at about 1.5 s and 3 s.
	/// </summary>
	public Queue<BuildTask> buildQue;
	public delegate void OnSelectedDelegate();
	public delegate void OnDeSelectedDelegate();
	public delegate void OnTapDelegate(Vector3 point);
	public delegate void OnRightMouseClickUnitDelegate(BaseUnit clickedUnit);
	public delegate void OnLeftMouseClickDelegate();
	public delegate void OnCreatedUnitDelegate(BaseUnit newUnit);
	public delegate void OnGetNewLicenseZoneDelegate(License li);
	public delegate void OnGetNewLicenseOwnerDelegate(BasePlayer player);

	public OnSelectedDelegate onSelected;
	public OnDeSelectedDelegate onDeSelected;
	public OnTapDelegate onTap;
	public OnRightMouseClickUnitDelegate onTapUnit;
	public OnLeftMouseClickDelegate onLeftClick;
	public OnCreatedUnitDelegate onCreatedUnit;
	internal OnGetNewLicenseZoneDelegate onGetNewLicenseZone;
	internal OnGetNewLicenseOwnerDelegate onGetNewLicenseOwner;

	private Renderer[] rendere;
	private Collider[] colliders;
	private IGuiTycoonHud guiHud;
	internal IGuiBaseUnitLogo unitLogoGui;

	//called when we create the ship
	public static BaseUnit CreateBaseUnit(string networkPath, int uid, int photonPlayerId, Vector3 position, Quaternion rotation)
	{
		// The data order {uid, photonPlayerId} must match the reads in Awake. GetComponent yields
		// null if the prefab has no BaseUnit, which CreateUnit checks.
		var go = PhotonNetwork.Instantiate(networkPath, position, rotation, 0, new object[]{uid, photonPlayerId});
		return go.GetComponent<BaseUnit>();
	}

	protected virtual void Awake()
	{
		var pv = GetComponent<PhotonView>();
		// These casts assume the object was created through CreateBaseUnit, or with the same two
		// ints; any other instantiation data fails here.
		ownerUid = (int)pv.instantiationData[0];
		photonPlayerId = (int)pv.instantiationData[1];
		buildQue = new Queue<BuildTask>();
		rendere = GetComponentsInChildren<Renderer>();
		colliders = GetComponentsInChildren<Collider>();

		Owner = BasePlayer.FindPlayerFromUid(ownerUid);

		transform.parent = owner.transform;
		transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

		// For example, owner index 2, name "Tanker" and uid 7 give "2 : Tanker 7".
		gameObject.name = Owner.index + " : " + gameObject.name +" "+ ownerUid;

		unitLogoGui = null;
	}

	protected virtual void Start()
	{
		pos2D = new Vector2(transform.position.x, transform.position.z);
		
		if(audio != null)
		{
			// Volume is copied from the sound controller here and again in every Update, so
			// changes to the effects volume reach this source.
			audio.volume = SingletonInstantiatingMonoBehaviour<SoundController>.Instance.VolumeFx;
			SingletonInstantiatingMonoBehaviour<SoundController>.Instance.AddUnitInScene(audio);
		}

		if( owner == null )
			Owner = BasePlayer.FindPlayerFromChild(this.transform);
		
		SingletonInstantiatingMonoBehaviour<EventManager>.Instance.SubscribeTo(EventManager.Event.GameStarted, OnGameStarted);

		TryUpdateLicenseZone();

		// Buildings other than the main base snap to the centre of the license they stand in; the
		// main base is placed by Building.Start after this returns.
		if (licenseZone != null && IsBuilding() && type != UnitType.MainBase)
		{
			transform.position = licenseZone.centerPosition;
		}

		//local unitlogo for local player
		if( isLocalControlled &&  type != UnitType.MainBase )
			SetUnitLogoButton();
	}

	protected virtual void Update()
	{
		if(audio != null)
		{
			audio.volume = SingletonInstantiatingMonoBehaviour<SoundController>.Instance.VolumeFx;
		}
		TryUpdateLicenseZone();

		if (buildQue.Count > 0)
		{
			var t = buildQue.Peek();
			t.timeLeft -= Time.deltaTime;

			if (t.timeLeft <= 0f)
			{
				// Dequeue returns the same task that Peek gave. Its construction model is removed
				// before the finished unit is spawned, and because timeLeft falls by scaled
				// Time.deltaTime, a zero time scale pauses building.
				t = buildQue.Dequeue();
				t.Complete();

				CreateUnit(t);
			}
		}

		pos2D.x = transform.position.x;
		pos2D.y = transform.position.z;
	}

	#region Destroy

	/// <summary>
	/// Unregisters from the unit controller and, for a local owner, from the HUD before destroying.
	/// The inner Destroy call takes an argument, so it resolves to Unity's Object.Destroy rather
	/// than back to this method.
	/// </summary>
	public void Destroy()
	{
		owner.unitController.Remove(this);
		if( this.owner.type == BasePlayer.Type.Local)
		{
			guiHud = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiTycoonHud;
			guiHud.RemoveUnit(this);
		}
		Destroy(this.gameObject);
	}


	void OnDestroy()
	{
		if(SingletonInstantiatingMonoBehaviour<EventManager>.Present)
		{
			SingletonInstantiatingMonoBehaviour<EventManager>.Instance.UnSubscribeToNow(EventManager.Event.GameStarted, OnGameStarted);
		}
	}

	#endregion

	
	//Subscribed event function for GameStarted on EventManager.cs
	private void OnGameStarted()
	{
	}

	private void SetUnitLogoButton()
	{
		
		if ( owner.type == BasePlayer.Type.Local )
		{
			guiHud = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiTycoonHud;	
			
			IGuiBaseUnitLogo unitLogo = guiHud.AddUnitLogo(this);
			//The local player can select all units. And see their check lists. If they don't have the corresponding unit.
			//tough luck.

			if( isLocalControlled )
			{
				// The logo button toggles selection: pressing it while this unit is selected
				// deselects it, otherwise it selects this unit.
				unitLogo.SetLogoButton(() =>
				                       {
											//select of double click
											if(this == owner.unitController.selectedUnit)	
												owner.unitController.DeSelectUnit();
											else
												owner.unitController.SelectUnit(this);
											
										});
			}
			

		}
	}
	
	internal void HideUnit()
	{
		// The RPC name is taken from the method itself, so it follows a rename; AllBuffered also
		// replays the call to clients that join later.
		string hideRPC = ((Action)HideUnitRPC).Method.Name;
		photonView.RPC(hideRPC, PhotonTargets.AllBuffered);
	}

	internal void HideUnitMesh ()
	{
		string hideMesh = ((Action)HideUnitMeshRPC).Method.Name;
		photonView.RPC(hideMesh, PhotonTargets.AllBuffered);
	}
	
	private void ValidatePosition()
	{
	}

	/// <summary>
	/// Runs every Update, and TransformPoint(Vector3.zero) is the unit's world position. A zone
	/// change fires onGetNewLicenseZone even when the new zone is null. The owner is compared only
	/// while a zone exists, so licenseOwner keeps its last value outside any license.
	/// </summary>
	private void TryUpdateLicenseZone()
	{
		ValidatePosition();
		Vector3 pos = transform.TransformPoint(Vector3.zero);
		License newLicense = LicenseMap.Instance.GetLicenseAt(pos);
		if( newLicense != licenseZone)
		{
			licenseZone = newLicense;
			
			if( onGetNewLicenseZone != null )
				onGetNewLicenseZone(licenseZone);
		}

		//check license owner
		if( licenseZone != null )
		{
			BasePlayer newOwner = licenseZone.owner;
			if( newOwner != licenseOwner )
			{
				licenseOwner = newOwner;
				
				if( onGetNewLicenseOwner != null )
					onGetNewLicenseOwner(licenseOwner);
			}
		}

	}

	/// <summary>
	/// Called by other units
	/// </summary>
	/// <param name="u">U.</param>
	/// <param name="callback">Callback.</param>
	public void BuildUnit(BaseUnit u, OnCreatedUnitDelegate callback, OnConstructionUnitDelegate constructionCallback = null)
	{
		if (u == null)
		{
			Debug.LogWarning ("BuildUnit unit can not be null, you idjit");
			return;
		}
		// This only logs. Whether anything is queued is decided by owner.Purchase below, and
		// nothing is queued when it returns false.
		if (owner.Balance - u.buildPrice < 0)
		{
			Debug.LogWarning ("Not enough money.");
		}
		if(!owner.Purchase(u.buildPrice))
			return;
	
		var sp = (spawnPoint != null) ? spawnPoint.transform.position : transform.position;
		// The task's construction model is instantiated here, at enqueue time, even if other tasks
		// are still ahead of it in the queue.
		var t = new BuildTask(owner, u, sp, transform.position, callback, constructionCallback);
		buildQue.Enqueue(t);
	}

	public bool IsUnit()
	{
		return null != this as Unit;
	}
	
	public bool IsBuilding()
	{
		return null != this as Building;
	}

	
	/// <summary>
	/// One pending build: the prefab to spawn, where to spawn it and with what yaw, and the
	/// networked placeholder shown until Complete removes it.
	/// </summary>
	public class BuildTask
	{
		internal float startTime;
		internal float endTime;
		internal float timeLeft;
		internal BaseUnit BuildingBaseUnit;
		internal Vector3 spawnPoint;
		internal OnCreatedUnitDelegate callback;
		internal Quaternion rotation;
		
		private GameObject constructionModel;
		
		public BuildTask(BasePlayer owner, BaseUnit buildingPrefab, Vector3 spawnPoint, Vector3 parentPosition,
		                 OnCreatedUnitDelegate cb, OnConstructionUnitDelegate constructionCallbackPos)
		{
			this.BuildingBaseUnit = buildingPrefab;
			this.spawnPoint = spawnPoint;
			startTime = Time.realtimeSinceStartup;
			endTime = startTime + buildingPrefab.buildTime;
			timeLeft = buildingPrefab.buildTime;
			callback = cb;
			
			// Random yaw between -45 and 45 degrees; r = 30 gives Quaternion.Euler(0, 30, 0).
			float r = UnityEngine.Random.Range(-45f, 45f);
			Vector3 rot = Vector3.zero;
			rot.y += r;
			rotation = Quaternion.Euler(rot);
			
			if(buildingPrefab.underConstructionObject != null)
			{
				var path = "Network/UnitsUnderConstruction/" + buildingPrefab.underConstructionObject.name;
				// BaseUnitConstruction.Start reads these back in this order, as the owner uid and
				// a float build time.
				object[] bData = new object[] { owner.uid, buildingPrefab.buildTime};
				// The position callback is invoked once, here; without it the placeholder appears
				// at the builder's position.
				if (constructionCallbackPos != null)
				{
					constructionModel = PhotonNetwork.Instantiate(path, constructionCallbackPos(), Quaternion.identity, 0, bData);
				}
				else
				{
					constructionModel = PhotonNetwork.Instantiate(path, parentPosition, Quaternion.identity, 0, bData);
				}
			}
		}
		
		public void Complete()
		{
			if(constructionModel != null)
			{
				PhotonNetwork.Destroy(constructionModel);
			}
		}
	}
	
	public delegate Vector3 OnConstructionUnitDelegate();
	
	private void CreateUnit(BuildTask buildTask)
	{
		var networkPath = buildTask.BuildingBaseUnit.GetNetWorkPath();
		// A license marker spawns at the centre of the last purchased license and clears that
		// field, so the next marker does not reuse it.
		if(LicenseMap.Instance.lastPurchasedLicense != null && buildTask.BuildingBaseUnit.type == UnitType.LicenseMarker)
		{
			buildTask.spawnPoint = LicenseMap.Instance.lastPurchasedLicense.centerPosition;
			LicenseMap.Instance.lastPurchasedLicense = null;
		}
		// Passes the builder's owner uid and Photon id, which the new unit's Awake reads to find
		// its owner; the new unit is then put under the builder's parent.
		var unit = CreateBaseUnit(networkPath, ownerUid, this.Owner.photonId, buildTask.spawnPoint, buildTask.rotation);
		if (unit == null)
		{
			Debug.LogWarning ("Instantiated a Unit prefab but could not get the BaseUnit component.");
			return;
		}
		unit.transform.parent = this.transform.parent;
		
		owner.unitController.Add(unit);
		
		// Listeners on the builder hear about the new unit first, then the caller's per-task
		// callback runs.
		if (onCreatedUnit != null)
		{
			onCreatedUnit(unit);
		}
		
		if (buildTask.callback != null)
		{
			buildTask.callback(unit);
		}
	}
	
	private void StopCreatingUnit()
	{
	}
	
	protected void UpdateVisibility()
	{

	}

	//Local physics (dis)enabler, synced with the inividual player start
	public void UpdateVisibility(bool state, bool colliderState)
	{
		// Works on the renderers and colliders cached in Awake, so children added later are not
		// affected. Renderers follow state and colliders follow colliderState, independently.
		foreach (Renderer r in rendere)
		{
			r.enabled = state;			
		}
			
		if (colliders != null)
		{
			foreach(Collider c in colliders)
			{
				c.enabled = colliderState;
			}
		}
	}
	//local physics disabler synced with the inividual player end 

	public string GetUnitIconName()
	{
		// Maps specificType to an icon name. License markers choose the deep-water variant from
		// the current zone, and unknown types fall back to the license-marker icon with a warning.
		switch (specificType)
		{ 
			case UpgradeUnitType.ResearchShip: return "icon_seismic_ship";
			case UpgradeUnitType.Helicopter: return "icon_helicopter";
			case UpgradeUnitType.LicenseMarker: return licenseZone.deepWater ? "icon_license_marker_deep" : "icon_license_marker";
			case UpgradeUnitType.SeismicMarker: return "icon_license_marker";
			case UpgradeUnitType.JackupClean: return "icon_jackup";
			case UpgradeUnitType.JackupDirty: Debug.LogError("You dirty programmer, why are you using this!?"); return "icon_jackup_used";
			case UpgradeUnitType.SemiSubClean: return "icon_semisub";
			case UpgradeUnitType.SemiSubDirty: Debug.LogError("You dirty programmer, why are you using this!?"); return "icon_semisub_used";
			case UpgradeUnitType.ProductionRigClean: return "icon_production_platform";
			case UpgradeUnitType.ProductionRigDirty: return "icon_production_platform_used";
			case UpgradeUnitType.DeepDrillShip: return "icon_deep_drill";
			case UpgradeUnitType.Tanker: return "icon_oiltanker";
			default:
				Debug.LogWarning("GetUnitIconName Unknown specificType:" + specificType);
				return "icon_license_marker";
		}
	}

	public override string ToString ()
	{
		return string.Format("{0}.", this.name);
	}

	
	/// <summary>
	/// Switches on type first; oil rigs and production rigs are refined by specificType. Any
	/// unmatched combination logs a warning and falls through to the final GUIString fallback.
	/// </summary>
	public string GetPrettyName()
	{
		switch (type)
		{ 
			case UnitType.ResearchShip: return GUIString.ResearchShip;
			case UnitType.Helicopter: 	return GUIString.Helicopter;
			case UnitType.LicenseMarker: return GUIString.LicenseMarker;
			case UnitType.SeismicMarker: return GUIString.SeismicMarker;
			case UnitType.DeepDrillShip: return GUIString.DeepDrillShip;
			case UnitType.OilTanker: return GUIString.OilTanker;
			case UnitType.OilRig:
			{
				switch (specificType)
				{
					case UpgradeUnitType.JackupClean: return GUIString.JackupNew;
					case UpgradeUnitType.SemiSubClean: return GUIString.SemisubNew;
					default:
						Debug.LogWarning("GetPrettyName Unknown UnitType:" + type + " and " + specificType);
						break;
				}
				break;
			}
			case UnitType.ProductionRig:
			{
				switch (specificType)
				{
					case UpgradeUnitType.ProductionRigClean: return GUIString.ProductionPlatformNew;
					case UpgradeUnitType.ProductionRigDirty: return GUIString.ProductionPlatformUsed;
					default:
						Debug.LogWarning("GetPrettyName Unknown UnitType:" + type + " and " + specificType);
						break;
				}
				break;
			}
			default:
				Debug.LogWarning("GetPrettyName Unknown UnitType:" + type);
				break;
		}
		return GUIString.TordatraCaps;
	}

	public string GetNetWorkPath()
	{
		// CreateUnit calls this on the prefab, so the asset's own name forms the path; on a
		// spawned instance the name built in Awake would be used instead.
		var path = "Network/Units/" + this.name;
		
		return path;
	}

	public void SetUnitLogoGui(IGuiBaseUnitLogo baseUnitLogo)
	{
		unitLogoGui = baseUnitLogo;
	}

	#region RPC methods
	
	[RPC]
	public void HideUnitRPC()
	{
		// Deactivates the whole object. The HUD entry is removed only on clients where guiHud was
		// cached by SetUnitLogoButton or Destroy.
		gameObject.SetActive(false);
		if(guiHud!= null)
		{
			guiHud.RemoveUnit(this);
		}
	}

	[RPC]
	public void HideUnitMeshRPC ()
	{
		var components = gameObject.GetComponentsInChildren<Renderer>();
		foreach (var r in components)
		{
			r.enabled = false;
		}
	}

	#endregion
}
