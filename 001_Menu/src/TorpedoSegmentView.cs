/*
 * Builds a flat fan-shaped band from MinDistance to MaxDistance, spanning Angle degrees, used for
 * the torpedo aim, hit and bound markers. Awake picks the View/TorpedoView shader when AimView is
 * set and View/SideView otherwise, so AimView must be set before Awake runs. Start then builds the
 * mesh and material once. RefreshMesh clamps the fan's rays to MinClipFraction..MaxClipFraction of
 * Angle, which lets callers narrow either side. RefreshMaterial sends the colors, fill, distances
 * and a direction derived from Angle to the shader.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class TorpedoSegmentView : MonoBehaviour
{
    public const int Divisions = 5;
    /// <summary>
    /// Five rays get an outer vertex each, and the three even rays also get an inner one: 5 + 3 = 8
    /// vertices.
    /// </summary>
    public const int VertexCount = Divisions + 3;

    public bool AimView;
    public Color MainColor;
    public Color FillColor;
    [Range(0, 1)]
    public float Fill;
    public float Angle;
    public float MinDistance;
    public float MaxDistance;

    /// <summary>
    /// The defaults of -0.5 and 0.5 leave the fan unclipped.
    /// </summary>
    public float MinClipFraction = -0.5f;
    public float MaxClipFraction = 0.5f;

    MeshFilter _MeshFilter;
    MeshRenderer _MeshRenderer;
    Mesh _Mesh;
    Material _Material;

    Vector3[] _Vertices = new Vector3[VertexCount];
    Vector3[] _Normals = new Vector3[VertexCount];
    Vector2[] _UVs = new Vector2[VertexCount];

    /// <summary>
    /// The six triangles assume the vertex order that RefreshMesh produces.
    /// </summary>
    public static readonly int[] Triangles = new int[] { 0, 1, 3, 3, 1, 2, 3, 2, 4, 3, 4, 5, 3, 5, 7, 6, 3, 7 };

    private void Awake()
    {
        _Mesh = new Mesh();
        _Mesh.name = "TorpedoView";
        _Mesh.MarkDynamic();

        if (AimView)
            _Material = new Material(Shader.Find("View/TorpedoView"));
        else
            _Material = new Material(Shader.Find("View/SideView"));

        _MeshFilter = GetComponent<MeshFilter>();
        _MeshFilter.sharedMesh = _Mesh;
        _MeshRenderer = GetComponent<MeshRenderer>();
        _MeshRenderer.sharedMaterial = _Material;
    }

    private void Start()
    {
        RefreshMesh();
        RefreshMaterial();
    }

    public void RefreshMesh()
    {
        int vertex = 0;
        for (int i = 0; i < Divisions; i++)
        {
            // frac runs 0, 0.25, 0.5, 0.75, 1. Subtracting 0.5 centres the fan, so unclipped rays
            // go from -Angle/2 to +Angle/2.
            float frac = i / 4f;
            // With Angle 60 and MinClipFraction -0.2, the first two rays both move to -12 degrees
            // instead of -30 and -15.
            float clippedAngle = Mathf.Clamp(frac - 0.5f, MinClipFraction, MaxClipFraction) * Angle;
            Vector3 direction = Quaternion.Euler(0, clippedAngle, 0) * Vector3.forward;

            // Inner vertices exist only at rays 0, 2 and 4, giving the order inner0, outer0,
            // outer1, inner2, outer2, outer3, inner4, outer4 that Triangles indexes.
            if (i % 2 == 0)
            {
                _Vertices[vertex] = direction * MinDistance;
                _Normals[vertex] = Vector3.up;
                // u follows the ray's fraction; v is 0 on the inner edge and 1 on the outer edge.
                _UVs[vertex] = new Vector2(frac, 0);
                vertex += 1;
            }

            _Vertices[vertex] = direction * MaxDistance;
            _Normals[vertex] = Vector3.up;
            _UVs[vertex] = new Vector2(frac, 1);
            vertex += 1;
        }

        _Mesh.vertices = _Vertices;
        _Mesh.uv = _UVs;
        _Mesh.normals = _Normals;
        _Mesh.triangles = Triangles;
    }

    public void RefreshMaterial()
    {
        _Material.SetColor("_Color", MainColor);
        _Material.SetColor("_FillColor", FillColor);
        _Material.SetFloat("_FillAmmount", Fill);
        _Material.SetFloat("_MinDistance", MinDistance);
        _Material.SetFloat("_MaxDistance", MaxDistance);
        // The direction is turned Angle/2 + 90 degrees about y from forward; Angle 60 gives a
        // vector 120 degrees from forward.
        _Material.SetVector("_AngleDir", Quaternion.Euler(0, Angle / 2 + 90, 0) * Vector3.forward);
    }
}
