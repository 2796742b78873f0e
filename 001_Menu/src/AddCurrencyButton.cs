/*
 * Makes a button open the soft or hard currency shop, adding the click listener only once the
 * backend reports it is initialized.
 */
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;

public class AddCurrencyButton : MonoBehaviour
{
  public CurrencyType CurrencyType;

  private bool _Initialized;
  private CurrencyModule _CurrencyModule;

  private void Start()
  {
    if (Backend.Initialized)
    {
      Initialize();
    }
    else
    {
      Backend.OnInitialized += Initialize;
    }
  }

  private void OnDestroy()
  {
    // Drops the pending subscription so a button destroyed before initialization is not called
    // back.
    Backend.OnInitialized -= Initialize;
  }

  private void Initialize()
  {
    // Keeps a second Initialize call from adding another click listener.
    if (!_Initialized)
    {
      _Initialized = true;
      GetComponent<Button>().onClick.AddListener(() =>
      {
        switch (CurrencyType)
        {
          case CurrencyType.Soft:
          {
            WindowsIntializers.ShowSoftCurrencyShopWindow(0, true, null, null);
            break;
          }
          case CurrencyType.Hard:
          {
            WindowsIntializers.ShowHardCurrencyShopWindow(0, true, null, null);
            break;
          }
        }
      });
    }
  }
}
