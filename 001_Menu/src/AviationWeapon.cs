/*
 * Fires aviation projectiles at the owner's aim target. Target lock needs only an AimTarget, and
 * each shot RPC takes a projectile from the pool and points it at that ship.
 */
using UnityEngine;
using System;

public class AviationWeapon : PrimaryWeapon
{


    public AviationController AviationController { get; private set; }

    protected override float RangeViewRadius { get { return 1.5f; } }
    protected override Color RangeViewColor { get { return new Color(0.50f, 1.00f, 0.00f); } }

    #region MonoBehaviour

    protected override void Start()
    {
        base.Start();

        AviationController = GetComponentInParent<AviationController>();
    }

    #endregion

    protected override bool CheckTargetLock()
    {
        return Owner.AimTarget != null;
    }

    [PunRPC]
    protected override void PerformShotRPC(int shotTimeStamp)
    {
        // The target is read when the RPC runs on each client, and the projectile is stamped with
        // the current server time rather than shotTimeStamp.
        ShipController target = Owner.AimTarget;
        AviationProjectile aviation = (AviationProjectile)ProjectilePool.GetProjectile();

        aviation.Target = target;
        aviation.Base = transform;

        aviation.PerformShot(transform.position, transform.rotation, new Damage(Damage, Owner), PhotonNetwork.ServerTimestamp, false);
    }

    public override Type ControllerType
    {
        get
        {
            return typeof(AviationController);
        }
    }
}
