/// <summary>
/// Ownership handling options: Fixed, Takeover or Request.
/// </summary>
public enum OwnershipOption
{
    Fixed,

    Takeover,

    Request
}
