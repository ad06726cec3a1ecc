/*
 * Runs a tanker's automated shuttle between its owner's production rigs and the oil receiver on
 * the main base, as a state machine driven from Update. Only the controlling client runs the
 * states, which cover heading to a rig, loading in SuckOil, driving to the base queue, waiting in
 * the queue, entering the dock, offloading, and finally returning to the same rig or searching for
 * the nearest rig with oil. Each movement step adds its own handler to unit.onEndOfPath and
 * removes it when it fires. The player can re-route the tanker by tapping one of their own
 * production rigs, and the rig's PhotonView id is synced so a reconnected writer can reattach to
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using Pathfinding.RVO;
using UnityEngine;

/// <summary>
/// Lets a Tanker take over oil and bring it to base
/// </summary>
public class TaxiOil : BaseAction
{
    /// <summary>
    /// Within this distance of its destination, a tanker heading home is told to stop.
    /// </summary>
    private const float shipRadius = 60f;
	/// <summary>
	/// Loading starts once the tanker is closer than this to the production rig.
	/// </summary>
	private const float distanceToRig = 260f;
	
	[SerializeField]
	private State state;

	public int ownerUid;
	private ProductionUpgradeSatelite production;
	/// <summary>
	/// PhotonView id of the assigned rig, written and read in OnPhotonSerializeView.
	/// </summary>
	public int productionUid;
	private Building homeBase;
	private ReceiveOil receiveOil;
	private RVOController rvoController;
	/// <summary>
	/// Avoidance and turn values saved in Start, so the dock steps can change them and restore them
	/// afterwards.
	/// </summary>
	private float realTurn;
	private float realRadius;
	private float realPredict;
	private int oilCapacity;
	private int oilAmount;
	private Vector3 destination;
	private float distanceToOil;

	private IMessageButtonGui messageButtonPanel;

	/// <summary>
	/// Looks up the component again on every access.
	/// </summary>
	public PhotonView photonView
	{
		get { return GetComponent<PhotonView>(); }
	}

	protected override void Start()
	{
		base.Start();

		// Without a movable unit the setup stops here, and the fields below stay unset.
		if (unit == null)
		{
			Debug.LogError("No unit found, only units can move.");
			return;
		}

		oilCapacity = SingletonMonoBehaviour<GameBalance>.Instance.tankerOilCapacity;
		homeBase = baseUnit.Owner.mainBase;
		// The receiver is searched among the main base's children, so oil is only delivered there.
		receiveOil = homeBase.GetComponentInChildren<ReceiveOil>(); //We don't need to bring oil to helipads. at least untill we have more rooms on the boat. 

		rvoController = unit.GetComponentInChildren<RVOController>();
		realRadius = rvoController.radius;
		realPredict = rvoController.obstacleTimeHorizon;
		realPredict = rvoController.agentTimeHorizon;
		realTurn = unit.turnSpeed;
		// realRadius is also set to zero, so the radius restored after offloading is 0 rather than
		// the prefab's value.
		rvoController.radius = realRadius = 0f;

		// Clears both tap callbacks, so taps do nothing until StartReRoute arms onTapUnit.
		baseUnit.onTapUnit = null;
		baseUnit.onTap = null;

		baseUnit.onSelected += ShowSelection;
		baseUnit.onDeSelected += HideSelection;

		ownerUid = baseUnit.ownerUid;
	}

	protected override void Update()
	{
		base.Update();

		// Tankers owned over the network, and AI tankers on clients that are not the master, skip
		// the state machine because another client drives them.
		if (baseUnit.owner.type == BasePlayer.Type.Network || (baseUnit.owner.type == BasePlayer.Type.Ai && !PhotonNetwork.isMasterClient))
		{
			return; // If we are controlled by network no actions should be performed. 
		}

		if (!MainGame.Present || MainGame.Instance.isStopped)
		{
			return;
		}

		StateCheck();
	}

	/// <summary>
	/// SuckingOil, DockEntry and DockExit have no per-frame work. Coroutines and path callbacks
	/// drive those states.
	/// </summary>
	private void StateCheck()
	{
		switch (state)
		{
			case State.GoingToOil:
				StateGoingToOil();
				break;

			case State.GoHome:
				StateGoingHome();
				break;

			case State.InQue:
				StateInQue();
				break;

			case State.NeedOilRig:
				StateNeedOilRig();
				break;
		}
	}

	public override bool ShowInGUI()
	{
		return false;
	}

	public override void Run()
	{
	}

	private void ShowSelection()
	{
		if (InvalidSelection())
		{
			return;
		}

		AddExtraPanels();

		messageButtonPanel = guiTycoon.CreateNewPanel<IMessageButtonGui>(GuiPanelType.TaxiOil);
		messageButtonPanel.SetText(GUIString.TaxiReRouteHeadline, GUIString.TaxiReRouteBlockText);
		messageButtonPanel.SetOnOkButtonClicked(StartReRoute);
		messageButtonPanel.SetButtonState(true, GUIString.ReRouteButtonText);
		
		guiTycoon.ShowPopup( GUIString.TaxiTransportingOilHeadline, GUIString.TaxiTransportingOilBlockText,
			baseUnit.transform, ColorHelper.TordatraGray, new GuiPanelSidePair( messageButtonPanel ) );
	}

	/// <summary>
	/// Arms a one-time tap handler. The next unit the player taps is handled by OnRightClickUnit.
	/// </summary>
	private void StartReRoute()
	{
		Debug.Log("StartReRoute ");
		messageButtonPanel.SetText( GUIString.TaxiReRoutePlatformHeadline, GUIString.TaxiReRoutePlatformBlockText );
		baseUnit.onTapUnit += OnRightClickUnit;
	}

	protected override void HideSelection()
	{
		// Clears any armed re-route, so a tap after deselection is not taken as a new route.
		baseUnit.onTapUnit = null;
		guiTycoon.HidePopup();
		base.HideSelection();
	}

	/// <summary>
	/// Records the rig and its view id, then heads out after 0.05 seconds through GoToOilRig.
	/// </summary>
	public void SetProductionRig(ProductionUpgradeSatelite productionUpgradeSatelite)
	{
		production = productionUpgradeSatelite;
		productionUid = production.GetComponent<PhotonView>().viewID;
		Debug.Log(" SetProductionRig "+productionUpgradeSatelite+" Start GoToOilRig");
		StartCoroutine(GoToOilRig(0.05f));
	}

	/// <summary>
	/// Tries to find the closest production rig with oil.
	/// </summary>
	private void FindProductionRigToTank()
	{
		// Keeps the current rig while it still has cached or reservoir oil.
		if (production != null && OilrigHasOil())
		{
			//we must be in the meeting of 2 rigs, all is well, just keep taking the oil man :)
			SetProductionRig( production );
			return;
		}

		List<Building> buildings = baseUnit.Owner.unitController.GetAllBuildings(UnitType.ProductionRig);

		List<Building> oilBuildings = new List<Building>();

		// remove all buildings we cant take oil from
		foreach (Building building in buildings)
		{
			if( DoesProductionrigHaveOil( building ) ) // has oil
                oilBuildings.Add( building );
		}

		// Linear nearest-rig search in which an earlier rig wins a tie. For example, rigs at
		// distances 300 and 120 give the one at 120.
		float lastDistance = float.MaxValue; 
		ProductionUpgradeSatelite closestBuildingWithOil = null;

		foreach (Building building in oilBuildings) // find closes rig with oil
		{
			float distanceTobuilding = Vector3.Distance(baseUnit.transform.position, building.transform.position);
			if (distanceTobuilding < lastDistance)
			{
				lastDistance = distanceTobuilding;
				closestBuildingWithOil = building.GetComponentInChildren<ProductionUpgradeSatelite>();
			}
		}

		if (closestBuildingWithOil != null)
		{
			SetProductionRig( closestBuildingWithOil );
		}
		else //No oil in the world at the moment.
		{
			// StateNeedOilRig retries this search every 30 frames.
			state = State.NeedOilRig;
		}
	}

	private void OnRightClickUnit(BaseUnit u)
	{
		Debug.Log("OnRightClickUnit " + u);
		baseUnit.onTapUnit = null; //We don't want to do multiple rightClicks
		
		Building building = u as Building;

		// Only the owner's own production rigs are accepted. Any other tap returns with the
		// handler already cleared, so the player has to press re-route again.
		if( building == null || building.type != UnitType.ProductionRig )
		{
			Debug.Log("TODO FEEDBACK: try'd to execute TaxiOil on something else than a productionrig "+u);
			return;
		}

		if(building.Owner != baseUnit.Owner )
		{
			Debug.Log("TODO FEEDBACK: try'd to execute TaxiOil on enemy productionrig, oooh the thief "+u);
			return;
		}
		Debug.Log("OnRightClickUnit "+u);
        production = building.GetComponentInChildren<ProductionUpgradeSatelite>();
		// A tanker heading home or queued leaves the base's queue.
		unit.onEndOfPath -= OnQueReached;
		receiveOil.RemoveFromQue(unit);
		GoToOil();
		state = State.GoingToOil;
		FeedbackManager.OnRouteAssigned(baseUnit.Owner);
	}

	/// <summary>
	/// Stops the tanker near its queue spot. The queue itself is joined by OnQueReached when the
	/// path ends.
	/// </summary>
	private void StateGoingHome()
	{
        if (Vector3.Distance(transform.position, destination) < shipRadius)
        {
            unit.MoveTo(transform.position);
            return;
        }
	}

	/// <summary>
	/// Waits while the tanker is moving. A tanker that may not leave the queue follows its spot
	/// once that spot moves more than 1 unit, and one that may leave enters the dock when no other
	/// tanker holds the entry.
	/// </summary>
	private void StateInQue()
	{
        if (unit.IsMoving()) return;

        if (!receiveOil.CanLeaveQueue(unit))
        {
            Vector3 queSpot = receiveOil.GetQueueSpotFor(unit);
            if (Vector3.Distance(queSpot, destination) > 1f)
            {
                destination = queSpot;
                unit.MoveTo(destination);
            }
        }
        else if (!receiveOil.tankerInEntry)
        {
            OnStartDockEntry();
        }
	}
	
	private void StateGoingToOil()
	{
		// A missing rig triggers a new search. If none is found, the state has already been
		// switched to NeedOilRig.
		if(production == null)
		{
			FindProductionRigToTank();
			if (production == null)
			{
				return;
			}
		}
		state = State.GoingToOil;

		distanceToOil = Vector3.Distance(transform.position, production.transform.position);
		if (distanceToOil < distanceToRig)
		{
			Debug.Log("StateGoingToOil in range " + distanceToOil);
			OnOilRigReached();
		}
	}

	/// <summary>
	/// Leftover cargo goes home first. Otherwise the costly scan over all buildings only runs on
	/// every 30th frame.
	/// </summary>
	private void StateNeedOilRig()
	{
		if (oilAmount > 0)
		{
			GoToBase();
			return;
		}
		if (Time.frameCount % 30 != 0)
		{
			return;
		}
		FindProductionRigToTank();
	}

	private void OnOilRigReached()
	{
		Debug.Log(baseUnit + "OnOilRigReached");
		state = State.SuckingOil;
		StartCoroutine(SuckOil());
	}

	/// <summary>
	/// Loads the smaller of the free capacity and the rig's cache. With capacity 1000 and 200
	/// aboard, a cache of 500 loads 500, while a cache of 2000 loads 800. The rig loses the oil at
	/// once, but the tanker gains it only after the load time, and avoidance is locked meanwhile.
	/// </summary>
	private IEnumerator SuckOil()
	{
		state = State.SuckingOil;
		rvoController.locked = true;

		//cash in oil
		int oilLoad = Mathf.Min(oilCapacity - oilAmount, production.rigCacheBbl);
		Debug.Log(oilLoad + " = min: " + oilCapacity + " -  " + oilAmount + " , " + production.rigCacheBbl);

		production.rigCacheBbl -= (oilLoad);

		yield return new WaitForSeconds(SingletonMonoBehaviour<GameBalance>.Instance.taxiOilLoadTime);

		oilAmount += oilLoad;
		unit.MoveTo(transform.position);
		rvoController.locked = false;
		GoToBase();
	}

	private void GoToBase()
	{
		state = State.GoHome;

		// A tanker with no cargo looks for a rig instead of queuing.
		if (oilAmount <= 0)
		{
			Debug.LogWarning(this + " GoToBase: No more oil, try FindProductionRigToTank");
			state = State.NeedOilRig;
			return;
		}
		Debug.Log(baseUnit + " GoToBase " + state);
		// Drives to its queue spot and joins the queue only when the path ends.
		destination = receiveOil.GetQueueSpotFor(unit);
		unit.MoveTo(destination);
		unit.onEndOfPath += OnQueReached;
	}

	private void OnQueReached()
	{
		Debug.Log(baseUnit + " OnQueReached " + state);
		unit.onEndOfPath -= OnQueReached;
		// Turns four times faster while queued and docking. OnExitDockComplete restores the normal
		// turn speed.
		unit.turnSpeed = realTurn*4;
		receiveOil.AddToQue(unit);
		// The spot is fetched again after joining, because the tanker's place in the queue decides
		// where it waits.
		Vector3 queSpot = receiveOil.GetQueueSpotFor(unit);
		unit.MoveTo(queSpot);
		state = State.InQue;
	}

	/// <summary>
	/// StateInQue calls this only when receiveOil.tankerInEntry is false. Avoidance radius and
	/// horizons are shrunk to a quarter so the tanker can follow the entry waypoints closely.
	/// </summary>
	private void OnStartDockEntry()
	{
		Debug.Log(unit + " StartDockEntry");
		receiveOil.StartDockEntry();
		state = State.DockEntry;

		rvoController.radius = 0.1f;
		rvoController.agentTimeHorizon = realPredict*0.25f;
		rvoController.obstacleTimeHorizon = realPredict*0.25f;

		var vecPath = GetVectorPathFromGameObjects(receiveOil.entry);
		unit.MoveOnVectorPath(vecPath);
		unit.onEndOfPath += OnDockReached;
	}

	private void OnDockReached()
	{
		Debug.Log(unit + " OnDockReached");
		unit.onEndOfPath -= OnDockReached;
		StartCoroutine(OffLoadOil());
	}

	/// <summary>
	/// After the load time, credits the owner with the whole cargo, restores avoidance, and leaves
	/// along the exit waypoints.
	/// </summary>
	private IEnumerator OffLoadOil()
	{
		yield return new WaitForSeconds(SingletonMonoBehaviour<GameBalance>.Instance.taxiOilLoadTime);

		Debug.Log(baseUnit +"OffLoadOil Done.");
		baseUnit.Owner.AddOil(oilAmount);
		oilAmount = 0;
		Debug.Log(unit+" OffLoadOilComplete");

		rvoController.radius = realRadius;
		rvoController.agentTimeHorizon = realPredict;
		rvoController.obstacleTimeHorizon = realPredict;


		unit.onEndOfPath += OnExitDockComplete;
		receiveOil.TankerExit();
		var vecPath = GetVectorPathFromGameObjects(receiveOil.exit);
		unit.MoveOnVectorPath(vecPath);
	}

	private void OnExitDockComplete()
	{
		Debug.Log(unit + " OnExitDockComplete");
		unit.onEndOfPath -= OnExitDockComplete;
		unit.turnSpeed = realTurn;

		// Returns to the same rig while it has cached or reservoir oil. Otherwise it waits in
		// NeedOilRig for a new one.
		if (OilrigHasOil())
		{
			Debug.Log(baseUnit+"OilrigHasOil - GoToOilRig");
			StartCoroutine( GoToOilRig() );
		}
		else
		{
			state = State.NeedOilRig;
		}
	}

	/// <summary>
	/// The state is set before waiting, so Update already runs StateGoingToOil. The zero yield
	/// waits one frame even when the delay is 0.
	/// </summary>
	private IEnumerator GoToOilRig(float delay = 0)
	{
		Debug.Log(baseUnit+"GoToOilRig");
		state = State.GoingToOil;
		yield return 0;
		yield return new WaitForSeconds(delay);
		Debug.Log(baseUnit+"GoToOilRig after delay:"+delay);
		GoToOil();
	}

	private void GoToOil()
	{
		destination = production.baseUnit.spawnPoint.transform.position;
		unit.MoveTo(destination);
	}

	private bool OilrigHasOil()
	{
		return DoesProductionrigHaveOil( production );
	}

	/// <summary>
	/// Looks up the rig component among the building's children. A null building gives false.
	/// </summary>
	private bool DoesProductionrigHaveOil(Building rig)
	{
		if (rig != null)
		{
			ProductionUpgradeSatelite upgrade = rig.GetComponentInChildren<ProductionUpgradeSatelite>();
			return DoesProductionrigHaveOil( upgrade );
		}
		return false;
	}

	/// <summary>
	/// A rig has oil if either its cache or its reservoir holds more than 0 barrels. A null rig
	/// logs an error and gives false.
	/// </summary>
	private bool DoesProductionrigHaveOil(ProductionUpgradeSatelite prod)
	{
		if (prod != null)
		{
			if ( prod.rigCacheBbl > 0 || prod.reservoirBbl > 0)
			{
				return true;
			}
		}
		else
		{
			Debug.LogError("PROD WAS NULL!");
		}
		return false;
	}

	/// <summary>
	/// Fills the array by index, so the waypoint order is kept even though the loop runs backwards.
	/// Each waypoint is drawn as a debug line for 4 seconds.
	/// </summary>
	private Vector3[] GetVectorPathFromGameObjects(IList<GameObject> gos)
	{
		Vector3[] path = new Vector3[gos.Count];
		for (int index = gos.Count - 1; index >= 0; index--)
		{
			GameObject go = gos[index];
			path[index] = go.transform.position;
			Debug.DrawLine(unit.transform.position, go.transform.position, Color.blue, 4);
		}
		return path;
	}

	private enum State
	{
		GoingToOil,
		SuckingOil,
		GoHome,
		InQue,
		DockEntry,
		DockExit,
		NeedOilRig
	}
    
	/// <summary>
	/// Only the writer reattaches after a reconnect, by scanning every PhotonView for
	/// productionUid, and it falls back to NeedOilRig if none matches. Both directions serialize
	/// productionUid and then ownerUid, and the order must match on both sides.
	/// </summary>
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			if (ReconnectController.hasReconnected && production == null && productionUid != 0)
			{
				PhotonView[] pvs = FindObjectsOfType<PhotonView>();
				bool found = false;
				foreach (PhotonView pv in pvs)
				{
					if (pv.viewID == productionUid)
					{
						SetProductionRig(pv.GetComponent<ProductionUpgradeSatelite>());
						found = true;
					}
				}
				if (!found)
				{
					state = State.NeedOilRig;
				}
			}
			stream.Serialize(ref productionUid);
			stream.Serialize(ref ownerUid);
		}
		else
		{
			stream.Serialize(ref productionUid);
			stream.Serialize(ref ownerUid);
		}
	}
}
