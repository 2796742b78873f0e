/*
 * Window base that connects to the IAPManager from the DI container. Refresh subscribes once to
 * the purchase-complete and initialization events, and Hide unsubscribes and drops the reference,
 * so the next Refresh resolves and subscribes again.
 */
using IAP;

public abstract class PurchaseWindow : BaseWindow
{
    protected IAPManager _Purchaser;

    protected abstract void PurchaseComplete(bool isComplete);

    public override void Hide()
    {
        base.Hide();

        if (_Purchaser != null)
        {
            _Purchaser.OnPurchaseComplete -= PurchaseComplete;
            _Purchaser.OnInitializeFinished -= _PurchaserInitialized;
        }

        _Purchaser = null;
    }

    public override void Refresh()
    {
        InitPurchaser();
    }

    protected void InitPurchaser()
    {
        if (_Purchaser == null)
        {
            _Purchaser = UnityDI.ContainerHolder.Container.Resolve<IAPManager>();
            _Purchaser.OnPurchaseComplete += PurchaseComplete;
            _Purchaser.OnInitializeFinished += _PurchaserInitialized;
        }
    }


    /// <summary>
    /// When the store finishes initializing, the window refreshes so subclasses can show store
    /// data.
    /// </summary>
    private void _PurchaserInitialized()
    {
        Refresh();
    }
}
