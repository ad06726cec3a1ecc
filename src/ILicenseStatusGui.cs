/*
 * Declares a purchase button's visibility and labels, plus the action run on buy.
 */
using System;
public interface ILicenseStatusGui
{
    void SetPurchaseButtonState(bool show, string buttonText, string text);
    void SetOnBuy(Action value);
}
