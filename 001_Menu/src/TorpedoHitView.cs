/*
 * Shows where the ship's torpedoes would hit the local player's highest-value focused ship. It
 * draws a line from this view and a line from the ship to the predicted hit point, and turns a
 * torpedo segment toward that point. Start takes the TorpedoController from the ShipController
 * found in the parents. Update then rechecks the target each frame and hides all three when there
 * is no such ship or CanHit returns false.
 */
using UnityEngine;

public class TorpedoHitView : MonoBehaviour
{
    public TorpedoSegmentView HitSegment;
    public LineRenderer TorpedoLine;
    public LineRenderer ShipLine;

    public ShipController ShipController { get; private set; }
    public TorpedoController TorpedoController { get; private set; }


    private void Start()
    {
        ShipController = GetComponentInParent<ShipController>();
        // A ShipController must exist in the parents, because Start reads it without a null check.
        TorpedoController = ShipController.TorpedoController;

        SetVisibility(false);
    }

    private void OnDisable()
    {
        SetVisibility(false);
    }

    private void Update()
    {
        // Without a controller or a local player, visibility is left unchanged.
        if (TorpedoController != null && PlayerController.LocalPlayer != null)
        {
            var ship = PlayerController.LocalPlayer.FocusController.MaxValueShip;

            if (ship != null && TorpedoController.CanHit(ship))
            {
                SetVisibility(true);

                var hitPos = TorpedoController.GetHitPosition(ship);
                var viewPos = transform.position;
                var shipPos = ship.transform.position;

                // Both heights are flattened to this view's height so the lines lie in one
                // horizontal plane.
                hitPos.y = viewPos.y;
                shipPos.y = viewPos.y;

                TorpedoLine.SetPosition(0, viewPos);
                TorpedoLine.SetPosition(1, hitPos);

                ShipLine.SetPosition(0, shipPos);
                ShipLine.SetPosition(1, hitPos);

                // Only the rotation is set. The segment stays at this view, and its fan, which
                // extends along local forward, is turned toward the hit point.
                HitSegment.transform.rotation = Quaternion.LookRotation(hitPos - viewPos, Vector3.up);
            }
            else
            {
                SetVisibility(false);
            }

        }
    }

    /// <summary>
    /// The segment's GameObject is toggled, but for the lines only the LineRenderer components
    /// change.
    /// </summary>
    void SetVisibility(bool value)
    {
        HitSegment.gameObject.SetActive(value);
        TorpedoLine.enabled = value;
        ShipLine.enabled = value;
    }
}
