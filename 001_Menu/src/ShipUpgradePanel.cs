using CommonProtocol;
using DraviBex.SharedLogic.Modules;
using Menu.UI.Panels;

/// <summary>
/// Controller of the "ShipUpgradePanel" panel. It shows the parts view for Chassis, Deck and
/// Structure or the weapons view for the main and secondary weapon, and refreshes it whenever
/// the panel opens, the upgrade type changes or another ship is selected.
/// </summary>
public class ShipUpgradePanel : SingletonBehaviour<ShipUpgradePanel>
{
    private ShipPartsUpgradeView _PartsView;
    private ShipWeaponsUpgradeView _WeaponsView;
    private ShipModule _ShipModule;

    public UpgradeMenuType UpgradeType { get; private set; }

    /// <summary>
    /// False until the first SetUpgradeType; until then UpgradeType is only the enum default.
    /// </summary>
    public bool UpgradeTypeSet { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        // Both views are found while inactive too, since only one of them is shown at a time.
        _PartsView = GetComponentInChildren<ShipPartsUpgradeView>(true);
        _WeaponsView = GetComponentInChildren<ShipWeaponsUpgradeView>(true);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (Backend.Initialized)
        {
            _ShipModule = Backend.SharedLogic.GetModule<ShipModule>();
            _ShipModule.OnSelectedShipChanged.Subscribe(RefreshView);
        }

        RefreshView();
    }

    private void OnDisable()
    {
        if (_ShipModule != null)
            _ShipModule.OnSelectedShipChanged.Unsubscribe(RefreshView);
    }

    public void SetUpgradeType(UpgradeMenuType upgradeType)
    {
        UpgradeType = upgradeType;
        UpgradeTypeSet = true;

        // A hidden panel refreshes when it opens.
        if (isActiveAndEnabled)
            RefreshView();
    }

    /// <summary>
    /// The id of the part or weapon the selected ship has equipped for the current type, or
    /// null when that slot is empty or the type has none.
    /// </summary>
    public string GetEquippedPartId()
    {
        var ship = Backend.SelectedShip;

        switch (UpgradeType)
        {
            case UpgradeMenuType.Chassis:
                return ship.ShipChassisID;
            case UpgradeMenuType.Deck:
                return ship.ShipDeckID;
            case UpgradeMenuType.Structure:
                return ship.ShipStructureID;
            case UpgradeMenuType.MainWeapon:
                return GetEquippedWeaponId(ship, WeaponType.Main);
            case UpgradeMenuType.SecondaryWeapon:
                // The weapons view equips one secondary weapon, in either slot.
                return GetEquippedWeaponId(ship, WeaponType.Sec1) ?? GetEquippedWeaponId(ship, WeaponType.Sec2);
            case UpgradeMenuType.Camouflage:
            case UpgradeMenuType.Ship:
            case UpgradeMenuType.Base:
            default:
                return null;
        }
    }

    public static string GetUpgradeText(UpgradeMenuType upgradeType)
    {
        switch (upgradeType)
        {
            case UpgradeMenuType.MainWeapon:
                return LocalizedString.GetValue(LocalizationConst.ShipParts_MainWeapon);
            case UpgradeMenuType.SecondaryWeapon:
                return LocalizedString.GetValue(LocalizationConst.ShipParts_SecondaryWeapon);
            case UpgradeMenuType.Chassis:
                return LocalizedString.GetValue(LocalizationConst.ShipParts_Chassis);
            case UpgradeMenuType.Deck:
                return LocalizedString.GetValue(LocalizationConst.ShipParts_Deck);
            case UpgradeMenuType.Structure:
                return LocalizedString.GetValue(LocalizationConst.ShipParts_Structure);
            case UpgradeMenuType.Camouflage:
                return LocalizedString.GetValue(LocalizationConst.ShipParts_Camouflage);
            case UpgradeMenuType.Ship:
            case UpgradeMenuType.Base:
            default:
                // These have no marker or text of their own.
                return upgradeType.ToString();
        }
    }

    private static string GetEquippedWeaponId(ShipData ship, WeaponType slot)
    {
        int weaponIndex;
        if (ship.EquippedWeapons.TryGetValue(slot, out weaponIndex))
            return ship.Weapons[weaponIndex].WeaponModelID;

        return null;
    }

    /// <summary>
    /// Waits for the backend and a chosen type, since the views read the selected ship.
    /// Camouflage, Ship and Base have no view, so both views stay hidden for them.
    /// </summary>
    private void RefreshView()
    {
        if (!Backend.Initialized || !UpgradeTypeSet)
            return;

        ShipUpgradeView view = null;
        switch (UpgradeType)
        {
            case UpgradeMenuType.Chassis:
            case UpgradeMenuType.Deck:
            case UpgradeMenuType.Structure:
                view = _PartsView;
                break;
            case UpgradeMenuType.MainWeapon:
            case UpgradeMenuType.SecondaryWeapon:
                view = _WeaponsView;
                break;
        }

        _PartsView.gameObject.SetActive(view == _PartsView);
        _WeaponsView.gameObject.SetActive(view == _WeaponsView);

        if (view != null)
            view.RefreshView();
    }
}
