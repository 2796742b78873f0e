/*
 * Rocket launcher controller. On top of the primary base it keeps the shared list of active
 * rockets. While rockets are the owner's selected weapon, it recomputes an intercept point on the
 * y = 0 plane every frame for each enemy ship in range. Call CanHit before GetHitPosition, since
 * the latter indexes the dictionary directly and a missing key throws. The aiming view is created
 * only for the local player's ship.
 */
using Photon;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RocketController : PrimaryWeaponController<RocketWeapon>
{
    public RocketView RocketView;

    private RocketView _RocketView;

    public float MaxDistance = 60.0f;
    public float MinDistance = 10.0f;
    public float RocketRadius = 2.0f;

    private float _LocktimeLeft;
    private ShipController _Target;

    public static List<RocketProjectile> ActiveRockets { get; private set; }

    public override WeaponType WeaponType { get { return WeaponType.Rocket; } }
    public Dictionary<ShipController, Vector3> HitPositions { get; private set; }
    public float RocketSpeed { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        ActiveRockets = new List<RocketProjectile>();
        HitPositions = new Dictionary<ShipController, Vector3>();
    }

    public override void AddWeapon(PrimaryWeapon primaryWeapon)
    {
        base.AddWeapon(primaryWeapon);

        if (!_RocketView && Owner.IsLocalPlayerShip)
        {
            _RocketView = Instantiate(RocketView, transform);
        }

        // The intercept math uses half the average rocket speed.
        RocketSpeed = Weapons.Average(a => a.RocketSpeed) / 2.0f;
    }

    protected override void Update()
    {
        base.Update();

        if (HasWeapons && Owner.WeaponType == WeaponType.Rocket && !Owner.Dead)
        {
            UpdateHitPositions();
        }
    }

    protected override float GetMaxFireRange()
    {
        return MaxDistance;
    }

    protected override float GetMinFireRange()
    {
        return MinDistance;
    }

    private void UpdateHitPositions()
    {
        // Rebuilt from scratch each frame, so ships that left range drop out.
        HitPositions.Clear();

        for (var i = 0; i < ShipController.ActiveShips.Count; i++)
        {
            var ship = ShipController.ActiveShips[i];

            if (ship.TeamIndex == Owner.TeamIndex)
            {
                continue;
            }

            var targetPos = ship.transform.position;
            // Vector from the target to this launcher.
            var toTarget = transform.position - targetPos;
            var toTargetDistance = toTarget.magnitude;

            if (toTargetDistance < MaxFireRange)
            {
                var toTargetDir = toTarget / toTargetDistance;
                var targetVelocity = ship.Velocity;

                // dot is the target's speed toward the launcher and v its sideways velocity; the
                // rocket must match v sideways, leaving vs for closing the gap.
                var dot = Vector3.Dot(targetVelocity, toTargetDir);
                var v = targetVelocity - dot * toTargetDir;
                var vs = Mathf.Sqrt(RocketSpeed * RocketSpeed - v.sqrMagnitude);

                // The closing speed is dot + vs; e.g. at distance 30, with the target approaching
                // at 5, no sideways motion and speed 10, hitTime = 30 / 15 = 2 s, so the point
                // lies 10 units nearer.
                var hitTime = toTargetDistance / (dot + vs);
                var hitPos = targetPos + targetVelocity * hitTime;

                // Height is zeroed so the point lies on the y = 0 plane.
                HitPositions.Add(ship, Vector3.Scale(hitPos, new Vector3(1, 0, 1)));
            }
        }
    }

    public bool CanHit(ShipController ship)
    {
        return HitPositions.ContainsKey(ship);
    }

    public Vector3 GetHitPosition(ShipController ship)
    {
        return HitPositions[ship];
    }
}
