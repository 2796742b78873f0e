/*
 * Keeps this object active only if the graphics level at Start exceeds zero. Later changes to the
 * setting are not followed.
 */
using UnityEngine;
using Tools.GameSettings;

public class WeatherEffectController : MonoBehaviour
{
    void Start()
    {
        var apply = GameSettings.Settings.GraphicsLevel.AppliedValue > 0;
        gameObject.SetActive(apply);
    }
}
