/*
 * Draws vegetation by emitting one particle per child transform, at that child's position, with
 * infinite lifetime. This happens only when the graphics level is above 1. Emission runs once, the
 * first time vegetation is enabled, whether at Start or on a later settings change. After that,
 * only the renderer is toggled and no particles are re-emitted.
 */
using UnityEngine;
using Tools.GameSettings;

public class VegetationRenderer : MonoBehaviour
{
    private ParticleSystem _ParticleSystem;
    private ParticleSystemRenderer _ParticleSystemRenderer;
    private bool _PSPopulated;

    public static bool VegetationEnabled {
        get {
        return GameSettings.Settings.GraphicsLevel.AppliedValue > 1;
        }
    }

    void Start()
    {
        _ParticleSystem = GetComponent<ParticleSystem>();
        _ParticleSystemRenderer = GetComponent<ParticleSystemRenderer>();

        PopulatePS();
        GameSettings.Settings.GraphicsLevel.OnSettingApplied += ApplySettings;
    }

    void OnDestroy()
    {
        GameSettings.Settings.GraphicsLevel.OnSettingApplied -= ApplySettings;
    }

    void PopulatePS()
    {
        // The flag is set before emitting, so a repeated call never duplicates particles.
        if (VegetationEnabled && _PSPopulated == false) {
        _PSPopulated = true;
        foreach (Transform child in transform) {
            ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams {
            position = child.position,
            startLifetime = float.PositiveInfinity
            };
            
            _ParticleSystem.Emit(emitParams, 1);
        }
        }
    }

    private void ApplySettings()
    {
        PopulatePS();
        // Disabling the renderer hides the particles without clearing them, so raising the level
        // again shows them at once.
        _ParticleSystemRenderer.enabled = VegetationEnabled;
    }
}
