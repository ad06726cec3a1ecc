/*
 * Declares an IGuiPanel button's visibility, labels and the action it runs.
 */
using System;
public interface ISafetyMaintenanceGui : IGuiPanel
{
    void SetButtonState(bool show, string buttonText, string text);
    void SetOnButtonClicked(Action value);
}
