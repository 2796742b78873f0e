/*
 * Torpedo launcher controller. While torpedoes are the owner's selected weapon, it scores every
 * launcher each frame and keeps the best one as the selected weapon. It also recomputes an
 * intercept point on the y = 0 plane for each enemy ship in range. Only the selected launcher
 * fires. It keeps the shared list of active torpedoes searched by anti-torpedo guns, and creates
 * the aiming view under the owner's transform for the local player's ship only.
 */
using Photon;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TorpedoController : PrimaryWeaponController<TorpedoWeapon>
{
    /// <summary>
    /// Static and shared by all instances; each Awake replaces it with a new empty list.
    /// </summary>
    public static List<TorpedoProjectile> ActiveTorpedoes;

    public TorpedoView TorpedoView;

    private TorpedoView _TorpedoView;

    public float SideAngle;
    public float ViewAngle;

    public TorpedoWeapon SelectedTorpedoWeapon { get; private set; }
    public Dictionary<ShipController, Vector3> HitPositions { get; private set; }
    public float SideAdjustedAngle { get; private set; }
    public float SideAdjustedDot { get; private set; }
    public float TorpedoSpeed { get; private set; }

    public override WeaponType WeaponType { get { return WeaponType.Torpedo; } }

    protected override void Awake()
    {
        base.Awake();
        ActiveTorpedoes = new List<TorpedoProjectile>();
        HitPositions = new Dictionary<ShipController, Vector3>();
        // Computed in Awake from the serialized SideAngle and ViewAngle; e.g. 30 + 15 = 45 degrees
        // gives a dot threshold of about 0.707.
        SideAdjustedAngle = SideAngle + ViewAngle;
        SideAdjustedDot = Mathf.Cos(SideAdjustedAngle * Mathf.Deg2Rad);
    }

    public override void AddWeapon(PrimaryWeapon primaryWeapon)
    {
        base.AddWeapon(primaryWeapon);

        if (!_TorpedoView && Owner.IsLocalPlayerShip)
        {
            _TorpedoView = Instantiate(TorpedoView, Owner.transform);
        }

        // Uses the full average speed, unlike the halved rocket speed.
        TorpedoSpeed = Weapons.Average(a => a.TorpedoSpeed);
    }

    protected override void Update()
    {
        base.Update();

        if (HasWeapons && Owner.WeaponType == WeaponType.Torpedo && !Owner.Dead)
        {
            UpdateSelection();
            UpdateHitPositions();
        }
    }

    private void UpdateSelection()
    {
        var selIndex = -1;
        var selValue = 0f;

        for (var i = 0; i < Weapons.Count; i++)
        {
            var value = GetValue(Weapons[i]);

            // Comparing strictly from 0 means a launcher scoring 0 is never picked, and on a tie
            // the earlier one is kept.
            if (selValue < value)
            {
                selValue = value;
                selIndex = i;
            }
        }

        if (selIndex >= 0)
        {
            SelectedTorpedoWeapon = Weapons[selIndex];
        }
        else
        {
            SelectedTorpedoWeapon = null;
        }
    }

    private float GetValue(TorpedoWeapon weapon)
    {
        // Weights: 10 for being exactly on the target angle, up to 5 for readiness, up to 2 for
        // ship aim alignment, and 1 for already being selected. E.g. an aligned, reloaded launcher
        // with a 90 degree aim delta scores 10 + 5 + 1 = 16, or 17 if already selected.
        return (weapon.AimRotationAngle == weapon.TargetRotationAngle ? 1 : 0) * 10
            + (1f - weapon.NormalizedRechargeTime) * 5
            + (1f - Mathf.Abs(weapon.GetShipAimDelta()) / 180f) * 2
            + (weapon == SelectedTorpedoWeapon ? 1 : 0);
    }

    private void UpdateHitPositions()
    {
        HitPositions.Clear();

        for (var i = 0; i < ShipController.ActiveShips.Count; i++)
        {
            var ship = ShipController.ActiveShips[i];

            if (ship.TeamIndex == Owner.TeamIndex)
            {
                continue;
            }

            var targetPos = ship.transform.position;
            var toTarget = transform.position - targetPos;
            var toTargetDistance = toTarget.magnitude;

            if (toTargetDistance < MaxFireRange)
            {
                var toTargetDir = toTarget / toTargetDistance;
                var targetVelocity = ship.Velocity;

                var dot = Vector3.Dot(targetVelocity, toTargetDir);
                var v = targetVelocity - dot * toTargetDir;
                // Same intercept solve as the rocket controller, using the torpedo speed.
                var vs = Mathf.Sqrt(TorpedoSpeed * TorpedoSpeed - v.sqrMagnitude);

                var hitTime = toTargetDistance / (dot + vs);
                var hitPos = targetPos + targetVelocity * hitTime;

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

    public override bool Fire(bool oneShot = false)
    {
        // Only the selected launcher is tried, and the method returns false whether or not it
        // fired.
        if (SelectedTorpedoWeapon != null && SelectedTorpedoWeapon.LockedAtTarget)
        {
            SelectedTorpedoWeapon.Fire();
        }

        return false;
    }
}
