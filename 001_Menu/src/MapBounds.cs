/*
 * A singleton describing the square play area around its transform. GetBounds returns four corners
 * at plus or minus a half-size along its right and forward axes, in the order +r+f, +r-f, -r-f,
 * -r+f; the overload takes a custom half-size. On Start it spawns the border prefab as a child and
 * adds a MapBorder, whose Awake then reads these bounds.
 */
using UI.Markers;
using UnityEngine;

public class MapBounds : SingletonBehaviour<MapBounds>
{
    public float Offsets = 100f;
    public float MapBorderOffsets = 10f;
    public float BorderTexScale = 15f;

    public void Start()
    {
        CreateBorder();
    }

    /// <summary>
    /// The corners follow the transform's rotation and position, so a rotated MapBounds yields a
    /// rotated square.
    /// </summary>
    public Vector3[] GetBounds()
    {
        return new [] 
        {
            transform.position + transform.right * Offsets + transform.forward * Offsets,
            transform.position + transform.right * Offsets - transform.forward * Offsets,
            transform.position - transform.right * Offsets - transform.forward * Offsets,
            transform.position - transform.right * Offsets + transform.forward * Offsets
        };
    }

    public Vector3[] GetBounds(float offsets)
    {
        return new[] 
        {
            transform.position + transform.right * offsets + transform.forward * offsets,
            transform.position + transform.right * offsets - transform.forward * offsets,
            transform.position - transform.right * offsets - transform.forward * offsets,
            transform.position - transform.right * offsets + transform.forward * offsets
        };
    }

    private void CreateBorder()
    {
        var obj = Resources.Load ("Prefabs/Environment/MapBorder") as GameObject;
        
        // The prefab is placed at world (0, 0.02, 0) whatever this transform's position is, then
        // its local rotation is reset to match the parent.
        GameObject borderObj = Instantiate(obj, new Vector3(0, 0.02f, 0), Quaternion.identity, this.transform);
        borderObj.transform.localRotation = Quaternion.identity;
        borderObj.name = "Border";

        // AddComponent runs MapBorder.Awake at once, so the border child must already exist for
        // its MeshFilter and Renderer to be found.
        gameObject.AddComponent<MapBorder>();
    }
}
