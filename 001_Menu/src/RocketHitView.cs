/*
 * Draws, for the local player's highest-value focused ship, where the parent rocket would hit it.
 * It draws a line from this view to the hit point, a line from the ship to the hit point, and a
 * segment marker at the hit point. Update rechecks the target every frame and hides all three when
 * there is no such ship or CanHit returns false. OnDisable also hides them.
 */
using UnityEngine;

public class RocketHitView : MonoBehaviour
{
    public RocketSegmentView HitSegment;
    public LineRenderer TorpedoLine;
    public LineRenderer ShipLine;

    RocketController _RocketController;

    private void Start()
    {
        _RocketController = GetComponentInParent<RocketController>();

        SetVisibility(false);
    }

    private void OnDisable()
    {
        SetVisibility(false);
    }

    private void Update()
    {
        // Without a controller or a local player, visibility is left as it was.
        if (_RocketController != null && PlayerController.LocalPlayer != null)
        {
            var ship = PlayerController.LocalPlayer.FocusController.MaxValueShip;

            if (ship != null && _RocketController.CanHit(ship))
            {
                SetVisibility(true);

                var hitPos = _RocketController.GetHitPosition(ship);
                var viewPos = transform.position;
                var shipPos = ship.transform.position;

                // Both heights are set to this view's height so the two lines lie in one
                // horizontal plane.
                hitPos.y = viewPos.y;
                shipPos.y = viewPos.y;

                TorpedoLine.SetPosition(0, viewPos);
                TorpedoLine.SetPosition(1, hitPos);

                ShipLine.SetPosition(0, shipPos);
                ShipLine.SetPosition(1, hitPos);

                // The small upward offset lifts the marker just above the plane of the lines.
                HitSegment.transform.position = hitPos + Vector3.up * 0.025f;
            }
            else
            {
                SetVisibility(false);
            }
        }
    }

    /// <summary>
    /// The marker's GameObject is toggled, but for the lines only the LineRenderer components are
    /// enabled or disabled.
    /// </summary>
    void SetVisibility(bool value)
    {
        HitSegment.gameObject.SetActive(value);
        TorpedoLine.enabled = value;
        ShipLine.enabled = value;
    }
}
