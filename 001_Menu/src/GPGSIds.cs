/// <summary>
/// One string constant holding the id for a kill-six-players-in-a-match achievement.
/// </summary>
public static class GPGSIds
{
    public const string achievement_kill_6_players_in_a_single_match = "ACHIEVEMENT_ID_PLACEHOLDER";
}
