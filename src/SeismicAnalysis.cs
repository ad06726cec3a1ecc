/*
 * Runs a seismic survey on a license and then lets the owner buy an offshore drilling rig for it.
 * ManualStart hooks the selection callbacks. A local owner then plays the seismic minigame after
 * memory is freed, while an AI owner picks the cheapest available rig and runs a scripted survey
 * that creates a reservoir directly. Once a reservoir exists, selecting the unit shows rig
 * purchase panels, and the chosen type sets OilrigPrefab through UpgradeSelected. Upgrade asks the
 * AvailabilityManager to buy the rig through a network operation, and only the success callback
 * records the purchase, builds the rig and starts a purchase cooldown.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Analysis of reservoir, lets the player pick an off shore rig
/// </summary>
public class SeismicAnalysis : BaseAction
{
	public BaseUnit prefabNewSemisub;
	public BaseUnit prefabNewJackup;
	public BaseUnit prefabDeepDrillShip;

	/// <summary>
	/// Prefab to build for the selected rig type. UpgradeSelected sets it, and CanUpgrade,
	/// OnPurchaseSuccess and the construction callbacks read it, so a type must be selected before
	/// any of those run.
	/// </summary>
	private BaseUnit OilrigPrefab;
	private UpgradeUnitType selectedUpgradeUnitType;

	private IMessageButtonGui purchaseDeepDrill;
	private IMessageButtonGui purchaseJackupNew;
	private IMessageButtonGui purchaseSemisubNew;

	/// <summary>
	/// Time.time before which CanUpgrade refuses a purchase. It starts at zero, so the first
	/// purchase is not held back.
	/// </summary>
	private float canPurchaseAfter;
	
	
	/// <summary>
	/// Only the AI survey in this class assigns it. The local path reads the reservoir from
	/// selectedLicense instead.
	/// </summary>
	internal Reservoir reservoirFound = null;

	internal bool trapAnalysisBought = false;
	internal bool capAnalysisBought = false;
	internal bool reservoirAnalysisBought = false;

	/// <summary>
	/// Called explicitly rather than by Unity. It runs base.Start before reading baseUnit and
	/// hooking the selection events.
	/// </summary>
	public void ManualStart()
	{
		base.Start();


		baseUnit.onSelected += ShowSelection;
		baseUnit.onDeSelected += HideSelection;

		if (baseUnit.isLocalControlled)
		{
			// Clears the current selection and points the movement controller at this unit before
			// the minigame begins.
			baseUnit.Owner.unitController.DeSelectUnit();
			TycoonMovementController.Instance.SetTargetPosition(baseUnit.transform.position, false);
			// Only locally controlled units subscribe, which is why OnDestroy checks the same
			// condition before unsubscribing.
			SingletonInstantiatingMonoBehaviour<EventManager>.Instance.SubscribeTo(EventManager.Event.DrillingAvailableAmountChanged, UpdateGui);
			PlaySeismicMinigameLocal();
		}
		else if (baseUnit.owner.type == BasePlayer.Type.Ai)
		{
			// The AI takes the cheapest available rig of the three. UpgradeSelected then sets both
			// the type and OilrigPrefab from that choice.
			var oilrigs = new BaseUnit[] {prefabDeepDrillShip, prefabNewJackup, prefabNewSemisub};
			selectedUpgradeUnitType = AiPlayer.FindCheapestAvailable( oilrigs );
			UpgradeSelected( selectedUpgradeUnitType );

			// Deep-water licenses override the price choice and always get the deep drill ship.
			if( selectedLicense.deepWater ) // force deepDrill
			{
				selectedUpgradeUnitType = UpgradeUnitType.DeepDrillShip;
				OilrigPrefab = prefabDeepDrillShip;
			}
			// For an AI owner, Run starts the coroutine that creates the reservoir without the
			// minigame.
			Run();
		}
	}

	protected void OnDestroy()
	{
		// The EventManager may already be gone during teardown, and only local units subscribed in
		// ManualStart.
		if(SingletonMonoBehaviour<EventManager>.Present && baseUnit.isLocalControlled)
		{
		SingletonInstantiatingMonoBehaviour<EventManager>.Instance.UnSubscribeToNow(EventManager.Event.DrillingAvailableAmountChanged, UpdateGui);
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Rebuilds all three purchase panels on every call, then fills their prices and availability
	/// through UpdateGui.
	/// </summary>
	public void CreateUpgradePanel()
	{
		purchaseJackupNew = SetupUpgradeWithAvailability( UpgradeUnitType.JackupClean, GuiPanelType.PurchaseJackupNew, prefabNewJackup.buildPrice, string.Empty);
		purchaseSemisubNew = SetupUpgradeWithAvailability( UpgradeUnitType.SemiSubClean, GuiPanelType.PurchaseSemiSubNew, prefabNewSemisub.buildPrice, string.Empty);
		purchaseDeepDrill = SetupUpgradeWithAvailability( UpgradeUnitType.DeepDrillShip, GuiPanelType.PurchaseDeepDrillShip, prefabDeepDrillShip.buildPrice, string.Empty);

		UpdateGui();
	}

	public void Upgrade()
	{
		if (building == null)
		{
			Debug.LogWarning("Only buildings can upgrade to oilrigs");
			return;
		}

		// CanUpgrade also requires the purchase cooldown to have passed, so a second purchase
		// during construction ends here.
		if( !CanUpgrade() )
		{
			Debug.LogWarning("Some one needs to check can run");
			return;
		}

		int uid = baseUnit.owner.uid;
		// The key combines the owner uid and the rig type. The AvailabilityManager answers through
		// OnPurchaseSuccess or OnPurchaseFailure.
		string key = NetworkOperation.GetKey<SeismicAnalysis>(uid, selectedUpgradeUnitType);
		NetworkOperation networkOperation = new NetworkOperation( key, OnPurchaseSuccess, OnPurchaseFailure );
		SingletonMonoBehaviour<AvailabilityManager>.Instance.TryPurchaseDrillUnit( uid, selectedUpgradeUnitType, networkOperation );
	}

	/// <summary>
	/// Returns true only when at least one rig of the type is available, the owner can pay
	/// OilrigPrefab.buildPrice, and the cooldown has passed. For example, an AvailableAmount of 0
	/// gives false however much money the owner has.
	/// </summary>
	public bool CanUpgrade()
	{
		var availabilityManager = SingletonMonoBehaviour<AvailabilityManager>.Instance;
		if (availabilityManager == null)
		{
			Debug.LogError("availabilityManager was null :(");
			return false;
		}

		BuyAvailabilityInfo buyInfo = availabilityManager.DrillBuyAvailabilityInfo( selectedUpgradeUnitType );
		bool availability = buyInfo.AvailableAmount > 0;
		bool cost = baseUnit.Owner.CanPurchase( OilrigPrefab.buildPrice );
		cost = cost && Time.time >= canPurchaseAfter;
		
		return cost && availability;
	}

	private void OnPurchaseSuccess()
	{
		baseUnit.Owner.unitController.DeSelectUnit();

		// The license records the rig purchase before construction starts.
		selectedLicense.PurchaseDrillrig();

		// OilRigConstructionPos supplies the build position, and OilRigBuilt places the finished
		// unit.
		baseUnit.BuildUnit( OilrigPrefab, OilRigBuilt, OilRigConstructionPos );
		// The cooldown is the build time plus 2 seconds. A rig with buildTime 10 bought at time
		// 100 blocks further purchases until 112.
		canPurchaseAfter = Time.time + OilrigPrefab.buildTime + 2;

		// Only jackups and semisubs go on to StartUpgrading. Deep drill ships skip it.
		if (OilrigPrefab.type == UnitType.DeepDrillShip)
		{
			//No dirty for deep water 
		}
		else
		{
			StartUpgrading();
		}
	}

	private void OnPurchaseFailure()
	{
	}

	private void UpdateGui()
	{
		// The balance and availability events can fire before CreateUpgradePanel has made the
		// panels, so a null panel means there is nothing to update yet.
		if( InvalidSelection() ) return;
		if(purchaseJackupNew == null) return;

		UpdatePanelPriceWithAvailability( purchaseJackupNew, UpgradeUnitType.JackupClean, prefabNewJackup.buildPrice, GUIString.JackupNew, GUIString.BuyNewJackup );
		UpdatePanelPriceWithAvailability( purchaseSemisubNew, UpgradeUnitType.SemiSubClean, prefabNewSemisub.buildPrice, GUIString.SemisubNew, GUIString.BuyNewSemisub);
		UpdatePanelPriceWithAvailability( purchaseDeepDrill, UpgradeUnitType.DeepDrillShip, prefabDeepDrillShip.buildPrice, GUIString.DeepDrillShip, GUIString.BuyDeepDrillShip);
	}

	/// <summary>
	/// Maps the chosen type to its prefab. The Dirty types and unknown values only log an error and
	/// leave OilrigPrefab unchanged, but selectedUpgradeUnitType still takes the given value.
	/// </summary>
	protected override void UpgradeSelected( UpgradeUnitType typeSelected )
	{
		switch (typeSelected )
		{
			case UpgradeUnitType.JackupDirty:
				Debug.LogError("this is no longer used, please un bullshit yourself.\nI'm looking at you Ai -_-");
				break;
			
			case UpgradeUnitType.JackupClean:
				OilrigPrefab = prefabNewJackup;
				break;

			case UpgradeUnitType.SemiSubDirty:
				Debug.LogError("this is no longer used, please un bullshit yourself.\nI'm looking at you Ai -_-");
				break;

			case UpgradeUnitType.SemiSubClean:
				OilrigPrefab = prefabNewSemisub;
				break;

			case UpgradeUnitType.DeepDrillShip:
				OilrigPrefab = prefabDeepDrillShip;
				break;
			default:
				Debug.LogError("Unknown type:" + typeSelected );
				break;
		}

		selectedUpgradeUnitType = typeSelected;

		UpdateGui();
	}

	/// <summary>
	/// Tries the purchase, then cleans up the minigame whether or not the purchase request was
	/// sent.
	/// </summary>
	protected override void ProceedWithUpgrade()
	{
		Debug.Log(baseUnit+" ProceedWithUpgrade "+ selectedUpgradeUnitType);
		Upgrade();
		SingletonInstantiatingMonoBehaviour<SeismicMiniGameController>.Instance.CleanUpAfterGame();
	}

	/// <summary>
	/// Jackups and semisubs are built where this unit stands, while deep drill ships appear at the
	/// unit's spawn point.
	/// </summary>
	private Vector3 OilRigConstructionPos()
	{
		if (OilrigPrefab.type != UnitType.DeepDrillShip)
		{
			return baseUnit.transform.position;
		}
		return baseUnit.spawnPoint.transform.position;
	}

	/// <summary>
	/// A jackup or semisub takes this unit's place and hides it. A deep drill ship is moved to the
	/// spawn point and leaves this unit visible.
	/// </summary>
	private void OilRigBuilt( BaseUnit newUnit )
	{
		if (newUnit.type != UnitType.DeepDrillShip)
		{
			newUnit.transform.position = baseUnit.transform.position;
			baseUnit.HideUnit();
		}
		else
		{
			newUnit.transform.position = baseUnit.spawnPoint.transform.position;
		}
	}

	/// <summary>
	/// Deselects and hides the popup when this unit is selected and the given player is not its
	/// owner.
	/// </summary>
	private void UpdateSelection(BasePlayer basePlayer)
	{
		if( baseUnit != null && baseUnit.Owner != null && baseUnit.Owner.unitController.selectedUnit == baseUnit && basePlayer != baseUnit.Owner)
		{
			baseUnit.Owner.unitController.DeSelectUnit();
			HideSelection();
		}
	}

	public override bool CanRun()
	{
		return true;
	}

	/// <summary>
	/// Dispatches on owner type. Owners that are neither local nor AI do nothing here.
	/// </summary>
	public override void Run()
	{
		switch (baseUnit.Owner.type)
		{
			case BasePlayer.Type.Local:
				PlaySeismicMinigameLocal();
				break;
			case BasePlayer.Type.Ai:
				StartCoroutine(AiPlaySeismicMinigame());
				break;
		}
	}

	/// <summary>
	/// The selected flag stops repeated selections from stacking popups and balance subscriptions.
	/// HideSelection removes the subscription again.
	/// </summary>
	private void ShowSelection()
	{
		Reservoir res = selectedLicense.reservoirFound;
		Debug.Log("SeismicAnalysis ShowSelection "+res);
		if( InvalidSelection() )
		{
			return;
		}
		if( selected )
		{
			return;
		}
		selected = true;

		baseUnit.Owner.onBalanceChanged += UpdateGui;

		// With no reservoir yet, the minigame is offered. With a reservoir and a license state at
		// or before SeismicPlayed, rigs are offered. A later state only logs a warning.
		if (res == null)
		{
			IMessageButtonGui seismicAnalysisPanel = guiTycoon.CreateNewPanel<IMessageButtonGui>(GuiPanelType.SeismicMinigame);
			seismicAnalysisPanel.SetText( GUIString.PurchaseSeismicHeadline, GUIString.PurchaseSeismicBlockText );
			seismicAnalysisPanel.SetButtonState(res == null, GUIString.SeismicGame );
			seismicAnalysisPanel.SetOnOkButtonClicked( PlaySeismicMinigameLocal );

			// The @AMOUNT1@ placeholder in the headline is replaced with the license name.
			string headline = GUIString.LicenseExploreHeadline.Replace("@AMOUNT1@", selectedLicense.name);
			guiTycoon.ShowPopup( headline, GUIString.LicenseExploreBlockText, baseUnit.transform, ColorHelper.TordatraGray, new GuiPanelSidePair[]{new GuiPanelSidePair(seismicAnalysisPanel)} );
		}
		else if (selectedLicense.state <= License.State.SeismicPlayed)
		{
			ShowUpgradeSelection();
		}
		else
		{
			Debug.LogWarning("You can't buy drilling when you have drilled.");
		}
	}

	public void ShowUpgradeSelection()
	{
		CreateUpgradePanel();
		// Deep-water licenses offer the deep drill ship and the semisub, while other licenses
		// offer the jackup and the deep drill ship.
		var availablePanels = selectedLicense.deepWater
			? new GuiPanelSidePair[] {new GuiPanelSidePair(purchaseDeepDrill), new GuiPanelSidePair(purchaseSemisubNew)}
			: new GuiPanelSidePair[] {new GuiPanelSidePair(purchaseJackupNew), new GuiPanelSidePair(purchaseDeepDrill)};

		guiTycoon.ShowPopup( GUIString.SeismicHeadline, GUIString.SeismicBlockText, baseUnit.transform, ColorHelper.TordatraGray, availablePanels );
	}

	protected override void HideSelection()
	{
		baseUnit.Owner.onBalanceChanged -= UpdateGui;
		base.HideSelection();
	}

	/// <summary>
	/// Shows the expected size from sizeRange, the scale maximum from minMaxRange.y and the markers
	/// from procentRange. A null reservoir shows "0 bbl" and zero markers.
	/// </summary>
	public static void SetupEstimatedPotentialPanel(IEstimatedPotentialGui estimatePanel,Reservoir res, License selectedLicense )
	{
		Debug.Log( " SetupEstimatedPotentialPanel Res:" + res );
		estimatePanel.SetHeadline( GUIString.ExpectedReservoirSize.Replace("@DEEPWATER@", selectedLicense.deepWater? GUIString.YesCaps : GUIString.NoCaps )) ;
		estimatePanel.SetValueText((res!=null)? LannevoIntToStringConverter.IntToString( (int)res.sizeRange.x ) + " - " + LannevoIntToStringConverter.IntToString( (int)res.sizeRange.y ): "0 bbl");

		estimatePanel.SetMinText( "0 bbl" );
		estimatePanel.SetMaxText( (res!=null) ? LannevoIntToStringConverter.IntToString( (int)res.minMaxRange.y ) : "0 bbl" );

		estimatePanel.SetCurrentMin( (res!=null) ? res.procentRange.x : 0);
		estimatePanel.SetCurrentMax( ((res!=null) ? res.procentRange.y : 0)  );
	}
	
	private void PlaySeismicMinigameLocal()
	{
		baseUnit.Owner.unitController.DeSelectUnit();
		StartCoroutine(DelayedStartSeismicMinigame());
	}

	/// <summary>
	/// Frees memory first and waits one more frame before it reads the license zone's level data.
	/// </summary>
	private IEnumerator DelayedStartSeismicMinigame()
	{
		// Unload and clear up to free up 3D memory for our seismic level.
		yield return StartCoroutine( ClearMemory.ClearAndUnloadMemory() );
		yield return 0;

		// What's matched - what's inputted in editor
		SeismicLevelData sd = baseUnit.licenseZone.seismicData;

		if( sd == null )
		{
			Debug.LogWarning("seismicData was null on "+baseUnit.licenseZone+" maybe look into it if problems arise, we'll use a random.");
			// The int overload of Random.Range excludes the upper bound, so the index covers 0 to
			// Length-1.
			sd = LicenseMap.Instance.seismicData[Random.Range(0,LicenseMap.Instance.seismicData.Length)];
		}

		SingletonInstantiatingMonoBehaviour<SeismicMiniGameController>.Instance.StartMiniGame( this, sd );
	}



	private IEnumerator AiPlaySeismicMinigame()
	{
		yield return new WaitForSeconds(0);
		
		// AI owners score a medium reservoir by default and a high one on hard difficulty.
		SeismicLevelData.AlphaLayer aiGameScore = SeismicLevelData.AlphaLayer.ReservoirMedium;
		
		AiPlayer aiPlayer = baseUnit.Owner as AiPlayer;
		if( aiPlayer != null)
		if( aiPlayer.difficulty == AiPlayer.Difficulty.DifficultyHard ) aiGameScore = SeismicLevelData.AlphaLayer.ReservoirHigh;

		// The reservoir is built from the license's expected size, the score and the deep-water
		// flag, then stored on the license, where ShowSelection reads it.
		reservoirFound = Reservoir.CreateReservoir( selectedLicense.expectedSize, aiGameScore, selectedLicense.deepWater, selectedLicense );
		selectedLicense.SetReservoir( reservoirFound );

		yield return new WaitForSeconds(0);
	}

    public void MiniGameComplete()
	{
		// Hands selection back to this unit once the minigame ends.
		baseUnit.Owner.unitController.SelectUnit( baseUnit );
	}

    public void ShowResultGui(IMessageButtonGui resultGui)
    {
        // Pressing OK on the result popup opens the rig purchase choice.
        resultGui.SetOnOkButtonClicked(ShowUpgradeSelection);

        guiTycoon.ShowPopup( GUIString.SeismicSurveyResult, transform, ColorHelper.TordatraGray, new GuiPanelSidePair( resultGui) );
    }
}
