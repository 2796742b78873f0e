/*
 * Keeps a trail flat just above the water under its parent and shows it only while the parent's
 * first child is visible. Once the parent sinks to y = -1 or below, the component switches itself
 * off.
 */
using UnityEngine;

[DefaultExecutionOrder(-50)]
public class TEMPWaterTrail : MonoBehaviour
{
    private TrailRenderer _TrailRenderer;
    private Renderer _RefRenderer;

    private void Start()
    {
        _TrailRenderer = GetComponent<TrailRenderer>();
        _RefRenderer = transform.parent.GetChild(0).GetComponent<Renderer>();
    }

    private void Update()
    {
        // Example: a position of (3, 5, 7) becomes (3, 0.02, 7), just above the plane y = 0.
        if (transform.parent.position.y > -1f)
        {
            transform.position = Vector3.Scale(transform.position, new Vector3(1f, 0f, 1f)) + Vector3.up * 0.02f;
            transform.up = Vector3.forward;
            _TrailRenderer.enabled = _RefRenderer.isVisible;
        }
        else
        {
            // Deactivating stops Update, so nothing in this component turns it back on.
            gameObject.SetActive(false);
        }
    }
}
