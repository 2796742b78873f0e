/*
 * Shows the player's hard or soft currency balance, as chosen by ShowHard. Once the backend is
 * ready it resolves the currency module from the DI container. It then subscribes to that
 * currency's change event and draws the current value straight away.
 */
using U = UnityEngine;
using UnityDI;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogic.Modules;


public class CurrencyViewWidget : U.MonoBehaviour
{
    [U.Header("Setup")]
    public bool ShowHard;

    private bool _Initialized;

    private U.UI.Text _CurrencyAmmount;

    CurrencyModule _CurrencyModule;

    private void Start()
    {
        if (Backend.Initialized)
        {
            Initialize();
        }
        else
        {
            // If the backend is not ready yet, initialization waits for its event. The
            // _Initialized flag stops a second call from subscribing twice.
            Backend.OnInitialized += Initialize;
        }
    }

    private void OnDestroy()
    {
        Backend.OnInitialized -= Initialize;

        // The check is needed because the module exists only after Initialize ran. Both events are
        // unsubscribed even though only one was subscribed, depending on ShowHard.
        if (_CurrencyModule != null)
        {
            _CurrencyModule.OnHardChanged.Unsubscribe(Refresh);
            _CurrencyModule.OnSoftChanged.Unsubscribe(Refresh);
        }
    }

    private void Initialize()
    {
        if (!_Initialized)
        {
            _Initialized = true;

            _CurrencyAmmount = GetComponent<U.UI.Text>();

            _CurrencyModule = ContainerHolder.Container.Resolve<ISharedLogic>().GetModule<CurrencyModule>();               

            if (ShowHard)
            { 
                _CurrencyModule.OnHardChanged.Subscribe(Refresh);
                Refresh();
            }
            else
            {
                _CurrencyModule.OnSoftChanged.Subscribe(Refresh);
                Refresh();
            }
        }
    }

    /// <summary>
    /// Reads _CurrencyModule, so this must not be called before Initialize.
    /// </summary>
    public void Refresh()
    {
        if (ShowHard)
        {
            RefreshPrice(_CurrencyModule.Hard);
        }
        else
        {
            RefreshPrice(_CurrencyModule.Soft);
        }
    }

    private void RefreshPrice(int value)
    {
        _CurrencyAmmount.text = value.ToSpacedString();
    }
}
