using Tools;
using UnityEngine;

/// <summary>
/// Swings the hangar camera to the MenuCameraConfig point of the current panel, or of the chosen
/// upgrade on the upgrade panel, easing from where it is. The camera is the first child, held
/// back along the arm by the point's Distance.
/// </summary>
public class MenuCameraArm : SingletonBehaviour<MenuCameraArm>
{
    #region Fields

    public float MinDistance = 10f;
    public float MaxDistance = 30f;
    public float Damping = 4f;

    private Transform _Camera;
    private MenuCameraPoint _TargetPoint;

    #endregion

    #region Properties

    public MenuCameraPoint CurrentPoint { get; private set; }

    #endregion

    #region Methods

    private void Start()
    {
        _Camera = transform.GetChild(0);
        _TargetPoint = SingletonScriptableObject<MenuCameraConfig>.Instance.DefaultPoint;
        CurrentPoint = _TargetPoint;
        ApplyPoint();
    }

    private void Update()
    {
        RefreshTargetPoint();
        CurrentPoint = MenuCameraPoint.Lerp(CurrentPoint, _TargetPoint, Damping * Time.deltaTime);
        ApplyPoint();
    }

    /// <summary>
    /// No panel is current during a switch, so the last target is kept until the switch ends.
    /// Panels without a point of their own use the default point.
    /// </summary>
    private void RefreshTargetPoint()
    {
        CanvasGroup panel = UIManager.Instance != null ? UIManager.Instance.CurrentPanel : null;

        if (panel == null)
            return;

        MenuCameraConfig config = SingletonScriptableObject<MenuCameraConfig>.Instance;
        ShipUpgradePanel upgradePanel = SingletonBehaviour<ShipUpgradePanel>.Instance;

        if (panel.name == Panels.ShipUpgradePanel && upgradePanel != null && upgradePanel.UpgradeTypeSet)
        {
            MenuUpgradeCameraPoint upgradePoint = config.GetUpgradePoint(upgradePanel.UpgradeType);

            if (upgradePoint != null)
            {
                _TargetPoint = upgradePoint.CameraPoint;
                return;
            }
        }

        MenuPanelCameraPoint panelPoint = config.GetPanelPoint(panel.name);
        _TargetPoint = panelPoint != null ? panelPoint.CameraPoint : config.DefaultPoint;
    }

    private void ApplyPoint()
    {
        transform.localPosition = CurrentPoint.Offset;
        transform.localRotation = Quaternion.Euler(CurrentPoint.ElevationAngle, CurrentPoint.RotationAngle, 0f);
        _Camera.localPosition = Vector3.back * Mathf.Lerp(MinDistance, MaxDistance, CurrentPoint.Distance);
    }

    #endregion
}
