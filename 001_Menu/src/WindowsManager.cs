/*
 * Keeps a pool of UI windows under one canvas-parented singleton. GetWindow first reuses a hidden
 * instance of the requested type, cleared before reuse, and otherwise instantiates that type's
 * prefab field as a child and records it in _Windows, so a visible window is never handed out
 * again. Locale changes from the injected localization data refresh the visible windows. Create
 * loads the manager prefab under the first Canvas found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools.Localization;
using UnityDI;
using UnityEngine;

public class WindowsManager : SingletonBehaviour<WindowsManager>
{
    #region events

    /// <summary>
    /// Raised by Create whenever no instance existed beforehand, including when no Canvas was found
    /// and nothing was created.
    /// </summary>
    public static event Action OnCreated;

    #endregion

    public NotificationWindow NotificationWindow;
    public PopUpDialogWindow PopUpDialogWindow;
    public BuyShipWindow BuyShipWindow;
    public BuyBlueprintsWindow BuyBlueprintsWindow;
    public ResetCaptainSkillsWindow ResetCaptainSkillsWindow;
    public SoftCurrencyShopWindow SoftCurrencyShopWindow;
    public HardCurrencyShopWindow HardCurrencyShopWindow;
    public PremiumAccountShopWindow PremiumAccountShopWindow;
    public OfferWindow OfferWindow;
    public GoldRewardNotificationWindow GoldRewardNotificationWindow;
    public RewardNotificationWindow RewardNotificationWindow;
    public ChangeNickNameWindow ChangeNickNameWindow;
    public DailyBonusWindow DailyBonusWindow;
    public NewVesionWindow NewVesionWindow;

    /// <summary>
    /// Filled by the container's BuildUp in Awake, not by the Inspector.
    /// </summary>
    [Dependency] private LocalizationData _LocalizationData;

    /// <summary>
    /// Every window instance this manager created; it only shrinks through ClearWindows.
    /// </summary>
    private readonly List<BaseWindow> _Windows = new List<BaseWindow>();

    public static void Create()
    {
        // An existing instance ends the call early, so OnCreated is not raised again.
        if (Instance != null)
        {
            return;
        }

        Canvas canvas = FindObjectOfType<Canvas>();
        if (canvas != null)
        {
            WindowsManager template = Resources.Load<WindowsManager>("Prefabs/Windows/WindowsManager");
            WindowsManager instance = Instantiate(template, canvas.transform);
            Instance.gameObject.name = "WindowsManager";
            // Moving to the last sibling makes the manager render above the other children of the
            // canvas.
            Instance.transform.SetAsLastSibling();
        }

        if (OnCreated != null)
        {
            OnCreated();
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Injection must come before the subscription below, since it is what fills
        // _LocalizationData.
        ContainerHolder.Container.BuildUp(this);
        _LocalizationData.OnChangeLocale += Refresh;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Guards against a field left null if injection did not happen.
        if (_LocalizationData != null)
        {
            _LocalizationData.OnChangeLocale -= Refresh;
        }
    }


    public bool IsWindowVisible<T>() where T : BaseWindow
    {
        // Checks only the first instance of T, including subclasses; other instances of the same
        // type are ignored.
        T window = _Windows.OfType<T>().FirstOrDefault();
        return window != null && window.IsVisible;
    }

    /// <summary>
    /// Only visible windows are refreshed; hidden ones are cleared when GetCachedWindow reuses
    /// them.
    /// </summary>
    public void Refresh()
    {
        foreach (var window in _Windows.Where(a=>a.IsVisible))
            window.Refresh();
    }

    /// <summary>
    /// Hiding keeps the instances in the pool for later reuse.
    /// </summary>
    public void HideAllWindows()
    {
        foreach (BaseWindow window in _Windows)
        {
            window.Hide();
        }
    }

    /// <summary>
    /// Reuse is checked before creation, so asking twice while the first window is still visible
    /// gives two separate instances. The prefab is chosen by exact type, and any type without a
    /// matching prefab field returns null.
    /// </summary>
    public T GetWindow<T>() where T : BaseWindow
    {
        T window = GetCachedWindow<T>();
        if (window != null)
        {
            return window;
        }

        if (typeof(T) == typeof(NotificationWindow))
        {
            return CreateWindow(NotificationWindow) as T;
        }

        if (typeof(T) == typeof(PopUpDialogWindow))
        {
            return CreateWindow(PopUpDialogWindow) as T;
        }

        if (typeof(T) == typeof(BuyShipWindow))
        {
            return CreateWindow(BuyShipWindow) as T;
        }

        if (typeof(T) == typeof(BuyBlueprintsWindow))
        {
            return CreateWindow(BuyBlueprintsWindow) as T;
        }
        
        if (typeof(T) == typeof(ResetCaptainSkillsWindow))
        {
            return CreateWindow(ResetCaptainSkillsWindow) as T;
        }

        if (typeof(T) == typeof(SoftCurrencyShopWindow))
        {
            return CreateWindow(SoftCurrencyShopWindow) as T;
        }
        if (typeof(T) == typeof(HardCurrencyShopWindow))
        {
            return CreateWindow(HardCurrencyShopWindow) as T;
        }
        
        if (typeof(T) == typeof(PremiumAccountShopWindow))
        {
            return CreateWindow(PremiumAccountShopWindow) as T;
        }
        
        if (typeof(T) == typeof(OfferWindow))
        {
            return CreateWindow(OfferWindow) as T;
        }
        
        if (typeof(T) == typeof(GoldRewardNotificationWindow))
        {
            return CreateWindow(GoldRewardNotificationWindow) as T;
        }
        
        if (typeof(T) == typeof(RewardNotificationWindow))
        {
            return CreateWindow(RewardNotificationWindow) as T;
        }
        
        if (typeof(T) == typeof(ChangeNickNameWindow))
        {
            return CreateWindow(ChangeNickNameWindow) as T;
        }
        
        if (typeof(T) == typeof(DailyBonusWindow))
        {
            return CreateWindow(DailyBonusWindow) as T;
        }
        
        if (typeof(T) == typeof(NewVesionWindow))
        {
            return CreateWindow(NewVesionWindow) as T;
        }

        return null;
    }

    private T GetCachedWindow<T>() where T : BaseWindow
    {
        // The first hidden instance of T, or of a subclass of T, is the one reused.
        int windowIndex = _Windows.FindIndex(x => !x.IsVisible && x is T);
        if (windowIndex < 0)
        {
            return null;
        }

        T window = _Windows[windowIndex] as T;
        // Clear runs before the window is handed back, so a reused window does not show data from
        // its last use.
        window.Clear();

        return window;
    }

    private T CreateWindow<T>(T template) where T : BaseWindow
    {
        // Parented under the manager so new windows sit on the same canvas.
        T window = Instantiate(template, transform);
        _Windows.Add(window);

        return window;
    }

    private void ClearWindows()
    {
        foreach (BaseWindow window in _Windows)
        {
            // Destroys every pooled window's object, then empties the list so no destroyed entries
            // remain.
            DestroyObject(window.gameObject);
        }

        _Windows.Clear();
    }
}
