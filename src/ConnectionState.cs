/// <summary>
/// Five connection states, from Disconnected through InitializingApplication.
/// </summary>
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication,
}
