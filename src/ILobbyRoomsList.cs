/*
 * Declares the room browser: toggled on and off, refilled from RoomInfo entries, with a two-string
 * join callback.
 */
using System;
using System.Collections.Generic;
public interface ILobbyRoomsList
{
    void SetRoomsListState(bool state);
    void UpdateRoomList(IEnumerable<RoomInfo> roomInfos);
    void SetButtonOnJoinGame(Action<string, string> onButtonJoinGame);
    void Show();
}
