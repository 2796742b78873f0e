/*
 * Draws a closed unit circle on the XZ plane with a LineRenderer, also in edit mode: Start builds
 * it once, and each Inspector change rebuilds it by forcing a refresh.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TEMPCircleLine : MonoBehaviour
{
    public int PointCount;

    private bool _Initialized;

    private void Start()
    {
        Refresh();
    }

    private void Refresh(bool force = false)
    {
        if (!_Initialized || force)
        {
            LineRenderer lr = GetComponent<LineRenderer>();
            // Loop joins the last point back to the first, closing the circle.
            lr.loop = true;
            
            lr.positionCount = PointCount;
            for (int i = 0; i < PointCount; i++)
            {
                // Points are spaced evenly; with PointCount 4 the angles are 0, 90, 180 and 270
                // degrees.
                float angle = i * (360f / PointCount);
                Quaternion q = Quaternion.AngleAxis(angle, Vector3.up);
                Vector3 v = q * Vector3.forward;

                lr.SetPosition(i, v);
            }

            _Initialized = true;
        }
    }

    private void OnValidate()
    {
        Refresh(true);
    }
}
