/*
 * Runs the drilling step on a drill building or a deep drill ship, then offers the upgrade to a
 * production platform. On Start a local owner's unit hooks its selection callbacks so
 * ShowSelection and HideSelection drive the popup, while an AI owner's unit immediately pays and
 * runs a simulated mini game. Run charges the drill price; the local player then plays the mini
 * game through DrillMiniGameController, and its completion marks the license DrillingPlayed. The
 * popup then offers two rig panels, and an OK click calls UpgradeSelected, which picks
 * productionPlatformPrefab, before ProceedWithUpgrade builds it. The state shared across all of
 * this is selectedLicense, which is refreshed from LicenseMap, from reconnect polling and from a
 * ship's license events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/*
 * This script is a fairly complex and convoluted compared to just checking in a Update().
 * We have this technique because the upgrades has different GUI based on it's selected state
 * So if this script doesn't find it's selected it's not showing the action either.
 * 
 * And to determine if it's selected we go top-down, asking the Unit controller if the BaseUnit
 * transform is set to selected state. If it is we go down two levels in scripts to what we
 * need to know about the BaseUnit. 
 * 
 * We do this because the BaseUnit is the only place the UnitController touches lets us know
 * if we are selected, and that's the only place we want to setup who owns the unit.
 * 
 */
public class Drilling : BaseAction
{
    /// <summary>
    /// Prefab built when the clean rig panel is confirmed; its buildPrice is the price shown on
    /// that panel.
    /// </summary>
    [SerializeField]
    public BaseUnit prefabPrdouctionRigNew;

    /// <summary>
    /// Prefab built when the dirty rig panel is confirmed; the AI always uses this one.
    /// </summary>
    [SerializeField]
    public BaseUnit prefabPrdouctionRigOld;
    public DrillPlatformType DrillingType;
    public int DrillLevel;

    #region privateVariables

    /// <summary>
    /// Filled in OilProductionBuilt from the children of the newly built platform.
    /// </summary>
    internal ProductionUpgradeSatelite buildtProductionRig;
    /// <summary>
    /// Must be set by UpgradeSelected, or by Start for an AI, before CanUpgrade or Upgrade read its
    /// buildPrice.
    /// </summary>
    internal BaseUnit productionPlatformPrefab;
    private UpgradeUnitType upgradeUnitType;
    /// <summary>
    /// Null until SetupUpgradePanel runs; while either panel is null, UpdateGui does nothing.
    /// </summary>
    private IMessageButtonGui purchaseProductionRigClean;
    private IMessageButtonGui purchaseProductionRigDirty;
    float bestResult;
    /// <summary>
    /// startPosition and hasMovedPosition are used only by CheckPositionChange after a reconnect.
    /// </summary>
    private Vector3 startPosition;
    private bool hasMovedPosition;
    #endregion


    protected override void Start()
    {
        base.Start();
        // Looks the license up by world position, replacing the value base.Start took from
        // baseUnit.LicenseZone.
        selectedLicense = LicenseMap.Instance.GetLicenseAt(baseUnit.transform.position);

		// Only a local owner subscribes to selection and balance events and selects the unit at
		// once, so its popup opens straight after placement.
		if (baseUnit.Owner.type == BasePlayer.Type.Local)
		{
			baseUnit.onSelected += ShowSelection;
			baseUnit.onDeSelected += HideSelection;
			baseUnit.Owner.onBalanceChanged += UpdateGui;
			baseUnit.Owner.unitController.SelectUnit(baseUnit);
		}
		else if (baseUnit.Owner.type == BasePlayer.Type.Ai)
		{
			// An AI picks the old rig up front and calls Run, which charges the drill price and
			// starts AiPlayMiniGameStats.
			productionPlatformPrefab = prefabPrdouctionRigOld;
			Run();
		}

		// Only a deep drill ship can move between licenses, so only a ship listens for changes of
		// license zone and license owner.
		if (unit != null && baseUnit.type == UnitType.DeepDrillShip)
        {
            unit.onGetNewLicenseZone += OnUpdateLicenseZone;
            unit.onGetNewLicenseOwner += OnUpdateLicenseOwner;
        }

        SingletonInstantiatingMonoBehaviour<EventManager>.Instance.TriggerEvent(EventManager.Event.OilRigBuilt, this);
        // The integer form of Random.Range excludes its upper bound, so DrillLevel is 0, 1, 2 or
        // 3.
        DrillLevel = UnityEngine.Random.Range(0, 4);

        if (ReconnectController.hasReconnected)
        {
            startPosition = transform.position;
            StartCoroutine(CheckPositionChange());
        }

    }

	protected override void Update ()
	{
		base.Update ();
	}

    /// <summary>
    /// When a sceneObject is instanciated by photon it doesn't actually get placed until update,
    /// causing us to run the wrong licens on our drill.
    /// This is an ugly way to solve it, but i'r the best i could find in the time i wasn't allowed to work on drilling.
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckPositionChange()
    {
        // Checks every 0.2 seconds and looks the license up once when the position first differs
        // from startPosition; if the object never moves, the loop keeps running.
        while (!hasMovedPosition)
        {
            yield return new WaitForSeconds(0.2f);
            if (transform.position != startPosition)
            {
                hasMovedPosition = true;
                selectedLicense = LicenseMap.Instance.GetLicenseAt(baseUnit.transform.position);
            }
        }
    }

    #region purchasePanels

    private GuiPanelSidePair[] SetupUpgradePanel()
    {
        // Each OK click goes through SetupUpgrade into UpgradeSelected and then
        // ProceedWithUpgrade; the dirty panel comes first in the returned array.
        purchaseProductionRigDirty = SetupUpgrade(UpgradeUnitType.ProductionRigDirty, GuiPanelType.PurchaseProductionOld, prefabPrdouctionRigOld.buildPrice, GUIString.ProductionPlatformUsed, GUIString.PlatformOldDetails);
        purchaseProductionRigClean = SetupUpgrade(UpgradeUnitType.ProductionRigClean, GuiPanelType.PurchaseProductionNew, prefabPrdouctionRigNew.buildPrice, GUIString.ProductionPlatformNew, GUIString.PlatformNewDetails);
        GuiPanelSidePair productionRigDirty = new GuiPanelSidePair(purchaseProductionRigDirty);
        GuiPanelSidePair productionRigClean = new GuiPanelSidePair(purchaseProductionRigClean);

        return new GuiPanelSidePair[] { productionRigDirty, productionRigClean };
    }

    #endregion

    public bool CanUpgrade()
    {
        // An AI may upgrade only where the license's seismic marker exists and belongs to that AI.
        if (baseUnit.owner.type == BasePlayer.Type.Ai)
        {
            if (baseUnit.licenseZone.seismicMarker == null || baseUnit.licenseZone.seismicMarker.owner != baseUnit.owner)
            {
                Debug.LogError("BAD AI! you no drill here!");
                return false;
            }
        }
        // Depends on productionPlatformPrefab having been chosen already.
        return baseUnit.Owner.CanPurchase(productionPlatformPrefab.buildPrice);
    }

    public void Upgrade()
    {
        if (building == null && baseUnit.type != UnitType.DeepDrillShip)
        {
            Debug.LogWarning("Only buildings and deep drill ships can upgrade to Production Platform");
            return;
        }

        // The unit is deselected whether or not the check passes, so the popup closes in both
        // cases.
        if (!CanUpgrade())
        {
            baseUnit.Owner.unitController.DeSelectUnit();
            Debug.LogError("Some one try'd to run us with out checking CanUpgrade");
            return;
        }
        baseUnit.Owner.unitController.DeSelectUnit();
        SingletonInstantiatingMonoBehaviour<EventManager>.Instance.TriggerEvent(EventManager.Event.OilProductionPurchased, null);
        // BuildUnit receives OilProductionConstructionPos for the position and OilProductionBuilt
        // for the finished unit; the license is set to Production right after this call.
        baseUnit.BuildUnit(productionPlatformPrefab, OilProductionBuilt, OilProductionConstructionPos);

        LicenseMap.Instance.ChangeLicenseState(selectedLicense, License.State.Production);
        // A ship stays in place and hides the seismic marker instead; a building goes through
        // StartUpgrading, which disables its colliders and removes it from the unit controller.
        if (baseUnit.type == UnitType.DeepDrillShip)
        {
            baseUnit.licenseZone.seismicMarker.HideUnit();
        }
        else
        {
            StartUpgrading();
        }
    }

    private Vector3 OilProductionConstructionPos()
    {
        if (baseUnit.type != UnitType.DeepDrillShip)
        {
            baseUnit.HideUnitMesh();
        }
        // Returns the license center; only a building's mesh is hidden at this point.
        return baseUnit.licenseZone.centerPosition;
    }

    private void OilProductionBuilt(BaseUnit newUnit)
    {
        // Places the new platform at this unit's own position.
        newUnit.transform.position = baseUnit.transform.position;
        buildtProductionRig = newUnit.GetComponentInChildren<ProductionUpgradeSatelite>();
        if (baseUnit.type == UnitType.DeepDrillShip)
        {
            // Frees a ship again after Run locked its movement.
            unit.movementLocked = false;
        }
        else
        {
            baseUnit.HideUnit();
        }
    }

    void UpdateSelectedLicense(License license)
    {
        selectedLicense = license;
    }

    /// <summary>
    /// A building counts as owned and as having a ship. The button is enabled only when the license
    /// is owned, is in DrillingPlayed and the price is affordable. Its text follows that order:
    /// Bought, then NoSeismicMarker, then InsufficientFunds plus the price. For example, a ship on
    /// another player's license shows Bought and stays disabled.
    /// </summary>
    private void UpdatePanelPrice(IMessageButtonGui purchaseGui, UpgradeUnitType selectedType, BaseUnit prefab)
    {
        bool ownedByCurrentPlayer = (selectedLicense.owner == baseUnit.Owner);
        bool hasShip = (selectedLicense.state == License.State.SeismicPlayed || selectedLicense.state == License.State.Drilling);
        bool hasBetterSeismic = selectedLicense.state == License.State.DrillingPlayed;
        bool canAfford = baseUnit.Owner.CanPurchase(prefab.buildPrice);
        if (baseUnit.type != UnitType.DeepDrillShip)
        {
            ownedByCurrentPlayer = true;
            hasShip = true;
        }

        bool enableButton = ownedByCurrentPlayer && hasBetterSeismic && canAfford;
        string buttonText = "$ " + LannevoIntToStringConverter.IntToString(prefab.buildPrice) + "";
        if (!ownedByCurrentPlayer)
        {
            buttonText = GUIString.Bought;
        }
        else if (!hasBetterSeismic)
        {
            buttonText = GUIString.NoSeismicMarker;
        }
        else if (!canAfford)
        {
            buttonText = GUIString.InsufficientFunds + " " + buttonText;
        }

        bool enablePanel = enableButton && (hasShip || hasBetterSeismic);

        purchaseGui.SetButtonState(enablePanel, buttonText);
    }

    /// <summary>
    /// Upgrade deselects the unit and starts the build; HideSelection then clears the selected flag
    /// and the popup.
    /// </summary>
    protected override void ProceedWithUpgrade()
    {
        Upgrade();
        HideSelection();
    }

    /// <summary>
    /// The new license is stored before the feedback call and InvalidSelection, so both of them see
    /// the new zone; a locally controlled ship rebuilds its popup by hiding it and showing it
    /// again.
    /// </summary>
    private void OnUpdateLicenseZone(License li)
    {
        selectedLicense = li;
        FeedbackManager.OnEnterLicense(baseUnit.Owner, li);
        if (InvalidSelection())
        {
            return;
        }
        if (baseUnit.isLocalControlled)
        {
            HideSelection();
            ShowSelection();
        }
    }

    private void OnUpdateLicenseOwner(BasePlayer basePlayer)
    {
        if (InvalidSelection() || !baseUnit.isLocalControlled)
        {
            return;
        }
        guiTycoon.HidePopup();
        ShowSelection();
    }

    /// <summary>
    /// Multiplies startDrillingGame by the deep water multiplier only on deep water licenses, then
    /// casts to int, dropping any fraction: 1000 × 1.5 gives 1500.
    /// </summary>
    private int GetDrillPrice()
    {
        return (int)(SingletonMonoBehaviour<GameBalance>.Instance.startDrillingGame * (selectedLicense.deepWater ? SingletonMonoBehaviour<GameBalance>.Instance.deepWaterLicensePriceMultiplier : 1));
    }

    public override bool CanRun()
    {
        int price = GetDrillPrice();
        // A balance exactly equal to the price is enough.
        if (baseUnit.Owner.Balance < price)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Charges the price first and locks a ship's movement until OilProductionBuilt, then either
    /// starts the local mini game or the AI's simulated one.
    /// </summary>
    public override void Run()
    {
        int price = GetDrillPrice();
        baseUnit.Owner.Purchase(price);
        if (baseUnit.type == UnitType.DeepDrillShip)
        {
            unit.movementLocked = true;
        }
		if (baseUnit.Owner.type == BasePlayer.Type.Local)
		{
			PlayDrillingGame();
		}
		else if (baseUnit.Owner.type == BasePlayer.Type.Ai)
        {
			StartCoroutine(AiPlayMiniGameStats());
		}
    }

    protected override void UpgradeSelected(UpgradeUnitType typeSelected)
    {
        this.upgradeUnitType = typeSelected;
        Debug.Log("UpgradeSelected !" + typeSelected);
        // Any other type leaves productionPlatformPrefab unchanged and only logs a warning.
        switch (upgradeUnitType)
        {
            case UpgradeUnitType.ProductionRigDirty:
                productionPlatformPrefab = prefabPrdouctionRigOld;
                break;
            case UpgradeUnitType.ProductionRigClean:
                productionPlatformPrefab = prefabPrdouctionRigNew;
                break;
            default:
                Debug.LogWarning("Can't act on " + upgradeUnitType);
                break;
        }
        UpdateGui();
    }

    /// <summary>
    /// Also subscribed to onBalanceChanged, so the affordability of both rig panels is refreshed
    /// whenever the balance changes while the panels exist.
    /// </summary>
    private void UpdateGui()
    {
        if (purchaseProductionRigClean == null || purchaseProductionRigDirty == null)
        {
            return;
        }
        if (InvalidSelection())
        {
            return;
        }
        if (purchaseProductionRigClean != null)
        {
            UpdatePanelPrice(purchaseProductionRigClean, UpgradeUnitType.ProductionRigClean, prefabPrdouctionRigNew);
            purchaseProductionRigClean.SetText(GUIString.ProductionPlatformNew, GUIString.PlatformNewDetails);
        }
        if (purchaseProductionRigDirty != null)
        {
            UpdatePanelPrice(purchaseProductionRigDirty, UpgradeUnitType.ProductionRigDirty, prefabPrdouctionRigOld);
            purchaseProductionRigDirty.SetText(GUIString.ProductionPlatformUsed, GUIString.PlatformOldDetails);
        }
    }

    public void SetDrillResult(float result)
    {
        bestResult = result;
        // The reservoir is read before the license state changes and then receives the result.
        Reservoir reservoirfound = selectedLicense.reservoirFound;
        LicenseMap.Instance.ChangeLicenseState(selectedLicense, License.State.DrillingPlayed);
        reservoirfound.SetDrillResult(bestResult);
        Debug.Log(baseUnit + " SetDrillResult " + reservoirfound);
    }

    private void PlayDrillingGame()
    {
        // Deselecting closes the popup; the unit sound lowered here is raised again in
        // DrillingGameComplete.
        baseUnit.owner.unitController.DeSelectUnit();
        SingletonInstantiatingMonoBehaviour<SoundController>.Instance.LowerUnitSound(baseUnit);
        StartCoroutine(DelayedStartDrillingGame());
    }

    IEnumerator DelayedStartDrillingGame()
    {
        // Waits for ClearAndUnloadMemory and one more frame, then starts the mini game with the
        // license's seismic data and the drill price.
        yield return StartCoroutine(ClearMemory.ClearAndUnloadMemory());
        yield return 0;
        DrillMiniGameController.get.StartMiniGame(this, DrillingGameComplete, baseUnit.licenseZone.seismicData, GetDrillPrice());
    }

    private void DrillingGameComplete()
    {
        Debug.Log(baseUnit + " DrillingGameComplete ");
        // Sets DrillingPlayed again, since the AI path also reaches this method after
        // SetDrillResult.
        LicenseMap.Instance.ChangeLicenseState(selectedLicense, License.State.DrillingPlayed);
        if (baseUnit.Owner.type == BasePlayer.Type.Local)
        {
            DrillMiniGameController.get.FinishMiniGame();
            // A local owner ends the mini game, selects the unit again and restores its sound.
            baseUnit.Owner.unitController.SelectUnit(baseUnit);
            SingletonInstantiatingMonoBehaviour<SoundController>.Instance.HeightenUnitSound(
                baseUnit);
        }
    }

    public IEnumerator AiPlayMiniGameStats()
    {
        // The AI records a fixed result of 1 at once and completes after WaitInRealTime(20).
        SetDrillResult(1);
        yield return StartCoroutine(this.WaitInRealTime(20));
        DrillingGameComplete();
    }

    private void ShowSelection()
    {
        if (building == null && baseUnit.type != UnitType.DeepDrillShip)
        {
            Debug.LogWarning("Only buildings and deep drill ships can upgrade to oilrigs");
            return;
        }
        if (InvalidSelection())
        {
            return;
        }
        Debug.Log("Drilling.ShowSelection");
        bool ownedByCurrentPlayer = (selectedLicense.owner == baseUnit.Owner);
        bool canDrill = (selectedLicense.state == License.State.Drilling);
        bool isShip = baseUnit.type == UnitType.DeepDrillShip;
        bool isSeismicPlayed = (selectedLicense.state == License.State.SeismicPlayed);
        List<GuiPanelSidePair> guiPages = new List<GuiPanelSidePair>();
        string headline = GUIString.DrillingHeadline;
        string text = GUIString.DrillingBlockText;

        // The drill panel appears for an owned license in Drilling, or for a ship on an owned
        // license in SeismicPlayed; an owned license in DrillingPlayed gets the two rig panels
        // instead. Any other case shows the default headline with no pages of its own.
        if (ownedByCurrentPlayer)
        {
            if (canDrill || (isShip && isSeismicPlayed))
            {
                bool enableDrilling = CanRun();
                IMessageButtonGui drillingGui = guiTycoon.CreateNewPanel<IMessageButtonGui>(GuiPanelType.DrillingMinigame);
                drillingGui.SetText(GUIString.DrillNowHeadline, GUIString.DrillNowBlockText);
                drillingGui.SetOnOkButtonClicked(Run);
                string buyText = LannevoIntToStringConverter.IntToString(GetDrillPrice());
                drillingGui.SetButtonState(enableDrilling, GUIString.DrillButtonTextAMOUNT.Replace("@AMOUNT@", buyText));
                guiPages.Add(new GuiPanelSidePair(drillingGui));
            }
            else if (selectedLicense.state == License.State.DrillingPlayed)
            {
                headline = GUIString.DrillingPlayedHeadline;
                text = GUIString.DrillingPlayedBlockText;
                GuiPanelSidePair[] upgradePanel = SetupUpgradePanel();
                guiPages.AddRange(upgradePanel);
            }
        }
        // Added before ShowPopup so the SafetyMaintenance panels are part of this popup.
        AddExtraPanels();
        guiTycoon.ShowPopup(headline, text, baseUnit.transform, ColorHelper.TordatraGray, guiPages.ToArray());
    }
    internal void ShowUpgradeSelection()
    {
        // Shows only the rig panels, whatever the license state.
        guiTycoon.HidePopup();
        GuiPanelSidePair[] upgradePanels = SetupUpgradePanel();
        string headline = GUIString.DrillingPlayedHeadline;
        string text = GUIString.DrillingPlayedBlockText;
        guiTycoon.ShowPopup(headline, text, baseUnit.transform, ColorHelper.TordatraGray, upgradePanels);
    }

    private void UnboughtOrEnemyLicense(string panelTitel, IGuiPanel entityPanel)
    {
    }

    protected override void HideSelection()
    {
        base.HideSelection();
    }

    public void ShowResultGui(IMessageButtonGui resultGui)
    {
        // Anchored to this action's transform rather than to baseUnit's.
        guiTycoon.ShowPopup(GUIString.DrillingResult, transform, ColorHelper.TordatraGray, new GuiPanelSidePair(resultGui));
    }
}
