/// <summary>
/// Four ability states, declared as Ready, Activated, Applied and Recharging.
/// </summary>
public enum AbilityState
{
    Ready,
    Activated,
    Applied,
    Recharging,
}
