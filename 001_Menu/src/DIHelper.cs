using DraviBex.Localization;
using Tools.Localization;
using UnityDI;
using UnityEngine;

/// <summary>
/// Registers the game's services in the container. Unity runs the RuntimeInitializeOnLoadMethod
/// callers in no fixed order, so the two halves depend on nothing of each other at registration.
/// </summary>
public static class DIHelper
{
    private const string DefinitionsContainerPath = "DefinitionsContainer";

    /// <summary>
    /// The definitions come from their prefab in Resources and live for the whole run; the store
    /// is made on first resolve.
    /// </summary>
    public static void InitApplicationDI()
    {
        var container = ContainerHolder.Container;

        var definitionsContainer = Object.Instantiate(Resources.Load<DefinitionsContainer>(DefinitionsContainerPath));
        Object.DontDestroyOnLoad(definitionsContainer.gameObject);
        container.RegisterInstance(definitionsContainer);

        container.RegisterSingleton<GraphicsController>();
        // Nothing else asks for it: made now, it applies the saved graphics level at start and
        // follows its changes.
        container.Resolve<GraphicsController>();
        container.RegisterSingleton<IAP.IAPManager>();
    }

    /// <summary>
    /// One LocalizationData serves both names, so a locale switch reaches the backend notices too.
    /// </summary>
    public static void InitLocalizationDI()
    {
        var localizationData = new LocalizationData();
        ContainerHolder.Container.RegisterInstance(localizationData);
        ContainerHolder.Container.RegisterInstance<ILocalization>(localizationData);
    }
}
