/// <summary>
/// Holds the "Shield" tag as a shared compile-time string constant.
/// </summary>
public class TagConstants
{
    public const string Shield = "Shield";
}
