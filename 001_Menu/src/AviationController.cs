/*
 * Primary weapon controller for aircraft, holding the shared list of active aviation projectiles
 * that anti-air guns search.
 */
using System.Collections.Generic;
using Photon;
using System.Linq;
using UnityEngine;

public class AviationController : PrimaryWeaponController<AviationWeapon>
{
    public static List<AviationProjectile> ActiveAviation { get; private set; }

    public override WeaponType WeaponType { get { return WeaponType.Aviation; } }

    protected override void Awake()
    {
        base.Awake();
        ActiveAviation = new List<AviationProjectile>();
    }

    public override bool Fire(bool oneShot = false)
    {
        // Stops at the first weapon that is locked and fires, and does not raise OnFired.
        return Weapons.Any(a => a.LockedAtTarget && a.Fire());
    }
}
