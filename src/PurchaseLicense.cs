/*
 * Lets a unit buy the license zone it is currently in. The selected license follows the unit's
 * zone and owner events, and a popup panel shows the license's price and status. The panel's OK
 * button calls Run, which asks LicenseMap to buy the license through a NetworkOperation keyed by
 * owner uid and license index. On success the owner is charged and a license marker unit is built;
 * on failure nothing happens. UpdateGui and GetPanelTextAndHeadline rebuild the panel and popup
 * text whenever the balance, zone or ownership changes, but UpdateGui does nothing until
 * ShowSelection has created the panel.
 */
using UnityEngine;
using System;
using Tycoon.UI;
using MELVIVIK.UI;

/// <summary>
/// BaseAction responsible for purchasing licenses.
/// </summary>
public class PurchaseLicense : BaseAction
{
	/// <summary>
	/// The license marker prefab.
	/// </summary>
	public BaseUnit licenseMarkerPrefab;
	/// <summary>
	/// Created in ShowSelection; while it is null, UpdateGui returns without touching the GUI.
	/// </summary>
	private IMessageButtonGui licensePurchase;
	// ---------------------------- UNITY FUNCTIONS --------------------------------
	
	protected override void Start()
	{
		base.Start();
		baseUnit.onSelected += ShowSelection;
		baseUnit.onDeSelected += HideSelection;
		// A balance change can switch the button between buy and insufficient funds. Of the
		// subscriptions made here, only this one is removed in OnDestroy.
		baseUnit.Owner.onBalanceChanged += UpdateGui;
		unit.onGetNewLicenseZone += UpdateSelection;
		unit.onGetNewLicenseOwner += UpdateSelection;
		selectedLicense = unit.LicenseZone; // we only need this fectch it here.
		
		// if we're a helicopter and controlled by the player, select it.
		if (baseUnit.Owner.type == BasePlayer.Type.Local && baseUnit.type == UnitType.Helicopter)
		{
			// Select the unit we just bought.
			baseUnit.Owner.unitController.SelectUnit(baseUnit);
		}
	}
	
	protected override void Update()
	{
		base.Update();		
	}
	
	public void OnDestroy()
	{
		baseUnit.Owner.onBalanceChanged -= UpdateGui;
	}
	
	// ---------------------- END UNITY FUNCTIONS -----------------------------------
	
	public override bool CanRun()
	{
		// Only the license decides whether the action can run; the balance is checked by
		// UpdateGui's button state and by Owner.Purchase in OnPurchaseSuccess.
		if (!selectedLicense.CanBePurchasedBy(baseUnit.Owner)) return false;
		
		return true;
	}
	
	public override void Run()
	{
		if (unit == null)
		{
			Debug.LogWarning("Only units can purchase Licenses.");
			return;
		}

		if (!CanRun())
		{
			Debug.LogWarning("We could not run the action, inform the user/Ai.");
			return;
		}
		
		// get a key for a NetworkOperation.
		int tempUID = baseUnit.owner.uid;
		// The key combines this action type, the owner uid and the license index, so the
		// asynchronous result can be matched to this request.
		string tempKey = NetworkOperation.GetKey<PurchaseLicense>(tempUID, selectedLicense.index);
		NetworkOperation tempOper = new NetworkOperation(tempKey, OnPurchaseSuccess, OnPurchaseFailure);
		
		// The result arrives later through OnPurchaseSuccess or OnPurchaseFailure, not when this
		// call returns.
		LicenseMap.Instance.TryPurchaseLicense(tempUID, selectedLicense.index, tempOper);
	}
	
	private void OnPurchaseSuccess()
	{
		// Replaces the selection with LicenseMap's last purchased license, so the price charged
		// and later panel text refer to that license.
		selectedLicense = LicenseMap.Instance.lastPurchasedLicense;
		// The marker is built only when the owner's Purchase of the price returns true.
		if (baseUnit.Owner.Purchase(selectedLicense.price))
		{
			baseUnit.BuildUnit(licenseMarkerPrefab, LicenseMarkerBuilt, null);
		}
	}
	
	private void OnPurchaseFailure()
	{
		// we do nothing.
	}
	
	private void LicenseMarkerBuilt(BaseUnit newUnit)
	{
		// Only a local player's target position moves to the new marker; other owners skip this.
		if (baseUnit.Owner.type == BasePlayer.Type.Local)
		{
			TycoonMovementController.Instance.SetTargetPosition(newUnit.transform.position, false);
		}
	}
	
	private void UpdateSelection(License li)
	{
		selectedLicense = li;
		// Called for zone changes: the new zone becomes the selection, feedback is raised, and the
		// panel is refreshed.
		FeedbackManager.OnEnterLicense(baseUnit.Owner, li);
		UpdateGui();
	}
	
	private void UpdateSelection(BasePlayer basePlayer)
	{
		// An ownership change alters the license state shown, so the panel is refreshed.
		UpdateGui();
	}

	// ----------------------------- GUI FUNCTIONS ---------------------------------
	private void ShowSelection()
	{
		if (InvalidSelection()) return;
		
		// The panel type depends on the unit's own license zone being deep water.
		selected = true;
		
		// Create a new GUI panel.
		GuiPanelType tycoonType = baseUnit.licenseZone.deepWater ? (GuiPanelType.PurchaseLicenseDeep) : (GuiPanelType.PurchaseLicense);
		
		// Give our panel the license.
		licensePurchase = guiTycoon.CreateNewPanel<IMessageButtonGui>(tycoonType);
		
		// Fill exploration panel with the selected license.
		UpdateGui();
		
		// Setup events.
		licensePurchase.SetOnOkButtonClicked(RunPurchase);
		
		string panelHeadline;
		string panelText;
		// The popup text is computed after UpdateGui has filled the panel; ShowPopup anchors the
		// popup to the unit's transform.
		GetPanelTextAndHeadline(out panelHeadline, out panelText);
		
		guiTycoon.ShowPopup(panelHeadline, panelText, baseUnit.transform, 
		                    Color.white, new GuiPanelSidePair[] {new GuiPanelSidePair(licensePurchase, false)});
	}
	
	protected override void HideSelection()
	{
		base.HideSelection();
		
	}
	
	private void GetPanelTextAndHeadline(out string panelHeadline, out string panelText)
	{
		panelText = string.Empty;
		switch (unit.type)
		{
		case UnitType.ResearchShip:
			panelText = GUIString.ExploreBlockText;
			break;
		case UnitType.Helicopter:
			panelText = GUIString.ExploreHeliBlockText;
			break;
		default:
			// Any other unit type leaves panelText empty, so the replacements below produce empty
			// text.
			Debug.LogError("What the fuck? " + unit.type + " has PurchaseLicense. This shit is out of control.");
			break;
		}
		
		//construct text.
		panelText = panelText.Replace("@AMOUNT1@", selectedLicense.name)
			.Replace("@AMOUNT2@", LannevoIntToStringConverter.IntToString(selectedLicense.price))
				.Replace("@AMOUNT3@", selectedLicense.deepWater? GUIString.ExploreDeep: GUIString.ExploreShallow);
		
		bool UnitOwnsLicense = selectedLicense.owner == baseUnit.Owner;
		Reservoir foundReservoir = selectedLicense.reservoirFound;
		panelHeadline = GUIString.ExploreHeadline;
		
		// Order matters: Unowned is tested first, then foreign ownership, so the later branches
		// only see licenses owned by this unit's owner.
		if (selectedLicense.state == License.State.Unowned)
		{
			panelHeadline = panelHeadline.Replace("@AMOUNT@", selectedLicense.GetPotentialColorString());
		}
		//bought by somebody else.
		else if (!UnitOwnsLicense)
		{
			panelHeadline = "[2C464D]" + GUIString.Bought + "[-]";
		}
		// bought by unit owner and explored
		else if (selectedLicense.state == License.State.Owned || 
		         selectedLicense.state == License.State.Seismic)
		{
			Color tempSizeColor = Reservoir.ExpectedSizeToColor(selectedLicense.expectedSize);
			// The size color is turned into hex for the "[RRGGBB]...[-]" color markup.
			string tempSizeString = HexConverter.ColorToHex(tempSizeColor);
			panelHeadline = panelHeadline.Replace("@AMOUNT@", "[" + tempSizeString + "]" + 
			                                      Reservoir.ExpectedSizeToPrettyString(selectedLicense.expectedSize) + "[-]");
		}
		// bought and reservoir found on this license.
		else if (foundReservoir != null)
		{
			panelHeadline = 
				"[2C464D]" + GUIString.LicenseOwnedByYou + "[-]";
		}
	}
	
	private void UpdateGui()
	{
		if (InvalidSelection()) {
			return;
		}

		if (licensePurchase == null) {
			return;
		}

		// Show the GUI
		bool tempLicenseUnowned = selectedLicense.state != License.State.Unowned;
		bool tempSufficientBalance = baseUnit.Owner.Balance >= selectedLicense.price;
		// The button is enabled only when the state is Unowned and the balance covers the price;
		// for example, a balance of 900 against a price of 1000 gives a disabled button.
		bool tempCanRun = !tempLicenseUnowned && tempSufficientBalance;
		
		// Button text
		string tempButtonText;
		// Text priority is Owned first, then insufficient funds, then the buy text with the price.
		// A license in any other non-Owned state with enough funds therefore shows the buy text on
		// a disabled button.
		if (selectedLicense.state == License.State.Owned)
		{
			tempButtonText = GUIString.Bought;
		}
		else if (!tempSufficientBalance)
		{
			tempButtonText = GUIString.InsufficientFunds + " " + LannevoIntToStringConverter.IntToString(selectedLicense.price);
		}
		else
		{
			tempButtonText = GUIString.BuyButtonTextAMOUNT.Replace("@AMOUNT@", LannevoIntToStringConverter.IntToString(selectedLicense.price));
		}
		
		string licenseHeadline = GUIString.PurchaseLicenseHeadline;
		string licenseText = GUIString.PurchaseLicenseBlockText.Replace("@AMOUNT@", selectedLicense.GetPotentialColorString());
		licensePurchase.SetText(licenseHeadline, licenseText);
		licensePurchase.SetBlockTextColor(Color.white);
		
		licensePurchase.SetButtonState(tempCanRun, tempButtonText);
		
		string panelHeadline;
		string panelText;
		GetPanelTextAndHeadline(out panelHeadline, out panelText);
		
		// Keeps the popup in step with the panel after a balance or license change.
		guiTycoon.UpdatePopupText(panelHeadline, panelText);
	}
	
	/// <summary>
	/// Public entry point wired to the panel's OK button in ShowSelection.
	/// </summary>
	public void RunPurchase()
	{
		Run();
	}
	
}
