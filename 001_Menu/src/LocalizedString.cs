using Tools.Localization;
using UnityDI;

/// <summary>
/// A text by its localization key ("Windows/BuyShip/NoFreeSlots"), in the current language. A key
/// without a translation, an empty one or an already translated text comes back unchanged.
/// </summary>
public class LocalizedString
{
    private readonly string _Key;

    public LocalizedString(string key)
    {
        _Key = key;
    }

    /// <summary>
    /// Read on each access, so it follows a change of language.
    /// </summary>
    public string Value
    {
        get { return GetValue(_Key); }
    }

    public static string GetValue(string key)
    {
        return ContainerHolder.Container.Resolve<LocalizationData>().Get(key);
    }
}
