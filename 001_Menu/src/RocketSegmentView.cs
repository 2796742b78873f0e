/*
 * Builds and colors a flat disc mesh used for the rocket aim, hit and ghost markers. Awake creates
 * a dynamic mesh and a material from the View/RocketView shader and assigns them to this object's
 * renderer, so RefreshMesh and RefreshMaterial must run after Awake. RefreshMesh rebuilds the
 * geometry from Radius. RefreshMaterial sends the colors, fill, radius and a hit position relative
 * to this transform to the shader. Callers set the public fields and then call the matching
 * refresh.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class RocketSegmentView : MonoBehaviour
{
    public const int VertexCount = 10;

    public Color MainColor;
    public Color FillColor;
    [Range(0, 1)]
    public float FillAmmount;
    public float Radius = 1;

    MeshFilter _MeshFilter;
    MeshRenderer _MeshRenderer;
    Mesh _Mesh;
    Material _Material;

    /// <summary>
    /// These buffers are reused on every RefreshMesh and are sized to VertexCount.
    /// </summary>
    Vector3[] _Vertices = new Vector3[VertexCount];
    Vector3[] _Normals = new Vector3[VertexCount];
    Vector2[] _UVs = new Vector2[VertexCount];

    /// <summary>
    /// This point lies 100 units above the world origin and is read only by RefreshMaterial.
    /// </summary>
    Vector3 _HitPosition = Vector3.up * 100;

    private void Awake()
    {
        _Mesh = new Mesh();
        _Mesh.name = "RocketView";
        _Mesh.MarkDynamic();

        _Material = new Material(Shader.Find("View/RocketView"));

        _MeshFilter = GetComponent<MeshFilter>();
        _MeshFilter.sharedMesh = _Mesh;
        _MeshRenderer = GetComponent<MeshRenderer>();
        _MeshRenderer.sharedMaterial = _Material;
    }

    public void RefreshMesh()
    {
        // Vertex 0 is the disc centre, which every triangle in Triangles shares.
        _Vertices[0] = Vector3.zero;
        _Normals[0] = Vector3.up;
        _UVs[0] = new Vector2(0.5f, 0);

        for (int i = 1; i < VertexCount; i++)
        {
            // Vertices 1 to 9 sit at fractions 0 to 1 in eighths, so i = 1 and i = 9 both land at
            // 0 and 360 degrees. This closes the circle with a duplicate vertex whose u coordinate
            // is 1 instead of 0.
            float fraction = (i - 1) / 8f;
            float angle = fraction * 360;
            Vector3 direction = Quaternion.Euler(0, angle, 0) * Vector3.forward;

            // The rim is drawn 15% beyond Radius: Radius 2 puts the vertices at 2.3 units.
            _Vertices[i] = direction * (Radius * 1.15f);
            _Normals[i] = Vector3.up;
            _UVs[i] = new Vector2(fraction, 1);
        }

        _Mesh.vertices = _Vertices;
        _Mesh.uv = _UVs;
        _Mesh.normals = _Normals;
        // Triangles forms eight fan wedges (0, i, i+1) for i = 1 to 8.
        _Mesh.triangles = Triangles;
    }

    public void RefreshMaterial()
    {
        _Material.SetColor("_Color", MainColor);
        _Material.SetColor("_FillColor", FillColor);
        _Material.SetFloat("_FillAmmount", FillAmmount);
        _Material.SetFloat("_Radius", Radius);
        // The fixed hit point is converted into local space on each call, so moving this transform
        // changes the value sent to the shader.
        _Material.SetVector("_RelativeHitPosition", transform.InverseTransformPoint(_HitPosition));
    }

    public void SetHitPosition(Vector3 hitPosition)
    {
    }

    public void ResetHitPosition()
    {
    }

    void OnValidate()
    {
        // Inspector edits during play rebuild the disc only once Awake has created the mesh.
        if (Application.isPlaying && _Mesh != null)
        {
            RefreshMesh();
            RefreshMaterial();
        }
    }

    public static readonly int[] Triangles = new int[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5, 0, 5, 6, 0, 6, 7, 0, 7, 8, 0, 8, 9 };
}
