using UnityEngine;

/// <summary>
/// Blur pass; GaussianBlur picks the soft Gaussian pass over the cheap box pass.
/// </summary>
public class BlurModule : MonoBehaviour
{
    public Material Material;

    public bool GaussianBlur;

    public void ProcessImage(RenderTexture destination, RenderTexture source)
    {
        Graphics.Blit(source, destination, Material, GaussianBlur ? 1 : 0);
    }
}
