/// <summary>
/// Shared numeric constants: 20 meters per unit, time conversions, NeitherTeam as -1, and two teams
/// of six (twelve players).
/// </summary>
public static class Constants
{
    public const float MetersInUnit = 20f;

    public const float MillisecondsInSecond = 1000f;
    public const float SecondsInMinute = 60f;
    
    public const int NeitherTeam = -1;
    
    public const int TeamCount = 2;
    public const int TeamCapacity = 6;
    public const int PlayersCount = 12;
}
