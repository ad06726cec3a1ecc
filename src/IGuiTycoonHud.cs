/*
 * Declares the in-game HUD: balance, ROI, time and per-player oil readouts, tooltips, info and
 * modal messages, per-unit logos, construction bars, move markers and three cycle-button
 * callbacks. Close notices come through settable ButtonClickedDelegate properties, while the
 * four-argument ShowModal takes its button actions directly.
 */
using System;
using UnityEngine;
public interface IGuiTycoonHud
{
    void UpdateBalance(int balance, int index);
    void UpdateROI(float roi);
    void UpdateTime(TimeSpan time);
    void ShowInfoPanel(string msg);
    void SetPlayerOil(string playerName, int playerIndex, int oil, float ROI, Color color);
    void SetTooltip(string headline, string text);
    void SetTooltipIcon(TooltipIcon icon);
    void ShowTooltip();
    void HideTooltip();
    void GameIsPaused(bool state);
    void HideModal();
    void ShowModal(string s);
    void ShowModal(string header, string message, Action onButtonClick, Action onButtonCancelClick);
    void HideAll();
    ButtonClickedDelegate ModalPopupClosed { get; set; }
    IGuiBaseUnitLogo AddUnitLogo(BaseUnit baseUnit);
    /// <summary>
    /// Construction bars are added and removed by Transform, whereas unit logos are added and
    /// removed by BaseUnit.
    /// </summary>
    void AddContructionGui(Transform baseUnit, float buildTime);
    void AddUnitMoveToLocation(Vector3 movePosition);
    void RemoveUnit(BaseUnit baseUnit);
    void RemoveContructionBar(Transform transform);
    void SetCycleButton(Callback exploreCallback, Callback markerCallback, Callback rigsCallback);
    ButtonClickedDelegate PopupOnClose { get; set; }
}
