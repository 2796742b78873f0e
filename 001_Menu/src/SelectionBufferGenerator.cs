/*
 * Renders selected objects into the _SelectionBuffer texture at 0.75 scale. A replacement shader
 * draws the objects, and the Blur module softens the result. The camera runs only while the
 * upgrade selection manager reports a selection.
 */
using UnityEngine;

public class SelectionBufferGenerator : BufferGenerator<SelectionBufferGenerator>
{
    // PUBLIC /////////////////////////////////////////////////////////////////
    
    public BlurModule Blur;

    // PROPERTIES /////////////////////////////////////////////////////////////

    public override string ShaderMapName {
        get {
        return "_SelectionBuffer";
        }
    }

    public override float Downsample {
        get {
        return 0.75f;
        }
    }

    public override FilterMode FilterMode {
        get {
        return FilterMode.Bilinear;
        }
    }

    public override RenderTextureFormat Format {
        get {
        return RenderTextureFormat.Default;
        }
    }

    // MONOBEHAVIOUR METHODS //////////////////////////////////////////////////
    
    protected override void Awake()
    {
        base.Awake();
        // With a null replacement tag, every object the camera draws uses the SelectionSampler
        // shader.
        Camera.SetReplacementShader(Shader.Find("Selection/SelectionSampler"), null);
    }

    void Update()
    {
        // Checked every frame. The camera also stays off when no manager instance exists.
        if (UpgradeSelectionManager.Instance != null &&
        UpgradeSelectionManager.Instance.IsSomethingSelected) {
        Camera.enabled = true;
        } else {
        Camera.enabled = false;
        }
    }

    protected override void OnPostRender()
    {
        base.OnPostRender();
    }
    
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Every frame this camera renders is blurred on its way to the destination.
        Blur.ProcessImage(destination, source);
    }
}
