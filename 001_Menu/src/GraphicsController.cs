/*
 * Applies quality settings and a reduced screen resolution for the chosen graphics level, and
 * reapplies them whenever that setting is applied. The screen size and DPI are captured at
 * construction. They are static, so the resolution scaling always starts from the native values.
 * The resolution changes only once per process.
 */
using Tools.GameSettings;
using UnityEngine;

public class GraphicsController
{
    public GraphicsController()
    {
        GameSettings.Settings.GraphicsLevel.OnSettingApplied += ApplyGraphicSettings;
        OriginalScreenWidth = Screen.width;
        OriginalScreenHeight = Screen.height;
        // Devices that report no DPI get 340 so the scale factor stays finite.
        OriginalScreenDPI = Screen.dpi <= 0f ? 340f : Screen.dpi;
        ApplyGraphicSettings();
    }

    private static int _OriginalScreenWidth;
    private static int _OriginalScreenHeight;
    private static float _OriginalScreenDPI;

    public static int OriginalScreenWidth
    {
        // Falls back to the live screen value until a size has been captured.
        get { return _OriginalScreenWidth == 0 ? Screen.width : _OriginalScreenWidth; }
        set{ _OriginalScreenWidth=value; }
    }

    public static int OriginalScreenHeight
    {
        get { return _OriginalScreenHeight == 0 ? Screen.height : _OriginalScreenHeight; }
        set { _OriginalScreenHeight = value; }
    }

    public static float OriginalScreenDPI
    {
        get { return _OriginalScreenDPI == 0 ? Screen.dpi : _OriginalScreenDPI; }
        set { _OriginalScreenDPI = value; }
    }

    /// <summary>
    /// Static, so after the first resolution change later graphics levels adjust quality settings
    /// only.
    /// </summary>
    private static bool _FixedDpiSet;

    public void ApplyGraphicSettings()
    {
        // Values other than 0, 1 and 2 leave every setting untouched.
        switch (GameSettings.Settings.GraphicsLevel.AppliedValue)
        {
            case 0:
                    QualitySettings.pixelLightCount = 0;
                    QualitySettings.lodBias = 0.5f;
                    QualitySettings.maximumLODLevel = 1;
                    SetFixedResolution(225f);
                break;
            case 1:
                    QualitySettings.pixelLightCount = 2;
                    QualitySettings.lodBias = 0.75f;
                    QualitySettings.maximumLODLevel = 0;
                    SetFixedResolution(290f);
                break;
            case 2:
                    QualitySettings.pixelLightCount = 2;
                    QualitySettings.lodBias = 1;
                    QualitySettings.maximumLODLevel = 0;
                    SetFixedResolution(325f);
                break;
        }
    }

    /// <summary>
    /// Scales the native size so the effective DPI matches the target. For example, 1000x2000 at
    /// 400 dpi with target 225 gives a factor of 0.5625 and a 562x1125 resolution. A native DPI
    /// below the target clamps the factor to 1, keeping full resolution.
    /// </summary>
    private void SetFixedResolution(float dpi)
    {
        if (!_FixedDpiSet)
        {
            var scaleFactor = Mathf.Clamp(dpi / OriginalScreenDPI, 0.0f, 1.0f);
            var screenWidth = (int)(OriginalScreenWidth * scaleFactor);
            var screenHeight = (int)(OriginalScreenHeight * scaleFactor);
            var targetDpi = OriginalScreenDPI * scaleFactor;

            Screen.SetResolution(screenWidth, screenHeight, true);
            var currentDPI = Screen.dpi;
            Debug.Log(string.Format("Set screen params: OriginalDPI:{0}; TargetDPI:{1}; CurrentDPI:{2}; OriginalWidth:{3}; OriginalHeight:{4}; CurrentWidth:{5}; CurrentHeight:{6};",
                OriginalScreenDPI, targetDpi, currentDPI, OriginalScreenWidth, OriginalScreenHeight, screenWidth, screenHeight));

            _FixedDpiSet = true;
        }
    }
}
