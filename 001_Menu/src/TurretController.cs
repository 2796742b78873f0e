/*
 * Turret controller whose ProjectileSpeed is the average of its turrets' projectile speeds,
 * refreshed whenever a turret is added.
 */
using Photon;
using System.Linq;
using UnityEngine;

public class TurretController : PrimaryWeaponController<TurretWeapon>
{
    public override WeaponType WeaponType { get { return WeaponType.Turret; } }

    public float ProjectileSpeed { get; private set; }

    public override void AddWeapon(PrimaryWeapon primaryWeapon)
    {
        base.AddWeapon(primaryWeapon);
        ProjectileSpeed = Weapons.Average(a => a.ProjectileSpeed);
    }
}
