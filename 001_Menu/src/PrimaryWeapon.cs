/*
 * Base for turret-style main weapons that turn about their local Y axis toward the owner's aim and
 * fire through Photon RPCs. Each frame, UpdateAiming derives the desired angle, clamps it to half
 * of RotationRange and steps CurrentRotationAngle toward it at RotationSpeed. CheckTargetLock
 * compares the aim and current angles. RequestShot broadcasts PerformShotRPC, which subclasses
 * override to spawn projectiles.
 */
using System;
using UnityEngine;

public abstract class PrimaryWeapon : Weapon
{

    public abstract Type ControllerType { get; }

    [Header("Aiming")]
    public float RotationSpeed = 35f;

    [Range(0f, 360)]
    public float RotationRange = 230f;

    public const float LockTargetRotationAngle = 55f;
    public const float TurnStickyFactor = 0.1f;

    #region Properties

    public bool Destroyed { get; private set; }
    public float FireRange { get; protected set; }

    public float AimRotationAngle { get; protected set; }
    public float CurrentRotationAngle { get; protected set; }
    public float TargetRotationAngle { get; protected set; }

    protected virtual float RangeViewRadius { get { return 2.0f; } }
    protected virtual Color RangeViewColor { get { return Color.black; } }

    public PhotonView PhotonView { get; private set; }
    /// <summary>
    /// RequestShot sends its RPC through the view added here.
    /// </summary>
    public void AddPhotonView(int viewId)
    {
        PhotonView = this.gameObject.AddComponent<PhotonView>();
        PhotonView.viewID = viewId;
        PhotonView.ownershipTransfer = OwnershipOption.Takeover;
    }

    #endregion

    #region MonoBehavior

    protected override void Awake()
    {
        base.Awake();
        FireRange = GetFireRange();
    }


    #endregion

    protected virtual float GetFireRange()
    {
        return 150f;
    }

    protected override void UpdateAiming()
    {
        if (Owner.AimDirection != Vector3.zero)
        {
            float intonation = 1;
            if (Owner.AimTarget != null)
            {
                // Blend weight: a target of length 10 or more with the aim square to its heading
                // gives 1, so the raw aim direction is used; aiming along its heading gives 0,
                // using the direction from this weapon to the aim point.
                intonation = GetShipOffset(Owner.AimTarget);
            }

            float aimDistance = Owner.AimDistance > 0 ? Owner.AimDistance : 100;
            Vector3 flatTargetPos = Owner.transform.position + Owner.AimDirection * aimDistance;
            Vector3 flatDirectionToTarget = flatTargetPos - transform.position;

            Vector3 directionToTarget = Vector3.Slerp(flatDirectionToTarget.normalized, Owner.AimDirection, intonation);

            float angle = Vector3.Dot(directionToTarget, BaseForward);
            float right = Vector3.Dot(directionToTarget, BaseRight);

            float angleFromBase = 360f / (2 * Mathf.PI) * Mathf.Acos(Mathf.Clamp(angle, -1f, 1f));
            float oldSign = Mathf.Sign(AimRotationAngle);
            // When the target is behind (angle below 0), the previous side adds a 0.1 bias, so a
            // target straight behind keeps the turret turning the same way instead of flipping.
            float sign = Mathf.Sign(right + Mathf.Clamp01(-angle) * oldSign * TurnStickyFactor);

            AimRotationAngle = angleFromBase * sign;

            TargetRotationAngle = Mathf.Min(angleFromBase, RotationRange / 2f) * sign;

            CurrentRotationAngle = Mathf.MoveTowards(CurrentRotationAngle, TargetRotationAngle, RotationSpeed * Time.deltaTime);

            transform.localRotation = Quaternion.Euler(0, CurrentRotationAngle, 0);
        }
    }

    protected override bool CheckTargetLock()
    {
        // Tolerance shrinks with distance: at AimDistance 100 the turret must be within 0.55
        // degrees of the aim angle.
        return Owner.AimDistance > 0 && Owner.AimDirection != Vector3.zero && Mathf.Abs(AimRotationAngle - CurrentRotationAngle) < LockTargetRotationAngle / Owner.AimDistance;
    }

    protected override void RequestShot()
    {
        Utils.RPC(PhotonView, new Action<int>(PerformShotRPC), PhotonTargets.All, PhotonNetwork.ServerTimestamp);
    }

    [PunRPC]
    protected override void PerformShotRPC(int shotTimeStamp)
    {

    }

    private float GetShipOffset(ShipController target)
    {
        return Mathf.Clamp01(target.Length / 10f) * (1f - Mathf.Abs(Vector3.Dot(Owner.AimDirection, target.transform.forward)));
    }
}
