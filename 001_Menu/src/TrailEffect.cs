using System.Collections;
using UnityEngine;

/// <summary>
/// A trail that follows the transform it is attached to. After Detach it stays where it was left
/// until the trail has faded, then frees itself.
/// </summary>
public class TrailEffect : VisualEffect
{
    /// <summary>
    /// Seconds the trail takes to fade, as long as its TrailRenderer's time.
    /// </summary>
    public float FadeTime = 1f;

    private Transform _Target;

    public void Attach(Transform target)
    {
        _Target = target;
        transform.position = target.position;
    }

    public void Detach()
    {
        _Target = null;
    }

    protected override IEnumerator PlayTask()
    {
        // A reused trail would otherwise draw a streak from where it was last freed.
        GetComponent<TrailRenderer>().Clear();

        while (_Target != null)
        {
            transform.position = _Target.position;
            yield return null;
        }

        yield return new WaitForSeconds(FadeTime);

        gameObject.SetActive(false);
    }
}
