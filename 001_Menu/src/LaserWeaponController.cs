/*
 * Primary weapon controller for lasers that reports itself as the Turret weapon type.
 */
using Photon;
using UnityEngine;

public sealed class LaserWeaponController : PrimaryWeaponController<LaserWeapon>
{
    public override WeaponType WeaponType { get { return WeaponType.Turret; } }
}
