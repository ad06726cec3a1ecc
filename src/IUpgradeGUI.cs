/*
 * Declares the upgrade screen: tutorial text, unit type, text, price, a purchase button, and the
 * upgrade choices on offer.
 */
using System;
using UnityEngine;
public interface IUpgradeGui
{
    void SetShowTutorial(bool value);
    void SetTutorialText(string value);
    void SetUnitType(DrillPlatformType value);
    void SetText(string value);
    void SetPrice(string value);
    void SetOnUpgradeSelected(Action<UpgradeUnitType> value);

    void SetOnProceedFromUpgrade(Action value);
    void SetPurchaseButtonState(bool enabled, string buttonText, string msg);
    /// <summary>
    /// selectionIndex is passed with the types array, and picks come back as UpgradeUnitType
    /// through the SetOnUpgradeSelected action.
    /// </summary>
    void SetUpgradeTypes(UpgradeUnitType[] types, int selectionIndex);
}
