using UnityEngine;

/// <summary>
/// A segment along the hull, between the rail's first two child points, that the camera and the
/// drones aim at instead of the ship's pivot.
/// </summary>
public class BaseRail : MonoBehaviour
{
    /// <summary>
    /// The rail point reached going along dir: the end the direction points to, the middle for a
    /// direction across the hull. For example, the camera looking along the rail focuses its far
    /// end.
    /// </summary>
    public Vector3 Project(Vector3 dir)
    {
        Vector3 start = transform.GetChild(0).position;
        Vector3 end = transform.GetChild(1).position;
        float t = (Vector3.Dot(dir.normalized, (end - start).normalized) + 1f) / 2f;
        return Vector3.Lerp(start, end, t);
    }

    /// <summary>
    /// The rail point nearest to the ray from origin along dir.
    /// </summary>
    public Vector3 Raycast(Vector3 origin, Vector3 dir)
    {
        Vector3 start = transform.GetChild(0).position;
        Vector3 rail = transform.GetChild(1).position - start;
        Vector3 offset = start - origin;

        // Closest points of two lines; parallel lines give the rail's start.
        float railDir = Vector3.Dot(rail, dir);
        float denominator = rail.sqrMagnitude * dir.sqrMagnitude - railDir * railDir;
        float t = denominator > Mathf.Epsilon
            ? (railDir * Vector3.Dot(dir, offset) - dir.sqrMagnitude * Vector3.Dot(rail, offset)) / denominator
            : 0f;
        return start + rail * Mathf.Clamp01(t);
    }
}
