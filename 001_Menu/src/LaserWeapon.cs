/*
 * Binds the laser weapon to LaserWeaponController; aiming, locking and firing come from
 * PrimaryWeapon.
 */
using System;

public class LaserWeapon : PrimaryWeapon
{
    public override Type ControllerType
    {
        get
        {
            return typeof(LaserWeaponController);
        }
    }
}
