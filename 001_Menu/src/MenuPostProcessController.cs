/*
 * Post-processes the menu camera's image. Each OnRenderImage resizes four render buffers to the
 * source, then runs the frame through the selection pass (only while something is selected) and
 * colour correction into the destination. It can also write a blurred copy of the frame on
 * request. Camera data and buffers are set up lazily behind guards that run from Awake, Start and
 * every OnRenderImage, so the order of those calls does not matter. ApplySettings disables the
 * component at graphics level zero, and Unity does not call OnRenderImage on a disabled component.
 * Callers can also switch the camera between its original culling mask and a UI-only mask.
 */
using UnityEngine;
using Tools.GameSettings;

[AddComponentMenu("Rendering/Menu Post Process Controller", -1), DisallowMultipleComponent, ExecuteInEditMode, RequireComponent(typeof(Camera)), ImageEffectAllowedInSceneView]
public class MenuPostProcessController : SingletonBehaviour<MenuPostProcessController>
{
    // PUBLIC /////////////////////////////////////////////////////////////////
    
    public BlurModule Blur;
    public BloomModule Bloom;
    public SelectionModule Selection;
    public ColorCorrectionModule ColorCorrection;
    /// <summary>
    /// Filled only when RequestBlurSnapshot has set the dirty flag; see RenderBlurSnapshot.
    /// </summary>
    public RenderBuffer BlurSnapshotBuffer;

    // PRIVATE ////////////////////////////////////////////////////////////////
    
    private RenderBuffer _BlurBuffer;
    private RenderBuffer _BloomBuffer;
    private RenderBuffer _SelectionBuffer;

    private bool _Initialized;
    private bool _BlurSnapshotDirty;

    private Camera _Camera;
    /// <summary>
    /// Captured once, on the first Initialize. It is the mask that ContinueRenderingMainBuffer
    /// restores.
    /// </summary>
    private LayerMask _RenderingMask;
    private LayerMask _PausedMask;
    
    // MONOBEHAVIOUR METHODS //////////////////////////////////////////////////
    
    protected override void Awake()
    {
        base.Awake();

        InitBuffers();
        Initialize();

        GameSettings.Settings.GraphicsLevel.OnSettingApplied += ApplySettings;
        ApplySettings();
    }
    
    void Start()
    {
        InitBuffers();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameSettings.Settings.GraphicsLevel.OnSettingApplied -= ApplySettings;
    }

    private void ApplySettings()
    {
        var graphicsLevel = GameSettings.Settings.GraphicsLevel.AppliedValue;
        
        enabled = graphicsLevel > 0;
        // A snapshot request still pending when the graphics setting is applied is dropped.
        _BlurSnapshotDirty = false;
    }

    public void RequestBlurSnapshot()
    {
        // A one-shot request, consumed by the next OnRenderImage after the destination has been
        // written.
        _BlurSnapshotDirty = true;
    }

    public void PauseRenderingMainBuffer()
    {
        // From here on the camera draws only objects on the UI layer.
        _Camera.cullingMask = _PausedMask;
    }

    public void ContinueRenderingMainBuffer()
    {
        _Camera.cullingMask = _RenderingMask;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Initialize();
        InitBuffers();
        
        // If any of the four modules is unassigned, the method returns without writing to the
        // destination.
        if (ModulesReady()) {
        // The blur buffer scale is 1 with Gaussian blur and 0.075 otherwise. It is set before
        // RefreshRT below resizes the buffers.
        _BlurBuffer.Downsample = Blur.GaussianBlur ? 1f : 0.075f;
        
        RefreshRT(source);
    
        // With a selection, the selection pass writes source into _SelectionBuffer and colour
        // correction reads that buffer. Without one, colour correction reads source directly.
        if (UpgradeSelectionManager.Instance != null && UpgradeSelectionManager.Instance.IsSomethingSelected) {
            Selection.ProcessImage(_SelectionBuffer.RenderTexture, source);
            ColorCorrection.ProcessImage(destination, _SelectionBuffer.RenderTexture);
        } else {
            ColorCorrection.ProcessImage(destination, source);
        }

        // The snapshot is blurred from the raw source, not from the colour-corrected destination.
        RenderBlurSnapshot(source);
        }
    }

    private void RenderBlurSnapshot(RenderTexture source)
    {
        if (_BlurSnapshotDirty) {
        // The flag is cleared first, so each request produces exactly one snapshot.
        _BlurSnapshotDirty = false;
        Blur.ProcessImage(BlurSnapshotBuffer.RenderTexture, source);
        }
    }
    
    void Initialize()
    {
        if (!_Initialized) {
        _Camera = GetComponent<Camera>();
        _RenderingMask = _Camera.cullingMask;
        _PausedMask = LayerMask.GetMask("UI");
        _Initialized = true;
        }
    }

    void InitBuffers()
    {
        // If any one buffer is null, all four are recreated together.
        if (!BuffersReady()) {
        BlurSnapshotBuffer = new RenderBuffer(false, RenderTextureFormat.ARGB32, 0.5f);
        _BlurBuffer = new RenderBuffer(false, RenderTextureFormat.ARGB32, 1f);
        _BloomBuffer = new RenderBuffer();
        _SelectionBuffer = new RenderBuffer();
        }
    }
    
    bool ModulesReady()
    {
        return Blur != null &&
        Bloom != null &&
        Selection != null &&
        ColorCorrection != null;
    }

    bool BuffersReady()
    {
        return BlurSnapshotBuffer != null &&
        _BlurBuffer != null &&
        _BloomBuffer != null &&
        _SelectionBuffer != null;
    }

    void RefreshRT(RenderTexture source)
    {
        // Every buffer is refreshed to the source size on every processed frame.
        BlurSnapshotBuffer.RefreshRT(source.width, source.height);
        _BlurBuffer.RefreshRT(source.width, source.height);
        _BloomBuffer.RefreshRT(source.width, source.height);
        _SelectionBuffer.RefreshRT(source.width, source.height);
    }
}
