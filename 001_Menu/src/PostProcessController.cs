using UnityEngine;

/// <summary>
/// Image effects of the battle camera. Only colour correction runs in battle; GamePanel fades its
/// desaturation while the player's ship dies.
/// </summary>
[RequireComponent(typeof(Camera))]
public class PostProcessController : MonoBehaviour
{
    public ColorCorrectionModule ColorCorrection;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        ColorCorrection.ProcessImage(destination, source);
    }
}
