/*
 * Declares the main menu: each button is wired by passing an action, player-name edits arrive as
 * strings, and a modal can be shown with a confirm action and an optional cancel action. It can
 * also show the start menu and enable or disable the multiplayer button.
 */
using System;

public interface IMainMenu
{
    void SetButtonOnSinglePlayer(Action onButtonCreateGame);
    void SetButtonOnCustomGame(Action onButtonCustomGame);
    /// <summary>
    /// Unlike the other buttons, create hands two strings to its handler, like the join handler in
    /// ILobbyRoomsList.
    /// </summary>
    void SetButtonOnCreateGame(Action<string, string> onButtonCreateGame);
    void SetButtonOnJoinGame(Action onButtonJoinGame);
    void SetButtonExitGame(Action onButtonJoinGame);
    void SetInputOnPlayerNameChange(Action<string> onInputPlayerNameChange);
    /// <summary>
    /// onCancelClick defaults to null, so callers may pass only the confirm action.
    /// </summary>
    void ShowModal(string headline, string message, Action onConfirmClick, Action onCancelClick = null);
    void UpdateGameNameAndPasswordEnabled();
    void ShowStartMenu();
    void SetMultiplayerButtonState(bool buttonState);
    void SetButtonKnowledgeBase(Action showKnowledgeBase);
    void SetButtonEducationCenter(Action ShowEducationCenter);
    void SetButtonFullscreen(Action onFullscreenModeClicked);
}
