/*
 * Keeps the camera's flare layer on only while the applied graphics level is above zero. It
 * re-checks each time that setting is applied and stops listening when destroyed.
 */
using UnityEngine;
using Tools.GameSettings;

public class LensFlareController : MonoBehaviour
{
    private FlareLayer _FlareLayer;

    public static bool LensFlaresEnabled {
        get {
        return GameSettings.Settings.GraphicsLevel.AppliedValue > 0;
        }
    }
    
    void Start()
    {
        _FlareLayer = GetComponent<FlareLayer>();

        GameSettings.Settings.GraphicsLevel.OnSettingApplied += ApplySettings;
        ApplySettings();
    }

    void OnDestroy()
    {
        GameSettings.Settings.GraphicsLevel.OnSettingApplied -= ApplySettings;
    }

    private void ApplySettings()
    {
        _FlareLayer.enabled = LensFlaresEnabled;
    }
}
