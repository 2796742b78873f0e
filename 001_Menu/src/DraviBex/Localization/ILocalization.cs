namespace DraviBex.Localization
{
    /// <summary>
    /// The translation service as the backend notices see it: a key in, its text in the current
    /// language out, or the key itself where there is none.
    /// </summary>
    public interface ILocalization
    {
        string Get(string key);
    }
}
