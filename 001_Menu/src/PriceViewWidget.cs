/*
 * Displays a fixed price set in the inspector as soft and hard currency amounts. Start shows it
 * once, and Refresh redraws it after Soft or Hard change. Each amount is formatted by
 * Utils.ToSpacedString.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using DraviBex.SharedLogic.Modules;

public class PriceViewWidget : MonoBehaviour
{
    [Header("Setup")]
    public int Soft;
    public int Hard;

    [Header("Soft")]
    public Text SoftCurrencyAmount;
    public GameObject SoftCurrencyIcon;
    [Header("Hard")]
    public Text HardCurrencyAmount;
    public GameObject HardCurrencyIcon;

    private CurrencyModule _CurrencyModule;

    private void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        RefreshPrice(Soft, Hard);
    }

    private void RefreshPrice(int soft, int hard)
    {
        RefreshVisibility(soft, hard);
        SoftCurrencyAmount.text = Utils.ToSpacedString(soft);
        HardCurrencyAmount.text = Utils.ToSpacedString(hard);
    }

    /// <summary>
    /// A currency's text and icon are shown only for a positive amount, so a price of Soft 500,
    /// Hard 0 shows just the soft pair.
    /// </summary>
    private void RefreshVisibility(int soft, int hard)
    {
        SoftCurrencyAmount.gameObject.SetActive(soft > 0);
        SoftCurrencyIcon.gameObject.SetActive(soft > 0);
        HardCurrencyAmount.gameObject.SetActive(hard > 0);
        HardCurrencyIcon.gameObject.SetActive(hard > 0);
    }
}
