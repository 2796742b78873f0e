/// <summary>
/// Byte-backed room join modes, Default to RejoinOnly, valued 0 to 3.
/// </summary>
public enum JoinMode : byte
{
    Default,

    CreateIfNotExists,

    JoinOrRejoin,

    RejoinOnly
}
