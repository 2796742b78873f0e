/*
 * Fires a salvo of rockets, one from each child of FirePivotsHost, at the owner's aim position.
 * Stats come from the second weapon stats, and the lock check always passes. Each shot RPC starts
 * ShotTask, which launches the rockets one after another with short random gaps and links them
 * through a shared pack list.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;

public class RocketWeapon : PrimaryWeapon
{
    public RocketController RocketController { get; private set; }

    protected override float RangeViewRadius { get { return 1.5f; } }
    protected override Color RangeViewColor { get { return new Color(0.50f, 1.00f, 0.00f); } }

    [Header("Rocket")]
    public Transform FirePivotsHost;

    private List<Transform> FirePivots;

    [Interval(0.00F, 0.5F)]
    public Vector2 ShotDelay = new Vector2(0.015F, 0.025F);

    #region Properties

    public float RocketSpeed { get; private set; }

    #endregion

    #region MonoBehavior

    protected override void Awake()
    {
        base.Awake();

        // Requires the configured projectile to be a RocketProjectile; the cast fails otherwise.
        RocketProjectile rocket = (RocketProjectile)Projectile;
        RocketSpeed = rocket.MaxSpeed;

        FirePivots = new List<Transform>();

        // Pivot order follows child order, which also becomes each rocket's PackIndex.
        for (int i = 0; i < FirePivotsHost.childCount; i++)
        {
            FirePivots.Add(FirePivotsHost.GetChild(i));
        }
    }

    protected override void Start()
    {
        base.Start();

        RocketController = GetComponentInParent<RocketController>();
    }


    #endregion

    protected override bool CheckTargetLock()
    {
        return true;
    }

    protected override void SetWeaponStats()
    {
        if (Owner.SecondWeaponStats == null)
            return;

        var reloadModifierBase = Owner.SecondWeaponStats.GetRawFieldValue(ShipStatName.WeaponReloadSpeed);
        var reloadBuff = reloadModifierBase * (Owner.ShipStats.GetBuff(ShipStatName.WeaponReloadSpeed) + Owner.SecondWeaponStats.GetBuff(ShipStatName.WeaponReloadSpeed));

        // Base plus base times the summed buffs: base 10 with buffs 0.1 and 0.2 gives 13.
        RechargeTime = reloadModifierBase + reloadBuff;

        var rotationModifierBase = Owner.SecondWeaponStats.GetRawFieldValue(ShipStatName.WeaponRotationSpeed);
        var rotationBuff = rotationModifierBase * (Owner.ShipStats.GetBuff(ShipStatName.WeaponRotationSpeed) + Owner.SecondWeaponStats.GetBuff(ShipStatName.WeaponRotationSpeed));

        RotationSpeed = rotationModifierBase + rotationBuff;
    }

    [PunRPC]
    protected override void PerformShotRPC(int shotTimeStamp)
    {
        StartCoroutine(ShotTask(shotTimeStamp));
    }

    private IEnumerator ShotTask(int shotTimeStamp)
    {
        List<RocketProjectile> pack = new List<RocketProjectile>();

        // Captured once, so the whole salvo aims at where the owner aimed when the RPC ran.
        Vector3 targetPos = Owner.AimPosition;

        int firstShotTimeStamp = PhotonNetwork.ServerTimestamp;

        for (int i = 0; i < FirePivots.Count; i++)
        {
            RocketProjectile rocket = (RocketProjectile)ProjectilePool.GetProjectile();
            Vector2 targetOffset = UnityEngine.Random.insideUnitCircle;

            pack.Add(rocket);

            rocket.PackIndex = i;
            // Every rocket gets the same list, which keeps growing as later rockets are added.
            rocket.RocketPack = pack;
            // Scatter within a horizontal disc of radius 0.75 × RocketRadius around the aim point.
            rocket.Target = targetPos + new Vector3(targetOffset.x, 0, targetOffset.y) * RocketController.RocketRadius * 0.75f;

            // Offsets the RPC's timestamp by the time elapsed since the salvo began, e.g. 5000
            // becomes 5020 for a rocket launched 20 ms after the first.
            int currentShotTimeStamp = shotTimeStamp + PhotonNetwork.ServerTimestamp - firstShotTimeStamp;

            rocket.PerformShot(FirePivots[i].position, FirePivots[i].rotation, new Damage(Damage, Owner), currentShotTimeStamp, false);

            yield return new WaitForSeconds(Mathf.Lerp(ShotDelay.x, ShotDelay.y, UnityEngine.Random.value));
        }
    }


    public override Type ControllerType
    {
        get
        {
            return typeof(RocketController);
        }
    }
}
