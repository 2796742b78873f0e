/*
 * Keeps a model of one ship in the hangar view, by default the player's selected ship. Once the
 * backend is initialized, ShipModule is resolved, its selected ship taken and the view built.
 * Later selected-ship or hangar changes drop any override and rebuild. SetShipData shows other
 * ship data without rebuilding, so a caller follows it with RefreshShipView.
 */
using DraviBex.SharedLogicClient;

using DraviBex.SharedLogic.Modules;

using System;

public class HangarController : SingletonBehaviour<HangarController>
{
    public event Action OnViewedShipChanged;

    private ShipController _ViewedShip;
    public ShipController ViewedShip
    {
            get => _ViewedShip;
        private set
        {
            // Raises OnViewedShipChanged only for a different instance; in RefreshShipView it
            // fires before SetShipStats runs.
            if(_ViewedShip != value)
            {
                _ViewedShip = value;
                OnViewedShipChanged?.Invoke();
            }
        }
    }

    private CommonProtocol.ShipData _ViewedShipData;
    public CommonProtocol.ShipData ViewedShipData => _ViewedShipData;

    public ShipDef ViewedShipDef
    {
        get
        {
            // Looks up by model id; an id missing from the dictionary throws KeyNotFoundException.
            return DefinitionsContainer.Instance.Defs.ShipDefDict[_ViewedShipData.ShipModelID];
        }
    }

    private ShipModule _ShipModule;

    private bool _OverrideSelectedShip;
    public bool OverrideSelectedShip => _OverrideSelectedShip;

    void Start()
    {
        if (Backend.Initialized)
            OnBackendInitialized();
        else
            Backend.OnInitialized += OnBackendInitialized;
    }

    void OnBackendInitialized()
    {
        // Detaching here runs the handler once even if OnInitialized is raised again.
        Backend.OnInitialized -= OnBackendInitialized;

        var container = UnityDI.ContainerHolder.Container;
        var sharedLogic = container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
        _ShipModule = sharedLogic.GetModule<ShipModule>();
        _ShipModule.OnSelectedShipChanged.Subscribe(OnSelectedShipChanged);
        // Hangar changes share the handler, so any hangar change also resets the view to the
        // selected ship.
        _ShipModule.OnHangarChanged.Subscribe(OnSelectedShipChanged);

        _ViewedShipData = _ShipModule.SelectedShip;
        RefreshShipView();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Covers destruction before the backend ever initialized.
        Backend.OnInitialized -= OnBackendInitialized;

        if (_ShipModule != null)
        {
            _ShipModule.OnSelectedShipChanged.Unsubscribe(OnSelectedShipChanged);
            _ShipModule.OnHangarChanged.Unsubscribe(OnSelectedShipChanged);
        }
    }

    private void OnSelectedShipChanged()
    {
        ResetShipData();

        RefreshShipView();
    }

    public void SetShipData(CommonProtocol.ShipData shipData)
    {
        _ViewedShipData = shipData;
        _OverrideSelectedShip = true;
    }

    public void ResetShipData()
    {
        _ViewedShipData = _ShipModule.SelectedShip;
        _OverrideSelectedShip = false;
    }

    public void RefreshShipView()
    {
        if (ViewedShip != null)
            Destroy(ViewedShip.gameObject);

        var shipCtrl = ShipConstructor.Construct(_ViewedShipData);
        var shipConfig = ShipStatsConstructor.Construct(_ViewedShipData, true);
        float shipDistance = shipCtrl.GetComponentInChildren<ViewRail>().GetMidPointOffset();

        // Placed against this transform's forward axis by the ViewRail midpoint offset and
        // parented here, so it moves with the hangar.
        ViewedShip = Instantiate(shipCtrl, transform.position - transform.forward * shipDistance, transform.rotation, transform);
        ViewedShip.SetShipStats(shipConfig);
    }
}
