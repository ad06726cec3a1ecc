/*
 * Declares the lobby room screen: visibility, the player list, room settings shown as ready-made
 * strings, ready state, player colors, AI slots, chat and the PhotonView it uses. Start and leave
 * are wired by passing actions, and the start action receives a RoomSettings.
 */
using System;
public interface ILobbyRoom
{
    void SetRoomState(bool state);
    void ShowRoom();
    void ClearRoom();
    /// <summary>
    /// isMaster travels with the start callback, and SetRoomSettingsGuiState takes the same flag
    /// for the settings controls.
    /// </summary>
    void SetButtonOnStartGame(Action<RoomSettings> startMultiplayerGame, bool isMaster);
    void ReEnableStartGameButton();
    void SetButtonOnLeaveGame(Action onLeaveAction);
    void SetPlayerButtonCallback(Action<RoomPlayerDetails> callback);
    /// <summary>
    /// Returns a RoomPlayerDetails for the slot, and RemovePlayer takes the same index and
    /// PlayerContainer pair.
    /// </summary>
    RoomPlayerDetails AddPlayer(int playerIndex, PlayerContainer playerholder);
    void UpdatePlayerList();
    void RemovePlayer(int playerIndex, PlayerContainer playerholder);
    void SetRoomSettingsGuiState(bool isMaster);
    void SetLocationValue(string value);
    void SetPasswordValue(string value);
    void SetGameModeValue(string value);
    void SetResourceDistributionValue(string value);
    void SetEventFrequencyValue(string value);
    void SetStartFundsValue(string value);
    void SetTargetOilAmountValue(string value);
    void SetTimedModeDurationValue(string value);

    void SetPhotonView(PhotonView phView);
    void SetPlayerReadyState(int playerId, bool state);
    void AddChatLine(string chatLine);

    void UpdatePlayerColor(int playerIndex, int colorId);
    void UpdateAiPlayer(int playerIndex);
    void OnPlayerChangedColor(int playerIndex, int colorIndex);
    void OnPlayerReadyChanged();

    RoomPlayerDetails[] Players { get; }
}
