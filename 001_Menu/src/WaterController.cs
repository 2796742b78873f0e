/*
 * Keeps the water mesh under the local player and picks its shader, textures and mesh from the
 * graphics level. Start clones the renderer's material, then applies settings immediately and
 * again whenever the graphics level changes. At level 0, wave textures and parameters are copied
 * from the WaveBufferController singleton's material, which must exist by then.
 */
using Tools.GameSettings;
using UnityEngine;

public class WaterController : MonoBehaviour
{
    /// <summary>
    /// Fixed height of the water plane; only x and z follow the player.
    /// </summary>
    public float YOffset;
    public bool CopyRotation;
    public Vector3 BaseRotation;

    public Mesh TeselatedMesh;
    public Mesh PlainMesh;

    private Quaternion _BaseRotation;

    private MeshFilter _MeshFilter;
    private MeshRenderer _MeshRenderer;
    private Material _MaterialInstance;

    private void Start()
    {
        _BaseRotation = Quaternion.Euler(BaseRotation);

        _MeshFilter = GetComponent<MeshFilter>();
        _MeshRenderer = GetComponent<MeshRenderer>();


        // Cloned so shader and texture changes stay on this renderer and leave the shared material
        // asset unchanged.
        _MaterialInstance = new Material(_MeshRenderer.sharedMaterial);
        _MeshRenderer.sharedMaterial = _MaterialInstance;
        GameSettings.Settings.GraphicsLevel.OnSettingApplied += ApplySettings;
        ApplySettings();
    }

    private void OnDestroy()
    {
        GameSettings.Settings.GraphicsLevel.OnSettingApplied -= ApplySettings;
    }

    private void Update()
    {
        if (PlayerController.LocalPlayer != null)
        {
            transform.position = new Vector3(PlayerController.LocalPlayer.transform.position.x, YOffset, PlayerController.LocalPlayer.transform.position.z);
            if (CopyRotation)
            {
                // Uses the player's yaw only. The base rotation is applied first, in local space,
                // and the heading turns it afterwards. Example: heading 90 with BaseRotation (90,
                // 0, 0) tilts the mesh 90 degrees about X, then turns it 90 degrees about Y.
                transform.rotation = Quaternion.Euler(0, PlayerController.LocalPlayer.transform.rotation.eulerAngles.y, 0) * _BaseRotation;
            }
        }
    }
    
    private void ApplySettings()
    {
        string shaderName = GetWaterShaderName();

        _MaterialInstance.shader = Shader.Find(shaderName);

        if (GameSettings.Settings.GraphicsLevel.AppliedValue == 0)
        {
            // The minimal shader takes its wave inputs from the buffer material instead of its
            // own.
            Material waveMaterial = SingletonBehaviour<WaveBufferController>.Instance.WaveBufferMaterial;
            _MaterialInstance.SetTexture("_MainWaterTex", waveMaterial.GetTexture("_MainWaterTex"));
            _MaterialInstance.SetTexture("_DetailWaterTex", waveMaterial.GetTexture("_DetailWaterTex"));

            _MaterialInstance.SetFloat("_WaveScale", waveMaterial.GetFloat("_WaveScale"));
            _MaterialInstance.SetFloat("_DetailIntensity", waveMaterial.GetFloat("_DetailIntensity"));
            _MaterialInstance.SetFloat("_MainTexSize", waveMaterial.GetFloat("_MainTexSize"));
            _MaterialInstance.SetFloat("_DetailTexSize", waveMaterial.GetFloat("_DetailTexSize"));
        }

        // The tessellated mesh is used only above level 1.
        _MeshFilter.mesh = GameSettings.Settings.GraphicsLevel.AppliedValue > 1 ? TeselatedMesh : PlainMesh;
    }

    private string GetWaterShaderName()
    {
        switch (GameSettings.Settings.GraphicsLevel.AppliedValue)
        {
            case 0:
                return "Environment/Water/WaterMinimal";
            case 1:
                return "Environment/Water/WaterNormal";
            case 2:
                return "Environment/Water/WaterTesselated";
        }
        // Levels outside 0 to 2 give no shader name.
        return null;
    }

}
