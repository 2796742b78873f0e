/// <summary>
/// Byte matchmaking modes FillRoom, SerialMatching and RandomMatching, valued 0 to 2.
/// </summary>
public enum MatchmakingMode : byte
{
    FillRoom,

    SerialMatching,

    RandomMatching
}
