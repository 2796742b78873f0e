/*
 * Holds menu camera poses as a singleton ScriptableObject: a default pose, poses keyed by panel
 * name and by upgrade type, and Lerp to blend two poses.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class MenuCameraConfig : Tools.SingletonScriptableObject<MenuCameraConfig>
{
    public MenuCameraPoint DefaultPoint;

    public List<MenuPanelCameraPoint> PanelPoints;
    public List<MenuUpgradeCameraPoint> UpgradePoints;

    public event System.Action OnConfigChanged;

    public MenuPanelCameraPoint GetPanelPoint(string panelName)
    {
        // The first entry with that panel name, or null when none matches.
        return PanelPoints.FirstOrDefault(a => a.PanelName == panelName);
    }

    public MenuUpgradeCameraPoint GetUpgradePoint(UpgradeMenuType upgrade)
    {
        // The first entry for that upgrade, or null when none matches.
        return UpgradePoints.FirstOrDefault(a => a.Upgrade == upgrade);
    }

    private void OnValidate()
    {
    }
}

[System.Serializable]
public class MenuPanelCameraPoint
{
    public string PanelName;

    public MenuCameraPoint CameraPoint;
}

[System.Serializable]
public class MenuUpgradeCameraPoint
{
    public UpgradeMenuType Upgrade;

    public MenuCameraPoint CameraPoint;
}

[System.Serializable]
public struct MenuCameraPoint
{
    public float RotationAngle;
    [Range(-5f, 35f)]
    public float ElevationAngle;
    [Range(0f, 1f)]
    public float Distance;
    public Vector3 Offset;

    /// <summary>
    /// Mathf.Lerp and Vector3.Lerp clamp fraction to 0..1. The rotation uses LerpAngle to take the
    /// shorter way round, e.g. 350 to 10 at 0.5 gives 360 rather than 180.
    /// </summary>
    public static MenuCameraPoint Lerp(MenuCameraPoint from, MenuCameraPoint to, float fraction)
    {
        return new MenuCameraPoint
        {
            RotationAngle = Mathf.LerpAngle(from.RotationAngle, to.RotationAngle, fraction),
            ElevationAngle = Mathf.Lerp(from.ElevationAngle, to.ElevationAngle, fraction),
            Distance = Mathf.Lerp(from.Distance, to.Distance, fraction),
            Offset = Vector3.Lerp(from.Offset, to.Offset, fraction)
        };
    }
}
