using UnityEngine;

/// <summary>
/// Outlines the selected upgrade parts by combining the image with the selection buffer.
/// </summary>
public class SelectionModule : MonoBehaviour
{
    public Material Material;

    public void ProcessImage(RenderTexture destination, RenderTexture source)
    {
        Graphics.Blit(source, destination, Material);
    }
}
