/*
 * Lets a player turn the selected unit into a helicopter by paying the helicopter prefab's build
 * price. Selecting the unit opens a purchase panel whose button follows the owner's balance
 * through onBalanceChanged. Pressing OK calls Run, which starts the build, freezes the unit's
 * movement and closes the panel. When the build finishes, the old unit is hidden; for a local
 * owner, the camera target also moves to the helicopter and the helicopter is selected.
 */
using System;
using UnityEngine;
using MovementEffects;

public class UpgradeResearchShip : BaseAction 
{
	public BaseUnit HelicopterPrefab;

	private IMessageButtonGui purchaseHelicopter;

	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
		
		baseUnit.onSelected += ShowSelection;
		baseUnit.onDeSelected += HideSelection;
	}
	
	void OnDestroy()
	{
		if(baseUnit != null && baseUnit.Owner != null)
		{
			// Removing a handler that was never added does nothing, so this also covers a unit
			// destroyed while its panel was closed.
			baseUnit.Owner.onBalanceChanged -= UpdateGui;
		}
	}
	
	public override bool CanRun()
	{
		return baseUnit.Owner.CanPurchase(HelicopterPrefab.buildPrice);
	}
	
	public override void Run()
	{
		Debug.Log("ProceedFromUpgrade");
		
		BuyHelicopter();
		
		// Panel teardown and unsubscription happen only for the locally controlled unit.
		if(baseUnit.isLocalControlled)
		{
			baseUnit.Owner.onBalanceChanged -= UpdateGui;
			HideSelection();
		}
	}
	

	public void BuyHelicopter()
	{
		if(unit == null)
		{
			Debug.LogWarning("Only units can upgrade to helicopter");
			return;
		}

		// Guards direct calls that skip CanRun; the unit is deselected on this failure path too.
		if(!CanRun())
		{
			baseUnit.Owner.unitController.DeSelectUnit();
			Debug.LogError("Check CanRun first");
			return;
		}

		baseUnit.Owner.unitController.DeSelectUnit();
		baseUnit.BuildUnit(HelicopterPrefab,HelicopterBuilt);

		StartUpgrading();

		unit.SetMovementState(false);
	}
	
	private void ShowSelection()
	{
		if(unit == null)
		{
			Debug.LogWarning("Only units can purchase");
			return;
		}
		
		if (InvalidSelection())
			return;
		
		selected = true;
		
		// Keeps the button state and price text current while the panel is open; HideSelection and
		// Run remove it again.
		baseUnit.Owner.onBalanceChanged += UpdateGui;
		
		purchaseHelicopter = guiTycoon.CreateNewPanel<IMessageButtonGui>(GuiPanelType.PurchaseHelicopter);
		UpdateGui();
		guiTycoon.AddToPopup(new GuiPanelSidePair(purchaseHelicopter, false));
	}

	private void UpdateGui()
	{
		purchaseHelicopter.SetText(GUIString.UpgradeToHelicopterHeadline, GUIString.UpgradeToHelicopterBlockText);
		purchaseHelicopter.SetOnOkButtonClicked(Run);
		bool buttonState = baseUnit.Owner.CanPurchase(HelicopterPrefab.buildPrice);
		// Fills the @AMOUNT@ placeholder with the formatted build price.
		string text = GUIString.UpgradeButtonTextAMOUNT.Replace("@AMOUNT@",LannevoIntToStringConverter.IntToString(HelicopterPrefab.buildPrice));
		purchaseHelicopter.SetButtonState(buttonState, text);
	}

	protected override void HideSelection()
	{
		baseUnit.Owner.onBalanceChanged -= UpdateGui;
		base.HideSelection();
	}

	private void HelicopterBuilt(BaseUnit newUnit)
	{
		if(baseUnit.Owner.type == BasePlayer.Type.Local)
		{
			TycoonMovementController.Instance.SetTargetPosition(newUnit.transform.position, false);
			baseUnit.owner.unitController.SelectUnit(newUnit);

			Debug.Log("HelicopterBuilt");
		}

		// Runs for every owner type, after the local-only camera and selection steps.
		baseUnit.HideUnit();
	}
}
