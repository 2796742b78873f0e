/*
 * Supplies upgrade markers with their upgrade type, rail, direction flag and position, taking the
 * rail from the UpgradeRailsManager singleton. Camouflage upgrades never get a visible marker.
 */
namespace UI.Markers
{
  public class UpgradeMarkerProvider : MarkerProvider<UpgradeMarkerWidget, UpgradeMarkerData>
  {
    public UpgradeMenuType UpgradeType;
    public bool OverrideRailType;
    public UpgradeMenuType RailType;
    public bool InvertDirection;

    private UpgradeRail _UpgradeRail;

    /// <summary>
    /// Without an upgrade rails manager the provider removes itself, leaving no rail lookup or markers.
    /// </summary>
    private void Start()
    {
      if (UpgradeRailsManager.Instance == null)
      {
        Destroy(this);
      }
    }

    public override bool GetVisibility()
    {
      return UpgradeType != UpgradeMenuType.Camouflage;
    }

    protected override void RefreshData(UpgradeMarkerData data)
    {
      // The rail is looked up on the first refresh, by RailType when OverrideRailType is set and
      // by UpgradeType otherwise. A null result is looked up again on later refreshes.
      if (_UpgradeRail == null)
      {
        if (OverrideRailType)
        {
          _UpgradeRail = UpgradeRailsManager.Instance.GetUpgradeRail(RailType);
        }
        else
        {
          _UpgradeRail = UpgradeRailsManager.Instance.GetUpgradeRail(UpgradeType);
        }
      }
      data.UpgradeType = UpgradeType;
      data.UpgradeRail = _UpgradeRail;
      data.InvertDirection = InvertDirection;
      data.WorldPosition = transform.position;
    }
  }

  /// <summary>
  /// Data filled by UpgradeMarkerProvider.RefreshData for each upgrade marker.
  /// </summary>
  public class UpgradeMarkerData : MarkerData
  {
    public UpgradeMenuType UpgradeType;
    public UpgradeRail UpgradeRail;
    public bool InvertDirection;
  }
}
