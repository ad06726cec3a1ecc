using System;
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
 */
public class BaseAction : MonoBehaviour
{
    /// <summary>
    /// Set in Awake from the parent transform, so every action must sit on a direct child of its
    /// BaseUnit.
    /// </summary>
    internal BaseUnit baseUnit;
    protected Unit unit;
    protected Building building;
    protected internal License selectedLicense;
    protected bool selected;
    protected IGuiTycoon guiTycoon;
    protected IGuiTycoonHud guiHud;

    /// <summary>
    /// Awake only caches references; the owner and license may not be assigned yet, which is why
    /// Start and Update look the license up again.
    /// </summary>
    protected virtual void Awake()
    {
        baseUnit = transform.parent.GetComponent<BaseUnit>();
        // May still be null here; Start reassigns it and Update keeps retrying until it is set.
        selectedLicense = baseUnit.LicenseZone; //try getting it here, but Start or more latent callback might have to be used.
        guiTycoon = GuiLocator.Instance.GuiTycoon;
        guiHud = GuiLocator.Instance.GuiTycoonHud;
        building = baseUnit as Building;
        unit = baseUnit as Unit;
    }

    protected virtual void Start()
    {
        // Awake has already dereferenced baseUnit, so a missing parent normally fails there before
        // this check runs.
        if (baseUnit == null)
        {
            Debug.LogError("No BaseUnit found in parent.");
            throw new Exception("No BaseUnit found in parent.");
        }
        selectedLicense = baseUnit.LicenseZone;
        if (selectedLicense != null)
        {
            Debug.Log(baseUnit + " Start Set License to:" + selectedLicense + " with res " + selectedLicense.reservoirFound);
        }
    }

    protected virtual void Update()
    {
        // Retried every frame until the unit reports a license zone, so a late assignment is still
        // picked up.
        if (selectedLicense == null)
        {
            selectedLicense = baseUnit.LicenseZone;
        }
    }

    /// <summary>
    /// Actions are shown by default; subclasses override this to hide themselves.
    /// </summary>
    public virtual bool ShowInGUI()
    {
        return true;
    }

    public virtual void Run()
    {
    }

    /// <summary>
    /// The base action never runs; subclasses must override this to enable their button.
    /// </summary>
    public virtual bool CanRun()
    {
        return false;
    }

    protected virtual void HideSelection()
    {
        selected = false;
        guiTycoon.HidePopup();
    }

    protected virtual void UpgradeSelected(UpgradeUnitType typeSelected)
    {

    }

    protected virtual void ProceedWithUpgrade()
    {

    }

    /// <summary>
    /// Drill ships keep their colliders and stay registered, since they remain usable after the
    /// upgrade starts.
    /// </summary>
    protected void StartUpgrading()
    {
        if (baseUnit.type == UnitType.DeepDrillShip)
        {
            return;
        }
        // Inactive children are included so colliders enabled again later do not let the old unit
        // be clicked during construction.
        Collider[] cols = baseUnit.GetComponentsInChildren<Collider>(true);
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i] != null)
            {
                cols[i].enabled = false;
            }
        }
        // Removing the unit from its owner's controller keeps it from being selected again while
        // it is replaced.
        baseUnit.Owner.unitController.Remove(baseUnit);
        baseUnit.UpdateVisibility(false, false);
    }

    /// <summary>
    /// Returns true when the popup must not be shown: no owner yet, another unit selected, or no
    /// license known.
    /// </summary>
    protected bool InvalidSelection()
    {
        if (unit == null && building == null && baseUnit == null)
        {
            Debug.LogWarning("We have to have a unit to select");
            return true;
        }
        if (baseUnit.Owner == null || baseUnit.Owner.unitController == null)
        {
            Debug.LogWarning("We need an owner and unitController, called to early?");
            return true;
        }
        // Only the unit its owner currently has selected may build its panels.
        if (baseUnit != baseUnit.Owner.unitController.selectedUnit)
        {
            return true;
        }
        if (selectedLicense == null)
        {
            Debug.LogWarning("selectedLicense:" + selectedLicense + " baseUnit.LicenseZone:" + baseUnit.LicenseZone);
            return true;
        }
        return false;
    }

    protected void AddExtraPanels()
    {
        SafetyMaintenance sm = baseUnit.GetComponentInChildren<SafetyMaintenance>();
        if (sm == null)
        {
            Debug.LogWarning("safetyMaintenance was null on " + baseUnit);
            return;
        }
        sm.AddToPopup();
    }

    /// <summary>
    /// The OK button records the chosen upgrade before ProceedWithUpgrade runs, so the subclass
    /// already knows the prefab when it acts.
    /// </summary>
    protected IMessageButtonGui SetupUpgrade(UpgradeUnitType upgradeUnitType, GuiPanelType panelType, int price, string headline = "", string text = "")
    {
        IMessageButtonGui messageGui = guiTycoon.CreateNewPanel<IMessageButtonGui>(panelType);
        messageGui.SetOnOkButtonClicked(() =>
        {
            UpgradeSelected(upgradeUnitType);
            ProceedWithUpgrade();
        });
        UpdatePanelPrice(messageGui, price, true, headline, text);
        return messageGui;
    }

    protected IMessageButtonGui SetupUpgradeWithAvailability(UpgradeUnitType messageGui, GuiPanelType panelType, int price, string text = "")
    {
        IMessageButtonGui purchaseGui = guiTycoon.CreateNewPanel<IMessageButtonGui>(panelType);
        purchaseGui.SetOnOkButtonClicked(() =>
        {
            UpgradeSelected(messageGui);
            ProceedWithUpgrade();
        });
        UpdatePanelPriceWithAvailability(purchaseGui, messageGui, price, text);
        return purchaseGui;
    }

    protected void UpdatePanelPriceWithAvailability(IMessageButtonGui messageGui, UpgradeUnitType selectedType, int price, string headline = "", string text = "")
    {
        BuyAvailabilityInfo availabilityInfo = AvailabilityManager.Instance.DrillBuyAvailabilityInfo(selectedType);
        bool canDrill = availabilityInfo.AvailableAmount > 0;
        messageGui.AvailabilityGui.availabilitySprite.fillAmount = availabilityInfo.CoolDownPercentage;

        text = text.Replace("@AMOUNT@", "" + availabilityInfo.AvailableAmount);
        // The cap shown is never below the amount on hand, so the text never reads, for example, 3
        // of 2.
        text = text.Replace("@MAX@", "" + Mathf.Max(availabilityInfo.maxCap, availabilityInfo.AvailableAmount));
        UpdatePanelPrice(messageGui, price, canDrill, headline, text);
        // Overrides the text set above when nothing is available; the button is already disabled
        // through canDrill.
        if (!canDrill)
        {
            messageGui.SetText(GUIString.UnavailableHeader, GUIString.UnavailableText);
        }
    }

    protected void UpdatePanelPrice(IMessageButtonGui messageGui, int price, bool canBuy = true, string headline = "", string text = "")
    {
        bool canAfford = baseUnit.Owner.CanPurchase(price);
        string value = GUIString.BuyButtonTextAMOUNT.Replace("@AMOUNT@", LannevoIntToStringConverter.IntToString(price));
        // A price of zero or less shows an empty button label instead of a zero amount.
        if (price <= 0)
        {
            value = string.Empty;
        }
        messageGui.SetText(headline, text);
        // The button is enabled only when the owner can afford the price and the caller allows
        // buying.
        messageGui.SetButtonState(canAfford && canBuy, value);
    }
}
