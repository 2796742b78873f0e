using UnityEngine;

/// <summary>
/// A camera that renders into a screen-sized texture scaled by Downsample and publishes it to the
/// shaders as ShaderMapName. T is the generator itself.
/// </summary>
[RequireComponent(typeof(Camera))]
public abstract class BufferGenerator<T> : SingletonBehaviour<T> where T : MonoBehaviour
{
    private RenderBuffer _Buffer;

    public abstract string ShaderMapName { get; }

    public virtual RenderTextureFormat Format
    {
        get { return RenderTextureFormat.Default; }
    }

    public virtual float Downsample
    {
        get { return 1f; }
    }

    public virtual FilterMode FilterMode
    {
        get { return FilterMode.Bilinear; }
    }

    protected Camera Camera { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Camera = GetComponent<Camera>();
        _Buffer = new RenderBuffer(true, Format, Downsample);
        RefreshRT(force: true);
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Follows screen size and graphics level changes before each render.
    /// </summary>
    protected virtual void OnPreCull()
    {
        RefreshRT(force: false);
    }

    protected virtual void OnPreRender()
    {
    }

    protected virtual void OnPostRender()
    {
    }

    /// <summary>
    /// Rebinds the texture when it was replaced, or always when forced.
    /// </summary>
    public void RefreshRT(bool force)
    {
        _Buffer.Downsample = Downsample;
        if (_Buffer.RefreshRT(Screen.width, Screen.height) || force)
        {
            _Buffer.RenderTexture.filterMode = FilterMode;
            Camera.targetTexture = _Buffer.RenderTexture;
            Shader.SetGlobalTexture(ShaderMapName, _Buffer.RenderTexture);
        }
    }
}
