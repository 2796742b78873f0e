/*
 * Builds a camera-facing ribbon mesh from a list of coloured points. Each time a camera is about
 * to render the object, UpdateMesh first resizes the vertex, colour, UV and index lists to match
 * Points, uploading triangles only when the count changes. It then rewrites positions, colours and
 * UVs. Point i owns vertices 2i and 2i+1, and each pair of neighbouring points adds two triangles.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class AdvancedLineRenderer : MonoBehaviour
{
    /// <summary>
    /// Positions are used as mesh-space coordinates; the count may change at any time and the
    /// topology follows on the next render.
    /// </summary>
    public List<LineRendererPoint> Points;

    private Mesh _Mesh;
    private MeshFilter _MeshFilter;
    private MeshRenderer _MeshRenderer;

    private List<Vector3> _Vertices;
    private List<Vector2> _UVs;
    private List<int> _Triangles;
    private List<Color> _Colors;

    /// <summary>
    /// Number of points the vertex lists and index buffer are currently sized for; RefreshTopology
    /// keeps it in step with Points.
    /// </summary>
    private int _TopologyPointsCount;

    private void Awake()
    {
        _Mesh = new Mesh();
        _Vertices = new List<Vector3>();
        _UVs = new List<Vector2>();
        _Triangles = new List<int>();
        _Colors = new List<Color>();
        _MeshFilter = GetComponent<MeshFilter>();
        _MeshRenderer = GetComponent<MeshRenderer>();
        _Mesh.MarkDynamic();
        _Mesh.name = "LineMesh";
        _MeshFilter.sharedMesh = _Mesh;
    }

    /// <summary>
    /// Runs once for each camera that renders this object, so Camera.current is that camera and the
    /// ribbon is rebuilt to face it.
    /// </summary>
    private void OnWillRenderObject()
    {
        UpdateMesh();
    }

    private void UpdateMesh()
    {
        Vector3 pos = transform.position;
        // Topology must come first: RefreshMesh writes to _Vertices[i*2+1] and would index past
        // the list if it were shorter than Points.
        RefreshTopology();
        RefreshMesh();
    }

    private void RefreshMesh()
    {
        // With zero or one point there is no segment, but the lists are still uploaded as they
        // stand.
        if (Points.Count > 1)
        {
            Vector3 cameraDir = Camera.current.transform.position;
            Vector3 lineOrigin = transform.position;

            // Axis from the last point to the first, rotated into world space; the whole line
            // shares one side offset perpendicular to this axis and the view direction.
            Vector3 lineNormal = (Points[0].Position - Points[Points.Count - 1].Position).normalized;
            lineNormal = transform.rotation*lineNormal;

            Vector3 cameraPos = Camera.current.transform.position;

            Vector3 viewVector = (_MeshRenderer.bounds.center - cameraDir).normalized;

            // Each point gets two vertices 0.1 units either side along this vector, making a
            // ribbon 0.2 wide.
            Vector3 lineDir = Vector3.Cross(viewVector, lineNormal).normalized;

            for (int i = 0; i < Points.Count; i++)
            {
                _Vertices[i*2] = Points[i].Position + lineDir*0.1f;
                _Vertices[i*2 + 1] = Points[i].Position - lineDir*0.1f;

                _Colors[i*2] = Points[i].Color;
                _Colors[i*2 + 1] = Points[i].Color;

                // U is i/Count, so with 4 points U runs 0, 0.25, 0.5, 0.75; V is 1 on the first
                // vertex of a pair and 0 on the second.
                _UVs[i*2] = new Vector2((float) i/Points.Count, 1f);
                _UVs[i*2 + 1] = new Vector2((float) i/Points.Count, 0f);
            }
        }

        _Mesh.SetVertices(_Vertices);
        _Mesh.SetColors(_Colors);
        _Mesh.SetUVs(0, _UVs);
        // Bounds change with the vertices and feed the view vector on the next render.
        _Mesh.RecalculateBounds();
    }

    private void RefreshTopology()
    {
        if (_TopologyPointsCount != Points.Count)
        {
            // Points are added or removed one at a time so the index list stays aligned with the
            // vertex pairs.
            while (_TopologyPointsCount < Points.Count)
            {
                AddPointToTopology();
            }

            while (_TopologyPointsCount > Points.Count)
            {
                RemovePointFormTopology();
            }

            // Vertices are uploaded before SetIndices so that, when growing, the new indices refer
            // to vertices that already exist.
            _Mesh.SetVertices(_Vertices);
            _Mesh.SetUVs(0, _UVs);
            _Mesh.SetIndices(_Triangles.ToArray(), MeshTopology.Triangles, 0);
        }
    }

    private void AddPointToTopology()
    {
        _Vertices.Add(Vector3.zero);
        _Vertices.Add(Vector3.zero);

        _Colors.Add(Color.white);
        _Colors.Add(Color.white);

        _UVs.Add(new Vector2(0.5f, 1f));
        _UVs.Add(new Vector2(0.5f, 0f));

        // The first point has no predecessor, so it adds vertices but no triangles.
        if (_TopologyPointsCount > 0)
        {
            // Example: adding the third point (count 2) gives bottomIndex 2 and triangles (2,3,4)
            // and (3,5,4), joining pair 1 to pair 2.
            int bottomIndex = (_TopologyPointsCount - 1)*2;

            _Triangles.Add(bottomIndex);
            _Triangles.Add(bottomIndex + 1);
            _Triangles.Add(bottomIndex + 2);

            _Triangles.Add(bottomIndex + 1);
            _Triangles.Add(bottomIndex + 3);
            _Triangles.Add(bottomIndex + 2);
        }

        _TopologyPointsCount++;
    }

    private void RemovePointFormTopology()
    {
        _Vertices.RemoveRange(_Vertices.Count - 2, 2);

        _Colors.RemoveRange(_Colors.Count - 2, 2);

        _UVs.RemoveRange(_UVs.Count - 2, 2);

        // Mirrors AddPointToTopology: only points after the first contributed six indices.
        if (_TopologyPointsCount > 1)
        {
            _Triangles.RemoveRange(_Triangles.Count - 6, 6);
        }
        _TopologyPointsCount--;
    }
}

[System.Serializable]
public class LineRendererPoint
{
    public Vector3 Position;
    public Color Color;
}
