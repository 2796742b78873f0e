/*
 * Renders a planar reflection across the horizontal plane through the origin by mirroring a source
 * camera. It publishes the result to shaders as the global texture _ReflectionBuffer. Above
 * graphics level zero the camera runs and its target texture is bound; otherwise the camera is off
 * and a black texture is bound. Each frame, OnPreCull mirrors the camera's position, facing and
 * view matrix and inverts culling, because mirroring reverses triangle winding. OnPostRender
 * restores culling so other cameras are unaffected. Resolution is half at level 2 and above, and a
 * quarter below that.
 */
using UnityEngine;
using Tools.GameSettings;

public class ReflectionBufferGenerator : BufferGenerator<ReflectionBufferGenerator>
{
    // PUBLIC /////////////////////////////////////////////////////////////////

    public Light Light;

    // PROPERTIES /////////////////////////////////////////////////////////////
    
    public override string ShaderMapName {
        get {
        return "_ReflectionBuffer";
        }
    }

    public override RenderTextureFormat Format {
        get {
        return RenderTextureFormat.ARGB32;
        }
    }

    public override float Downsample {
        get {
        // Level 2 or higher gives a scale of 0.5; lower levels give 0.25.
        if (GameSettings.Settings.GraphicsLevel.AppliedValue > 1) {
            return 0.5f;
        }
        return 0.25f;
        }
    }
    
    public static bool ReflectionBufferEnabled {
        get {
        return GameSettings.Settings.GraphicsLevel.AppliedValue > 0;
        }
    }

    // MONOBEHAVIOUR METHODS //////////////////////////////////////////////////

    protected override void Start()
    {
        GameSettings.Settings.GraphicsLevel.OnSettingApplied += ApplySettings;
        ApplySettings();

        base.Start();
        
        // The source camera is taken from the first child of this object's parent.
        _SourceCamera = transform.parent.GetChild(0).GetComponent<Camera>();
        // For the plane (0,1,0,0) the matrix is diag(1,-1,1,1), so a point (x,y,z) maps to
        // (x,-y,z). For example, a camera at (0,3,-5) is mirrored to (0,-3,-5).
        _ReflectionMatrix = CalculateReflectionMatrix(new Vector4(0f, 1f, 0f, 0f));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameSettings.Settings.GraphicsLevel.OnSettingApplied -= ApplySettings;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Forces the render texture to be rebuilt each time the component is re-enabled.
        RefreshRT(force: true);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // While disabled, shaders sampling the reflection map read black.
        Shader.SetGlobalTexture(ShaderMapName, Texture2D.blackTexture);
    }

    protected override void OnPreCull()
    {
        base.OnPreCull();
        transform.position = _ReflectionMatrix.MultiplyPoint(_SourceCamera.transform.position);
        // Reflecting the forward vector off the up normal negates its y component, so the mirrored
        // camera looks up where the source looks down.
        transform.forward = Vector3.Reflect(_SourceCamera.transform.forward, Vector3.up);
        // Points are first mirrored, then transformed by the source view. Because the reflection
        // is its own inverse, this renders the scene as seen from below the plane.
        Camera.worldToCameraMatrix = _SourceCamera.worldToCameraMatrix * _ReflectionMatrix;

        // Mirroring flips triangle winding, so front faces would be culled. This must be paired
        // with the reset in OnPostRender.
        GL.invertCulling = true;

        // Exposes the reflection camera's up and right axes to shaders.
        Shader.SetGlobalVector("_ReflectionUp", transform.up);
        Shader.SetGlobalVector("_ReflectionRight", transform.right);
    }
    
    protected override void OnPreRender()
    {
        base.OnPreRender();
        Shader.SetGlobalVector("_LightDir", Light.transform.forward);
        // Colour is pre-multiplied by intensity, so shaders receive one scaled value.
        Shader.SetGlobalVector("_LightCol", Light.color * Light.intensity);
    }

    protected override void OnPostRender()
    {
        base.OnPostRender();
        GL.invertCulling = false;
    }
    
    // PRIVATE ////////////////////////////////////////////////////////////////

    Camera _SourceCamera;
    Matrix4x4 _ReflectionMatrix;

    private void ApplySettings()
    {
        if (ReflectionBufferEnabled) {
        Shader.SetGlobalTexture(ShaderMapName, Camera.targetTexture);
        } else {
        Shader.SetGlobalTexture(ShaderMapName, Texture2D.blackTexture);
        }

        // With the camera disabled, no reflection pass is rendered at all.
        Camera.enabled = ReflectionBufferEnabled;
    }

    private Matrix4x4 CalculateReflectionMatrix(Vector4 plane)
    {
        Matrix4x4 reflectionMatrix;
        // This is the general plane reflection I − 2nnᵀ, with translation −2d·n taken from the
        // plane's fourth component.
        reflectionMatrix.m00 = (1.0F - 2.0F * plane[0] * plane[0]);
        reflectionMatrix.m01 = (- 2.0F * plane[0] * plane[1]);
        reflectionMatrix.m02 = (- 2.0F * plane[0] * plane[2]);
        reflectionMatrix.m03 = (- 2.0F * plane[3] * plane[0]);

        reflectionMatrix.m10 = (- 2.0F * plane[1] * plane[0]);
        reflectionMatrix.m11 = (1.0F - 2.0F * plane[1] * plane[1]);
        reflectionMatrix.m12 = (- 2.0F * plane[1] * plane[2]);
        reflectionMatrix.m13 = (- 2.0F * plane[3] * plane[1]);

        reflectionMatrix.m20 = (- 2.0F * plane[2] * plane[0]);
        reflectionMatrix.m21 = (- 2.0F * plane[2] * plane[1]);
        reflectionMatrix.m22 = (1.0F - 2.0F * plane[2] * plane[2]);
        reflectionMatrix.m23 = (- 2.0F * plane[3] * plane[2]);

        reflectionMatrix.m30 = 0.0F;
        reflectionMatrix.m31 = 0.0F;
        reflectionMatrix.m32 = 0.0F;
        reflectionMatrix.m33 = 1.0F;
        return reflectionMatrix;
    }
}
