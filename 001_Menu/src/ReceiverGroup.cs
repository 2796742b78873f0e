/// <summary>
/// Byte receiver groups: Others, All or MasterClient, valued 0 to 2.
/// </summary>
public enum ReceiverGroup : byte
{
    Others,

    All,

    MasterClient
}
