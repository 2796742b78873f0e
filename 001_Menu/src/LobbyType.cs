/// <summary>
/// Byte lobby types with values 0, 2 and 3; no member has value 1.
/// </summary>
public enum LobbyType : byte
{
    Default,

    SqlLobby = 2,

    AsyncRandomLobby = 3
}
