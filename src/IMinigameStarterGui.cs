/*
 * Declares a panel with a start button's visibility, labels and start action.
 */
using System;
public interface IMinigameStarterGui : IGuiPanel
{
    void SetStartButtonState(bool show, string buttonText, string text);
    void SetOnStart(Action value);
}
