/*
 * Builds and updates a fading ring mesh around the map edge. Awake reads the corners of the
 * MapBounds singleton, shrunk by 100 units, as an XZ polygon, then builds an eight-vertex ring:
 * four transparent outer corners at Offsets + MapBorderOffsets and four opaque inner corners at
 * Offsets. Each frame it hides the border while the local ship's XZ position is inside the
 * polygon; otherwise it shows the border and passes the ship's world position to the material. It
 * needs the MapBounds singleton and a child holding a MeshFilter and a Renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapBorder : MonoBehaviour
{
    private Material _MaterialInstance;
    private int _PlayerWorldPosKey;
    private Transform _BoundObjTransform;
    private Transform _PlayerShipTransform;

    private readonly List<Vector2> _Bounds = new List<Vector2>(4);

    private void Awake()
    {
        // The corners lie 100 units inside Offsets along each axis of MapBounds' transform.
        Vector3[] bounds = SingletonBehaviour<MapBounds>.Instance.GetBounds(SingletonBehaviour<MapBounds>.Instance.Offsets - 100);

        // The height is dropped: x and z become the 2D polygon used by CheckPositionInBounds.
        System.Array.ForEach(bounds, point => _Bounds.Add(new Vector2(point.x, point.z )));

        GenerateBorder();
    }

    private void Update()
    {
        if (ShipController.LocalPlayerShip != null)
        {
            // The transform is cached on the first frame a local ship exists.
            if (_PlayerShipTransform == null)
                _PlayerShipTransform = ShipController.LocalPlayerShip.transform;

            Vector2 playerPosition = new Vector2(_PlayerShipTransform.position.x, _PlayerShipTransform.position.z);
            if (CheckPositionInBounds(playerPosition, _Bounds))
            {
                _BoundObjTransform.gameObject.SetActive(false);
            }
            else
            {
                _BoundObjTransform.gameObject.SetActive(true);
                _MaterialInstance.SetVector(_PlayerWorldPosKey, ShipController.LocalPlayerShip.transform.position);
            }
        }
    }

    private void GenerateBorder()
    {
        // The outer half-size of the ring; with the default values, 100 + 10 = 110.
        float outsideBorder = SingletonBehaviour<MapBounds>.Instance.Offsets + SingletonBehaviour<MapBounds>.Instance.MapBorderOffsets;

        var origin = new List<Vector3>(8);
        var colors = new List<Color>();
        var transparent = new Color(0,0,0,0);
        // The outer corners take indices 0 to 3, in the order +x+z, +x-z, -x-z, -x+z.
        origin.Add(transform.localPosition + Vector3.right * outsideBorder + Vector3.forward * outsideBorder);
        origin.Add(transform.localPosition + Vector3.right * outsideBorder - Vector3.forward * outsideBorder);
        origin.Add(transform.localPosition - Vector3.right * outsideBorder - Vector3.forward * outsideBorder);
        origin.Add(transform.localPosition - Vector3.right * outsideBorder + Vector3.forward * outsideBorder);

        colors.Add(transparent);
        colors.Add(transparent);
        colors.Add(transparent);
        colors.Add(transparent);

        // The inner half-size goes back to Offsets (100 by default), and these corners take
        // indices 4 to 7 in the same order.
        outsideBorder -= SingletonBehaviour<MapBounds>.Instance.MapBorderOffsets;
        var opaque = Color.white;
        origin.Add(transform.localPosition + Vector3.right * outsideBorder + Vector3.forward * outsideBorder);
        origin.Add(transform.localPosition + Vector3.right * outsideBorder - Vector3.forward * outsideBorder);
        origin.Add(transform.localPosition - Vector3.right * outsideBorder - Vector3.forward * outsideBorder);
        origin.Add(transform.localPosition - Vector3.right * outsideBorder + Vector3.forward * outsideBorder);

        colors.Add(opaque);
        colors.Add(opaque);
        colors.Add(opaque);
        colors.Add(opaque);

        // These are the inner UV coordinates, using a fixed 5 rather than MapBorderOffsets; with a
        // half-size of 100 they are about 0.952 and 0.048.
        float corresponding = outsideBorder / (outsideBorder + 5f);
        float corresponding2 = 1 - corresponding;

        var uvs = new Vector2[]
        {
            new Vector2(0,0), new Vector2(0,1), new Vector2(1,1), new Vector2(1,0),
            new Vector2(corresponding2,corresponding2), new Vector2(corresponding2, corresponding), new Vector2(corresponding, corresponding), new Vector2(corresponding, corresponding2)
        };

        var down = Vector3.down;
        var normals = new []
        {
            down,down, down, down, down, down, down, down
        };
        // The list holds eight triangles, two per side, each joining outer corners i and i+1 to
        // inner corners i+4 and i+5; for example, 0,5,4 and 0,1,5 form the +x side.
        var faces = new int[] { 0, 5, 4, 0, 1, 5, 1, 6, 5, 1, 2, 6, 2, 7, 6, 2, 3, 7, 3, 4, 7, 3, 0, 4};

        var quad = Quad(origin.ToArray(), uvs, normals, faces);

        // The eight colors match the eight vertices one to one, which gives the
        // transparent-to-opaque fade across the ring.
        quad.SetColors(colors);

        var meshFilter = this.GetComponentInChildren<MeshFilter>();

        meshFilter.mesh = quad;


        var meshRenderer = this.GetComponentInChildren<Renderer>();
        // The material is copied so that SetVector and SetFloat change only this border and leave
        // the shared asset alone.
        _MaterialInstance = new Material(meshRenderer.sharedMaterial);

        _MaterialInstance.SetFloat("_MainTexScale", SingletonBehaviour<MapBounds>.Instance.BorderTexScale);
        meshRenderer.sharedMaterial = _MaterialInstance;

        // The property id is looked up once, so Update avoids a string lookup each frame.
        _PlayerWorldPosKey = Shader.PropertyToID("_PlayerWorldPos");
        _BoundObjTransform = meshRenderer.gameObject.transform;
    }

    public static Mesh Quad(Vector3[] origin, Vector2[] uv, Vector3[] normals, int[] triangles)
    {
        Mesh m = new Mesh();

        // Vertices are assigned before triangles, because Unity rejects triangle indices beyond
        // the current vertex count.
        m.vertices = origin;
        m.normals = normals;
        m.uv = uv;
        m.triangles = triangles;

        return m;
    }

    /// <summary>
    /// Raycast law
    /// Checks if the point is within the bounds
    /// </summary>
    /// <param name="point">point is the point to check</param>
    /// <param name="bounds">bounds are the polygon corners</param>
    /// <returns>Returns boolean</returns>
    public static bool CheckPositionInBounds(Vector2 point, List<Vector2> bounds)
    {
        // This is an even-odd crossing test: each polygon edge crossed by a ray running left from
        // the point flips the result. An empty list skips the loop and returns false.
        bool insidePolygon = false;

        // counter holds the previous vertex and starts at the last one, so the first edge closes
        // the polygon.
        int counter = bounds.Count - 1;

        for (int i = 0; i < bounds.Count; i++)
        {
            //Raycast law
            if (((bounds[i].y < point.y && bounds[counter].y >= point.y) || (bounds[counter].y < point.y && bounds[i].y >= point.y)) &&
                 (bounds[i].x + (point.y - bounds[i].y) / (bounds[counter].y - bounds[i].y) * (bounds[counter].x - bounds[i].x)) < point.x)
            {
                // For example, take a square from (-1,-1) to (1,1) and the point (0,0). Only the
                // two vertical edges straddle y = 0; the left one crosses at x = -1 < 0 and flips
                // the result, the right one does not, so the point is inside.
                insidePolygon = !insidePolygon;
            }
            counter = i;
        }

        return insidePolygon;
    }
}
