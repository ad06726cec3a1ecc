/*
 * Runs an oil production rig. Once the player's minigame or the AI's simulated result sets the
 * reservoir size and pump rate, one coroutine moves oil from the reservoir into the rig cache
 * every half second. Buying pipes starts a second coroutine that moves cached oil into the owner's
 * oil total. Upgrades take two steps: UpgradeSelected records a choice and ProceedWithUpgrade
 * carries it out. Satellites multiply the pump rate and technology adds barrels. Selecting the rig
 * builds popup panels that UpdateGui refreshes when the owner's balance changes, and
 * OnPhotonSerializeView copies the production state to network copies of the rig.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ProductionUpgradeSatelite : BaseAction {
    public GameObject SatelitePrefab1;
	public GameObject SatelitePrefab2;
	public GameObject SatelitePrefab3;

	/// <summary>
	/// Its buildPrice is the tanker upgrade price, and BuyTanker builds it through
	/// baseUnit.BuildUnit.
	/// </summary>
	public BaseUnit oiltankerPrefab;

    /// <summary>
    /// Hidden until pipes are bought, or until a reconnect restores a rig whose pipe was already
    /// bought.
    /// </summary>
    public GameObject pipes;

    public Reservoir reservoir;
    public bool debugging = false;

    internal List<Unit> tankers = new List<Unit>();

    /// <summary>
    /// Barrels still underground; PumpOilUp lowers it and BuyTech raises it.
    /// </summary>
    internal int reservoirBbl;
    /// <summary>
    /// Barrels pumped up and waiting at the rig; PipeOilToBase drains it into the owner's oil.
    /// </summary>
    internal int rigCacheBbl ;

    /// <summary>
    /// Set once in MinigameComplete; BuyTech takes its expansion percentage from this value, so
    /// every tech level adds the same number of barrels.
    /// </summary>
    internal int startingTotalBarrels;

    /// <summary>
    /// Snapshots that let Update call UpdateTextPanel only when the barrel counts change.
    /// </summary>
    int oldRigCacheBbl;
    int oldReservoirBbl;

    /// <summary>
    /// One-time purchase flags, checked by IsPipesPossible and IsTankerPossible and synced over the
    /// network.
    /// </summary>
    bool hasPurchasedPipe;
    bool hasPurchasedTanker;

    /// <summary>
    /// Set from the minigame result and multiplied on each satellite purchase.
    /// </summary>
    [SerializeField]
    internal int barrelsPumpPrMinute = 0;

    /// <summary>
    /// Set true inside the pumping and piping coroutines so that a reconnect does not start a
    /// second copy of a coroutine that is already running.
    /// </summary>
    [SerializeField]
    bool isPumpingOil = false;
    [SerializeField]
    bool isPipingOil = false;

	/// <summary>
	/// Purchase counts from 0 to 3; each also indexes its price array in GameBalance.
	/// </summary>
	int numberOfUpgradeTech;
	int numberOfSatelites;


    /// <summary>
    /// The reservoir's total barrels, passed to the minigame as the amount to guess.
    /// </summary>
    float potentialBarrels;
    /// <summary>
    /// Starts at the GameBalance default and is replaced when OilPipeController reports the
    /// computed price.
    /// </summary>
    float pipePrice;


    /// <summary>
    /// Taken from the parent object in Start, and again in BuySatelite if a reconnect left it null.
    /// </summary>
    [SerializeField]
    private ProductionNetworkUpgradeSatellite networkUpgrader;

    /// <summary>
    /// Stored by UpgradeSelected and read by ProceedWithUpgrade to choose which purchase to make.
    /// </summary>
    UpgradeUnitType upgradeTypeSelected;

    // gui
    IMessageButtonGui minigameStarterPanel;

    /// <summary>
    /// Set while the upgrade popup is open and nulled in HideSelection; UpdateGui refreshes only
    /// the panels that are not null.
    /// </summary>
    IMessageButtonGui upgradePipes;
    IMessageButtonGui upgradeTanker;
    IMessageButtonGui upgradeTech;
    IMessageButtonGui upgradeSatelite;
	/// <summary>
	/// The actual total barrels in the production. The player may be able to get more barrels out of the reservoir
	/// after purchasing tech upgrade
	/// </summary>
	int actualTotalBarrels;

    /// <summary>
    /// Copied from baseUnit in Start and sent with the rest of the synced state.
    /// </summary>
    public int ownerUid;

    /// <summary>
    /// Calls GetComponent each time it is read; nothing is cached.
    /// </summary>
    public PhotonView photonView
    {
        get { return GetComponent<PhotonView>(); }
    }


    /// <summary>
    /// Only the local and AI owners read the reservoir. Network copies get their barrel state from
    /// OnPhotonSerializeView.
    /// </summary>
    protected override void Start() {
        base.Start() ;


        if (baseUnit.Owner.type != BasePlayer.Type.Network) {

            reservoir = selectedLicense.reservoirFound;
            // After a reconnect the license may hold no reservoir, and potentialBarrels then stays
            // 0.
            if (reservoir == null && ReconnectController.hasReconnected) {
                Debug.LogError("A reservoir was null on a production platform during start but this is probably just due to a reconnect.");
            }
            else {
                potentialBarrels = reservoir.totalBarrels;
            }
        }

        // The local player gets the selection and balance events, which drive ShowSelection,
        // HideSelection and UpdateGui.
        if (baseUnit.Owner.type == BasePlayer.Type.Local) {

            baseUnit.onSelected += ShowSelection;
            baseUnit.onDeSelected += HideSelection;
            baseUnit.Owner.onBalanceChanged += UpdateGui;


            pipePrice = GameBalance.Instance.pipePrice;
            // The pipe price is computed per building and arrives later through
            // PipePriceCalculated.
            OilPipeController.Instance.GetPipePrice(baseUnit as Building,PipePriceCalculated);

            // select the unit to center the camera over it
            baseUnit.Owner.unitController.SelectUnit(baseUnit);
        }

        else if (baseUnit.Owner.type == BasePlayer.Type.Ai) {

            // An AI owner starts its simulated minigame as soon as the rig exists.
            Run();
        }



        // Runs for every owner type, so network copies also get the satellite visual controller.
        networkUpgrader = transform.parent.GetComponent<ProductionNetworkUpgradeSatellite>();
        ownerUid = baseUnit.ownerUid;

        EventManager.Instance.TriggerEvent(EventManager.Event.OilProductionBuilt, this);
    }



    /// <summary>
    /// Calls UpdateTextPanel only on a change in barrel counts, then redraws the oil bar for the
    /// local owner once the minigame has been played.
    /// </summary>
    protected override void Update() {
        base.Update();

        if (rigCacheBbl != oldRigCacheBbl ||
             reservoirBbl != oldReservoirBbl) {
            UpdateTextPanel();
        }



		// Compares the enum values as numbers, so ProductionPlayed and every state numbered above
		// it count as played.
		bool hasPlayedMinigame = ((int)selectedLicense.state >= (int)License.State.ProductionPlayed);

        if (baseUnit.Owner.type == BasePlayer.Type.Local
            && selectedLicense != null && hasPlayedMinigame) {
			// The bar shows the share of oil left, counting reservoir and cache together. With
			// actualTotalBarrels 1000, reservoirBbl 600 and rigCacheBbl 100 the scale is 0.7.
			// Clamping keeps it between 0 and 1 after tech raises the reservoir, and Unity's
			// InverseLerp returns 0 while actualTotalBarrels is still 0.
			float newScale = Mathf.InverseLerp (0, actualTotalBarrels, Mathf.Clamp(reservoirBbl + rigCacheBbl,0,actualTotalBarrels));

			if(debugging)
			{
				Debug.Log("this.actualTotalBarrels="+actualTotalBarrels+", reservoirBbl="+reservoirBbl+", rigCacheBbl="+rigCacheBbl+", scale.x="+newScale);
			}

			// update the oil bar underneath the production rig icon
            baseUnit.unitLogoGui.UpdateOilBar(new Vector2(newScale, newScale),
                LannevoIntToStringConverter.IntToString(rigCacheBbl + reservoirBbl));
        }
        
    }

    // click menu

    public override void Run() {
        // Runs the minigame: a locally controlled rig opens the minigame UI, an AI rig simulates a
        // result, and a network rig does nothing.
        if (!CanRun())
            return;

        if (baseUnit.isLocalControlled) {
            StartProductionGame();
        }
        else if (baseUnit.owner.type == BasePlayer.Type.Ai) {

            StartCoroutine(AiPlayMiniGame());
        }
    }

    /// <summary>
    /// The only condition is that this action sits on a building.
    /// </summary>
    public override bool CanRun() {
        if (building == null) {
            Debug.LogWarning("Only buildings can Run the minigame");
            return false;
        }


        return true;
    }

    /// <summary>
    /// First step of a purchase; nothing is bought until ProceedWithUpgrade runs.
    /// </summary>
    protected override void UpgradeSelected(UpgradeUnitType typeSelected) {
        Debug.Log("UpgradeSelected "+typeSelected);

        upgradeTypeSelected = typeSelected;

    }

    /// <summary>
    /// Uses the type saved by the latest UpgradeSelected; each Buy method runs its own
    /// affordability checks.
    /// </summary>
    protected override void ProceedWithUpgrade() {
        Debug.Log("ProceedFromUpgrade " + upgradeTypeSelected);
        switch (upgradeTypeSelected) {
            case UpgradeUnitType.Pipes:
                BuyPipeUpgrade();
                break;
            case UpgradeUnitType.Tanker:
                BuyTanker();
                break;
            case UpgradeUnitType.ProductionSatelite:
                BuySatelite();
                break;
            case UpgradeUnitType.ProductionTechnology:
                BuyTech();
                break;
            default:
                Debug.LogError("Unknown ProceedFromUpgrade typeSelected" + upgradeTypeSelected);
                break;
        }
    }

    /// <summary>
    /// Buying pipes needs a rig that is not a dirty rig, pipes not yet bought, and enough money for
    /// the current pipePrice.
    /// </summary>
    public bool CanPurchasePipeUpgrade() {
        if (!IsPipesPossible())
        {
            return false;
        }

        return baseUnit.Owner.CanPurchase((int)pipePrice);
    }

    bool IsPipesPossible() {
        if (hasPurchasedPipe) {
            return false;
        }

        // Dirty rigs can never get pipes; the popup shows the unavailable text for them.
        if (baseUnit.specificType == UpgradeUnitType.ProductionRigDirty) {
            return false;
        }

        return true;
    }

    public void BuyPipeUpgrade() {
        // If Purchase returns false, nothing changes.
        if (baseUnit.Owner.Purchase((int)pipePrice)) {

            hasPurchasedPipe = true;
            pipes.SetActive(true);
            // Piping starts right away, draining whatever is in the rig cache.
            StartCoroutine(PipeOilToBase());
            // activate the line
            LicenseMap.Instance.ChangeLicenseState(selectedLicense,License.State.Producing);

            if (baseUnit.Owner.type == BasePlayer.Type.Local)
                UpdateGui();

            FeedbackManager.Instance.OnProducingOil(baseUnit.Owner);
        }
    }

    public bool CanPurchaseTanker() {
        if (!IsTankerPossible()) {
            return false;
        }

        return baseUnit.Owner.CanPurchase(oiltankerPrefab.buildPrice);
    }

    bool IsTankerPossible() {
        if (hasPurchasedTanker) {
            return false;
        }

        return true;
    }

    public void BuyTanker() {
        // The flag is set before building, so only one tanker can ever be ordered from this rig.
        // This method itself makes no Purchase call.
        hasPurchasedTanker = true;


        // Moves the spawn point to the nearest pathfinding node so the tanker appears on the
        // navigable graph.
        building.spawnPoint.transform.position = AstarPath.active.GetNearest(building.spawnPoint.transform.position).clampedPosition;
        // When the tanker is finished, OilTankersBuilt links it to this rig.
        baseUnit.BuildUnit(oiltankerPrefab, OilTankersBuilt, null);
        LicenseMap.Instance.ChangeLicenseState(selectedLicense, License.State.Producing);


        if (baseUnit.Owner.type == BasePlayer.Type.Local)
            UpdateGui();

        FeedbackManager.Instance.OnProducingOil(baseUnit.Owner);
    }

    public bool CanPurchaseTech()
    {
        string hasPurchasedText; 
           
           return CanPurchaseTech(out hasPurchasedText); 
    }

    /// <summary>
    /// reasonText starts as the level and price label and is replaced by an insufficient-funds text
    /// when the owner cannot pay. The price is looked up before the level cap is checked, so
    /// productionTechPrice needs an entry at index 3 once three levels are bought.
    /// </summary>
    public bool CanPurchaseTech(out string reasonText) {


        int productionTechPrice = GameBalance.Instance.productionTechPrice[numberOfUpgradeTech];

        string productionTechPriceString = LannevoIntToStringConverter.IntToString(productionTechPrice);

        reasonText = GUIString.LevelLEVELButtonTextAMOUNT.Replace("@LEVEL@", numberOfUpgradeTech.ToString()).Replace("@AMOUNT@", productionTechPriceString);

        // Three tech levels at most.
        if (numberOfUpgradeTech >= 3)
        {
            return false;
        }

        if (!baseUnit.Owner.CanPurchase(productionTechPrice))
        {
            reasonText = GUIString.InsufficientFunds + " " + productionTechPriceString;

            return false;
        }

        // Gives the same result as the check above, so reaching this line means true.
        return baseUnit.Owner.CanPurchase(productionTechPrice);
    }

    public void BuyTech() {
        if (!CanPurchaseTech()){
            return;
        }
          
        baseUnit.owner.Purchase( GameBalance.Instance.productionTechPrice[numberOfUpgradeTech]);
        // The count goes up only after the purchase, at the price of the level just bought.
        numberOfUpgradeTech++;

        // increase the total barrels and the barrels in the reservoir
        int increaseBarrels = Mathf.RoundToInt(startingTotalBarrels / 100f * GameBalance.Instance.techReservoirExpansion);
        // With startingTotalBarrels 10000 and techReservoirExpansion 15, 10000 / 100 × 15 gives
        // 1500 barrels. They are added to both actualTotalBarrels and reservoirBbl, so the oil
        // bar's share stays consistent.
        actualTotalBarrels += increaseBarrels;
        int newReservoirBarrel =  reservoirBbl + increaseBarrels;
        
        Debug.Log("BuyTech level "+numberOfUpgradeTech+" going from "+ startingTotalBarrels + " reservoirBbl added by "
            + increaseBarrels + " to get "+ newReservoirBarrel+".");

        reservoirBbl= newReservoirBarrel;

        if (baseUnit.Owner.type == BasePlayer.Type.Local)
            UpdateGui();
    }


    public bool CanPurchaseSatelite()
    {
        string hasPurchasedText; 
            return CanPurchaseSatelite(out hasPurchasedText); 
    }

    /// <summary>
    /// Works like CanPurchaseTech. The price lookup also runs before the cap check, so
    /// productionSatelitePrice needs an entry at index 3.
    /// </summary>
    bool CanPurchaseSatelite(out string hasPurchasedText ) {
        int productionSatelitePrice = GameBalance.Instance.productionSatelitePrice[numberOfSatelites];

        string productionSatelitePriceString = LannevoIntToStringConverter.IntToString(productionSatelitePrice);

        hasPurchasedText = GUIString.LevelLEVELButtonTextAMOUNT.Replace("@LEVEL@", numberOfSatelites.ToString()).Replace("@AMOUNT@", productionSatelitePriceString);

        if (numberOfSatelites >= 3) {
            return false;
        }

        if (!baseUnit.Owner.CanPurchase(productionSatelitePrice))
        {
            hasPurchasedText = GUIString.InsufficientFunds + " " + productionSatelitePriceString;
            return false;
        }

        return true;
    }

    public void BuySatelite() {
        if (!CanPurchaseSatelite())
        {
            return;
        }
            
		// The return value of Purchase is not checked, because CanPurchaseSatelite has just
		// confirmed the owner can afford it.
		baseUnit.owner.Purchase (GameBalance.Instance.productionSatelitePrice [numberOfSatelites]);
		numberOfSatelites++;

        // just in case we reconnected..
        if (ReconnectController.hasReconnected && networkUpgrader==null) {
            // A reconnect can leave the reference unset, so it is fetched again from the parent.
            networkUpgrader = transform.parent.GetComponent<ProductionNetworkUpgradeSatellite>();
        }
        // Gets the new count, 1 to 3, to choose which satellite visuals to show.
        networkUpgrader.ActivateSatellite(numberOfSatelites);

		if(numberOfSatelites > 3)
		{
            Debug.Log("I cant' upgrade any farther, I'm already all the way upgraded!\n"+ numberOfSatelites);
		}

		//should not change anything accept from the look of the production unit (it can not move)
		Pathfinding.RVO.RVOController rvo = baseUnit.GetComponent<Pathfinding.RVO.RVOController>();
		if(rvo != null)
		{
			// The avoidance radius grows with each satellite: 120 for one, 140 for two, 160 for
			// three.
			int targetRadius = 100 + (numberOfSatelites * 20);
			DG.Tweening.Core.DOSetter<float> assignRvo = delegate(float value) {
				rvo.radius = value;
			};
			// Tweens the radius over one second instead of setting it at once.
			DG.Tweening.DOTween.To(assignRvo, rvo.radius, targetRadius, 1.0f).SetEase(DG.Tweening.Ease.InOutBack);
		}

		// increase the pump rate
        float productionRate = GameBalance.Instance.satelitePumpRate;
		// The multiplier compounds. With 60 barrels a minute and a rate of 1.5, one satellite
		// gives 90 and a second gives 135.
		float newBarrelPumpPrMinute = barrelsPumpPrMinute * productionRate;

		Debug.Log("BuySatelite level "+numberOfSatelites+" going from "+ barrelsPumpPrMinute + " barrelsPumpPrMinute multiplied by "
            + productionRate + " to get "+ newBarrelPumpPrMinute+".");

		// The rate is stored as an int, so it is rounded after each multiplication.
		barrelsPumpPrMinute = Mathf.RoundToInt(newBarrelPumpPrMinute);

		if (baseUnit.Owner.type == BasePlayer.Type.Local)
			UpdateGui();

        // Refreshes the building's pathfinding graph area after the RVO radius change.
        building.UpdateGraph();
	}

    // EVENTS

    void PipePriceCalculated(float price) {
        // Callback from OilPipeController.GetPipePrice in Start.
        pipePrice = price;
    }

    // GUI STUFF
    void ShowSelection() {
        // Builds the popup for the license state: the minigame starter before the game is played,
        // and the upgrade panels afterwards.
        if (building == null) {
            Debug.LogWarning("Only buildings can upgrade to oilrigs");
            return;
        }

        // Guards against building the panels twice while the rig stays selected.
        if (selected)
            return;

        selected = true;

        AddExtraPanels();

        // Before the minigame has been played, the popup shows only the starter panel.
        if (selectedLicense.state == License.State.Production) {

            // setup the minigame starter
            minigameStarterPanel = guiTycoon.CreateNewPanel<IMessageButtonGui>(GuiPanelType.ProductionMinigame);
            minigameStarterPanel.SetButtonState(CanRun(), GUIString.Start);
            minigameStarterPanel.SetOnOkButtonClicked(StartProductionGame);
            minigameStarterPanel.SetText(GUIString.ProductionMiniGameHeadline,GUIString.ProductionMiniGameBlockText);


            guiTycoon.ShowPopup(GUIString.ProductionHeadline,GUIString.ProductionBlockText,
                baseUnit.transform,
				ColorHelper.TordatraGray,
                new GuiPanelSidePair(minigameStarterPanel, false)
            );

        }
        else if (selectedLicense.state == License.State.ProductionPlayed || selectedLicense.state == License.State.Producing) {

            // The tanker and pipe panels appear only while those upgrades are still possible; the
            // satellite and tech panels are always added.
            List<GuiPanelSidePair> panels = new List<GuiPanelSidePair>();

            // OIL TANKER UPGRADE
            if (IsTankerPossible()) {
                upgradeTanker = SetupUpgrade(UpgradeUnitType.Tanker, GuiPanelType.PurchaseTanker, oiltankerPrefab.buildPrice,
                    GUIString.ProductionTankerHeadline, GUIString.ProductionTankerBlockText);

                panels.Add(new GuiPanelSidePair(upgradeTanker, false));
            }

            // PIPE UPGRADE
            if (IsPipesPossible()) {
                // BUY INFRASTRUCTURE PANEL

                string blockText = GUIString.ProductionPipesBlockText;

                // Here the deep-water text wins over the dirty-rig text. UpdateGui checks the
                // dirty rig first.
                if (selectedLicense.deepWater) {
                    blockText = GUIString.ProductionPipesBlockTextDeep;
                }
                else {
                    if (baseUnit.specificType == UpgradeUnitType.ProductionRigDirty) {
                        blockText = GUIString.ProductionPipesBlockTextUnavailable;
                    }
                }

                upgradePipes = SetupUpgrade(UpgradeUnitType.Pipes, GuiPanelType.PurchasePipes, (int)pipePrice,
                    GUIString.ProductionPipesHeadline, blockText);

                panels.Add(new GuiPanelSidePair(upgradePipes, false));
            }


			// At three satellites this reads index 3 of the price array.
			int price = GameBalance.Instance.productionSatelitePrice[numberOfSatelites];
			// PUMP UPGRADE
			{
				string blockText = GUIString.ProductionUpgradeSatelliteBlockText;

				// The text depends on how many satellites are already bought, from 0 to 3 or more.
				if(numberOfSatelites == 1)
					blockText = GUIString.ProductionUpgradeSatelliteBlockText1;
				else if(numberOfSatelites == 2)
					blockText = GUIString.ProductionUpgradeSatelliteBlockText2;
				else if(numberOfSatelites >= 3)
					blockText = GUIString.ProductionUpgradeSatelliteBlockText3;

				upgradeSatelite = SetupUpgrade(UpgradeUnitType.ProductionSatelite, GuiPanelType.PurchaseSatellite, price,
					GUIString.ProductionUpgradeSatelliteHeadline, blockText);

				string hasPurchasedText;

				bool canPurchaseNow  =  CanPurchaseSatelite(out hasPurchasedText);

				// Replaces the button state from SetupUpgrade with the result of the cap and funds
				// check and its label.
				upgradeSatelite.SetButtonState(canPurchaseNow,hasPurchasedText);

				panels.Add(new GuiPanelSidePair(upgradeSatelite, false));
			}

			price = GameBalance.Instance.productionTechPrice[numberOfUpgradeTech];

			{
				string blockText = GUIString.ProductionUpgradeTechBlockText;

				if(numberOfUpgradeTech == 1)
					blockText = GUIString.ProductionUpgradeTechBlockText1;
				else if(numberOfUpgradeTech == 2)
					blockText = GUIString.ProductionUpgradeTechBlockText2;
				else if(numberOfUpgradeTech >= 3)
					blockText = GUIString.ProductionUpgradeTechBlockText3;


				// Uses the same level-based text choice as the satellite panel, keyed on the tech
				// count.
				upgradeTech = SetupUpgrade(UpgradeUnitType.ProductionTechnology, GuiPanelType.PurchaseTechnology, price,
					GUIString.ProductionUpgradeTechHeadline, blockText);

				string hasPurchasedText;


				bool canPurchaseNow = CanPurchaseTech(out hasPurchasedText);
				
				upgradeTech.SetButtonState(canPurchaseNow, hasPurchasedText);

				panels.Add(new GuiPanelSidePair(upgradeTech, false));
			}
            // SHOW THE PANEL
            guiTycoon.ShowPopup(GUIString.ProductionProducingHeadline,GUIString.ProductionProducingBlockText,
                baseUnit.transform,
				ColorHelper.TordatraGray,panels.ToArray()
            );

        }
        else {
            Debug.LogError("Unknown license state for production, can't show.");
        }

         
    }


    /// <summary>
    /// Nulls the panel references so balance changes after the popup closes do not touch the old
    /// panels.
    /// </summary>
    protected override void HideSelection() {
        upgradePipes = null;
        upgradeTanker = null;
        upgradeTech = null;
        upgradeSatelite = null;

        base.HideSelection();
    }

    /// <summary>
    /// The snapshots update only while the rig is selected. While it is not selected, Update keeps
    /// seeing a change and calls this every frame.
    /// </summary>
    void UpdateTextPanel() {
        if (!selected)
            return;

        if (baseUnit.isLocalControlled) {
        }

        oldReservoirBbl = reservoirBbl;
        oldRigCacheBbl = rigCacheBbl;

    }

    /// <summary>
    /// Called on every balance change and after each purchase. It refreshes price, text and button
    /// state for each panel that is open.
    /// </summary>
    void UpdateGui() {
        if (InvalidSelection())
            return;


        // update minigame starter
        if (minigameStarterPanel != null) {
        }


        // UPGADE SATELITE

		if (upgradeSatelite != null) {
			// The price and text are read again, so they follow the satellite count after a
			// purchase.
			int price = GameBalance.Instance.productionSatelitePrice[numberOfSatelites];

			string blockText = GUIString.ProductionUpgradeSatelliteBlockText;
			
			if(numberOfSatelites == 1)
				blockText = GUIString.ProductionUpgradeSatelliteBlockText1;
			else if(numberOfSatelites == 2)
				blockText = GUIString.ProductionUpgradeSatelliteBlockText2;
			else if(numberOfSatelites >= 3)
				blockText = GUIString.ProductionUpgradeSatelliteBlockText3;

			UpdatePanelPrice (upgradeSatelite, price, CanPurchaseSatelite(),
				GUIString.ProductionUpgradeSatelliteHeadline, blockText);
		}
		// TECH UPGRADE


        if (upgradeTech != null) {

            int price = GameBalance.Instance.productionTechPrice[numberOfUpgradeTech];


            string blockText = GUIString.ProductionUpgradeTechBlockText;
            
            if(numberOfUpgradeTech == 1)
                blockText = GUIString.ProductionUpgradeTechBlockText1;
            else if(numberOfUpgradeTech == 2)
                blockText = GUIString.ProductionUpgradeTechBlockText2;
            else if(numberOfUpgradeTech >= 3)
                blockText = GUIString.ProductionUpgradeTechBlockText3;

            
            UpdatePanelPrice(upgradeTech, price, CanPurchaseTech(),
                GUIString.ProductionUpgradeTechHeadline,blockText);
        }

        // OIL TANKER
        if (upgradeTanker != null) {
			// The tanker price is fixed by its prefab.
			int price = oiltankerPrefab.buildPrice;

			UpdatePanelPrice (upgradeTanker, price, CanPurchaseTanker(),
				GUIString.ProductionTankerHeadline, GUIString.ProductionTankerBlockText);
		}
		// PIPES
		if (upgradePipes != null) {
			string blockText = GUIString.ProductionPipesBlockText;
			
			// Once pipes are bought, the bought text replaces the other pipe texts.
			if (hasPurchasedPipe) {
				blockText = GUIString.ProductionPipesBlockTextBought;
			}
			else {
				if (baseUnit.specificType == UpgradeUnitType.ProductionRigDirty) {
					blockText = GUIString.ProductionPipesBlockTextUnavailable;
				}
				else if (selectedLicense.deepWater) {
					blockText = GUIString.ProductionPipesBlockTextDeep;
				}
			}

			UpdatePanelPrice (upgradePipes, (int)pipePrice, CanPurchasePipeUpgrade(),
				GUIString.ProductionPipesHeadline, blockText);
		}
    }


    /// <summary>
    /// Deselects first so the popup closes before the minigame overlay opens. BeginGame reports
    /// back through MinigameComplete.
    /// </summary>
    void StartProductionGame() {


        // start the minigame overlay in, Gui/
        baseUnit.owner.unitController.DeSelectUnit();

        SingletonMonoBehaviour < ProductionGameController>.Instance.BeginGame(potentialBarrels, MinigameComplete);
    }



    /// <summary>
    /// Simulates the minigame for an AI owner after a real-time delay: one second offline and five
    /// seconds online.
    /// </summary>
    IEnumerator AiPlayMiniGame() {
        // it takes some time for the ai to guess how much is in the reservoir
        if (PhotonNetwork.offlineMode) {
            yield return StartCoroutine(this.WaitInRealTime(1.0f)); 
        }
        else {
            yield return StartCoroutine(this.WaitInRealTime(5.0f)); 
        }

        // A perfect score combined with a random weight between 0.6 and 1.0, which
        // ProductionGameMecanics turns into barrels and a pump rate.
        float aiWeight = UnityEngine.Random.Range(0.6f, 1.0f);

        float aiScore = 1.0f;

        ProductionGameMecanics gameMechanics = new ProductionGameMecanics(potentialBarrels);

        float totalBarrels = gameMechanics.GetBarrelsFromScore(aiScore, aiWeight);
        float barrelsPrMinute = gameMechanics.GetBarrelsPrMinuteFromScore(aiScore, aiWeight);

        MinigameComplete(totalBarrels, barrelsPrMinute);
    }


    /// <summary>
    /// Shared end point for the player's minigame and the AI simulation. It resets the reservoir,
    /// cache, pump rate and totals, then starts pumping.
    /// </summary>
    void MinigameComplete(float resTotalBarrels, float barrelsPrMinute) {
        Debug.Log(baseUnit + " MinigameComplete " + resTotalBarrels + " " + barrelsPrMinute);

        reservoirBbl = (int)resTotalBarrels;
        rigCacheBbl = 0;

        // The cache has just been set to 0, so this equals the reservoir size.
        startingTotalBarrels = rigCacheBbl + reservoirBbl;

        barrelsPumpPrMinute = (int)barrelsPrMinute;

		actualTotalBarrels = reservoirBbl; 

        // Moving the license to ProductionPlayed is what makes ShowSelection offer the upgrade
        // panels.
        LicenseMap.Instance.ChangeLicenseState(selectedLicense,License.State.ProductionPlayed);

        // Pumping begins right away, before any pipe or tanker is bought.
        StartCoroutine(PumpOilUp());

        // reselect the object so the gui is updated
        if (baseUnit.isLocalControlled) {
            // Deselecting and reselecting rebuilds the popup for the new license state.
            baseUnit.Owner.unitController.DeSelectUnit();
            baseUnit.Owner.unitController.SelectUnit(baseUnit);
        }
    }

    /// <summary>
    /// Every half second, moves up to pumpCapacity barrels from the reservoir into the cache. At
    /// 120 barrels a minute that is 120 / 60 × 0.5 = 1 barrel per tick.
    /// </summary>
    IEnumerator PumpOilUp() {
        yield return new WaitForSeconds(0.5f);

        // The capacity is computed once, when the coroutine starts.
        float pumpCapacity = barrelsPumpPrMinute / 60f * 0.5f;
        float inPump = 0;

        Debug.Log("Pumping " + pumpCapacity + " ");
        int amount = 0;
        rigCacheBbl += amount;
        reservoirBbl -= amount;

        // The loop keeps going while the application is playing; Unity stops it when the object is
        // disabled or destroyed.
        do {
            
            isPumpingOil = true;
            yield return new WaitForSeconds(0.5f);


            // don't pump while shut down
            if (baseUnit.lockedDown || baseUnit.shutDown) {

            }
            else {

                // Fractions build up in inPump. At 0.25 barrels per tick, one whole barrel moves
                // every fourth tick.
                inPump += GetOilFromReservoir(pumpCapacity);

                // Only whole barrels move, and the leftover fraction stays in inPump for the next
                // tick.
                amount = Mathf.FloorToInt(inPump);
                inPump -= amount;

                if (rigCacheBbl == 0 && amount > 0) {
                }

                rigCacheBbl += amount;
                reservoirBbl -= amount;
                
                UpdateTextPanel();
            }

        } while (Application.isPlaying);
    }

    /// <summary>
    /// Every 0.3 seconds, moves cached barrels into the owner's oil. With pipeCapacityPrMinute 600
    /// that is 600 / 60 × 0.3 = 3 barrels per tick.
    /// </summary>
    IEnumerator PipeOilToBase() {
        yield return new WaitForSeconds(0.3f);

        float capasity = GameBalance.Instance.pipeCapacityPrMinute / 60f * 0.3f;
        float inPump = 0f;

        do {
            isPipingOil = true;

            yield return new WaitForSeconds(0.3f);

            if (baseUnit.lockedDown || baseUnit.shutDown)
            {
            }
            else {
                // GetOil caps the amount at the cache, and the result is rounded to whole barrels
                // before it builds up.
                inPump += Mathf.RoundToInt(GetOil(capasity));

                int amount = Mathf.FloorToInt(inPump);
                inPump -= amount;

                // Barrels leave the cache and are credited to the owner in the same step.
                rigCacheBbl -= amount;
                baseUnit.Owner.AddOil(amount);

                UpdateTextPanel();
            }

        } while (Application.isPlaying);

        // Reached only after Application.isPlaying turns false.
        Debug.LogWarning("Pipe pumping has stopped " + reservoirBbl + " " + rigCacheBbl);
    }


    /// <summary>
    /// Never takes more than the reservoir holds; an empty reservoir gives 0.
    /// </summary>
    float GetOilFromReservoir(float amount) {
        return Mathf.Min(amount, reservoirBbl);
    }

    /// <summary>
    /// Never takes more than the cache holds, so the pipe cannot drain the cache below zero.
    /// </summary>
    float GetOil(float amount) {
        return Mathf.Min(amount, rigCacheBbl);
    }



    /// <summary>
    /// Finds the TaxiOil component on the new tanker and links it to this rig as the oil source.
    /// </summary>
    void OilTankersBuilt(BaseUnit newUnit) {
        TaxiOil oilTaker = newUnit.GetComponentInChildren<TaxiOil>();
        oilTaker.SetProductionRig(this);
    }



    #region network behaviour

    // This method allows us to send and receive information through the PhotonView Observed property in the inspector
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        // The owner writes and copies read the same ten fields in the same order; a change on
        // either side must be matched on the other.
        if (stream.isWriting) {

            stream.Serialize(ref reservoirBbl);
            stream.Serialize(ref rigCacheBbl);
            stream.Serialize(ref startingTotalBarrels);
            stream.Serialize(ref barrelsPumpPrMinute);
			stream.Serialize(ref actualTotalBarrels);
			stream.Serialize(ref hasPurchasedTanker);
			stream.Serialize(ref hasPurchasedPipe);
			stream.Serialize(ref numberOfUpgradeTech);
			stream.Serialize(ref numberOfSatelites);
            stream.Serialize(ref ownerUid);
            

            //synch photon pipe
            if (ReconnectController.hasReconnected && barrelsPumpPrMinute > 0 && !isPumpingOil) {
                StartCoroutine(PumpOilUp());
            }
            if (ReconnectController.hasReconnected && hasPurchasedPipe && !isPipingOil) {
                pipes.SetActive(true);
                StartCoroutine(PipeOilToBase());
            }
            
        }
        else {
			stream.Serialize(ref reservoirBbl);
			stream.Serialize(ref rigCacheBbl);
			stream.Serialize(ref startingTotalBarrels);
			stream.Serialize(ref barrelsPumpPrMinute);
			stream.Serialize(ref actualTotalBarrels);
			stream.Serialize(ref hasPurchasedTanker);
			stream.Serialize(ref hasPurchasedPipe);
			stream.Serialize(ref numberOfUpgradeTech);				
			stream.Serialize(ref numberOfSatelites);
            stream.Serialize(ref ownerUid);
		}
    }
    #endregion

}
