/*
 * A multi-barrel turret whose bullets follow a gravity arc. UpdateAiming derives a barrel
 * elevation from the aim distance and moves toward it at ElevationSpeed, and target lock also
 * needs that elevation to be close. A shot request starts ShotTask, which fires one randomly
 * dispersed bullet per fire pivot after short random delays. Each bullet goes by RPC to all
 * clients, where a pooled projectile is launched. SetWeaponStats turns the owner's stats into
 * per-bullet damage, recharge time, rotation speed, range and dispersion.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UI.Markers;

public class TurretWeapon : PrimaryWeapon
{
    #region Public Fields

    [Header("Turret")]
    public float Range = 150f;
    public float ElevationSpeed = 1f;
    public Transform ElevationRoot;
    public List<Transform> FirePivots;
    public const float LockTargetElevationAngle = 5f;

    [Interval(0f, 0.1f)]
    public Vector2 ShotDelay = new Vector2(0.015f, 0.025f);

    #endregion Public Fields

    #region Public Properties

    public float CurrentElevationAngle { get; private set; }

    public float TargetElevationAngle { get; private set; }

    public float ProjectileSpeed { get; private set; }

    public float ProjectileGravity { get; private set; }

    public override System.Type ControllerType
    {
        get { return typeof(TurretController); }
    }

    #endregion Public Properties

    #region Private Fields

    private float _HeightOffset;
    private float _TimeOffset;

    #endregion Private Fields

    #region Protected Properties

    protected override float RangeViewRadius
    {
        get { return 1.5f; }
    }

    protected override Color RangeViewColor
    {
        get { return new Color(1f, 0.5f, 0f); }
    }

    #endregion Protected Properties

    #region Protected Methods

    protected override void Awake()
    {
        base.Awake();
        // The weapon's projectile must be a BulletProjectile; its speed and gravity are cached for
        // the ballistic math.
        BulletProjectile projectile = (BulletProjectile)Projectile;
        ProjectileSpeed = projectile.Speed;
        ProjectileGravity = projectile.Gravity;

        if (ApplicationManager.State == ApplicationState.Menu)
        {
            // In the menu the barrels are shown pitched up 10 degrees, since a negative X angle
            // points upward.
            ElevationRoot.localRotation = Quaternion.Euler(-10f, 0f, 0f);
        }
    }

    protected override void Start()
    {
        //Randomize fire pivot order
        FirePivots = FirePivots.OrderBy(_ => Random.value).ToList();

        base.Start();
        _HeightOffset = transform.position.y - Owner.AimRail.transform.position.y;
        // _TimeOffset is the time to fall _HeightOffset under ProjectileGravity, sqrt(2h/g): a
        // turret 2 units above the aim rail with gravity 5 gives about 0.89 seconds.
        _TimeOffset = Mathf.Sqrt(_HeightOffset * 2f / ProjectileGravity);

        if (Owner.IsLocalPlayerShip == true)
        {
            gameObject.AddComponent<TurretStatusMarkerProvider>();
        }
    }

    protected override void RequestShot()
    {
        StartCoroutine(ShotTask());

        // If we have fire pivots, play muzzle flash halfway between the first and last pivots
        if (FirePivots.IsNullOrEmpty() == false)
        {
            FireEffect effect = VisualEffect.GetEffect<FireEffect>("Effect_GunShoot");
            effect.transform.position = FirePivots.Count == 1
                ? FirePivots[0].position
                : Vector3.Lerp(FirePivots[0].position, FirePivots[FirePivots.Count - 1].position, 0.5f);
            effect.transform.rotation = FirePivots[0].rotation;
            effect.Play();
        }
    }

    [PunRPC]
    protected override void PerformShotRPC(int shotTimeStamp)
    {
        /* Empty because all shooting is handled in ShotTask and rotates for each shot. */
    }

    protected override void SetWeaponStats()
    {
        if (Owner.MainWeaponStats == null)
            return;

        int barrelCount = Owner.WeaponSlots.Count(x => x.WeaponType == WeaponType.Main);

        int pivotCount = FirePivots.Count;
        // Damage is split over every bullet produced when all main slots fire once: 120 damage, 3
        // pivots and 2 main slots give 20 per bullet. With zero, the stat is used whole.
        float fireResult = pivotCount * barrelCount; // How many times a barrel fires if a weapon is fired

        Damage = Owner.MainWeaponStats.GetBuffedFieldValue(ShipStatName.Damage);

        if (fireResult > 0)
        {
            Damage /= fireResult;
        }

        float reloadingBuffers = (0.001f * Owner.ShipStats.GetRawFieldValue(ShipStatName.WeaponReloadSpeed) + Owner.ShipStats.GetBuff(ShipStatName.WeaponReloadSpeed));
        // Reload speed is the weapon stat per thousand, raised by the ship's raw stat per thousand
        // plus its buff. A weapon stat of 500 with no ship bonus gives 0.5, so RechargeTime is 2
        // seconds.
        float reloadingSpeed = (reloadingBuffers + 1f) * 0.001f * Owner.MainWeaponStats.GetBuffedFieldValue(ShipStatName.WeaponReloadSpeed);

        RechargeTime = (1f / reloadingSpeed);

        float rotatingBuffers = (0.001f * Owner.ShipStats.GetRawFieldValue(ShipStatName.WeaponRotationSpeed) + Owner.ShipStats.GetBuff(ShipStatName.WeaponRotationSpeed));
        // Same scaling for rotation: a weapon stat of 2000 with no ship bonus gives a
        // RotationSpeed of 2.
        RotationSpeed = ((rotatingBuffers + 1f) * Owner.MainWeaponStats.GetBuffedFieldValue(ShipStatName.WeaponRotationSpeed)) / 1000;

        Range = Owner.MainWeaponStats.GetBuffedFieldValue(ShipStatName.Range);
        FireRange = Range;

        float accuracyBuffers = (0.001f * Owner.ShipStats.GetBuffedFieldValue(ShipStatName.Accuracy) + Owner.ShipStats.GetBuff(ShipStatName.Accuracy));
        float accuracy = (accuracyBuffers + 1f) * Owner.MainWeaponStats.GetBuffedFieldValue(ShipStatName.Accuracy) / 1000;

        // Accuracy acts as the fraction of base dispersion removed; Lerp clamps it, so 500 with no
        // bonus halves the dispersion and 1000 or more removes it.
        HorizontalDispersion = Mathf.Lerp(BaseHorizontalDispersion, 0f, accuracy);
    }

    /// <summary>
    /// Gets a randomized copy of a Quaternion rotation.
    /// </summary>
    private Quaternion GetRandomizedRotation(Quaternion baseRotation)
    {
        Vector3 baseEulerAngles = baseRotation.eulerAngles;
        //Random 2d vector with a uniform distribution
        Vector2 unitCircle = Random.insideUnitCircle;
        // Dispersion depends on the current aim target's ship type, or null when nothing is
        // targeted.
        ShipType? currentTargetShipType = Owner.AimTarget == null ? (ShipType?)null : Owner.AimTarget.ShipType;
        float horizontalDispersion = GetHorizontalDispersion(currentTargetShipType);
        float randomizedHeading = GetRandomizedCoordinate(baseEulerAngles.y, unitCircle.y, horizontalDispersion);
        float verticalDispersion = GetVerticalDispersion(horizontalDispersion);
        float randomizedElevation = GetRandomizedCoordinate(baseEulerAngles.x, unitCircle.x, verticalDispersion);
        Vector3 randomizedEulerAngles = new Vector3(randomizedElevation, randomizedHeading, baseEulerAngles.z);
        return Quaternion.Euler(randomizedEulerAngles);
    }

    /// <summary>
    /// Gets a randomized copy of a coordinate by offsetting the first around
    /// a circle, based on the second coordinate.
    /// </summary>
    /// <param name="coordinateDeg">The first coordinate, in degrees.</param>
    /// <param name="unitCircleCoordinate">The second coordinate.</param>
    /// <param name="dispersion">The amount to offset center the first coordinate around the circle with.</param>
    /// <returns>Randomized coordinate in degrees.</returns>
    private static float GetRandomizedCoordinate(float coordinateDeg, float unitCircleCoordinate, float dispersion)
    {
        if (dispersion == 0f)
        {
            return coordinateDeg;
        }
        float baseCoordinate = coordinateDeg * Mathf.Deg2Rad;
        // Dispersion is in radians per unit of circle coordinate: heading 90 degrees, coordinate
        // 0.5 and dispersion 0.02 give 1.5708 + 0.01 rad, about 90.57 degrees.
        baseCoordinate += unitCircleCoordinate * dispersion;
        return baseCoordinate * Mathf.Rad2Deg;
    }

    private IEnumerator ShotTask()
    {
        for (int i = 0; i < FirePivots.Count; i++)
        {
            // Add some delay between multiple shots
            yield return new WaitForSeconds(Mathf.Lerp(ShotDelay.x, ShotDelay.y, Random.value));
            // A delay also comes before the first shot. Each pivot's position and rotation are
            // read when it fires, so the volley follows the turret as it moves.
            Quaternion randomRotation = GetRandomizedRotation(FirePivots[i].rotation);

            // The server timestamp is sent with each shot and passed on to PerformShot on every
            // client.
            Utils.RPC(PhotonView, new System.Action<int, Vector3, Quaternion, int>(PerformProjectileShotRPC), PhotonTargets.All, i, FirePivots[i].position, randomRotation, PhotonNetwork.ServerTimestamp);
        }
    }

    [PunRPC]
    private void PerformProjectileShotRPC(int pivotIndex, Vector3 position, Quaternion rotation, int shotTimeStamp)
    {
        Projectile projectile = ProjectilePool.GetProjectile();
        // PackIndex records the pivot index after the shuffle in Start; BulletProjectile gives
        // only index 0 the big hit effect.
        projectile.PackIndex = pivotIndex;
        projectile.PerformShot(position, rotation, new Damage(Damage, Owner), shotTimeStamp, true);
    }

    protected override void UpdateAiming()
    {
        base.UpdateAiming();

        if (Owner.AimDirection != Vector3.zero)
        {
            float distance = Owner.AimDistance > 0f ? Owner.AimDistance : 100f;
            float targetElevation = Owner.AimDistance > 0f ? GetElevationAngle(ProjectileSpeed, distance, ProjectileGravity) : 0f;

            // Negated because a negative X angle pitches the elevation root upward.
            TargetElevationAngle = -targetElevation;
            CurrentElevationAngle = Mathf.MoveTowards(CurrentElevationAngle, TargetElevationAngle, ElevationSpeed * Time.deltaTime);

            ElevationRoot.localRotation = Quaternion.Euler(CurrentElevationAngle, 0f, 0f);
        }
    }

    protected override bool CheckTargetLock()
    {
        bool result = base.CheckTargetLock();
        // The allowed elevation error shrinks with distance as 5 / AimDistance, so it is 0.1
        // degrees at 50 units.
        result &= Mathf.Abs(TargetElevationAngle - CurrentElevationAngle) < LockTargetElevationAngle / Owner.AimDistance;
        return result;
    }

    protected override float GetFireRange()
    {
        return Range;
    }

    public virtual Vector3 GetCurrentHitPosition()
    {
        // Flat-ground range v² sin 2θ / g for the current elevation: speed 35, gravity 5 and -10
        // degrees give 1225 × 0.342 / 5 ≈ 84 units ahead of the turret.
        float distance = (ProjectileSpeed * ProjectileSpeed * Mathf.Sin(2 * Mathf.Deg2Rad * -CurrentElevationAngle)) / ProjectileGravity;
        distance = Mathf.Max(distance, 15f);//15 should represent the minimum focus distance for hit
        Vector3 result = transform.position + transform.forward * distance;
        return result;
    }
    #endregion Protected Methods

    #region Private Methods

    private float GetElevationAngle(float speed, float distance, float gravity)
    {
        float currentElevation = Mathf.Rad2Deg * Mathf.Asin(transform.forward.y);
        // The aim distance is shortened by speed × _TimeOffset / 2.15, for example 35 × 0.89 /
        // 2.15 ≈ 14.5, and kept at zero or more.
        distance = Mathf.Max(0f, distance - speed * _TimeOffset / 2.15f);
        // Launch angle is asin(d·g / v²) / 2 minus the turret's current pitch, which makes it
        // relative to the body. For example, 85.5 units at speed 35 and gravity 5 give asin(0.349)
        // / 2 ≈ 10.2 degrees before the pitch is subtracted.
        return Mathf.Rad2Deg * (Mathf.Asin((distance * gravity) / (speed * speed)) / 2f) - currentElevation;
    }

    #endregion Private Methods
}
