/*
 * Runs one computer-controlled player: Awake reads its Photon instantiation data, looks up its
 * room slot and loads a balance row by difficulty, and the GameStarted event launches
 * ActionRoutine. ActionRoutine is one pass through a fixed sequence: move the explorer, buy a
 * license, buy seismic, drill, build production, then buy upgrades. At the end of each pass it
 * sets runNow, and Update restarts the routine on the master client only. Every step is separated
 * by WaitForReactionAndCheck, which also repairs units through CheckSafetyMaintenance. Fields such
 * as explorerUnit and canPurchaseLicenseAtPricePercent carry state from one pass to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Photon;
using UnityEngine;


public class AiPlayer : BasePlayer {
	public const float ProductionScore = 1;

	public enum Difficulty {None = -1, DifficultyEasy, DifficultyNormal, DifficultyHard};

	public enum DebugLevel{Off, Normal, ToMuch};

	public Difficulty difficulty;
	public DebugLevel debugLevel;

	protected Unit explorerUnit;
	protected Unit helicopter;
	protected MainGame mapArea;

	// board game design related variable
	private float purchaseLicenseAtPercentage;
	private float purchaseLicenseFirstTimeBonus;
	private float purchaseLicenseIncrementBonus;
	private float canPurchaseLicenseAtPricePercent;
	private float seismicMinigamePlayTime;
	private float drillingMinigamePlayTime;
	private float productionMinigamePlayTime;
	private float balanceProcentBuyHelicopter;

	//sync/multiplayer
	private bool runNow = false;

	private float reactionTime;
	private float longReactionTime;

	private string aiTabHelp;

	private bool iStartedAsMaster;

	private bool buyCheap = true;

	public static AiPlayer CreatePlayer(int aiUid, int playerIndex){
		// The uid and slot index travel as instantiation data, so every client's Awake can read
		// them back from photonView.
		GameObject gameObject = PhotonNetwork.Instantiate("Network/AiPlayer", Vector3.zero, Quaternion.identity, 0, new object[]{aiUid, playerIndex});
		return gameObject.GetComponent<AiPlayer>();
	}

	protected override void Awake () {
		base.Awake();
		uid = (int)photonView.instantiationData[0];
		index = (int)photonView.instantiationData[1];

		PlayerContainer playerContainer = SingletonMonoBehaviour<NetworkRoom>.Instance.GetPlayerContainerFromIndex(index);
		difficulty = playerContainer.aiDifficulty;
		// The slot's colour index picks the primary colour from the shared colour table.
		color = SingletonInstantiatingMonoBehaviour<PlayerColorController>.Instance.availableColors[playerContainer.playerColorIndex].primaryColor;
		mapArea = MainGame.Instance;

		Google2u.AiBalanceData.rowIds balanceDataId;
		switch(difficulty) {
		case Difficulty.DifficultyHard:
			balanceDataId = Google2u.AiBalanceData.rowIds.Hard;
			break;
		case Difficulty.DifficultyNormal:
			balanceDataId = Google2u.AiBalanceData.rowIds.Medium;
			break;
		case Difficulty.DifficultyEasy:
			balanceDataId = Google2u.AiBalanceData.rowIds.Easy;
			break;
		default:
			Debug.LogError("No difficulty found called "+difficulty);
			balanceDataId = Google2u.AiBalanceData.rowIds.Easy;
			break;
		}
		Google2u.AiBalanceDataRow ai = Google2u.AiBalanceData.Instance.GetRow(balanceDataId);

		purchaseLicenseAtPercentage = ai._purchaseLicenseAtPercentage;
		purchaseLicenseFirstTimeBonus = ai._purchaseLicenseFirstTimeBonus;
		purchaseLicenseIncrementBonus = ai._purchaseLicenseIncrementBonus;
		canPurchaseLicenseAtPricePercent = purchaseLicenseAtPercentage = purchaseLicenseFirstTimeBonus;
		seismicMinigamePlayTime = ai._seismicMinigamePlayTime;
		drillingMinigamePlayTime = ai._drillingMinigamePlayTime;
		productionMinigamePlayTime = ai._productionMinigamePlayTime;
		balanceProcentBuyHelicopter = ai._balanceProcentBuyHelicopter;

		aiTabHelp = string.Empty;
		// Each slot index adds two spaces, so player 2 logs with four leading spaces and players'
		// lines stay apart.
		for (int i = 0; i < index; i++) {
			aiTabHelp += "  ";
		}
		// Kept so OnPhotonPlayerDisconnected can tell whether this client gained master status
		// later.
		iStartedAsMaster = PhotonNetwork.isMasterClient;
	}

	protected override void Start () {
		base.Start();
		// Start runs after Awake, so this sum replaces the threshold Awake assigned, using the two
		// fields as Awake left them.
		canPurchaseLicenseAtPricePercent = purchaseLicenseAtPercentage+purchaseLicenseFirstTimeBonus;
		SingletonInstantiatingMonoBehaviour<EventManager>.Instance.SubscribeTo(EventManager.Event.GamePreStarted, OnGamePreStarted);
		SingletonInstantiatingMonoBehaviour<EventManager>.Instance.SubscribeTo(EventManager.Event.GameStarted, OnGameStarted);
	}

	protected override void Update () {
		base.Update();
		// Only the master client runs the AI, and runNow is cleared first so one request starts
		// exactly one routine.
		if (runNow && PhotonNetwork.isMasterClient) {
			runNow = false;
			StartCoroutine(ActionRoutine());
		}
	}

	private void OnGamePreStarted() {
		explorerUnit = unitController.GetFirstUnit(UnitType.ResearchShip);
	}

	private void OnGameStarted() {
		if (explorerUnit == null) {
			explorerUnit = unitController.GetFirstUnit(UnitType.ResearchShip);
		}

		// The routine needs a unit to move, so without a research ship it is never started from
		// here.
		if (explorerUnit != null) {
			StartCoroutine(ActionRoutine());
		} else {
			Debug.LogError("No explorerUnit found :(");
		}
	}

	#region Ai Main Force
	IEnumerator ActionRoutine() {
		Debug.Log("Ai("+index+") ActionRoutine");

		// Difficulty becomes seconds per step: Easy 1, Normal 0.6, Hard 0.2; the long delay is ten
		// times that (10, 6, 2).
		reactionTime = 1-0.4f*(int)difficulty;
		longReactionTime = reactionTime * 10;


		// The first wait is the long delay plus up to one random second, for example 6 to 7 s on
		// Normal.
		float randomStart =  UnityEngine.Random.value*1 + longReactionTime;
		yield return new WaitForSeconds(randomStart);

		while (explorerUnit == null) {
			// explorerUnit is cleared after a helicopter upgrade, so this loop picks up a research
			// ship or, failing that, a helicopter, checking once per frame.
			explorerUnit = unitController.GetFirstUnit(UnitType.ResearchShip) ?? unitController.GetFirstUnit(UnitType.Helicopter);
			yield return 0;
		}
		yield return StartCoroutine(WaitForReactionAndCheck());
		TryAndMoveTo();
		yield return StartCoroutine(WaitForReactionAndCheck());
		yield return StartCoroutine(ExploreAndPurchaseLicenses());
		yield return StartCoroutine(WaitForReactionAndCheck());
		Building licenseMarker = FindBestLicenseMarker();
		yield return StartCoroutine(MakeSeismic(licenseMarker));
		yield return new WaitForSeconds(seismicMinigamePlayTime);
		yield return StartCoroutine(WaitForReactionAndCheck());
		yield return StartCoroutine(WaitForReactionAndCheck());
		yield return StartCoroutine(MakeDrillrig());
		yield return StartCoroutine(WaitForReactionAndCheck());
		yield return StartCoroutine(MakeProductionPlatform());
		yield return StartCoroutine(WaitForReactionAndCheck());
		yield return StartCoroutine(UpgradeAllTheThings());
		yield return StartCoroutine(WaitForReactionAndCheck());
		// Each pass that ends without a purchase raises the affordable share of balance by the
		// increment bonus; a purchase resets it in ExploreAndPurchaseLicenses.
		canPurchaseLicenseAtPricePercent = canPurchaseLicenseAtPricePercent + purchaseLicenseIncrementBonus;
		runNow = true;
	}

	void TryAndMoveTo() {
		// While oil is under 75 % of the end-game target the explorer samples a point near itself,
		// otherwise one far away.
		Vector3 pos = oil<SingletonMonoBehaviour<GameBalance>.Instance.endGameOil*0.75f ? GenerateClosePointInCenter(explorerUnit.transform.position) : GenerateFarPointInCenter(explorerUnit.transform.position);
		explorerUnit.onGetPath += OnGetPath;
		explorerUnit.MoveTo(pos);
		Log("TryAndMoveTo "+pos);
	}

	private void OnGetPath(Pathfinding.ABPath p) {
		// The handler removes itself so it fires once per move; on a failed path it picks a new
		// point and asks again.
		explorerUnit.onGetPath -= OnGetPath;
		if (p == null || p.error) {
			Log("We got an error, lets try again");
			TryAndMoveTo();
		}
	}

	protected IEnumerator ExploreAndPurchaseLicenses() {
		Log(explorerUnit+" ExploreAndPurchaseLicenses");

		// Runs at least once and keeps checking while the explorer sails; continue jumps to the
		// IsMoving test, not to the top.
		do {
			yield return StartCoroutine(WaitForReactionAndCheck());
			
			PurchaseLicense purchaseLicenseAction = explorerUnit.GetComponentInChildren<PurchaseLicense>();			
			float licensePrice = purchaseLicenseAction.selectedLicense.price;
			// Skips licenses costing more than balance times the threshold, e.g. balance 1000 and
			// 0.5 allows prices up to 500.
			if (licensePrice>balance*canPurchaseLicenseAtPricePercent) {
				continue;
			}	
			if (purchaseLicenseAction.CanRun()) {
				canPurchaseLicenseAtPricePercent = purchaseLicenseAtPercentage;
				purchaseLicenseAction.RunPurchase();
				// Moving to its own position stops the explorer once the license is bought.
				explorerUnit.MoveTo(explorerUnit.transform.position);
				break;
			}
		} while (explorerUnit.IsMoving());
		yield return 0;
	}

	protected IEnumerator MakeSeismic(Building licenseMarker) {
		Log(explorerUnit+" MakeSeismic from "+licenseMarker);

		if (licenseMarker != null) {
			LicenseMarkerPurchaseSeismic actionLicenseMarkerPurchaseSeismic = licenseMarker.GetComponentInChildren<LicenseMarkerPurchaseSeismic>();
			Log(actionLicenseMarkerPurchaseSeismic+" CanRun  "+actionLicenseMarkerPurchaseSeismic.CanRun());
			// Seismic is only bought when a marker was found and its action reports it can run.
			if (actionLicenseMarkerPurchaseSeismic.CanRun()) {
				actionLicenseMarkerPurchaseSeismic.Run();
			}
		}
		yield return 0;
	}

	protected IEnumerator MakeDrillrig() {
		Building seismicMarker = unitController.GetFirstBuilding(UnitType.SeismicMarker);
		if (seismicMarker == null) {
			yield break;
		}
		
		SeismicAnalysis actionSeismicUpgrade = seismicMarker.GetComponentInChildren<SeismicAnalysis>();
		if (actionSeismicUpgrade == null) {
			Log("actionSeismicUpgrade was null on "+seismicMarker);
			yield break;
		}

		Unit drillShip = unitController.GetFirstUnit(UnitType.DeepDrillShip);
		if ( drillShip!=null ) {
			Vector3 gotoPos = actionSeismicUpgrade.transform.position;
			drillShip.MoveTo(gotoPos);
			// Waits until the ship either stops or enters the analysed license.
			do {
				yield return StartCoroutine(WaitForReactionAndCheck());
			}  while(drillShip.IsMoving() && drillShip.licenseZone!=actionSeismicUpgrade.selectedLicense);
			// we need to step one further past the marker
			drillShip.MoveTo(drillShip.transform.position+drillShip.transform.forward);
			yield break;
		}

		do {
			yield return StartCoroutine(WaitForReactionAndCheck());
		} while (!actionSeismicUpgrade.CanUpgrade());

		Log(actionSeismicUpgrade.baseUnit+" Play minigame "+Time.time); 
		actionSeismicUpgrade.Upgrade();
		yield return new WaitForSeconds(drillingMinigamePlayTime);
		Log(actionSeismicUpgrade.baseUnit+" Minigame Done"+Time.time);
	}


	protected IEnumerator MakeProductionPlatform() {
		// An oil rig building is preferred; a deep drill ship is the fallback driller.
		BaseUnit driller = unitController.GetFirstBuilding(UnitType.OilRig);
		if (driller == null) {
			driller = unitController.GetFirstUnit(UnitType.DeepDrillShip);
			if (driller == null) {
				Debug.LogWarning(" No OilRig or DeepDrillShip found");
				yield break;			
			}
		}

		Drilling actionUpgradeOilrig = driller.GetComponentInChildren<Drilling>();
		if (actionUpgradeOilrig == null) {
			Debug.LogError(" No action found under Drilling");
			yield break;			
		}

		// Drilling is abandoned if the driller's license belongs to another player.
		if (actionUpgradeOilrig.selectedLicense.owner != this) {
			Log("tried to drill at "+actionUpgradeOilrig.selectedLicense+" and we didn't own it.");
			yield break;
		}

		// The prefab switch is read before buyCheap is updated, so the first platform always uses
		// the default prefab and later ones on Normal or Hard use prefabPrdouctionRigNew.
		if (!buyCheap) {
			actionUpgradeOilrig.productionPlatformPrefab = actionUpgradeOilrig.prefabPrdouctionRigNew;
		}

		if (difficulty != Difficulty.DifficultyEasy) {
			buyCheap = false;
		}

		do {
			yield return StartCoroutine(WaitForReactionAndCheck());
		} while (!actionUpgradeOilrig.CanUpgrade());

		actionUpgradeOilrig.Upgrade();
		yield return StartCoroutine(WaitForReactionAndCheck());
		ProductionUpgradeSatelite newProd = null;
		// Polls every frame until the platform exists, then every productionMinigamePlayTime
		// seconds until its license reaches ProductionPlayed.
		do {
			if (newProd == null) {
				yield return 0;
				newProd = actionUpgradeOilrig.buildtProductionRig;				
			}  else {
				yield return new WaitForSeconds(productionMinigamePlayTime);
			}
		} while (newProd == null || newProd.selectedLicense.state!=License.State.ProductionPlayed);

		do {
			yield return StartCoroutine(WaitForReactionAndCheck());
		} while (!newProd.CanPurchasePipeUpgrade() && !newProd.CanPurchaseTanker());

		// A pipe upgrade is preferred when both purchases are possible.
		if (newProd.CanPurchasePipeUpgrade() ) {
			Log("BuyPipeUpgrade ");
			newProd.BuyPipeUpgrade();
		} else if (newProd.CanPurchaseTanker() ) {
			Log("BuyTanker ");
			newProd.BuyTanker();
		} else {
			Debug.LogWarning("Something went wrong in our purchasing "+balance);
		}
	}

	protected IEnumerator UpgradeAllTheThings() {
		yield return 0;
		if ( unitController.buildings.ContainsKey(UnitType.ProductionRig) ) {
			// At most one item is bought per call: the loop stops at the first rig that can buy
			// tech, else a satellite.
			foreach ( Building bu in unitController.buildings[UnitType.ProductionRig] ) {
				ProductionUpgradeSatelite upgrade = bu.GetComponentInChildren<ProductionUpgradeSatelite>();
				// These coroutines are started without being yielded, so the loop does not pause
				// here; each still runs the safety check after its delay.
				StartCoroutine(WaitForReactionAndCheck());
				if ( upgrade.CanPurchaseTech() ) {
					upgrade.BuyTech();
					break;
				}
				StartCoroutine(WaitForReactionAndCheck());
				if (upgrade.CanPurchaseSatelite()) {
					upgrade.BuySatelite();
					break;
				}
			}
		}

		BaseUnit ship = unitController.GetFirstUnit(UnitType.ResearchShip);
		if (ship != null) {
			UpgradeResearchShip shipUpgrade = ship.GetComponentInChildren<UpgradeResearchShip>();
			// The helicopter upgrade needs balance above its build price times the balance factor,
			// e.g. price 200 and factor 3 requires more than 600.
			if (shipUpgrade.CanRun() && balance > shipUpgrade.HelicopterPrefab.buildPrice*balanceProcentBuyHelicopter) {
				Debug.Log("shipUpgrade "+balance.ToString("C")+" > "+SingletonMonoBehaviour<GameBalance>.Instance.startBalance.ToString("C"));
				shipUpgrade.Run();
				// Clearing explorerUnit makes the next pass look up its unit again at the start of
				// ActionRoutine.
				explorerUnit = null;
			}
		} 
	}
	#endregion

	#region Ai Building units
	protected IEnumerator BuildUnitWhenPossible(UnitType unitType) 
	{
		BaseUnit unit = null;
		foreach (BaseUnit u in mainBase.buildableUnits)
		{
			if (u.type == unitType)
			{
				unit = u;
				break;
			}
		}
		
		if (unit != null) {
			// Checks the balance every 2 seconds until it covers the build price; the loop only
			// ends if balance rises.
			while(Balance < unit.buildPrice) {
				yield return new WaitForSeconds(2);
			}
			mainBase.BuildUnit(unit, (newUnit) => {});
		} else {
			Debug.LogWarning("Could not find unit to build.");
		}
	}

	public static UpgradeUnitType FindCheapestAvailable(BaseUnit[] upgradeOptions)
	{
		// Options are keyed by UpgradeUnitType, so Keys[0] is the lowest type value among
		// available ones; buildPrice is stored as the value and does not affect the order. Two
		// options with the same specificType make Add throw.
		SortedList<UpgradeUnitType, int> listOfAvailable = new SortedList<UpgradeUnitType, int>();
		foreach (var unit in upgradeOptions) 
		{
			var buyAvailability = SingletonMonoBehaviour<AvailabilityManager>.Instance.DrillBuyAvailabilityInfo(unit.specificType);
			var canRun = buyAvailability.AvailableAmount > 0;
			if (canRun)
			{
				listOfAvailable.Add(unit.specificType, unit.buildPrice);
			}
		}

		if (listOfAvailable.Count > 0)
			return listOfAvailable.Keys[0];
		return UpgradeUnitType.None;
	}
	#endregion

	#region Utility
	/// <summary>
	/// Two frames, then the difficulty-based delay, then the safety check, so every AI step also
	/// services damaged units.
	/// </summary>
	protected IEnumerator WaitForReactionAndCheck() {
		yield return 0;
		yield return 0;
		yield return new WaitForSeconds(reactionTime);
		CheckSafetyMaintenance();
	}

	protected IEnumerator WaitForLongReaction() {
		yield return 0;
		yield return 0;
		yield return new WaitForSeconds(longReactionTime);
	}

	protected bool ShouldWeBuildMoreTankers() {
		float tankers = unitController.GetNumberOfUnits(UnitType.OilTanker);
		int production = unitController.GetNumberOfBuildings(UnitType.ProductionRig);
		Log("ShouldWeBuildMoreTankers "+tankers+" < "+production);
		// True only when tankers are fewer than rigs and fewer than 2: 1 tanker with 3 rigs gives
		// true, 2 with 5 gives false.
		if (tankers<production && tankers < 2) {
			return true;
		}

		return false;
	}

	private void CheckSafetyMaintenance() {
		SafetyMaintenance[] maintenances = GetComponentsInChildren<SafetyMaintenance>();
		foreach (SafetyMaintenance sm in maintenances) {
			bool isSafetShutdown = sm.baseUnit.shutDown;
			bool hasCriticalFailure = sm.baseUnit.lockedDown;
			float smValue = sm.baseUnit.SafetyMaintenanceValue;

			// A unit is serviced when shut down, locked down, or at a maintenance value of 0.58 or
			// less, and only if the action can run.
			if (isSafetShutdown || hasCriticalFailure || (smValue <= 0.58f)) {
				if (sm.CanRun()) {
					sm.Run();
				}
			}
		}
	}

	protected Vector3 GenerateClosePointInCenter(Vector3 pos) {
		// Draws 1, 3 or 5 samples for Easy, Normal or Hard and keeps the nearest, so harder
		// players pick closer points.
		int depth = 2*(int)difficulty+1;
		Vector3 closest = new Vector3(float.MaxValue, pos.y, float.MaxValue);
		float closestDistance = float.MaxValue;
		for (int i = 0; i < depth; i++) {
			// Samples lie in a square centred on the origin with half-side size/4, i.e. the middle
			// half of the map on each axis.
			float half = mapArea.size*0.5f*0.5f;
			float x = UnityEngine.Random.Range(-half, half);
			float z = UnityEngine.Random.Range(-half, half);
			Vector3 result = new Vector3(x, pos.y, z);
			float distance = Vector3.Distance(pos, result); 
			if (distance < closestDistance) {
				Debug.DrawLine(pos, result, Color.cyan, 2);
				closestDistance = distance;
				closest = result;
			}
		}

		return closest;
	}

	protected Vector3 GenerateFarPointInCenter(Vector3 pos) {
		// Same sampling as GenerateClosePointInCenter, but keeps the farthest sample.
		int depth = 2*(int)difficulty+1;
		Vector3 closest = new Vector3(float.MinValue, pos.y, float.MinValue);
		float closestDistance = float.MinValue;
		for (int i = 0; i < depth; i++) {
			float half = mapArea.size*0.5f*0.5f;
			float x = UnityEngine.Random.Range(-half, half);
			float z = UnityEngine.Random.Range(-half, half);
			Vector3 result = new Vector3(x, pos.y, z);
			float distance = Vector3.Distance(pos, result); 
			if (distance > closestDistance) {
				Debug.DrawLine(pos, result, Color.cyan, 2);
				closestDistance = distance;
				closest = result;
			}
		}

		return closest;
	}



	protected Building FindBestLicenseMarker() {
		Building betterBet = null;
		List<Building> markets = unitController.GetAllBuildings(UnitType.LicenseMarker);
		int mostPredictedOilLicenses = 0;
		Log(explorerUnit+ "FindBestLicenseMarker ");
		foreach(Building m in markets) {
			// Null or disabled markers, licenses with no expected size and licenses whose
			// reservoir is already found are skipped.
			if (m==null || !m.enabled) {
				continue;
			}

			License license = m.licenseZone;
			Reservoir.ExpectedSize size = license.expectedSize;
			
			if (size == Reservoir.ExpectedSize.None || license.reservoirFound != null) {
				continue;
			}
			
			int sizeValue = (int)size;
			// Keeps the largest expected size by its enum value; on a tie the earlier marker wins.
			// Returns null when nothing qualifies.
			if (betterBet == null || sizeValue > mostPredictedOilLicenses) {
				betterBet = m;
				mostPredictedOilLicenses = sizeValue;
			}
		}
		if (betterBet != null) {
			Log(explorerUnit+" get "+betterBet.licenseZone);
		} else {
			Log("No best license found"+explorerUnit);
		}
		return betterBet;
	}

	protected Building GetOilrigWithoutTanker() {
		Building oilRig = null;
		List<BaseUnit> list = unitController.allUnits;
		// Walks every unit and returns the last oil rig in the list, cast to Building, or null if
		// there is none.
		foreach (var u in list) {
			if (u.type == UnitType.OilRig) {
				oilRig = u as Building;
			}	
		}

		return oilRig;
	}
	#endregion

	protected void Log(string text) {
		if (debugLevel!=DebugLevel.Off) {
			Debug.Log(aiTabHelp+"Ai("+index+"):"+text+"\n");
		}
	}

	public static string GetName(int index) {
		return GUIString.Opponent + " " + index;
	}

	public static string GetName(int index, AiPlayer.Difficulty aiDifficulty) {
		return GUIString.Opponent+" "+index + " -" + aiDifficulty.LocalizedToString();
	}

	public void OnPhotonPlayerDisconnected (PhotonPlayer player) {
		// True only when this client was not master at spawn but is now, so the AI loop resumes on
		// the client that took over.
		bool iAmSecretlyTheNewMasterClient = !iStartedAsMaster && PhotonNetwork.isMasterClient;
		if (iAmSecretlyTheNewMasterClient) {
			runNow = true;
		}
	}
}
