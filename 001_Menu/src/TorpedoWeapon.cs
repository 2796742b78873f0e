/*
 * Fires a fan of torpedoes, one per FirePivots entry, across the owner's aim direction. Aiming
 * follows PrimaryWeapon but measures toward a point only 5 units ahead of the ship, and the lock
 * also needs the aim near broadside. SetWeaponStats derives damage per torpedo, reload time, turn
 * speed and the torpedoes' lifetime and speed. ShotTask fixes every trajectory first, then
 * launches with short random gaps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

public class TorpedoWeapon : PrimaryWeapon
{
    public float TorpedoSpeed { get; private set; }

    protected override float RangeViewRadius { get { return 1.5f; } }
    protected override Color RangeViewColor { get { return new Color(0.50f, 1.00f, 0.00f); } }

    [Header("Torpedo")]
    public List<Transform> FirePivots;

    private TorpedoController _TorpedoController;

    public const float AimDistance = 5.0f;

    [Interval(0f, 0.5f)]
    public Vector2 ShotDelay = new Vector2(0.015f, 0.025f);

    #region MonoBehavior

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        _TorpedoController = GetComponentInParent<TorpedoController>();

        TorpedoProjectile torpedo = (TorpedoProjectile)Projectile;
        TorpedoSpeed = torpedo.Speed;

    }

    protected override float GetFireRange()
    {
        TorpedoProjectile projectile = (TorpedoProjectile)Projectile;
        // Distance a torpedo travels before expiring; SetWeaponStats later replaces it with the
        // same product of the buffed values.
        return projectile.LifeTime * projectile.Speed;
    }


    #endregion

    protected override void UpdateAiming()
    {
        if (Owner.AimDirection != Vector3.zero)
        {
            Vector3 v0 = transform.position;
            Vector3 v1 = Owner.transform.position + Owner.AimDirection * AimDistance;

            v0.y = 0;
            v1.y = 0;

            Vector3 directionToTarget = (v1 - v0).normalized;

            float angle = Vector3.Dot(directionToTarget, BaseForward);
            float right = Vector3.Dot(directionToTarget, BaseRight);

            float angleFromBase = 360f / (2 * Mathf.PI) * Mathf.Acos(Mathf.Clamp(angle, -1f, 1f));
            // The sticky bias uses the side of the previous TargetRotationAngle; AimRotationAngle
            // below takes the plain side with no bias.
            float sign = Mathf.Sign(right + Mathf.Clamp01(-angle) * Mathf.Sign(TargetRotationAngle) * TurnStickyFactor);

            AimRotationAngle = angleFromBase * Mathf.Sign(right);
            TargetRotationAngle = Mathf.Min(angleFromBase, RotationRange / 2f) * sign;

            CurrentRotationAngle = Mathf.MoveTowards(CurrentRotationAngle, TargetRotationAngle, RotationSpeed * Time.deltaTime);

            transform.localRotation = Quaternion.Euler(0, CurrentRotationAngle, 0);

            GetShipAimDirection();
        }
    }

    public Vector3 GetShipAimDirection()
    {
        return Quaternion.Euler(0.0f, GetShipAimDelta(), 0.0f) * Owner.AimDirection;
    }

    public float GetShipAimDelta()
    {
        // Signed gap from the aim angle to the turret angle, wrapped to ±180: aim 30 and current
        // 20 give -10.
        return Mathf.DeltaAngle(AimRotationAngle, CurrentRotationAngle);
    }

    protected override bool CheckTargetLock()
    {
        // Angle between the aim and the ship's right axis: 0 when firing straight off either beam,
        // 90 along bow or stern; a SideAngle of 60 allows 30 either side of broadside.
        float sideAngle = 360f / (2 * Mathf.PI) * Mathf.Acos(Mathf.Abs(Vector3.Dot(Owner.transform.right, Owner.AimDirection)));
        return base.CheckTargetLock() && _TorpedoController.SideAngle / 2f > sideAngle;
    }

    protected override void SetWeaponStats()
    {
        if (Owner.SecondWeaponStats == null)
            return;

        var torpedoCount = Owner.WeaponSlots.Count(x => x.WeaponType == WeaponType.Torpedo);
        // Damage is split over every torpedo in a full volley: 2 torpedo slots with 3 pivots make
        // 6, so 600 damage gives 100 each.
        var volleySize = FirePivots.Count * torpedoCount;

        Damage = Owner.SecondWeaponStats.GetBuffedFieldValue(ShipStatName.Damage);

        if (volleySize > 0)
        {
            Damage /= volleySize;
        }

        float modifierValue = 0.001f * Owner.ShipStats.GetRawFieldValue(ShipStatName.WeaponReloadSpeed) + Owner.ShipStats.GetBuff(ShipStatName.WeaponReloadSpeed);
        float reloadingSpeed = (modifierValue + 1) * 0.001f * Owner.SecondWeaponStats.GetBuffedFieldValue(ShipStatName.WeaponReloadSpeed);

        // Example: a raw ship value of 0 and no buff give modifier 0; a buffed weapon value of 500
        // then gives reload speed 0.5 and a recharge time of 2.
        RechargeTime = 1 / reloadingSpeed;

        modifierValue = 0.001f * Owner.ShipStats.GetRawFieldValue(ShipStatName.WeaponRotationSpeed) + Owner.ShipStats.GetBuff(ShipStatName.WeaponRotationSpeed);
        // Same shape without the reciprocal: modifier 0 and a buffed value of 35000 give 35
        // degrees per second.
        RotationSpeed = (modifierValue + 1) * Owner.SecondWeaponStats.GetBuffedFieldValue(ShipStatName.WeaponRotationSpeed) / 1000f;

        _LifeTimeBuff = Owner.SecondWeaponStats.GetBuffedFieldValue(ShipStatName.Range);
        _SpeedBuff = Owner.SecondWeaponStats.GetBuffedFieldValue(ShipStatName.Speed);
        FireRange = _LifeTimeBuff * _SpeedBuff;
    }

    [PunRPC]
    protected override void PerformShotRPC(int shotTimeStamp)
    {
        StartCoroutine(ShotTask(shotTimeStamp));
    }

    private Ray GetTrajectory(int index)
    {
        // Rays start at the ship's centre at height 0, not at the pivots.
        Vector3 basePos = Vector3.Scale(Owner.transform.position, new Vector3(1, 0, 1));

        // Spreads pivots evenly around the aim: with 3 pivots the offsets are -1/3, 0 and 1/3, so
        // a ViewAngle of 30 gives -10, 0 and 10 degrees.
        float offset = (index + 0.5f) / FirePivots.Count - 0.5f;
        float trajectoryAngle = offset * _TorpedoController.ViewAngle;
        Vector3 direction = Quaternion.Euler(0, trajectoryAngle, 0) * Owner.AimDirection;

        Ray trajectory = new Ray(basePos, direction);

        return trajectory;
    }

    /// <summary>
    /// These stay at 1 until SetWeaponStats runs, and are applied to every torpedo launched.
    /// </summary>
    private float _LifeTimeBuff = 1f;
    private float _SpeedBuff = 1f;

    private IEnumerator ShotTask(int shotTimeStamp)
    {
        // All rays are built before the first launch, so the fan uses the aim at RPC time even
        // though later torpedoes leave after delays.
        List<Ray> trajectories = new List<Ray>();

        for (int i = 0; i < FirePivots.Count; i++)
        {
            trajectories.Add(GetTrajectory(i));
        }

        int firstShotTimeStamp = PhotonNetwork.ServerTimestamp;

        for (int i = 0; i < FirePivots.Count; i++)
        {
            Projectile torpedo = ProjectilePool.GetProjectile();

            ((TorpedoProjectile)torpedo).Trajectory = trajectories[i];

            int currentShotTimeStamp = shotTimeStamp + PhotonNetwork.ServerTimestamp - firstShotTimeStamp;

            torpedo.LifeTime = _LifeTimeBuff;
            ((TorpedoProjectile)torpedo).Speed = _SpeedBuff;

            torpedo.PerformShot(FirePivots[i].position, FirePivots[i].rotation, new Damage(Damage, Owner), currentShotTimeStamp, false);

            yield return new WaitForSeconds(Mathf.Lerp(ShotDelay.x, ShotDelay.y, UnityEngine.Random.value));
        }
    }

    public override Type ControllerType
    {
        get
        {
            return typeof(TorpedoController);
        }
    }
}
