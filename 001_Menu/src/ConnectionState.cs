/// <summary>
/// Five connection states, including the transitional Connecting and Disconnecting.
/// </summary>
public enum ConnectionState
{
    Disconnected,

    Connecting,

    Connected,

    Disconnecting,

    InitializingApplication
}
