/*
 * Shows a fading ground marker at the aim point each time the parent RocketController fires. Start
 * subscribes to OnFired, gives GhostSegment its color, the rocket radius, a mesh and a material,
 * then hides it. Each shot restarts a coroutine that places the segment at the owner's aim
 * position, just above y = 0. The coroutine fades the fill alpha to zero and then hides the
 * segment again. OnDisable also hides it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RocketGhostView : MonoBehaviour
{
    public Color GhostColor;
    public RocketSegmentView GhostSegment;

    RocketController _RocketController;
    Vector3 _TargetPosition;
    Coroutine _GhostFadeTask;

    private void Start()
    {
        _RocketController = GetComponentInParent<RocketController>();
        _RocketController.OnFired += OnFiredRocket;

        GhostSegment.FillColor = GhostColor;
        GhostSegment.MainColor = GhostColor;
        GhostSegment.Radius = _RocketController.RocketRadius;

        GhostSegment.RefreshMesh();
        GhostSegment.RefreshMaterial();

        GhostSegment.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        GhostSegment.gameObject.SetActive(false);
    }

    void OnFiredRocket()
    {
        PlaceGhost();
    }

    void PlaceGhost()
    {
        // Unity cannot start a coroutine on an inactive object, so a shot fired while this view is
        // hidden places no ghost.
        if (gameObject.activeInHierarchy)
        {
            // Stopping the previous fade first keeps only one coroutine moving and coloring the
            // shared segment.
            if (_GhostFadeTask != null)
                StopCoroutine(_GhostFadeTask);
            _GhostFadeTask = StartCoroutine(GhostFadeTask());
        }
    }

    IEnumerator GhostFadeTask()
    {
        // The fade lasts twice the flight time to the aim point: AimDistance 20 and RocketSpeed 10
        // give 4 seconds.
        float time = _RocketController.Owner.AimDistance / _RocketController.RocketSpeed * 2;
        // The aim point is read once, so the ghost stays where the rocket was aimed even if the
        // aim moves afterwards.
        var targetPos = Vector3.Scale(_RocketController.Owner.AimPosition, new Vector3(1, 0, 1)) + Vector3.up * 0.025f;
        
        float timeLeft = time;

        GhostSegment.gameObject.SetActive(true);

        while (timeLeft > 0)
        {
            var color = GhostColor;
            // Alpha scales with the remaining fraction, from GhostColor's own alpha at the start
            // down toward zero.
            color.a *= timeLeft / time;
            GhostSegment.transform.position = targetPos;
            GhostSegment.FillColor = color;
            GhostSegment.RefreshMaterial();
            timeLeft -= Time.deltaTime;
            yield return null;
        }

        GhostSegment.gameObject.SetActive(false);
    }
}
