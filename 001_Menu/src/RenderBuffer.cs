/*
 * Holds one temporary render texture sized to a fraction of a requested resolution and replaces it
 * when that size changes. RefreshRT returns true when a new texture was taken, so callers know to
 * rebind it.
 */
using UnityEngine;

public class RenderBuffer
{
    public RenderBuffer()
    {
        RequireDepth = false;
        Format = RenderTextureFormat.Default;
        Downsample = 1f;
    }

    public RenderBuffer(bool requireDepth, RenderTextureFormat format, float downsample)
    {
        RequireDepth = requireDepth;
        Format = format;
        Downsample = downsample;
    }

    public virtual bool RequireDepth { get; private set; }
    public virtual RenderTextureFormat Format { get; private set; }
    /// <summary>
    /// Scale applied to both dimensions; the default constructor uses 1, full size.
    /// </summary>
    public virtual float Downsample { get; set; }
    private RenderTexture _RenderTexture;
    public RenderTexture RenderTexture
    {
        get { return _RenderTexture; }
    }

    /// <summary>
    /// Example: 1921x1080 with Downsample 0.5 gives 960x540, because the cast truncates 960.5.
    /// </summary>
    public virtual bool RefreshRT(int width, int height)
    {
        if (_RenderTexture == null || _RenderTexture.width != (int) (width*Downsample) ||
            _RenderTexture.height != (int) (height*Downsample))
        {
            RenderTexture prevRT = _RenderTexture;
            // A 16-bit depth buffer is requested only when RequireDepth is set; the new texture is
            // acquired before the old one is released.
            _RenderTexture = RenderTexture.GetTemporary((int) (width*Downsample), (int) (height*Downsample),
                RequireDepth ? 16 : 0, Format);
            _RenderTexture.filterMode = FilterMode.Bilinear;

            if (prevRT != null)
                RenderTexture.ReleaseTemporary(prevRT);
            return true;
        }
        return false;
    }
}
