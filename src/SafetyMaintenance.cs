/*
 * Tracks a unit's safety maintenance value, kept between 0 and 1. Each frame the value decays at a
 * location-specific rate, multiplied during storms and in deep-water zones. Safety inspection and
 * equipment check events may lock down or shut down the unit, with a risk that rises as the value
 * falls below a ceiling. Run spends money to clear a lockdown first, then a shutdown, and
 * otherwise raises the value to the next quarter step. Rates and prices come from Google2u rows in
 * Awake; AddToPopup creates the GUI panel, which refreshes on balance or value changes, and
 * OnPhotonSerializeView syncs the value and owner uid.
 */
using UnityEngine;
using Google2u;

public class SafetyMaintenance : BaseAction
{
	/// <summary>
	/// When improving a safety maintenance value and the difference between 
	/// intermediate levels is less than the threshold, jump directly to the
	/// level above. This prevents fractional remains upon improving the 
	/// safety, and by extension displaying 99%, which is a rather uninspiring
	/// percentage when you can also have 100%
	/// </summary>
	private const float SafetyMaintenanceImproveThreshold = 0.03f;

	/// <summary>
	/// Update picks one normal/active sprite pair per quarter band of the value, and uses the
	/// disabled sprite while the unit is shut down or locked down.
	/// </summary>
	private const string GuiPanelButtonLowNormalSprite = "btn_sm_very_low";
	private const string GuiPanelButtonLowActiveSprite = "btn_sm_verylow_active";
	private const string GuiPanelButtonMediumLowNormalSprite = "btn_sm_low";
	private const string GuiPanelButtonMediumLowActiveSprite = "btn_sm_low_active";
	private const string GuiPanelButtonMediumHighNormalSprite = "btn_sm_mid";
	private const string GuiPanelButtonMediumHighActiveSprite = "btn_sm_mid_active";
	private const string GuiPanelButtonHighNormalSprite = "btn_sm_high";
	private const string GuiPanelButtonHighActiveSprite = "btn_sm_high_active";
	private const string GuiPanelButtonDisabledSprite = "btn_sm_disabled";

	/// <summary>
	/// Set in Start from the parent Building or Unit, then synced through OnPhotonSerializeView.
	/// </summary>
	public int ownerUid;

	private float safetyMaintenanceDeteriorationRate;
	private float stormDeteriorationMultiplier;
	private float deepDeteriorationMultiplier; 
	private bool isStormPresent;
	private float safetyMaintenanceRiskCeiling;
	private int lockedDownPrice;
	private int shutDownPrice;
	private int improvePrice;
	private UIButton guiPanelButton;
	private IMessageButtonGui safetyMaintenance;

	/// <summary>
	/// Looks up the component on each access.
	/// </summary>
	public PhotonView photonView{
		get{
			return this.GetComponent<PhotonView>(); 
		}
	}

	private void OnEnable()
	{
		EventManager.Instance.SubscribeTo(EventManager.Event.StormStarted, OnStormStarted);
		EventManager.Instance.SubscribeTo(EventManager.Event.StormEnded, OnStormEnded);
		EventManager.Instance.SubscribeTo(EventManager.Event.SafetyInspection, OnSafetyInspection);
		EventManager.Instance.SubscribeTo(EventManager.Event.MalfunctioningEquipmentCheck, OnMalfunctioningEquipmentCheck);
	}

	private void OnDisable()
	{
		// Unsubscribes from events only while EventManager.Present is true.
		if(EventManager.Present)
		{
			EventManager.Instance.UnSubscribeToAll(this);
		}

		// Mirrors the subscriptions made in Awake under the same isLocalControlled condition.
		if(baseUnit.isLocalControlled){
			baseUnit.Owner.onBalanceChanged -= UpdateGui;
			baseUnit.onSafetyMaintenanceChanged -= UpdateGui;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();

		Google2u.EventDataRow eventData = Google2u.EventData.Instance.GetRow(Google2u.EventData.rowIds.Game);
		// A location outside these four cases leaves all three floats at 0, so the value never
		// decays.
		switch(RoomSettingsComponent.Instance.location)
		{
			case Location.NorthSea:
				stormDeteriorationMultiplier = eventData._northSeaStormDeteriorationMultiplier;
				deepDeteriorationMultiplier = eventData._northSeaDeepDeteriotationMultiplier;
				safetyMaintenanceDeteriorationRate = eventData._northSeaSafetyMaintenanceDeteriorationRate;
			break;
			case Location.Qatar:
				stormDeteriorationMultiplier = eventData._qatarStormDeteriorationMultiplier;
				deepDeteriorationMultiplier = eventData._qatarDeepDeteriotationMultiplier;
				safetyMaintenanceDeteriorationRate = eventData._qatarSafetyMaintenanceDeteriorationRate;
			break;
			case Location.WestAfrica:
				stormDeteriorationMultiplier = eventData._westAfricaStormDeteriorationMultiplier;
				deepDeteriorationMultiplier = eventData._westAfricaDeepDeteriotationMultiplier;
				safetyMaintenanceDeteriorationRate = eventData._westAfricaSafetyMaintenanceDeteriorationRate;
			break;
			case Location.GulfOfMexico:
				stormDeteriorationMultiplier = eventData._gulfOfMexicoStormDeteriorationMultiplier;
				deepDeteriorationMultiplier = eventData._gulfOfMexicoDeepDeteriotationMultiplier;
				safetyMaintenanceDeteriorationRate = eventData._gulfOfMexicoSafetyMaintenanceDeteriorationRate;
			break;
		}
		
		safetyMaintenanceRiskCeiling = eventData._safetyMaintenanceRiskCeiling;

		Google2u.SafetyMaintenanceDataRow safetyMaintenanceData = Google2u.SafetyMaintenanceData.Instance.GetRow(Google2u.SafetyMaintenanceData.rowIds.Game);
		lockedDownPrice = safetyMaintenanceData._lockDownPrice;
		shutDownPrice = safetyMaintenanceData._shutDownPrice;
		improvePrice = safetyMaintenanceData._improvePrice;

		// Only do this for deepDrillShips.
		if (unit != null && baseUnit.type == UnitType.DeepDrillShip) {
			// Only deep drill ships track zone changes here, through OnUpdateLicenseZone.
			unit.onGetNewLicenseZone += OnUpdateLicenseZone;
		}

		if(baseUnit.isLocalControlled){
			baseUnit.Owner.onBalanceChanged += UpdateGui;
			baseUnit.onSafetyMaintenanceChanged += UpdateGui;
		}
	}
	
	protected override void Start()
	{
		base.Start();

		// The owner uid comes from the parent Building, or else the parent Unit; if neither is
		// found, an error is logged and ownerUid keeps its current value.
		Building tempBuilding = transform.parent.GetComponent<Building>();
		if(tempBuilding == null)
		{
			Unit tempUnit = transform.parent.GetComponent<Unit>();
			if(tempUnit == null)
			{
				Debug.LogError("Found a safety maintence script for which the parent BaseUnit cannot be determined");
			}
			else
			{
				ownerUid = tempUnit.ownerUid;
			}
		}
		else
		{
			ownerUid = tempBuilding.ownerUid;
		}
	}

	protected override void Update() 
	{
		base.Update();
		
		// The whole per-frame step is inside try, so an exception is logged and the next frame
		// runs again.
		try
		{
		if(baseUnit.LicenseZone == null)
		{
			Debug.LogError("Something has gone wrong, we have no LicenseZone " + this.baseUnit);
			return;
		}
		
		// Decay is per second. For example, a rate of 0.01 with a storm multiplier of 2 and a deep
		// multiplier of 1.5 gives 0.03 per second, so a value of 0.5 falls to 0.2 after 10
		// seconds.
		float safetyMaintenanceValueToSubtract = Time.deltaTime * safetyMaintenanceDeteriorationRate;
			
		if(isStormPresent) safetyMaintenanceValueToSubtract *= stormDeteriorationMultiplier;

		if(baseUnit.LicenseZone.deepWater) safetyMaintenanceValueToSubtract *= deepDeteriorationMultiplier;

		float safetyMaintenanceValue = baseUnit.SafetyMaintenanceValue - safetyMaintenanceValueToSubtract;

		// Clamping keeps the value in 0–1, which the sprite bands, Run's steps and InverseLerp
		// rely on.
		baseUnit.SafetyMaintenanceValue = Mathf.Clamp01(safetyMaintenanceValue);

		// Update GUI
		if (guiPanelButton != null)
		{
			if (!baseUnit.shutDown && !baseUnit.lockedDown)
			{
				// Update safety maintenance sprites in the GUI
				if (baseUnit.SafetyMaintenanceValue >= 0.75f)
				{
					// 75 - 100%
					guiPanelButton.normalSprite = GuiPanelButtonHighNormalSprite;
					guiPanelButton.pressedSprite = GuiPanelButtonHighActiveSprite;
				}
				else if (baseUnit.SafetyMaintenanceValue >= 0.5f)
				{
					// 50 - 74%
					guiPanelButton.normalSprite = GuiPanelButtonMediumHighNormalSprite;
					guiPanelButton.pressedSprite = GuiPanelButtonMediumHighActiveSprite;
				}
				else if (baseUnit.SafetyMaintenanceValue >= 0.25f)
				{
					// 25 - 49%
					guiPanelButton.normalSprite = GuiPanelButtonMediumLowNormalSprite;
					guiPanelButton.pressedSprite = GuiPanelButtonMediumLowActiveSprite;
				}
				else
				{
					// 0 - 24%
					guiPanelButton.normalSprite = GuiPanelButtonLowNormalSprite;
					guiPanelButton.pressedSprite = GuiPanelButtonLowActiveSprite;
				}
			}
			else
			{
				guiPanelButton.normalSprite = GuiPanelButtonDisabledSprite;
				guiPanelButton.pressedSprite = GuiPanelButtonDisabledSprite;
			}
		}
		
		}
		catch(System.Exception e)
		{
			Debug.LogWarning("we have an error here on osx:");
			Debug.LogException(e);
		}
	}

	public override void Run()
	{
		if (!CanRun())
		{
			return;
		}
		// One fix per call in priority order: lockdown, then shutdown, then one improvement step.
		// With both flags set, a second call is needed to clear the shutdown.
		if (baseUnit.lockedDown)
		{
			if (baseUnit.Owner.Purchase(lockedDownPrice))
			{
				baseUnit.lockedDown = false;
			}
		} 
		else if (baseUnit.shutDown)
		{
			if (baseUnit.Owner.Purchase(shutDownPrice))
			{
				baseUnit.shutDown = false;
			}
		} 
		else
		{
			if (baseUnit.SafetyMaintenanceValue < 0.25f)
			{
				if (baseUnit.Owner.Purchase(improvePrice))
				{
					// For example, 0.23 is within 0.03 of 0.25, so it jumps to 0.5, while 0.20
					// only rises to 0.25.
					baseUnit.SafetyMaintenanceValue = (0.25f - baseUnit.SafetyMaintenanceValue) <= SafetyMaintenanceImproveThreshold ? 0.5f : 0.25f;
				}
			}
			else if (baseUnit.SafetyMaintenanceValue < 0.5f)
			{
				if (baseUnit.Owner.Purchase(improvePrice))
				{
					baseUnit.SafetyMaintenanceValue = (0.5f - baseUnit.SafetyMaintenanceValue) <= SafetyMaintenanceImproveThreshold ? 0.75f : 0.5f;
				}
			}
			else if (baseUnit.SafetyMaintenanceValue < 0.75f)
			{
				if (baseUnit.Owner.Purchase(improvePrice))
				{
					baseUnit.SafetyMaintenanceValue =  (0.75f - baseUnit.SafetyMaintenanceValue) <= SafetyMaintenanceImproveThreshold ? 1f : 0.75f;
				}
			}
			else if (baseUnit.SafetyMaintenanceValue < 1f)
			{
				if (baseUnit.Owner.Purchase(improvePrice))
				{
					// The top band always goes straight to 1, whatever the current value.
					baseUnit.SafetyMaintenanceValue = 1f;
				}
			}
		}
	}

	public override bool CanRun()
	{
		// A locked or shut unit can always run. Otherwise, values of 0.99 or more cannot be
		// improved, so Run's last branch is only reached between 0.75 and 0.99.
		if(baseUnit.lockedDown || baseUnit.shutDown) return true;

		if(baseUnit.SafetyMaintenanceValue >= 0.99f) return false;

		return true;
	}

	private void OnStormStarted()
	{
		isStormPresent = true;
	}

	private void OnStormEnded()
	{
		isStormPresent = false;
	}

	private void OnSafetyInspection()
	{
		// InverseLerp from the ceiling to 0 gives 0 at the ceiling and 1 at zero. For example,
		// with a ceiling of 0.4 and a value of 0.1 the risk is 0.75.
		if(baseUnit.SafetyMaintenanceValue <= safetyMaintenanceRiskCeiling)
		{
			// Lerp from full risk on 0% safety to no risk on the safetyMaintenanceRiskCeiling
			float lockedRisk = Mathf.InverseLerp(safetyMaintenanceRiskCeiling, 0, baseUnit.SafetyMaintenanceValue);
			float lockedCheck = Random.value;

			// The >= 1 test makes a value of 0 always lock down, since Random.value can itself be
			// 1 and would then fail the < test.
			if(lockedCheck < lockedRisk || lockedRisk >= 1)
			{
				baseUnit.lockedDown = true;

				if (baseUnit.owner.type == BasePlayer.Type.Local)
				{
					baseUnit.owner.unitController.SelectUnit(baseUnit);
				}
			}
		}
	}

	private void OnMalfunctioningEquipmentCheck()
	{
		if(baseUnit.SafetyMaintenanceValue <= safetyMaintenanceRiskCeiling)
		{
			// Lerp from full risk on 0% safetyMaintenance to no risk on safetyMaintenanceRiskCeiling
			float shutDownRisk = Mathf.InverseLerp(safetyMaintenanceRiskCeiling, 0, baseUnit.SafetyMaintenanceValue);
			float shutDownCheck = Random.value;

			// Same risk curve and threshold rule as OnSafetyInspection, but this sets shutDown
			// instead of lockedDown.
			if(shutDownCheck < shutDownRisk || shutDownRisk >= 1)
			{
				baseUnit.shutDown = true;

				if(baseUnit.owner.type == BasePlayer.Type.Local)
				{
					baseUnit.owner.unitController.SelectUnit(baseUnit);
				}
			}
		}
	}

	private void OnUpdateLicenseZone(License li)
	{
		// Subscribed in Awake only for deep drill ships.
		selectedLicense = li;
	}

	internal void AddToPopup()
	{
		Debug.Log("SM.AddToPopup");
		// The panel is created, its button is wired to Run, the sprite button is found, and the
		// panel is added to the already-open popup before the first refresh.
		if(InvalidSelection()) return;

		safetyMaintenance = guiTycoon.CreateNewPanel<IMessageButtonGui>(GuiPanelType.SafetyMaintenance);
		safetyMaintenance.SetOnOkButtonClicked(OnSafetyMaintenanceButtonClicked);

		// Passing true includes inactive children; the first GuiPanelButton found is the one whose
		// sprites Update changes.
		GuiPanelButton btn = ((MonoBehaviour) safetyMaintenance).GetComponentsInChildren<GuiPanelButton>(true)[0];
		if(btn != null)
		{
			guiPanelButton = btn.GetComponent<UIButton>();
		}

		guiTycoon.AddToPopup(new GuiPanelSidePair[] {new GuiPanelSidePair(safetyMaintenance, true)});
		
		UpdateGui();
	}

	private void UpdateGui()
	{
		if(InvalidSelection()) return;

		if(this.safetyMaintenance == null) return;

		if(MainGame.Instance.isStopped) return;

		// Skips a panel that has already been destroyed but whose reference is still held.
		if(safetyMaintenance.HasBeenKilled()){
			Debug.Log("don't kill and call me.");
			return;
		}
		
		bool tempCanRun = CanRun();
		string tempText = string.Empty;
		int price = 0;
		// If unit is shutdown and locked down
		if(baseUnit.lockedDown && baseUnit.shutDown)
		{
			tempText = GUIString.UnitLockedDown + "\n" + GUIString.UnitShutDown;
			tempCanRun &= baseUnit.Owner.Balance >= lockedDownPrice;
			// With both flags set, the text lists both states and the shown price is the sum,
			// although Run clears only the lockdown on each call.
			price = lockedDownPrice + shutDownPrice;
		}
		// Just locked
		else if(baseUnit.lockedDown)
		{
			tempText = GUIString.UnitLockedDown;
			tempCanRun &= baseUnit.Owner.Balance >= lockedDownPrice;
			price = lockedDownPrice;
		}
		// Just shutdown
		else if(baseUnit.shutDown)
		{
			tempText = GUIString.UnitShutDown;
			tempCanRun &= baseUnit.Owner.Balance >= shutDownPrice;
			price = shutDownPrice;
		}
		// Default improved safety
		else
		{
			// The format {0:p0} shows the fraction as a whole percentage, roughly 0.5 as 50%.
			tempText = GUIString.ImproveSafetyMaintenance.Replace("@AMOUNT@", string.Format("{0:p0}", baseUnit.SafetyMaintenanceValue));
			tempCanRun &= baseUnit.Owner.Balance >= improvePrice;
			price = improvePrice;
		}

		safetyMaintenance.SetText(GUIString.SafetyMaintenanceHeader, tempText);
		safetyMaintenance.SetButtonState(tempCanRun, GUIString.BuyButtonTextAMOUNT.Replace("@AMOUNT@", LannevoIntToStringConverter.IntToString(price)));
	}

	protected override void HideSelection()
	{
		guiTycoon.HidePopup();
		// Clearing the reference makes UpdateGui return early until AddToPopup creates a new
		// panel.
		safetyMaintenance = null;
		base.HideSelection();
	}

	private void OnSafetyMaintenanceButtonClicked()
	{
		Run();
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		float safetyMaintanceFloat = 0f;
		// Photon reads fields in the order they were written, so both branches must handle the
		// float first and then ownerUid.
		if(stream.isWriting){
			safetyMaintanceFloat = baseUnit.SafetyMaintenanceValue;
			stream.Serialize(ref safetyMaintanceFloat);
			stream.Serialize(ref ownerUid);
		}else{
			stream.Serialize(ref safetyMaintanceFloat);
			baseUnit.SafetyMaintenanceValue = safetyMaintanceFloat;
			stream.Serialize(ref ownerUid);
		}
	}	
}
