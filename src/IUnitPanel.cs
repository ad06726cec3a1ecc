/*
 * Declares a unit panel that follows a Transform, with write-only title, text and title color, a
 * close action and side buttons.
 */
using System;
using UnityEngine;
public interface IUnitPanel
{
    void Show(Transform follow);
    void Hide();
    string PanelTitel { set;}
    string PanelText { set; }
    Color PanelTitelColor { set; }
    void SetCloseButton(Action onClose);
    void AddPanelButtons(GuiPanelSidePair[] newPanelButtons);
}
