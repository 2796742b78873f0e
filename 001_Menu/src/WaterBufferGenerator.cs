/*
 * Publishes this camera's target texture to shaders as _WaterBuffer, at full resolution with
 * bilinear filtering. In edit mode the buffer is always on. In play mode it needs a graphics level
 * above zero. When it is off, the camera is disabled and a 1×1 constant-colour texture is bound
 * instead. That texture is created on first use.
 */
using UnityEngine;
using Tools.GameSettings;

[ExecuteInEditMode]
public class WaterBufferGenerator : BufferGenerator<WaterBufferGenerator>
{
    // PROPERTIES /////////////////////////////////////////////////////////////

    public static bool WaterBufferEnabled {
        get {
        // Outside play mode, the graphics setting is ignored.
        return Application.isPlaying == false || GameSettings.Settings.GraphicsLevel.AppliedValue > 0;
        }
    }
    
    public override string ShaderMapName {
        get {
        return "_WaterBuffer";
        }
    }

    public override RenderTextureFormat Format {
        get {
        return RenderTextureFormat.ARGB32;
        }
    }

    public override FilterMode FilterMode {
        get {
        return FilterMode.Bilinear;
        }
    }

    public override float Downsample {
        get {
        return 1f;
        }
    }
    
    // MONOBEHAVIOUR METHODS //////////////////////////////////////////////////

    protected override void Start()
    {
        GameSettings.Settings.GraphicsLevel.OnSettingApplied += ApplySettings;
        ApplySettings();

        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameSettings.Settings.GraphicsLevel.OnSettingApplied -= ApplySettings;
    }

    private void ApplySettings()
    {
        if (WaterBufferEnabled) {
        Shader.SetGlobalTexture(ShaderMapName, Camera.targetTexture);
        } else {
        // Shaders then sample the constant colour (0.5, 1, 0.5) at every point.
        Shader.SetGlobalTexture(ShaderMapName, GreenTexture);
        }

        Camera.enabled = WaterBufferEnabled;
    }
    
    Texture2D _GreenTexture;
    private Texture2D GreenTexture {
        get {
        // Created on first access and reused afterwards.
        if (_GreenTexture == null) {
            _GreenTexture = new Texture2D(1, 1);
            _GreenTexture.SetPixel(0, 0, new Color(.5f, 1f, .5f));
            // Apply uploads the SetPixel change; without it the texture keeps its default
            // contents.
            _GreenTexture.Apply();
        }

        return _GreenTexture;
        }
    }
}
