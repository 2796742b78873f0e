using UnityEngine;

/// <summary>
/// Colour correction pass; Desaturation 0 keeps the colours, 1 turns the image grey.
/// </summary>
public class ColorCorrectionModule : MonoBehaviour
{
    public Material Material;

    [Range(0, 1)]
    public float Desaturation;

    public void ProcessImage(RenderTexture destination, RenderTexture source)
    {
        Material.SetFloat("_Desaturation", Desaturation);
        Graphics.Blit(source, destination, Material);
    }
}
