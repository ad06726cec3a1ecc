/// <summary>
/// Declares showing the multiplayer menu and a handler for a failed connection.
/// </summary>
public interface IMultiplayerMenu
{
    void ShowMenu();
    void HandleConnectionFail();
}
